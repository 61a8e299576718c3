/*
 * Parses one semicolon-separated instrument record from meas.Data into a Measurement. The
 * constructor builds a table that maps field positions to measurement codes, and Process uses it
 * to copy each non-empty field into meas.Values under its code, after checking the field count.
 * Process also reads status bytes from the hex string in field 1, then calls
 * SpecificInspectionPoints, setMeasurementResult and GetMeasurementDeviceTypeFieldValues in that
 * order. Last, it reads date, time, object details and notes back out of meas.Values by code
 * through getValue, so those lookups only work after the values have been stored.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
    /// <summary>
    /// The attribute keeps this class hidden from COM, unlike the COM-visible Measurement it fills.
    /// </summary>
    [ComVisibleAttribute(false)]
    internal class InstrumentPRXProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Fills codes so that data field x (from 6) maps to codes[x - 6]. Indexes 0–67 hold codes
        /// 37–104, indexes 68–74 hold 143–149, and index 75 holds 258, the code
        /// SpecificInspectionPoints and setMeasurementResult use for the hardware fail entry. For
        /// example, field 6 gets code 37, field 73 gets code 104 and field 74 gets code 143.
        /// </summary>
        public InstrumentPRXProtocol()
        {
            codes = new int[76];

            for (int i = 37; i < 105; i++)
            {
                codes[i - 37] = i;
            }
            // Index i - 75 continues right after index 67: i = 143 lands at 68 and i = 149 lands
            // at 74.
            for (int i = 143; i < 150; i++)
            {
                codes[i - 75] = i;
            }
            codes[75] = 258;
        }

        /// <summary>
        /// Returns false only for a bad field count, after setting meas.Valid to -2. Any exception
        /// inside the two try blocks is swallowed, and the method returns true with whatever was
        /// filled so far.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            string[] values = meas.Data.Split(';');
            bool isMultimeterMode = false;
            int offset = 0;

            
            // A normal record has 75 fields. A 76-field record is accepted only when fields 52, 53
            // and 54 are all empty, and that switches on multimeter mode.
            if (values.Length != 75)
            {
                if (values.Length == 76 && (values[54] + values[53] + values[52]) == "")
                {
                    //Dual mode
                    isMultimeterMode = true;
                }
                else
                {
                    //invalid length
                    meas.Valid = -2;
                    return false;
                }
            }

            int vc = 0;
            // Field 1 is a hex string read two characters per byte: characters 0–1, 2–3, 4–5 and
            // 8–9 give BB, CC, DD and FF through Dec2Bin. If field 1 is shorter than 10
            // characters, Substring throws here, outside any try block, so the exception reaches
            // the caller.
            int[] BB = Dec2Bin(Int32.Parse(values[1].Substring(0, 2), NumberStyles.HexNumber));
            int[] CC = Dec2Bin(Int32.Parse(values[1].Substring(2, 2), NumberStyles.HexNumber));
            int[] DD = Dec2Bin(Int32.Parse(values[1].Substring(4, 2), NumberStyles.HexNumber));
            int[] FF = Dec2Bin(Int32.Parse(values[1].Substring(8, 2), NumberStyles.HexNumber));

            // Fields 0–5 and the last field are never stored as values; x runs from 6 to Length -
            // 2.
            for (int x = 6; x < (values.Length - 1); x++)
            {
                // From field 55 onward in multimeter mode the code index drops by one. For
                // example, field 55 takes codes[48] instead of codes[49].
                if (x == 55 & isMultimeterMode)
                {
                    offset = 1;
                }
                // Empty fields produce no entry, so entries stay packed from index 0. getValue
                // relies on this because it stops at the first null.
                if (!values[x].Equals(""))
                {
                    // When every slot is used, the array is replaced by one 20 slots longer (for
                    // example 100 becomes 120), with the existing entries copied over.
                    if (meas.Values.Length == vc)
                    {
                        MeasurementValue[] tmp;
                        tmp = new MeasurementValue[meas.Values.Length + 20];
                        meas.Values.CopyTo(tmp, 0);
                        meas.Values = new MeasurementValue[tmp.Length];
                        tmp.CopyTo(meas.Values, 0);
                    }
                    meas.Values[vc] = new MeasurementValue();
                    meas.Values[vc].Code = codes[x - 6 - offset];

                    // Fields 6–51 (codes 37–82 through codes[x - 6]) have unit text removed and æ
                    // turned into µ before trimming. All other fields are only trimmed.
                    if (codes[x - 6] >= 37 && codes[x - 6] <= 82)
                    {
                        meas.Values[vc].Value =
                            values[x].Replace("Mê", "").Replace("æ", "µ").Replace("ê", "").Replace("V", "").Replace("mA", "").Trim();
                    }
                    else
                    {
                        meas.Values[vc].Value = values[x].Trim();
                    }
                    vc++;
                }

            }
            //get information for specific inspection points
            //with try -> exception when parsing is not available
            try
            {
                // QQ is characters 28–29 of field 1. If that parse throws, none of the following
                // steps in this block run.
                SpecificInspectionPoints(ref meas, BB, DD, FF, Int32.Parse(values[1].Substring(28, 2), NumberStyles.HexNumber), ref vc);
                // Must run after SpecificInspectionPoints, because it looks up the code-258 fail
                // entry that method may add.
                setMeasurementResult(meas, BB, values);
                GetMeasurementDeviceTypeFieldValues(ref meas);
                meas.ValueCount = vc = (vc - 1);
            }
            catch { }

            //try to get date and time

            try
            {
                string[] parsevalues = { };
                // Dots in the code-85 date become dashes, so dd.mm.yyyy turns into dd-mm-yyyy. If
                // code 85 is missing, getValue returns null and Replace throws, which skips the
                // time, object and notes steps.
                meas.Date = meas.getValue(85).Replace(".", "-");
                meas.Time = meas.getValue(86);
                //get object information
                setObject(ref meas, parsevalues, fieldSpecs);
                //get notes
                for (int x = 95; x <= 104; x++)
                {
                    // Each non-null value for codes 95–104 and then 227–236 is appended with CRLF,
                    // and missing codes add nothing. Note may start as null; concatenating null
                    // with a string gives just the string.
                    meas.Note += meas.getValue(x) == null ? "" : meas.getValue(x) + "\r\n";
                }
                for (int x = 227; x <= 236; x++)
                {
                    meas.Note += meas.getValue(x) == null ? "" : meas.getValue(x) + "\r\n";
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Copies codes 87–94 into device-type fields named "1" to "8" (fieldnum - 86), then code
        /// 468 into field "9". A missing code is passed on as null.
        /// </summary>
        internal protected void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            for (int fieldnum = 87;  fieldnum < 95; fieldnum++)
            {
                meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue((fieldnum - 86).ToString(), meas.getValue(fieldnum)));
            }
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(468)));
        }

        /// <summary>
        /// Appends up to 11 flag-derived entries at valueCount and advances it: one for 465, up to
        /// six for 131–136, one fail entry, one for 466, one for 467 and one for 468. Before
        /// writing, it grows meas.Values by 11 when 11 or fewer free slots remain, which covers
        /// that maximum.
        /// </summary>
        internal protected void SpecificInspectionPoints(ref Measurement meas, int[] BB, int[] DD, int[] FF, int QQ, ref int valueCount)
        {

            //check if storage space available
            MeasurementValue[] values = null;
            if (meas.Values.Length <= (valueCount + 11))
            {
                values = new MeasurementValue[meas.Values.Length + 11];
                meas.Values.CopyTo(values, 0);
                meas.Values = new MeasurementValue[values.Length];
                values.CopyTo(meas.Values, 0);
            }

            //measurement code 09: Time trigger inverse active / inactive
            meas.Values[valueCount] = new MeasurementValue();
            meas.Values[valueCount].Code = 465;
            // Code 465 is Yes when DD[0] is 0 and No otherwise.
            meas.Values[valueCount].Value = (DD[0] == 0 ? Messages.Result_Yes : Messages.Result_No).ToString();
            valueCount += 1;

            //BA_Hardware
            bool failFields = false;
            // FF[0] to FF[5] map to codes 131–136. Each flag equal to 1 adds a Yes entry; other
            // flags add nothing.
            for (int x = 131; x < 137; x++)
            {
                if (FF[x - 131] == 1)
                {
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = x;
                    meas.Values[valueCount].Value = Messages.Result_Yes;
                    valueCount += 1;
                    failFields = true;
                }
            }
            // If any of those flags was set, code 258 is added as Result_Fail, and
            // setMeasurementResult then reads it to force Result to 0.
            if (failFields)
            {
                meas.Values[valueCount] = new MeasurementValue();
                meas.Values[valueCount].Code = codes[75];
                meas.Values[valueCount].Value = Messages.Result_Fail;
                valueCount += 1;
            }

            //Int residual current
            meas.Values[valueCount] = new MeasurementValue();
            meas.Values[valueCount].Code = 466;
            meas.Values[valueCount].Value = (BB[6] == 1 ? Messages.Result_Yes : Messages.Result_No).ToString();
            valueCount += 1;

            // Code 467 is written only when code 466 is Yes. It is Yes when FF[7] is 0.
            if (BB[6] == 1)
            {
                meas.Values[valueCount] = new MeasurementValue();
                meas.Values[valueCount].Code = 467;
                meas.Values[valueCount].Value = (FF[7] == 0 ? Messages.Result_Yes : Messages.Result_No).ToString();
                valueCount += 1;
            }

            //QQ 05/06/07
            if (QQ == 5 || QQ == 6 || QQ == 7)
            {
                meas.Values[valueCount] = new MeasurementValue();
                meas.Values[valueCount].Code = 468;
                // QQ values 5, 6 and 7 become 1, 2 and 3 under code 468. Any other QQ adds no
                // entry, and GetMeasurementDeviceTypeFieldValues then gets null for field "9".
                meas.Values[valueCount].Value = (QQ == 6 ? 2 : (QQ == 5 ? 1 : 3)).ToString();
                valueCount += 1;
            }
        }

        /// <summary>
        /// Sets Result to 1 only when element 7 of the byte from characters 6–7 and element 7 of
        /// the byte from characters 8–9 of field 1 are both 0, and no code-258 Fail entry exists.
        /// Otherwise it sets 0. The local FF here comes from characters 6–7, not from the 8–9 byte
        /// that Process passes in as FF.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
            bool failStatus = false;
            if (meas.getValue(codes[75]) == Messages.Result_Fail)
            {
                failStatus = true;
            }
            int[] FF = Dec2Bin(Int32.Parse(values[1].Substring(6, 2), NumberStyles.HexNumber));
            int[] GG = Dec2Bin(Int32.Parse(values[1].Substring(8, 2), NumberStyles.HexNumber));
            if (FF[7].Equals(0) && GG[7].Equals(0) && !failStatus)
                meas.Result = 1;
            else
                meas.Result = 0;
        }

        /// <summary>
        /// Fills the object from codes 87–94: as MeasurementObject02 for FM_Device, and as
        /// MeasurementObject03 for any other type except E_Install, which is left untouched. The
        /// casts depend on Object matching Type, as the Type setter and the typed constructor
        /// ensure.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values, string fieldSpecs)
        {
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    ((MeasurementObject02)meas.Object).Relation = meas.getValue(91);
                    ((MeasurementObject02)meas.Object).Place = meas.getValue(94);
                    ((MeasurementObject02)meas.Object).Zipcode = meas.getValue(93);
                    ((MeasurementObject02)meas.Object).Address = meas.getValue(92);
                    ((MeasurementObject02)meas.Object).ObjectID = meas.getValue(90);
                    ((MeasurementObject02)meas.Object).ObjectDescription = meas.getValue(87);
                    ((MeasurementObject02)meas.Object).ObjectBrand = meas.getValue(88);
                    ((MeasurementObject02)meas.Object).ObjectType = meas.getValue(89);
                }
                else
                {
                    ((MeasurementObject03)meas.Object).Relation = meas.getValue(91);
                    ((MeasurementObject03)meas.Object).Place = meas.getValue(94);
                    ((MeasurementObject03)meas.Object).ZipCode = meas.getValue(93);
                    ((MeasurementObject03)meas.Object).Address = meas.getValue(92);
                    ((MeasurementObject03)meas.Object).ObjectID = meas.getValue(90);
                    ((MeasurementObject03)meas.Object).ObjectDescription = meas.getValue(87);
                    ((MeasurementObject03)meas.Object).ObjectBrand = meas.getValue(88);
                    ((MeasurementObject03)meas.Object).ObjectType = meas.getValue(89);
                }
            }
        }
    }
}
