/*
 * Parses a labelled text dump into coded measurement values and records whether any checked
 * reading failed. Process splits the data on carriage returns and gives each line to the first
 * label in descr it contains. It strips the label to get the value and merges repeated readings
 * per code; a trailing "F" marks a failed reading. A TESTSTR line is held back until the next AARD
 * line, which records it under code 110. After the scan, the APP NR value becomes the object id
 * through setObject, the APP NR and TEST MODUS values become device-type fields, and the DATUM
 * value sets the date.
 */
namespace Selvivo.Instruments
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class InstrumentNieafMT624SProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Labels in lookup order, with index i paired with codes[i]. OPP.AARD comes before AARD,
        /// so a line containing "OPP.AARD" goes to code 111 rather than 112.
        /// </summary>
        private string[] descr;

        public InstrumentNieafMT624SProtocol()
        {
            descr = new string[] { "TESTNUMMER", "DATUM", "APP NR", "TEST MODUS", "VISUELE CONTROLE", "TESTSTR", "OPP.AARD", "AARD", "ISO", "DIEL", "BEL.", "LEK.", "SPANNINGSVAL", "GEBR.", "TEKST" };
            // Codes are not in label order: TEST MODUS maps to 118 and GEBR. to 108. The switch in
            // Process and the failure check near its end select by these numbers.
            codes = new int[] { 105, 106, 107, 118, 109, 110, 111, 112, 113, 114, 115, 116, 117, 108, 475 };
        }

        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            string[] source = meas.Data.Split('\r');
            int valuesCount = 0;
            // Latest TESTSTR text. It is never reset, so every later AARD line records it again.
            string modeComparisonResultString = "";
            // Running concatenation of all TEKST lines, joined with nothing between them.
            string note = "";
            // Starts as OK and becomes FAIL when a checked reading line ends in "F"; nothing sets
            // it back to OK.
            meas.Result = (int)EnumResult.OK;
            for (int k = 0; k < source.Length; k++)
            {
                source[k] = source[k].Replace('\r', ' ').Trim();
                // When the array is full it grows by 20 slots, and the values already stored are
                // copied across in order. The check runs once per line, before any label is
                // matched.
                if (meas.Values.Length == valuesCount)
                {
                    MeasurementValue[] enlargedValues = new MeasurementValue[meas.Values.Length + 20];
                    meas.Values.CopyTo(enlargedValues, 0);
                    meas.Values = new MeasurementValue[enlargedValues.Length];

                    enlargedValues.CopyTo(meas.Values, 0);
                }

                for (int i = 0; i < descr.Length; i++)
                {
                    string[] descrParts = descr[i].Split(';');
                    bool matched = true;
                    for (int m = 0; m < descrParts.Length; m++)
                    {
                        // Every code in this table is 118 or lower or equals 475, so the first
                        // group is always true. A line therefore matches when it contains the
                        // label. An empty line contains no label and matches nothing.
                        if (((codes[i] <= 118) || (codes[i] == 108) || (codes[i] == 475) || ((((codes[i] > 118) && !source[k].Equals("")) && !source[k].EndsWith(" A")) && !source[k].EndsWith(" V"))) && (source[k].IndexOf(descrParts[m]) <= -1))
                        {
                            matched = false;
                            break;
                        }
                    }
                    if (matched)
                    {
                        string fieldValue = "";
                        // A case sets this to false when it has already recorded its value itself
                        // or deferred it.
                        bool storeValue = true;
                        switch (codes[i])
                        {
                            case 105:
                                fieldValue = source[k].Replace("TESTNUMMER", "").Trim();
                                break;

                            case 106:
                                fieldValue = source[k].Replace("DATUM", "").Trim();
                                break;

                            case 107:
                                fieldValue = source[k].Replace("APP NR", "").Trim();
                                break;

                            case 108:
                                fieldValue = source[k].Replace("GEBR.", "").Trim();
                                break;

                            case 109:
                                fieldValue = source[k].Replace("VISUELE CONTROLE", "").Trim();
                                // The visual check is stored under 465, or under 471 when the
                                // value is exactly "F". In both cases the stored text is the OK
                                // result message, and nothing is stored under 109.
                                int codeValue = 465;
                                if (fieldValue == "F")
                                {
                                    codeValue = 471;
                                }
                                meas.Values[valuesCount] = new MeasurementValue();
                                meas.Values[valuesCount].Code = codeValue;
                                meas.Values[valuesCount].Value = Selvivo.Instruments.Resources.Messages.Result_OK;
                                valuesCount++;
                                storeValue = false;
                                break;

                            case 110:
                                // The TESTSTR value is held back and recorded only when an AARD
                                // line follows.
                                modeComparisonResultString = source[k].Replace("TESTSTR", "").Trim();
                                storeValue = false;
                                break;

                            case 111:
                                fieldValue = source[k].Replace("OPP.AARD", "").Trim();
                                // Keeps the text before "sq": "OPP.AARD 1.5sq" gives "1.5", then
                                // "1,5" with a comma separator. The line must contain "sq",
                                // because IndexOf returns -1 otherwise and Substring throws.
                                fieldValue = fieldValue.Substring(0, fieldValue.IndexOf("sq", 0)).Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 112:
                                // Records the pending TESTSTR text under 110. When a value is
                                // already stored there, it keeps whichever string sorts first by
                                // CompareTo.
                                if (modeComparisonResultString != "")
                                {
                                    string modeComparisonCurrentResult = meas.getValue(110);
                                    if (modeComparisonCurrentResult == null)
                                    {
                                        meas.Values[valuesCount] = new MeasurementValue();
                                        meas.Values[valuesCount].Code = 110;
                                        meas.Values[valuesCount].Value = modeComparisonResultString;
                                        valuesCount++;
                                    }
                                    else if (modeComparisonCurrentResult.CompareTo(modeComparisonResultString) > 0)
                                    {
                                        meas.setValue(110, modeComparisonResultString);
                                    }
                                }
                                fieldValue = source[k].Replace("AARD", "").Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 113:
                                fieldValue = source[k].Replace("ISO", "").Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 114:
                                fieldValue = source[k].Replace("DIEL", "").Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 115:
                                fieldValue = source[k].Replace("BEL.", "").Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 116:
                                fieldValue = source[k].Replace("LEK.", "").Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 117:
                                fieldValue = source[k].Replace("SPANNINGSVAL", "").Trim();
                                fieldValue = fieldValue.Replace(".", StringParser.NumberDecimalSeparator);
                                break;

                            case 118:
                                fieldValue = source[k].Replace("TEST MODUS", "").Trim();
                                break;

                            case 475:
                                // Each TEKST line's trimmed text is appended to the running note.
                                note += source[k].Replace("TEKST", "").Trim();
                                fieldValue = note;
                                break;
                        }
                        if (storeValue)
                        {
                            // Stored value for this code, or null on its first reading. Readings
                            // keep any trailing "F", and the checks below use it to tell failed
                            // values from passing ones.
                            string currentFieldValue = meas.getValue(codes[i]);
                            if (currentFieldValue == null)
                            {
                                meas.Values[valuesCount] = new MeasurementValue();
                                meas.Values[valuesCount].Code = codes[i];
                                meas.Values[valuesCount].Value = fieldValue;
                                valuesCount++;
                            }
                            else if (codes[i] == 475)
                            {
                                // The running note replaces the one stored so far.
                                meas.setValue(codes[i], fieldValue);
                            }
                            else if (source[k].EndsWith("F") && (currentFieldValue.EndsWith("F") == false))
                            {
                                // A failed reading replaces a passing one. Example: stored "1,5"
                                // and the line "ISO 0.2 F" store "0,2 F". When the stored value
                                // failed and the new one passes, neither branch runs, so the
                                // failed value stays.
                                meas.setValue(codes[i], fieldValue);
                            }
                            else if (source[k].EndsWith("F") || (!currentFieldValue.EndsWith("F")))
                            {
                                // Earth and dielectric keep the largest reading and the rest keep
                                // the smallest, compared as numbers when both parse, else as strings.
                                // "HIGH" or "HOOG" counts as the top value.
                                if ((codes[i] == 112) || (codes[i] == 114))
                                {
                                    if ((fieldValue == "HIGH") || (fieldValue == "HOOG"))
                                    {
                                        if ((currentFieldValue != "HIGH") && (currentFieldValue != "HOOG"))
                                        {
                                            meas.setValue(codes[i], fieldValue);
                                        }
                                    }
                                    else if (((currentFieldValue != "HIGH") && (currentFieldValue != "HOOG")) && (CompareReadings(currentFieldValue, fieldValue) < 0))
                                    {
                                        meas.setValue(codes[i], fieldValue);
                                    }
                                }
                                else if ((fieldValue != "HIGH") && (fieldValue != "HOOG"))
                                {
                                    // For the remaining codes, a stored HIGH or HOOG gives way to
                                    // any other reading, while a new HIGH or HOOG changes nothing.
                                    if ((currentFieldValue != "HIGH") && (currentFieldValue != "HOOG"))
                                    {
                                        if (CompareReadings(currentFieldValue, fieldValue) > 0)
                                        {
                                            meas.setValue(codes[i], fieldValue);
                                        }
                                    }
                                    else
                                    {
                                        meas.setValue(codes[i], fieldValue);
                                    }
                                }
                            }
                        }
                        // Lines for codes 109 and 112 to 117 that end in "F" fail the whole
                        // measurement. Lines for the other labels never change the result.
                        if (((codes[i] == 109) || (codes[i] == 112) || (codes[i] == 113) || (codes[i] == 114) || (codes[i] == 115) || (codes[i] == 116) || (codes[i] == 117)) && source[k].EndsWith("F"))
                        {
                            meas.Result = (int)EnumResult.FAIL;
                        }
                        // The first matching label ends the scan for this line.
                        break;
                    }
                }
            }
            // setObject has to run after the scan because it reads the APP NR value (107) gathered
            // there. The value is null when no APP NR line appeared.
            string objectIdValue = meas.getValue(107);
            setObject(ref meas, objectIdValue, fieldSpecs);
            GetMeasurementDeviceTypeFieldValues(ref meas);

            // Stores the index of the last filled slot rather than a count, or -1 when nothing was
            // stored.
            meas.ValueCount = valuesCount -= 1;
            // Parses the DATUM value and keeps its default string form up to the first space,
            // which is the date part without the time.
            meas.Date = StringParser.ParseDateTime(meas.getValue(106)).ToString().Substring(0, StringParser.ParseDateTime(meas.getValue(106)).ToString().IndexOf(" ", 0));

            return true;
        }

        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        protected internal void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            // Adds device-type field "1" with the APP NR value and field "2" with the TEST MODUS
            // value. Either one is null when its line was absent.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(107)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(118)));
        }

        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            // fieldSpecs must split into at most 14 parts, because CopyTo into the 14-slot array
            // throws otherwise.
            string[] specs = fieldSpecs.Split(';');
            string[] positions = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            specs.CopyTo(positions, 0);
            // E_Install measurements are left alone. FM_Device sets ObjectID on a
            // MeasurementObject02, and any other type sets it on a MeasurementObject03. If
            // meas.Object is not that type, the as cast yields null and the resulting exception is
            // caught and ignored.
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    try
                    {
                        (meas.Object as MeasurementObject02).ObjectID = values;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        (meas.Object as MeasurementObject03).ObjectID = values;
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
