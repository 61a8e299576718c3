using System;
using System.Runtime.InteropServices;


namespace Selvivo.Instruments
{
    [ComVisible(false)]
    internal class InstrumentNieafELTSProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Match patterns, parallel to codes by index. A ';' splits a pattern into parts that must
        /// all occur somewhere in a line, so "Z(L-PE);N" matches any line holding both "Z(L-PE)"
        /// and "N".
        /// </summary>
        string[] descr;

        public InstrumentNieafELTSProtocol()
            : base()
        {
            // Order matters because the first matching pattern wins: a line containing "Z(L-PE) P"
            // is claimed at index 5 before the looser two-part pattern at index 6 is tried.
            descr = new string[10] { "PHASE ROTATION", 
                                     "Z(L-N)", 
                                     "Z(L-L)", 
                                     "PSC(L-N)", 
                                     "PSC(L-L)",
                                     "Z(L-PE) P", 
                                     "Z(L-PE);N", 
                                     "PSC(L-PE) P", 
                                     "PSC(L-PE);N", 
                                     "RLOOP(N-PE)" };

            // codes[i] is the value code for descr[i]. Both arrays must keep the same length and
            // order, because Process indexes codes with the descr loop counter.
            codes = new int[10] { 283, 284, 285, 286, 287, 288, 289, 290, 291, 292 };
        }

        /// <summary>
        /// Fills meas.Values from the data lines, fills the object fields and stamps date and time.
        /// It returns true whenever it runs to the end, and exceptions from the calls it makes are
        /// not caught here.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            bool found;
            string[] str;
            // Splitting always yields at least one element, so values[0] read below exists even
            // when Data is empty.
            string[] values = meas.Data.Split('\r');
            // j counts the entries appended in this call and is also the index of the next free
            // slot in meas.Values.
            int j = 0;
            string obj;
            string val_new;
            string val_meas;
            MeasurementValue[] values_temp;

            // Set to 1 unconditionally; setMeasurementResult in this class does nothing.
            meas.Result = 1;

