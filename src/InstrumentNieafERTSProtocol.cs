using System;
using System.Runtime.InteropServices;


namespace Selvivo.Instruments
{
    [ComVisible(false)]
    internal class InstrumentNieafERTSProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Match patterns, parallel to codes by index; the parts between ';' must all be found in a
        /// line for it to match.
        /// </summary>
        string[] descr;

        public InstrumentNieafERTSProtocol()
            : base()
        {
            // The distance patterns split into "EARTH ro" and a part such as " 1m" or "10m".
            // Because of the leading space, " 1m" is not found inside a line holding "11m",
            // whereas plain "1m" would be. The first matching pattern wins.
            descr = new string[22] { "EARTH Resis.", 
                                     "EARTH ro; 1m", 
                                     "EARTH ro; 2m", 
                                     "EARTH ro; 3m", 
                                     "EARTH ro; 4m", 
                                     "EARTH ro; 5m", 
                                     "EARTH ro; 6m", 
                                     "EARTH ro; 7m", 
                                     "EARTH ro; 8m", 
                                     "EARTH ro; 9m", 
                                     "EARTH ro;10m",
                                     "EARTH ro;11m", 
                                     "EARTH ro;12m", 
                                     "EARTH ro;13m", 
                                     "EARTH ro;14m", 
                                     "EARTH ro;15m", 
                                     "EARTH ro;16m", 
                                     "EARTH ro;17m", 
                                     "EARTH ro;18m", 
                                     "EARTH ro;19m", 
                                     "EARTH ro;20m", 
                                     "EARTH Clamps" };

            // Parallel to descr: 304 for the first pattern, 305 to 324 for 1m through 20m, and 325
            // for the clamps line. Both arrays must keep the same length and order.
            codes = new int[22] { 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317, 318, 319, 320, 321, 322, 323, 324, 325 };
        }

        /// <summary>
        /// Fills meas.Values from the data lines, sets the object fields and stamps date and time.
        /// It returns true whenever it runs to the end, and exceptions from called code are not
        /// caught here.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            bool found;
            string[] str;
            // Splitting always yields at least one element, so values[0] below exists even for
            // empty Data.
            string[] values = meas.Data.Split('\r');
            // Number of entries appended in this call, and the index of the next free slot.
            int j = 0;
            string obj;
            string val_new;
            string val_meas;
            MeasurementValue[] values_temp;

            // Set to 1 unconditionally; this class's setMeasurementResult is empty.
            meas.Result = 1;

