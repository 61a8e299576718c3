/*
 * Parses one downloaded record, a NUL-separated string, into result, note, date, coded values and
 * object fields of a Measurement. The base class's Process fills everything and finally calls
 * setObject and then setMeasurementDeviceTypeFieldValues. The Lite and Pro subclasses only
 * override the latter to add device-type values taken from fixed field positions.
 */
using System;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Adds record field 3 as device-type value "1".
    /// </summary>
    class InstrumentMetrelAlphaGTLiteProtocol : InstrumentMetrelAlphaGTProtocol
    {
        protected internal override void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", values[3]));
        }
    }

    /// <summary>
    /// Adds record fields 2, 3 and 5 as device-type values "1", "2" and "3".
    /// </summary>
    class InstrumentMetrelAlphaGTProProtocol : InstrumentMetrelAlphaGTProtocol
    {
        protected internal override void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", values[2]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", values[3]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", values[5]));
        }
    }



    class InstrumentMetrelAlphaGTProtocol : InstrumentProtocol
    {

        /// <summary>
        /// Field positions are fixed, so a record needs at least 11 NUL-separated fields and field
        /// 1 at least two characters.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            string[] values;
            int count=0;

            values = meas.Data.Split(new string[] { "\0" }, StringSplitOptions.None);


            // The second character of field 1 decides the result: code 1 gives Result 1, anything
            // else gives 2.
            if (values[1].ToCharArray()[1] == '\x01') meas.Result =1; else meas.Result = 2;

            meas.Note = values[10].ToString();

            meas.Date = values[6].ToString();
            // Four values are always written first: field 7 as code 656, field 2 as 669, field 3
            // as 670 and field 5 as 671.
            meas.Values[count] = new MeasurementValue();
            meas.Values[count].Code = 656;
            meas.Values[count].Value = values[7].ToString();
            count++;
            meas.Values[count] = new MeasurementValue();
            meas.Values[count].Code = 669;
            meas.Values[count].Value = values[2].ToString(); 
            count++;
            meas.Values[count] = new MeasurementValue();
            meas.Values[count].Code = 670;
            meas.Values[count].Value = values[3].ToString(); 
            count++;
            meas.Values[count] = new MeasurementValue();
            meas.Values[count].Code = 671;
            meas.Values[count].Value = values[5].ToString(); 
            count++;

            // Fields from index 11 onward are tagged by their first character. "R" fields carry
            // readings selected by the second character, and "F" fields carry a yes/no flag.
            for(int i=11; i < values.Length; i++)
            {
                char[] value;
                value = values[i].ToCharArray();
                if(values[i].ToString().StartsWith("R"))
                {
                    // The second character maps \x02 to \x07 onto codes 657 to 662 and \x09 to
                    // \x0D onto codes 663 to 667; other characters add no value.
                    switch(value[1])
                    {
                        case '\x02':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 657;
                            // The reading is the text from character 4 on, with dots replaced by
                            // the local decimal separator: "0.25" becomes "0,25" where the
                            // separator is a comma.
                            for( int x=4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                        break;
                        case '\x03':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 658;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x04':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 659;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x05':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 660;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x06':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 661;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x07':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 662;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x09' :
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 663;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x0A' :
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 664;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x0B':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 665;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x0C':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 666;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                        case '\x0D':
                            meas.Values[count] = new MeasurementValue();
                            meas.Values[count].Code = 667;
                            for (int x = 4; x < value.Length; x++)
                                meas.Values[count].Value += value[x].ToString();
                            meas.Values[count].Value = meas.Values[count].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            count++;
                            break;
                    }
                }
                else if(values[i].ToString().StartsWith("F") && value[1] == '\x01')
                {
                    // Code 668 becomes the localised yes text when the third character is \x01,
                    // and no otherwise.
                    meas.Values[count] = new MeasurementValue();
                    meas.Values[count].Code = 668;
                    if (value[2] == '\x01')
                        meas.Values[count].Value = Selvivo.Instruments.Resources.Messages.Result_Yes;
                    else
                        meas.Values[count].Value = Selvivo.Instruments.Resources.Messages.Result_No;
                    count++;
                }
            }

            // ValueCount holds the index of the last value written, not the number of values: the
            // four fixed values alone give 3.
            meas.ValueCount = count = count-1;

            // The object fields are set first, then the device-type values that the subclasses
            // add.
            setObject(ref meas, values);
            setMeasurementDeviceTypeFieldValues(ref meas, values);

            // Returns true whenever parsing completes; a malformed record throws instead.
            return true;
        }

        /// <summary>
        /// Does nothing for this instrument; the result is set directly in Process.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        /// <summary>
        /// No device-type values by default; the Lite and Pro parsers override this.
        /// </summary>
        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
        }

        /// <summary>
        /// For every type except E_Install, copies field 3 to ObjectID, field 2 to Place and field
        /// 7 to Testcode, with the same mapping in both branches.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    ((MeasurementObject02)meas.Object).ObjectID = values[3].ToString();
                    ((MeasurementObject02)meas.Object).Place = values[2].ToString();
                    ((MeasurementObject02)meas.Object).Testcode = values[7].ToString();
                }
                else
                {
                    ((MeasurementObject02)meas.Object).ObjectID = values[3].ToString();
                    ((MeasurementObject02)meas.Object).Place = values[2].ToString();
                    ((MeasurementObject02)meas.Object).Testcode = values[7].ToString();
                }
            }
        }
    }
}
