/*
 * Turns one raw record from the tester, held as text in meas.Data, into measurement values and
 * fields. Bytes 4–9 hold three two-byte numbers (group, leg, circuit), and the rest is scanned for
 * 'R' blocks, each holding a function number and a zero-terminated reading. Each function number
 * is mapped to a value code by GetTesterLayoutCode. After parsing, the same three header numbers
 * fill the object and device-type fields, the result is fixed, and Measurement1 fields are copied
 * from the parsed codes. setMeasurement1Values reads meas.Values through getValue, so it must run
 * after parsing.
 */
using System;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    class InstrumentMetrelEurotestXEProtocol : InstrumentProtocol
    {
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            int valueCount = 0;
            char[] dataBytes = meas.Data.ToCharArray();
            //line1
            meas.Date = System.DateTime.Now.Date.ToShortDateString();

            //Group-Nr.
            meas.Values[valueCount] = new MeasurementValue();
            meas.Values[valueCount].Code = 798;
            // Each header number is high byte times 256 plus low byte, so bytes 1 and 44 give 300.
            meas.Values[valueCount++].Value = (dataBytes[4] * 256 + dataBytes[5]).ToString();

            //LEG Nr 
            meas.Values[valueCount] = new MeasurementValue();
            meas.Values[valueCount].Code = 799;
            meas.Values[valueCount++].Value = (dataBytes[6] * 256 + dataBytes[7]).ToString(); ;

            //Circuit Nr
            meas.Values[valueCount] = new MeasurementValue();
            meas.Values[valueCount].Code = 800;
            meas.Values[valueCount++].Value = (dataBytes[8] * 256 + dataBytes[9]).ToString();

            //Some more values in line1 and the measurement functions
            for (int i = 11; i < dataBytes.Length; i++)
            {
                //Resistance measurement values
                if (dataBytes[i].ToString().Equals("R", StringComparison.OrdinalIgnoreCase))
                {
                    // A function byte of zero marks an empty block, and no value is added for it.
                    if (dataBytes[i+1] != 0)
                    {
                        meas.Values[valueCount] = new MeasurementValue();
                        meas.Values[valueCount].Code = this.GetTesterLayoutCode(Convert.ToInt32(dataBytes[i + 1]));
                        // Moves from the 'R' past the function byte and one more byte, onto the
                        // first character of the reading.
                        i += 3; //skip 3 bytes
                        do
                        {
                            // Each character is trimmed on its own, so spaces anywhere in the
                            // reading are dropped: " 0.45" becomes "0.45".
                            meas.Values[valueCount].Value += (dataBytes[i].ToString()).Trim();
                            i++;
                        } while (dataBytes[i] != 0);

                        meas.Values[valueCount].Value.ToString().Trim();
                        // A dot becomes the separator from StringParser, so "0.45" may become
                        // "0,45".
                        meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                        valueCount++;
                    }
                }
            
                //Diff value measurement trigger value, nothing right now so can be excluded
                else if (dataBytes[i].ToString().Equals("P", StringComparison.OrdinalIgnoreCase))
                {
                }

                //PowerMon measurement trigger value, nothing right now so can be excluded
                else if (dataBytes[i].ToString().Equals("M", StringComparison.OrdinalIgnoreCase))
                {
                }
            }

            // ValueCount is one less than the number of entries written: three header values plus
            // two readings store 4.
            meas.ValueCount = valueCount = valueCount - 1;

            meas.Date = System.DateTime.Now.Date.ToString();

            setObject(ref meas,new string[] { (dataBytes[4] * 256 + dataBytes[5]).ToString(), (dataBytes[6] * 256 + dataBytes[7]).ToString(), (dataBytes[8] * 256 + dataBytes[9]).ToString() });
            // The group, leg and circuit numbers are stored under field keys "1", "2" and "3" in
            // that order.
            setMeasurementDeviceTypeFieldValues(ref meas, new string[] { (dataBytes[4] * 256 + dataBytes[5]).ToString(), (dataBytes[6] * 256 + dataBytes[7]).ToString(), (dataBytes[8] * 256 + dataBytes[9]).ToString() });
            setMeasurementResult(meas, null, null);
            setMeasurement1Values(ref meas);

            return true;
        }

        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
            // Every record gets result 3, whatever the arguments; both arrays are ignored.
            meas.Result = 3;
        }

        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", values[0]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", values[1]));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", values[2]));
        }

        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            // Only E_Install measurements get object fields, and their Object is treated as
            // MeasurementObject01.
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                (meas.Object as MeasurementObject01).ObjectID = values[0].ToString();
                (meas.Object as MeasurementObject01).GroupField = values[1].ToString();
                (meas.Object as MeasurementObject01).Distribution = values[2].ToString();
            }
        }

        /// <summary>
        /// Maps the tester's function number onto a contiguous code range: 1–93 give 672–764, 95
        /// gives 765, 214–225 give 766–777, 230–249 give 778–797, and anything else, including 94,
        /// gives 0.
        /// </summary>
        private int GetTesterLayoutCode(int measuredfunction)
        {
            if (measuredfunction > 0 && measuredfunction < 94)
            {
                return measuredfunction + 671;
            }
            else if (measuredfunction == 95)
            {
                return 765;
            }
            else if (measuredfunction > 213 && measuredfunction < 226)
            {
                return measuredfunction + 552;
            }
            else if (measuredfunction > 229 && measuredfunction < 250)
            {
                return measuredfunction + 548;
            }
            else
            {
                return 0;
            }
        }

        //Instrument Metrel Eurotest XE Specified
        protected virtual void setMeasurement1Values(ref Measurement meas)
        {
            // The check is on the exact type, so a subclass of Measurement1 also returns without
            // changes.
            if (meas.GetType() != typeof(Measurement1))
            {
                return;
            }
            Measurement1 m1 = meas as Measurement1;
            m1.Distr_U_L1N = meas.getValue(677); ;
            // Where two codes can hold the same quantity, the first one present wins; later ones
            // are only read when earlier ones are null.
            if (meas.getValue(679) != null) //mode1L
            {
                m1.Distr_I_L1 = meas.getValue(679);
            }
            else if (meas.getValue(680) != null) //mode1N
            {
                m1.Distr_I_L1 = meas.getValue(680);

            }
            if (meas.getValue(720) != null) //IT
            {
                m1.Distr_RE = meas.getValue(720);
            }
            else if (meas.getValue(724) != null) //IT,Bat.
            {
                m1.Distr_RE = meas.getValue(724);
            }

            //Group..
            Measurement1GroupValue group = new Measurement1GroupValue();
            if (meas.getValue(672) != null) //L N mode 1xL - automatikus
            {
                group.Group_P = meas.getValue(672);
            }
            else if (meas.getValue(673) != null) //2xL - 10s
            {
                group.Group_P = meas.getValue(673);
            }
            else if (meas.getValue(674) != null) //2xL - 10s ON
            {
                group.Group_P = meas.getValue(674);
            }

            if (meas.getValue(691) != null) //L N mode 1xL - automatikus
            {
                group.Group_Circuit_Zcirc=meas.getValue(691);
            }
            else if (meas.getValue(695) != null) //2xL - 10s
            {
                group.Group_Circuit_Zcirc=meas.getValue(695);
            }

            if (meas.getValue(692) != null) //L N mode 1xL - automatikus
            {
                group.Group_Circuit_Zcirc_Ik = meas.getValue(692);
            }
            else if (meas.getValue(696) != null) //2xL - 10s
            {
                group.Group_Circuit_Zcirc_Ik=meas.getValue(696);
            }

            // These fields are copied without a null check, so a function missing from the record
            // leaves them null.
            group.Group_Isolation_L1PE = meas.getValue(675);
            group.Group_EarthLeak_I = meas.getValue(707);
            group.Group_EarthLeak_T = meas.getValue(710);
            group.Group_Diff_I=meas.getValue(758);
            group.Group_Security_Type=meas.getValue(788);
            group.Group_Security_INom = meas.getValue(789);

            m1.GroupValues.Add(group);

        }
        //Instrument Metrel Eurotest XE Specified


    }
}
