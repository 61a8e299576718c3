using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Selvivo.Instruments
{
    [ComVisibleAttribute(false)]
    internal class InstrumentPROProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Fills the 36-entry field-to-code table: entries 0..35 get codes 1..36 (1..16 measured
        /// values, 17 date, 18 time, 19..26 object, 27..36 notes). PRX codes start at 37.
        /// </summary>
        public InstrumentPROProtocol()
        {
            codes = new int[36];

            for (int i = 1; i < 37; i++)
            {
                codes[i - 1] = i;
            }
        }

        /// <summary>
        /// A record has 43 fields: id, the 16-character status, four ignored fields, fields 6..41
        /// for codes 1..36 and the closing "$CC" field. Any other length sets Valid to -2 and
        /// returns false.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            string[] values = meas.Data.Split(';');

            if (values.Length != 43)
            {
                //invalid length
                meas.Valid = -2;
                return false;
            }

            int vc = 0;
            // Field 0 to 5 and the last field are skipped; empty fields produce no value, so the
            // Values array stays packed with no gaps.
            for (int x = 6; x < (values.Length - 1); x++)
            {
                if (!values[x].Equals(""))
                {
                    meas.Values[vc] = new MeasurementValue();
                    meas.Values[vc].Code = codes[x - 6];
                    meas.Values[vc].Value = values[x].Trim();
                    vc++;
                }
            }
            meas.ValueCount = vc;
            setMeasurementResult(meas, null, values);
            GetMeasurementDeviceTypeFieldValues(ref meas);

            //try to get date and time
            try
            {
                meas.Date = meas.getValue(17).Replace(".", "-");
                meas.Time = meas.getValue(18);
                //get object information
                setObject(ref meas);
                //get notes
                for (int x = 27; x <= 36; x++)
                {
                    meas.Note += meas.getValue(x) == null ? "" : meas.getValue(x) + "\r\n";
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Maps the object codes 19..26 to device fields "1".."8". Values may be null when a code
        /// is absent.
        /// </summary>
        internal protected void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            for (int fieldnum = 19; fieldnum < 27; fieldnum++)
            {
                meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue((fieldnum - 18).ToString(), meas.getValue(fieldnum)));
            }
        }

        /// <summary>
        /// Result is 1 only when bit 7 of both status bytes (characters 6-7 and 8-9) is 0;
        /// otherwise Result is 0.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
            int[] FF = Dec2Bin(Int32.Parse(values[1].Substring(6, 2), NumberStyles.HexNumber));
            int[] GG = Dec2Bin(Int32.Parse(values[1].Substring(8, 2), NumberStyles.HexNumber));
            if (FF[7].Equals(0) && GG[7].Equals(0))
                meas.Result = 1;
            else
                meas.Result = 0;
        }

        /// <summary>
        /// Copies the record fields into the object. E_Install objects are left unchanged, and
        /// every type other than FM_Device is cast to MeasurementObject03.
        /// </summary>
        private void setObject(ref Measurement meas)
        {
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    ((MeasurementObject02)meas.Object).ObjectDescription = meas.getValue(19);
                    ((MeasurementObject02)meas.Object).ObjectBrand = meas.getValue(20);
                    ((MeasurementObject02)meas.Object).ObjectType = meas.getValue(21);
                    ((MeasurementObject02)meas.Object).ObjectID = meas.getValue(22);
                    ((MeasurementObject02)meas.Object).Relation = meas.getValue(23);
                    ((MeasurementObject02)meas.Object).Address = meas.getValue(24);
                    ((MeasurementObject02)meas.Object).Zipcode = meas.getValue(25);
                    ((MeasurementObject02)meas.Object).Place = meas.getValue(26);
                }
                else
                {
                    ((MeasurementObject03)meas.Object).ObjectDescription = meas.getValue(19);
                    ((MeasurementObject03)meas.Object).ObjectBrand = meas.getValue(20);
                    ((MeasurementObject03)meas.Object).ObjectType = meas.getValue(21);
                    ((MeasurementObject03)meas.Object).ObjectID = meas.getValue(22);
                    ((MeasurementObject03)meas.Object).Relation = meas.getValue(23);
                    ((MeasurementObject03)meas.Object).Address = meas.getValue(24);
                    ((MeasurementObject03)meas.Object).ZipCode = meas.getValue(25);
                    ((MeasurementObject03)meas.Object).Place = meas.getValue(26);
                }
            }
        }
    }
}
