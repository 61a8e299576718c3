/*
 * Supplies the instrument-specific parts of a measurement protocol: a table of value codes, the
 * device-type field values taken from the tail of a raw record, and the filling of the
 * measurement's object fields. setMeasurementDeviceTypeFieldValues stores four raw tail strings as
 * fields "1" to "4" and five stored measurement values as fields "5" to "9". setObject then reads
 * fields "1" to "4" back by ID, so it must run after the former on the same Measurement. setObject
 * also joins the same four tail strings into one character sequence. For each semicolon-separated
 * spec in fieldSpecs, it appends the characters the spec's hex digits select to a target field
 * chosen by the measurement's object type.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Class InstrumentProfitestBCProtocol.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class InstrumentProfitestBCProtocol : InstrumentProfitestProtocol
    {
        public InstrumentProfitestBCProtocol()
        {
            // Assigns the inherited codes table for this instrument: 27 entries in fixed order,
            // with the -1 entries kept in their positions.
            codes = new int[]{275, 150, 151, 152, 153, 154, 155, 156, 157, 158, 159, 160, 161, 162, 163, 164, 165, 166, 167, 168, 473, 474, -1, -1, -1, -1, 472};
        }

        /// <summary>
        /// Sets the measurement device type field values.
        /// </summary>
        /// <param name="meas">The meas.</param>
        /// <param name="values">The values.</param>
        protected override internal void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            // Fields "1" to "4" take the fifth-last to second-last raw strings, so values needs at
            // least five elements or the indexing throws; the last element is not read here. For
            // values {"a","R","D","G1","G2","x"}, field "1" is "R", "2" is "D", "3" is "G1" and
            // "4" is "G2".
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", values[values.Length - 5]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", values[values.Length - 4]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", values[values.Length - 3]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", values[values.Length - 2]));
            // Fields "5" to "9" copy values the measurement already holds, looked up by code, so
            // they reflect whatever was stored before this call.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", meas.getValue(155)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", meas.getValue(156)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", meas.getValue(280)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", meas.getValue(150)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(275)));
        }

        /// <summary>
        /// Sets the object.
        /// </summary>
        /// <param name="meas">The meas.</param>
        /// <param name="values">The values.</param>
        /// <param name="fieldSpecs">The field specs.</param>
        protected override internal void setObject(ref Measurement meas, string[] values, string fieldSpecs)
        {
            // The four tail strings are joined here because spec digits select single characters
            // from the whole joined text rather than from one field.
            string ids = "";
            // Prepending while i runs from 2 to 5 yields
            // values[L-5]+values[L-4]+values[L-3]+values[L-2], the same strings as fields "1" to
            // "4" in that order; the tail "R","D","G1","G2" gives "RDG1G2".
            for (int i = 2; i < 6; i++)
                ids = values[values.Length - i] + ids;
            // Spec digits index this array one-based; if ids is empty, every non-empty spec fails
            // on its first digit.
            char[] idsArray = ids.ToCharArray(0, ids.Length);
            string[] specArray = fieldSpecs.Split(';');
            // Has exactly 14 slots, one per spec position; fewer parts leave the remaining slots
            // as "" so they are skipped, while more than 14 parts make CopyTo throw before any try
            // block is reached.
            string[] specArraySave = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            specArray.CopyTo(specArraySave, 0);
            // The object type decides both the class meas.Object is cast to and which spec
            // positions are used; a cast to the wrong class throws outside the try blocks.
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // Relation
                ((MeasurementObject01)meas.Object).Relation = meas.MeasurementDeviceTypeFieldValues.Find(delegate(MeasurementDeviceTypeFieldValue mdtfv)
                {
                    // List.Find returns the first entry with this ID, so if fields were added
                    // twice the earlier one wins; with no match it returns null and reading .Value
                    // throws, which is why fields "1" to "4" must already exist.
                    return mdtfv.ID.Equals("1");
                }).Value;
                // Distribution
                ((MeasurementObject01)meas.Object).Distribution = meas.MeasurementDeviceTypeFieldValues.Find(delegate(MeasurementDeviceTypeFieldValue mdtfv)                
                {
                    return mdtfv.ID.Equals("2");
                }).Value;
                // Group field
                ((MeasurementObject01)meas.Object).GroupField = meas.MeasurementDeviceTypeFieldValues.Find(delegate(MeasurementDeviceTypeFieldValue mdtfv)
                {
                    // GroupField starts as fields "3" and "4" joined, so "G1" and "G2" give
                    // "G1G2"; spec 8 later appends to this.
                    return mdtfv.ID.Equals("3");
                }).Value + meas.MeasurementDeviceTypeFieldValues.Find(delegate(MeasurementDeviceTypeFieldValue mdtfv)
                {
                    return mdtfv.ID.Equals("4");
                }).Value;
                // One try covers all 14 specs in this branch, so the first bad digit (0, a non-hex
                // character, or a position past the end of ids) stops that spec and every later
                // one, while characters already appended stay.
                try 
                {
                    // Each character of a spec is one hex digit d that appends idsArray[d-1]; with
                    // ids "RDG1G2", spec "13" appends 'R' then 'G', while spec "A" asks for index
                    // 9 and throws because ids has six characters. Spec 0 feeds meas.Reference in
                    // every branch.
                    if (!specArraySave[0].Equals(""))
                        for (int i = 0; i < specArraySave[0].Length; i++)
                            meas.Reference += idsArray[int.Parse(specArraySave[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                    // Spec 1 appends to Relation, which already holds field "1", so the selected
                    // characters follow the raw relation text.
                    if (!specArraySave[1].Equals(""))
                            for (int i = 0; i < specArraySave[1].Length; i++)
                                ((MeasurementObject01)meas.Object).Relation += idsArray[int.Parse(specArraySave[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    // Specs 2 to 5 append to L0 to L3 in order, onto whatever each field already
                    // holds.
                    if (!specArraySave[2].Equals(""))
                            for (int i = 0; i < specArraySave[2].Length; i++)
                                ((MeasurementObject01)meas.Object).L0 += idsArray[int.Parse(specArraySave[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    if (!specArraySave[3].Equals(""))
                            for (int i = 0; i < specArraySave[3].Length; i++)
                                ((MeasurementObject01)meas.Object).L1 += idsArray[int.Parse(specArraySave[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    if (!specArraySave[4].Equals(""))
                            for (int i = 0; i < specArraySave[4].Length; i++)
                                ((MeasurementObject01)meas.Object).L2 += idsArray[int.Parse(specArraySave[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    if (!specArraySave[5].Equals(""))
                            for (int i = 0; i < specArraySave[5].Length; i++)
                                ((MeasurementObject01)meas.Object).L3 += idsArray[int.Parse(specArraySave[5].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    // Spec 6 appends after the Distribution copied from field "2".
                    if (!specArraySave[6].Equals(""))
                            for (int i = 0; i < specArraySave[6].Length; i++)
                                ((MeasurementObject01)meas.Object).Distribution += idsArray[int.Parse(specArraySave[6].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    // Spec 7 feeds EarthLeakSwitch, the only target in this branch that no device
                    // field presets here.
                    if (!specArraySave[7].Equals(""))
                            for (int i = 0; i < specArraySave[7].Length; i++)
                                ((MeasurementObject01)meas.Object).EarthLeakSwitch += idsArray[int.Parse(specArraySave[7].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    // Spec 8 appends after the joined fields "3" and "4" in GroupField.
                    if (!specArraySave[8].Equals(""))
                            for (int i = 0; i < specArraySave[8].Length; i++)
                                ((MeasurementObject01)meas.Object).GroupField += idsArray[int.Parse(specArraySave[8].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();                                                
                    // Specs 9 to 12 feed ObjectL0 to ObjectL3 in the same pattern.
                    if (!specArraySave[9].Equals(""))
                            for (int i = 0; i < specArraySave[9].Length; i++)
                                ((MeasurementObject01)meas.Object).ObjectL0 += idsArray[int.Parse(specArraySave[9].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                    if (!specArraySave[10].Equals(""))
                            for (int i = 0; i < specArraySave[10].Length; i++)
                                ((MeasurementObject01)meas.Object).ObjectL1 += idsArray[int.Parse(specArraySave[10].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                    if (!specArraySave[11].Equals(""))
                            for (int i = 0; i < specArraySave[11].Length; i++)
                                ((MeasurementObject01)meas.Object).ObjectL2 += idsArray[int.Parse(specArraySave[11].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                    if (!specArraySave[12].Equals(""))
                            for (int i = 0; i < specArraySave[12].Length; i++)
                                ((MeasurementObject01)meas.Object).ObjectL3 += idsArray[int.Parse(specArraySave[12].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                    // Spec 13 builds ObjectID only from selected characters, whereas the other two
                    // branches assign the whole ids string to ObjectID.
                    if (!specArraySave[13].Equals(""))
                            for (int i = 0; i < specArraySave[13].Length; i++)
                                ((MeasurementObject01)meas.Object).ObjectID += idsArray[int.Parse(specArraySave[13].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                
                } catch { }
            }
            else if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                // Relation
                ((MeasurementObject02)meas.Object).Relation = meas.MeasurementDeviceTypeFieldValues.Find(delegate(MeasurementDeviceTypeFieldValue mdtfv)
                {
                    // Only field "1" is read back here; the other three tail strings reach this
                    // object only through ObjectID and the spec-selected characters.
                    return mdtfv.ID.Equals("1");
                }).Value;
                // Object ID
                ((MeasurementObject02)meas.Object).ObjectID = ids;                
                // Each spec has its own try in this branch, so a bad digit only stops the field it
                // targets, keeping characters appended before it; spec positions 6 to 13 are
                // ignored for this type.
                try
                {
                    if (!specArraySave[0].Equals(""))
                        for (int i = 0; i < specArraySave[0].Length; i++)
                            meas.Reference += idsArray[int.Parse(specArraySave[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    // Appends to the Relation just copied from field "1", as in the E_Install
                    // branch.
                    if (!specArraySave[1].Equals(""))
                        for (int i = 0; i < specArraySave[1].Length; i++)
                            ((MeasurementObject02)meas.Object).Relation += idsArray[int.Parse(specArraySave[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    // Specs 2 to 5 feed L0 to L3 exactly as in the E_Install branch, but
                    // independently of one another.
                    if (!specArraySave[2].Equals(""))
                        for (int i = 0; i < specArraySave[2].Length; i++)
                            ((MeasurementObject02)meas.Object).L0 += idsArray[int.Parse(specArraySave[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    if (!specArraySave[3].Equals(""))
                        for (int i = 0; i < specArraySave[3].Length; i++)
                            ((MeasurementObject02)meas.Object).L1 += idsArray[int.Parse(specArraySave[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    if (!specArraySave[4].Equals(""))
                        for (int i = 0; i < specArraySave[4].Length; i++)
                            ((MeasurementObject02)meas.Object).L2 += idsArray[int.Parse(specArraySave[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    if (!specArraySave[5].Equals(""))
                        for (int i = 0; i < specArraySave[5].Length; i++)
                            ((MeasurementObject02)meas.Object).L3 += idsArray[int.Parse(specArraySave[5].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
            }
            else
            {
                // Relation
                ((MeasurementObject03)meas.Object).Relation = meas.MeasurementDeviceTypeFieldValues.Find(delegate(MeasurementDeviceTypeFieldValue mdtfv)
                {
                    // Every type other than E_Install and FM_Device lands here and is treated as
                    // MeasurementObject03.
                    return mdtfv.ID.Equals("1");
                }).Value;
                // Object ID
                ((MeasurementObject03)meas.Object).ObjectID = ids;
                // Only spec positions 0 to 4 are used for this type, each in its own try so one
                // failure does not skip the rest.
                try
                {
                    if (!specArraySave[0].Equals(""))
                        for (int i = 0; i < specArraySave[0].Length; i++)
                            meas.Reference += idsArray[int.Parse(specArraySave[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    if (!specArraySave[1].Equals(""))
                        for (int i = 0; i < specArraySave[1].Length; i++)
                            ((MeasurementObject03)meas.Object).Relation += idsArray[int.Parse(specArraySave[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    // Spec 2 goes to Location, 3 to Depotgroup and 4 to Depot, in place of the
                    // conductor fields used by the other types.
                    if (!specArraySave[2].Equals(""))
                        for (int i = 0; i < specArraySave[2].Length; i++)
                            ((MeasurementObject03)meas.Object).Location += idsArray[int.Parse(specArraySave[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    if (!specArraySave[3].Equals(""))
                        for (int i = 0; i < specArraySave[3].Length; i++)
                            ((MeasurementObject03)meas.Object).Depotgroup += idsArray[int.Parse(specArraySave[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
                try
                {
                    // Depot is the last target; any spec beyond position 4 in fieldSpecs has no
                    // effect for this type.
                    if (!specArraySave[4].Equals(""))
                        for (int i = 0; i < specArraySave[4].Length; i++)
                            ((MeasurementObject03)meas.Object).Depot += idsArray[int.Parse(specArraySave[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                }
                catch { }
            }
        }

    }


}
