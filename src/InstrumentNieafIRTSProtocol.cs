/*
 * Turns a line-based text dump with voltage, frequency, Riso and continuity readings into coded
 * measurement values plus an object identity. Process splits the raw data on carriage returns and
 * checks each line from the third on against the descr labels. For a matching line it strips the
 * label and unit to get a number, then merges repeated readings into one value per code. The first
 * line then goes to setObject, which copies characters chosen by hexadecimal positions in
 * fieldSpecs into the reference and installation fields. descr and the inherited codes array are
 * parallel, so the label at index i yields values under codes[i].
 */
using System;

namespace Selvivo.Instruments
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class InstrumentNieafIRTSProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Labels searched for in each data line, with index i paired with codes[i]. The Riso
        /// labels have two spaces before 100V, 250V and 500V, and a data line must contain those
        /// same spaces for IndexOf to find them.
        /// </summary>
        private string[] descr;

        public InstrumentNieafIRTSProtocol()
        {
            // Order matters because a line is taken by the first label it contains. The switch in
            // Process needs a case for every code listed here; a code with no case produces an
            // empty value.
            descr = new string[] { "VOLTAGE", "FREQUENCY", "Riso  100V", "Riso  250V", "Riso  500V", "Riso 1000V", "CONTINUITY" };
            codes = new int[] { 295, 296, 298, 299, 300, 301, 297 };
        }

        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            // Element 0 carries the object/place id, which is read after the loop. The loop starts
            // at index 2, so the first two elements are never read as readings.
            string[] source = meas.Data.Split('\r');
            // Number of filled slots in meas.Values, which is also the index where the next new
            // code is written.
            int valueCount = 0;
            // Result starts as OK, and nothing in this method changes it afterwards.
            meas.Result = (int)EnumResult.OK;
            for (int k = 2; k < source.Length; k++)
            {
                source[k] = source[k].Replace('\r', ' ').Trim();
                if (!source[k].Equals(""))
                {
                    // When the array is full it grows by 20 slots, and the values already stored
                    // are copied across in order. A line appends at most one value here, so the
                    // write at valueCount always has room.
                    if (meas.Values.Length == valueCount)
                    {
                        MeasurementValue[] enlargedValues = new MeasurementValue[meas.Values.Length + 20];
                        meas.Values.CopyTo(enlargedValues, 0);
                        meas.Values = new MeasurementValue[enlargedValues.Length];

                        enlargedValues.CopyTo(meas.Values, 0);
                    }

                    // A label is split on ';' and matches only if every part occurs in the line.
                    // None of these labels contains ';', so this is a plain substring test. The
                    // break at the end means the first matching label wins.
                    for (int i = 0; i < descr.Length; i++)
                    {
                        string[] descrParts = descr[i].Split(';');
                        bool matched = true;
                        for (int m = 0; m < descrParts.Length; m++)
                        {
                            if (source[k].IndexOf(descrParts[m]) <= -1)
                            {
                                matched = false;
                                break;
                            }
                        }
                        if (matched)
                        {
                            // Each case removes the label and unit, turns " .0" into "0.0" and
                            // swaps '.' for the current decimal separator. Example: "CONTINUITY
                            // .05Ohm" becomes " .05Ohm", then " .05", then "0.05", and with a
                            // comma separator "0,05".
                            string measuredValue = "";
                            switch (codes[i])
                            {
                                case 295:
                                    // Example: "VOLTAGE 230.5V" loses the label and every "V",
                                    // which leaves "230.5" before the separator swap.
                                    measuredValue = source[k].Replace("VOLTAGE", "").Replace("V", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 296:
                                    measuredValue = source[k].Replace("FREQUENCY", "").Replace("Hz", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 298:
                                    measuredValue = source[k].Replace("Riso  100V", "").Replace("MOhm", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 299:
                                    measuredValue = source[k].Replace("Riso  250V", "").Replace("MOhm", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 300:
                                    measuredValue = source[k].Replace("Riso  500V", "").Replace("MOhm", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 301:
                                    measuredValue = source[k].Replace("Riso 1000V", "").Replace("MOhm", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;

                                case 297:
                                    measuredValue = source[k].Replace("CONTINUITY", "").Replace("Ohm", "").Replace(" .0", "0.0").Trim();
                                    measuredValue = measuredValue.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                            }
                            // Looks up the value already stored for this code. Null means nothing
                            // is stored yet, so the reading fills the next free slot and the count
                            // moves on.
                            string fieldValue = meas.getValue(codes[i]);
                            if (fieldValue == null)
                            {
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = codes[i];
                                meas.Values[valueCount].Value = measuredValue;
                                valueCount++;
                            }
                            else if (descr[i].IndexOf("Riso", 0) <= -1)
                            {
                                // Voltage, frequency and continuity keep their largest reading. A
                                // HIGH or HOOG reading replaces any stored number. A stored HIGH
                                // or HOOG is not replaced by a numeric reading.
                                if ((measuredValue == "HIGH") || (measuredValue == "HOOG"))
                                {
                                    if ((fieldValue != "HIGH") && (fieldValue != "HOOG"))
                                    {
                                        meas.setValue(codes[i], measuredValue.Replace(".", StringParser.NumberDecimalSeparator));
                                    }
                                }
                                else if (((fieldValue != "HIGH") && (fieldValue != "HOOG")) && (StringParser.ParseDouble(fieldValue) < StringParser.ParseDouble(measuredValue)))
                                {
                                    // Example: stored "0,5" and new "0,7" parse to 0.5 < 0.7, so
                                    // "0,7" replaces the stored value.
                                    meas.setValue(codes[i], measuredValue);
                                }
                            }
                            else if ((measuredValue != "HIGH") && (measuredValue != "HOOG"))
                            {
                                // Riso readings keep their smallest number. A HIGH or HOOG reading
                                // never replaces anything here, while a stored HIGH or HOOG gives
                                // way to any numeric reading.
                                if ((fieldValue != "HIGH") && (fieldValue != "HOOG"))
                                {
                                    // Example: stored "250" and new "120" give 250 > 120, so "120"
                                    // is kept.
                                    if (StringParser.ParseDouble(fieldValue) > StringParser.ParseDouble(measuredValue))
                                    {
                                        meas.setValue(codes[i], measuredValue);
                                    }
                                }
                                else
                                {
                                    meas.setValue(codes[i], measuredValue);
                                }
                            }
                            // Ends the label scan after the first match, so one line never fills
                            // two codes.
                            break;
                        }
                    }
                }
            }
            // Reduces the first line to a bare id by removing the OBJECT: and PLACE: markers and
            // every space. For example, "OBJECT: AB 12" becomes "AB12", and setObject then picks
            // characters from that id by position.
            string objectIdValue = source[0].Replace("OBJECT:", "").Replace("PLACE:", "").Replace(" ", "");
            setObject(ref meas, objectIdValue, fieldSpecs);
            // ValueCount holds the index of the last filled slot, not the count. Two stored values
            // give 1, and no values give -1.
            meas.ValueCount = valueCount -= 1;
            // Date and time come from the local clock at processing time, not from the data. Day,
            // month and hour are written without zero padding.
            meas.Date = DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year;
            // Only the minute is padded to two digits, so 9 hours 5 minutes gives "9:05".
            meas.Time = DateTime.Now.Hour + ":" + ((DateTime.Now.Minute.ToString().Length != 1) ? DateTime.Now.Minute.ToString() : ("0" + DateTime.Now.Minute));

            return true;
        }

        /// <summary>
        /// Left empty, so this protocol changes nothing in the measurement through this override.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        /// <summary>
        /// Only E_Install measurements are filled, and any other type leaves the measurement
        /// unchanged. fieldSpecs is a ';'-separated list of up to 14 position strings, one per
        /// field, in this order: Reference, Relation, L0 to L3, Distribution, EarthLeakSwitch,
        /// GroupField, ObjectL0 to ObjectL3, ObjectID.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            char[] characters = values.ToCharArray(0, values.Length);
            string[] specs = fieldSpecs.Split(';');
            // Fourteen empty slots, so a shorter fieldSpecs leaves the missing fields empty and
            // they are skipped. fieldSpecs must have at most 14 parts, because CopyTo throws when
            // the array is too short, and that happens before the try below.
            string[] positions = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            specs.CopyTo(positions, 0);
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // Any exception stops the filling without notice. Examples are a position beyond
                // the id length, a hex digit 0 (which gives index -1), a non-hex character, or a
                // meas.Object that is not a MeasurementObject01. Fields assigned before the
                // exception keep their characters.
                try
                {
                    if (positions[0] != "")
                    {
                        // Each character of a position string is one hex digit giving a 1-based
                        // index into the id, and the picked characters are appended to the field's
                        // current value. Example: id "AB12CDEFGHKL" with positions "25B" picks
                        // indices 1, 4 and 10, which gives "BCK".
                        for (int j = 0; j < positions[0].Length; j++)
                        {
                            meas.Reference = meas.Reference + characters[int.Parse(positions[0].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[1] != "")
                    {
                        // Uses the same hex-position scheme as Reference, with characters appended
                        // to Relation on the MeasurementObject01.
                        for (int k = 0; k < positions[1].Length; k++)
                        {
                            (meas.Object as MeasurementObject01).Relation = (meas.Object as MeasurementObject01).Relation + characters[int.Parse(positions[1].Substring(k, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    // positions[2] to positions[5] feed L0, L1, L2 and L3 in turn.
                    if (positions[2] != "")
                    {
                        for (int m = 0; m < positions[2].Length; m++)
                        {
                            (meas.Object as MeasurementObject01).L0 = (meas.Object as MeasurementObject01).L0 + characters[int.Parse(positions[2].Substring(m, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[3] != "")
                    {
                        for (int n = 0; n < positions[3].Length; n++)
                        {
                            (meas.Object as MeasurementObject01).L1 = (meas.Object as MeasurementObject01).L1 + characters[int.Parse(positions[3].Substring(n, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[4] != "")
                    {
                        for (int p = 0; p < positions[4].Length; p++)
                        {
                            (meas.Object as MeasurementObject01).L2 = (meas.Object as MeasurementObject01).L2 + characters[int.Parse(positions[4].Substring(p, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[5] != "")
                    {
                        for (int q = 0; q < positions[5].Length; q++)
                        {
                            (meas.Object as MeasurementObject01).L3 = (meas.Object as MeasurementObject01).L3 + characters[int.Parse(positions[5].Substring(q, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    // positions[6], [7] and [8] feed Distribution, EarthLeakSwitch and GroupField.
                    if (positions[6] != "")
                    {
                        for (int r = 0; r < positions[6].Length; r++)
                        {
                            (meas.Object as MeasurementObject01).Distribution = (meas.Object as MeasurementObject01).Distribution + characters[int.Parse(positions[6].Substring(r, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[7] != "")
                    {
                        for (int s = 0; s < positions[7].Length; s++)
                        {
                            (meas.Object as MeasurementObject01).EarthLeakSwitch = (meas.Object as MeasurementObject01).EarthLeakSwitch + characters[int.Parse(positions[7].Substring(s, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[8] != "")
                    {
                        for (int t = 0; t < positions[8].Length; t++)
                        {
                            (meas.Object as MeasurementObject01).GroupField = (meas.Object as MeasurementObject01).GroupField + characters[int.Parse(positions[8].Substring(t, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    // positions[9] to positions[12] feed ObjectL0 to ObjectL3.
                    if (positions[9] != "")
                    {
                        for (int u = 0; u < positions[9].Length; u++)
                        {
                            (meas.Object as MeasurementObject01).ObjectL0 = (meas.Object as MeasurementObject01).ObjectL0 + characters[int.Parse(positions[9].Substring(u, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[10] != "")
                    {
                        for (int v = 0; v < positions[10].Length; v++)
                        {
                            (meas.Object as MeasurementObject01).ObjectL1 = (meas.Object as MeasurementObject01).ObjectL1 + characters[int.Parse(positions[10].Substring(v, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[11] != "")
                    {
                        for (int w = 0; w < positions[11].Length; w++)
                        {
                            (meas.Object as MeasurementObject01).ObjectL2 = (meas.Object as MeasurementObject01).ObjectL2 + characters[int.Parse(positions[11].Substring(w, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (positions[12] != "")
                    {
                        for (int x = 0; x < positions[12].Length; x++)
                        {
                            (meas.Object as MeasurementObject01).ObjectL3 = (meas.Object as MeasurementObject01).ObjectL3 + characters[int.Parse(positions[12].Substring(x, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    // The last spec, positions[13], builds ObjectID from the id characters.
                    if (positions[13] != "")
                    {
                        for (int y = 0; y < positions[13].Length; y++)
                        {
                            (meas.Object as MeasurementObject01).ObjectID = (meas.Object as MeasurementObject01).ObjectID + characters[int.Parse(positions[13].Substring(y, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