            for (int r = 2; r < values.Length; r++)
            {
                values[r] = values[r].Replace('\r', ' ').Trim();
                // Blank lines change nothing.
                if (!values[r].Equals(""))
                {
                    if (meas.Values.Length == j) //####################  big enough?
                    {
                        // When all slots are taken, the array grows by 20 with existing entries
                        // copied, so meas.Values[j] is valid when a match writes to it. For
                        // example, a length of 20 becomes 40 once j reaches 20.
                        values_temp = new MeasurementValue[meas.Values.Length + 20];
                        meas.Values.CopyTo(values_temp, 0);
                        meas.Values = new MeasurementValue[values_temp.Length];
                        values_temp.CopyTo(meas.Values, 0);
                    }

                    // Patterns are tried in descr order, and the break after a match limits each
                    // line to one value.
                    for (int i = 0; i < descr.Length; i++)
                    {
                        str = descr[i].Split(';');
                        found = true;

                        // A missing part makes IndexOf return -1, which rejects this pattern.
                        for (int l = 0; l < str.Length; l++)
                        {
                            if (values[r].IndexOf(str[l]) <= -1)
                            {
                                found = false;
                                break;
                            }
                        }
                        if (found)
                        {
                            // Stays empty for a code with no case below.
                            val_new = "";

                            switch (codes[i])
                            {
                                case 304: //EARTH Resis.
                                    // The label and "Ohm" are removed, and " .0" becomes "0.0" to
                                    // add a leading zero: " .42" after the label becomes "0.42".
                                    val_new = values[r].Replace("EARTH Resis.", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    // The '.' becomes the parser's decimal separator, so the value
                                    // parses under the separator StringParser expects.
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 305: // „EARTH ro; 1m“
                                case 306: // „EARTH ro; 2m“
                                case 307: // „EARTH ro; 3m“
                                case 308: // „EARTH ro; 4m“
                                case 309: // „EARTH ro; 5m“
                                case 310: // „EARTH ro; 6m“
                                case 311: // „EARTH ro; 7m“
                                case 312: // „EARTH ro; 8m“
                                case 313: // „EARTH ro; 9m“
                                case 314: // „EARTH ro;10m
                                case 315: // „EARTH ro;11m
                                case 316: // „EARTH ro;12m
                                case 317: // „EARTH ro;13m
                                case 318: // „EARTH ro;14m
                                case 319: // „EARTH ro;15m
                                case 320: // „EARTH ro;16m
                                case 321: // „EARTH ro;17m
                                case 322: // „EARTH ro;18m
                                case 323: // „EARTH ro;19m
                                case 324: // „EARTH ro;20m
                                    // Takes the text after the first lowercase 'm', which the
                                    // match guarantees exists, then drops "Rm" and trims. For
                                    // example, "EARTH ro 5m 12.3Rm" gives " 12.3Rm" and then
                                    // "12.3". The leading-zero repair used in the other cases is
                                    // not applied here.
                                    val_new = values[r].Substring(values[r].IndexOf("m", 0) + 1, values[r].Length - (values[r].IndexOf("m", 0) + 1)).Replace("Rm", "").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 325: // „EARTH Clamps
                                    // Same clean-up as the first pattern, with the clamps label
                                    // removed instead.
                                    val_new = values[r].Replace("EARTH Clamps", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                            }

                            // null is treated as no value stored yet for this code.
                            val_meas = meas.getValue(codes[i]);

                            if (val_meas == null)
                            {
                                // First reading for the code: it is appended at slot j and j
                                // advances.
                                meas.Values[j] = new MeasurementValue();
                                meas.Values[j].Code = codes[i];
                                meas.Values[j].Value = val_new;
                                j++;
                            }
                            else
                            {
                                // Repeat reading: a HIGH or HOOG marker replaces a stored number
                                // but not a stored marker.
                                if (val_new == "HIGH" || val_new == "HOOG")
                                {
                                    if (val_meas != "HIGH" && val_meas != "HOOG")
                                    {
                                        meas.setValue(codes[i], val_new);
                                    }
                                }
                                else
                                {
                                    // Both values are numbers, so the larger is kept. For example,
                                    // stored "3.1" and new "2.7" give 3.1 < 2.7 as false, so "3.1"
                                    // stays.
                                    if (val_meas != "HIGH" && val_meas != "HOOG" && (StringParser.ParseDouble(val_meas) < StringParser.ParseDouble(val_new)))
                                    {
                                        meas.setValue(codes[i], val_new);
                                    }
                                }
                            }

                            // Stops searching patterns for this line.
                            break;
                        }
                    }
                }
            }

            // Header labels and every space are removed so setObject's character positions count
            // only the remaining text. For example, "PLACE: A B" becomes "AB".
            obj = values[0].Replace("OBJECT:", "").Replace("PLACE:", "").Replace(" ", "");
            setObject(ref meas, obj, fieldSpecs);

            // j is decremented first, so ValueCount is the index of the last appended entry, or -1
            // if nothing matched.
            meas.ValueCount = j -= 1;
            // Day-month-year without padding, taken from the local clock at processing time.
            meas.Date = System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString();
            // The hour is unpadded and the minute is padded to two digits, so 14 hours 7 minutes
            // gives "14:07".
            meas.Time = System.DateTime.Now.Hour.ToString() + ":" + ((System.DateTime.Now.Minute.ToString().Length != 1) ? System.DateTime.Now.Minute.ToString() : ("0" + System.DateTime.Now.Minute.ToString()));

            return true;
        }

        /// <summary>
        /// Intentionally does nothing for this protocol.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        /// <summary>
        /// fieldSpecs holds up to 14 ';'-separated lists of hex digits. Each digit is a 1-based
        /// position in the cleaned header whose character is appended to the corresponding target
        /// field.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            char[] result = values.ToCharArray(0, values.Length);
            string[] tokens = fieldSpecs.Split(';');
            // Fourteen slots, one per target, default to empty so missing tokens are skipped. Over
            // 14 tokens makes CopyTo throw before the try is reached.
            string[] fields = new string[14] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

            tokens.CopyTo(fields, 0);
            // Only E_Install measurements are filled; other types leave meas unchanged.
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // A single try covers every field. A non-hex digit, a 0, a position past the
                // header's end or an object that is not a MeasurementObject01 stops all remaining
                // fields, while keeping what was already appended.
                try
                {
                    if (fields[0] != "")
                    {
                        for (int i = 0; i < fields[0].Length; i++)
                        {
                            // "24" appends the 2nd and 4th header characters to Reference.
                            // Positions run 1 to 15, since each is one hex digit.
                            meas.Reference += result[Int32.Parse(fields[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }

                    // Tokens 1 to 13 apply the same scheme to the MeasurementObject01 properties,
                    // in this fixed order.
                    if (fields[1] != "")
                    {
                        for (int i = 0; i < fields[1].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).Relation += result[Int32.Parse(fields[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[2] != "")
                    {
                        for (int i = 0; i < fields[2].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L0 += result[Int32.Parse(fields[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[3] != "")
                    {
                        for (int i = 0; i < fields[3].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L1 += result[Int32.Parse(fields[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[4] != "")
                    {
                        for (int i = 0; i < fields[4].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L2 += result[Int32.Parse(fields[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[5] != "")
                    {
                        for (int i = 0; i < fields[5].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L3 += result[Int32.Parse(fields[5].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[6] != "")
                    {
                        for (int i = 0; i < fields[6].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).Distribution += result[Int32.Parse(fields[6].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[7] != "")
                    {
                        for (int i = 0; i < fields[7].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).EarthLeakSwitch += result[Int32.Parse(fields[7].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[8] != "")
                    {
                        for (int i = 0; i < fields[8].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).GroupField += result[Int32.Parse(fields[8].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[9] != "")
                    {
                        for (int i = 0; i < fields[9].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL0 += result[Int32.Parse(fields[9].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[10] != "")
                    {
                        for (int i = 0; i < fields[10].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL1 += result[Int32.Parse(fields[10].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[11] != "")
                    {
                        for (int i = 0; i < fields[11].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL2 += result[Int32.Parse(fields[11].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[12] != "")
                    {
                        for (int i = 0; i < fields[12].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL3 += result[Int32.Parse(fields[12].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    // Token 13 is the final one and feeds ObjectID.
                    if (fields[13] != "")
                    {
                        for (int i = 0; i < fields[13].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectID += result[Int32.Parse(fields[13].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                // FM_Device falls through with no changes.
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    // should never happen
                }
            }
        }
    }
}