            for (int r = 2; r < values.Length; r++)
            {
                values[r] = values[r].Replace('\r', ' ').Trim();
                // Blank lines leave j and the array untouched.
                if (!values[r].Equals(""))
                {
                    if (meas.Values.Length == j) //####################  big enough?
                    {
                        // When every slot is used, the array grows by 20 with the old entries
                        // copied over, so slot j exists before a match writes to it. For example,
                        // a length of 0 becomes 20 on the first nonblank line.
                        values_temp = new MeasurementValue[meas.Values.Length + 20];
                        meas.Values.CopyTo(values_temp, 0);
                        // The end result is an array of the grown length holding the same entries
                        // as values_temp.
                        meas.Values = new MeasurementValue[values_temp.Length];
                        values_temp.CopyTo(meas.Values, 0);
                    }

                    // Tries each pattern in order; the break after a match means a line yields at
                    // most one value.
                    for (int i = 0; i < descr.Length; i++)
                    {
                        str = descr[i].Split(';');
                        found = true;

                        // IndexOf returns -1 for a part that is absent, which clears found and
                        // rejects the pattern.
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
                            // Stays empty if codes holds a value that no case below handles.
                            val_new = "";

                            switch (codes[i])
                            {
                                case 283: //PHASE ROTATION
                                    // Only the label is removed; the marker text is kept with no
                                    // numeric clean-up or separator swap.
                                    val_new = values[r].Replace("PHASE ROTATION", "").Trim();
                                    break;

                                case 284: //Z(L-N)
                                    // Label and unit are removed, then " .0" becomes "0.0" to
                                    // supply a leading zero. For example, "Z(L-N)   .05 Ohm"
                                    // becomes "   .05 ", then "  0.05 ", and trims to "0.05".
                                    val_new = values[r].Replace("Z(L-N)", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    // The '.' becomes StringParser.NumberDecimalSeparator, so
                                    // "0.05" turns into "0,05" when that separator is a comma.
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 285: //Z(L-L)
                                    val_new = values[r].Replace("Z(L-L)", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 286: //PSC(L-N)
                                    // Replace("A", "") removes every capital A left in the line;
                                    // the HIGH and HOOG markers contain none, so they pass through
                                    // intact.
                                    val_new = values[r].Replace("PSC(L-N)", "").Replace("A", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 287: //PSC(L-L)
                                    val_new = values[r].Replace("PSC(L-L)", "").Replace("A", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 288: //Z(L-PE) P
                                    // The removed label includes the space and "P", the same text
                                    // the index-5 pattern searched for.
                                    val_new = values[r].Replace("Z(L-PE) P", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 289: //Z(L-PE) N
                                    // The match tested "Z(L-PE)" and "N" separately, but only the
                                    // contiguous text "Z(L-PE) N" is removed here.
                                    val_new = values[r].Replace("Z(L-PE) N", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 290: //PSC(L-PE) P
                                    val_new = values[r].Replace("PSC(L-PE) P", "").Replace("A", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 291: //PSC(L-PE) N
                                    val_new = values[r].Replace("PSC(L-PE) N", "").Replace("A", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 292: //RLOOP(N-PE)
                                    val_new = values[r].Replace("RLOOP(N-PE)", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    val_new = val_new.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                            }

                            // null is treated as no entry yet for this code.
                            val_meas = meas.getValue(codes[i]);

                            if (val_meas == null)
                            {
                                // First reading for the code: it is appended at slot j, which the
                                // growth step guarantees exists.
                                meas.Values[j] = new MeasurementValue();
                                meas.Values[j].Code = codes[i];
                                meas.Values[j].Value = val_new;
                                j++;
                            }
                            else
                            {
                                // Repeat reading: HIGH or HOOG replaces a stored number but not
                                // another marker, so once a marker is stored it stays.
                                if (val_new == "HIGH" || val_new == "HOOG")
                                {
                                    if (val_meas != "HIGH" && val_meas != "HOOG")
                                    {
                                        meas.setValue(codes[i], val_new);
                                    }
                                }
                                else
                                {
                                    // Numbers keep the maximum. For example, stored "0.5" and new
                                    // "0.8" give 0.5 < 0.8, so the new text is saved; a stored
                                    // marker is never replaced by a number.
                                    if (val_meas != "HIGH" && val_meas != "HOOG" && (StringParser.ParseDouble(val_meas) < StringParser.ParseDouble(val_new)))
                                    {
                                        meas.setValue(codes[i], val_new);
                                    }
                                }
                            }

                            // Ends the pattern search for this line.
                            break;
                        }
                    }
                }
            }

            // Header labels and all spaces are removed before setObject indexes the text by
            // position. For example, "OBJECT: 12 34" gives "1234".
            obj = values[0].Replace("OBJECT:", "").Replace("PLACE:", "").Replace(" ", "");
            setObject(ref meas, obj, fieldSpecs);

            // j is decremented before the assignment, so ValueCount is the index of the last
            // appended entry, or -1 when none was added.
            meas.ValueCount = j -= 1;
            // Day-month-year with no zero padding, taken from the local clock at processing time
            // rather than from the data.
            meas.Date = System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString();
            // Only the minute is padded, so 9 hours 5 minutes gives "9:05".
            meas.Time = System.DateTime.Now.Hour.ToString() + ":" + ((System.DateTime.Now.Minute.ToString().Length != 1) ? System.DateTime.Now.Minute.ToString() : ("0" + System.DateTime.Now.Minute.ToString()));

            return true;
        }

        /// <summary>
        /// No action for this protocol.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        /// <summary>
        /// values is the cleaned header. fieldSpecs holds up to 14 ';'-separated lists of hex
        /// digits, each digit a 1-based position in values whose character is appended to the
        /// matching target field.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            char[] result = values.ToCharArray(0, values.Length);
            string[] tokens = fieldSpecs.Split(';');
            // Tokens not supplied stay empty and are skipped. More than 14 tokens makes CopyTo
            // throw, and because that call sits outside the try, the exception leaves setObject.
            string[] fields = new string[14] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

            tokens.CopyTo(fields, 0);
            // Only E_Install measurements are filled; every other type leaves meas unchanged.
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // One try covers all 14 fields. The first bad digit, an out-of-range position or
                // an object that is not a MeasurementObject01 stops every later field, while
                // characters already appended stay.
                try
                {
                    if (fields[0] != "")
                    {
                        for (int i = 0; i < fields[0].Length; i++)
                        {
                            // Each hex digit is a position, so "13A" appends the 1st, 3rd and 10th
                            // header characters to whatever Reference already holds. A digit 0
                            // gives index -1 and throws.
                            meas.Reference += result[Int32.Parse(fields[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }

                    // Tokens 1 to 13 use the same position scheme for the MeasurementObject01
                    // properties, in this fixed order.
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
                    // Token 13, the last slot in fields, feeds ObjectID.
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
