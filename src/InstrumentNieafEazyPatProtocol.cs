/*
 * Adapts the PAT3140S protocol to EAZYPAT data. The constructor defines thirteen labels paired by
 * position with thirteen numeric field codes. GetMeasurementDeviceTypeFieldValues copies six of
 * those coded values into numbered device-type fields. setObject stores the raw value string as
 * the measurement object's ID.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    [System.Runtime.InteropServices.ComVisible(false)]
    class InstrumentNieafEazyPatProtocol : InstrumentNieafPAT3140SProtocol
    {
        public InstrumentNieafEazyPatProtocol()
            : base()
        {
            _enableremovezero = true;

            // Each label is paired by position with the entry at the same index in codes, so both
            // arrays must keep the same order and length.
            descr = new string[] {
                "TEST NUMMER",
                "DATUM",
		        "APP NR",
		        "TEST MODUS",
		        "VISUELE CONTR.",
		        "TESTSTR.AARD",
		        "AARD",
		        "ISO",
		        "GEBR.",
		        "TEKST",
		        "TEKST",
		        "TEKST",
                "TEKST"
            };
            // The four repeated TEKST labels get the distinct codes -1 to -4, so each text line
            // stays addressable through getValue.
            codes = new int[] {
                119,
                120,
                121,
                122,
                123,
                124,
                125,
                126,
                130,
                -1,
                -2,
                -3,
                -4
            };
        }
        /// <summary>
        /// Keys "1" to "6" are filled in order from codes 121, 130, -1, -2, -3 and -4. Entries are
        /// only appended, which is why CreateMeasurementDeviceTypeFieldValues clears the list
        /// before calling this.
        /// </summary>
        protected internal override void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(121)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(130)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", meas.getValue(-1)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", meas.getValue(-2)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", meas.getValue(-3)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", meas.getValue(-4)));
        }

        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            char[] lineData = values.ToCharArray(0, values.Length);
            string[] fieldsSpec = fieldSpecs.Split(new char[] { ';' });
            // fieldSpecs may split into at most 14 parts. CopyTo throws ArgumentException when it
            // splits into more, for example a string with 14 semicolons.
            string[] argfieldSpecs3 = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            fieldsSpec.CopyTo(argfieldSpecs3, 0);
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // E_Install measurements get no object ID. FM_Device objects are cast to
                // MeasurementObject02 and every other type to MeasurementObject03. A failed cast
                // is swallowed and leaves the ID unset.
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    try
                    {
                        ((MeasurementObject02)meas.Object).ObjectID = values;
                    }
                    catch
                    { }
                }
                else
                {
                    try
                    {
                        ((MeasurementObject03)meas.Object).ObjectID = values;
                    }
                    catch
                    { }
                }
            }
        }
    }
}
