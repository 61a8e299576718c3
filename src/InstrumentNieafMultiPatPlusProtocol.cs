/*
 * Parses a labelled text dump into coded measurement values and flags the measurement as failed
 * when a checked reading ends in "F". Process gives each carriage-return line to the first label
 * in descr it contains, with a filter that drops some value lines. It strips the label, normalises
 * a leading decimal point and merges repeated readings per code. A TESTSTR.AARD. line is held
 * until the next AARD line, which records it under code 124, and TEKST lines build a multi-line
 * note. Afterwards the APP NR value feeds setObject, DATUM sets the date, and the note is appended
 * to meas.Note.
 */
using System;
using System.Runtime.InteropServices;

namespace Selvivo.Instruments
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class InstrumentNieafMultiPatPlusProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Labels in lookup order, with index i paired with codes[i]. TESTSTR.AARD. comes before
        /// AARD, so that line is not read as an earth reading.
        /// </summary>
        private string[] descr;
        /// <summary>
        /// Text of the first TEKST line from the latest Process call that had one. It stays on the
        /// instance between calls.
        /// </summary>
        private string firstNote = "";

        public InstrumentNieafMultiPatPlusProtocol()
        {
            descr = new string[] { "TEST NUMMER", "DATUM", "APP NR", "TEST MODUS", "VISUELE CONTR.", "TESTSTR.AARD.", "AARD", "ISO", "A.LEK", "LEK STR", "BELAST", "GEBR.", "TEKST" };
            codes = new int[] { 244, 245, 246, 247, 248, 249, 250, 251, 252, 253, 254, 255, 475 };
        }

        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            string[] source = meas.Data.Split('\r');
            int valueCount = 0;
            // Latest TESTSTR.AARD. text, kept for the next AARD line. It is never cleared, so
            // later AARD lines record it again.
            string resultBuffer = "";
            string note = "";
            // Number of TEKST lines seen so far; only the first one sets firstNote.
            int firstNoteLine = 0;
            meas.Result = (int)EnumResult.OK;
            for (int k = 0; k < source.Length; k++)
            {
                source[k] = source[k].Replace('\r', ' ').Trim();
                if (meas.Values.Length == valueCount)
                {
                    MeasurementValue[] enlargedValues = new MeasurementValue[meas.Values.Length + 20];
                    meas.Values.CopyTo(enlargedValues, 0);
                    meas.Values = new MeasurementValue[enlargedValues.Length];

                    enlargedValues.CopyTo(meas.Values, 0);
                }
                for (int i = 0; i < descr.Length; i++)
                {
                    string[] descrParts = descr[i].Split(';');
                    // Any part contained in the line counts as a match. No label here contains
                    // ';', so this is a plain substring test.
                    bool matched = false;
                    for (int m = 0; m < descrParts.Length; m++)
                    {
                        if (source[k].IndexOf(descrParts[m]) > -1)
                        {
                            matched = true;
                            break;
                        }
                    }
                    // Codes 249 to 254 reject a line that is empty or ends in " A" or " V", and
                    // the other codes keep their match. Example: "LEK STR 0.30 A" contains "LEK
                    // STR" but ends in " A", so code 253 is dropped and the scan tries the later
                    // labels.
                    if (((codes[i] > 248) && (codes[i] != 255)) && ((codes[i] != 475) && ((codes[i] <= 248) || source[k].Equals("") || source[k].EndsWith(" A") || source[k].EndsWith(" V"))))
                    {
                        matched = false;
                    }
                    if (matched)
                    {
                        string fieldValue = "";
                        bool storeValue = true;
                        switch (codes[i])
                        {
                            case 244:
                                fieldValue = source[k].Replace("TEST NUMMER", "").Trim();
                                break;

                            case 245:
                                fieldValue = source[k].Replace("DATUM", "").Trim();
                                break;

                            case 246:
                                fieldValue = source[k].Replace("APP NR", "").Trim();
                                break;

                            case 247:
                                fieldValue = source[k].Replace("TEST MODUS", "").Trim();
                                break;

                            case 248:
                                fieldValue = source[k].Replace("VISUELE CONTR.", "").Trim();
                                // Recorded under 465, or under 471 when the value is exactly "F",
                                // with the OK result text either way. Nothing is stored under 248.
                                int codeValue = 465;
                                if (fieldValue == "F")
                                {
                                    codeValue = 471;
                                }
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = codeValue;
                                meas.Values[valueCount].Value = Selvivo.Instruments.Resources.Messages.Result_OK;
                                valueCount++;
                                storeValue = false;
                                break;

                            case 249:
                                // '!' in the device text is shown as '±'. The value then waits for
                                // an AARD line.
                                resultBuffer = source[k].Replace("TESTSTR.AARD.", "").Replace("!", "±").Trim();
                                storeValue = false;
                                break;

                            case 250:
                                // Records the pending text under 124 rather than 249. When a value
                                // is already stored there, it keeps the string that sorts first by
                                // CompareTo.
                                if (resultBuffer != "")
                                {
                                    string test = meas.getValue(124);
                                    if (test == null)
                                    {
                                        meas.Values[valueCount] = new MeasurementValue();
                                        meas.Values[valueCount].Code = 124;
                                        meas.Values[valueCount].Value = resultBuffer;
                                        valueCount++;
                                    }
                                    else if (test.CompareTo(resultBuffer) > 0)
                                    {
                                        meas.setValue(124, resultBuffer);
                                    }
                                }
                                fieldValue = source[k].Replace("AARD", "").Trim();
                                // Only a value starting with '.' is changed. With a comma
                                // separator ".25" becomes "0,25", while "1.25" keeps its point.
                                if (fieldValue.StartsWith("."))
                                {
                                    fieldValue = fieldValue.Replace(".", "0" + StringParser.NumberDecimalSeparator);
                                }
                                break;

                            case 251:
                                fieldValue = source[k].Replace("ISO", "").Trim();
                                if (fieldValue.StartsWith("."))
                                {
                                    fieldValue = fieldValue.Replace(".", "0" + StringParser.NumberDecimalSeparator);
                                }
                                break;

                            case 252:
                                fieldValue = source[k].Replace("A.LEK", "").Trim();
                                if (fieldValue.StartsWith("."))
                                {
                                    fieldValue = fieldValue.Replace(".", "0" + StringParser.NumberDecimalSeparator);
                                }
                                break;

                            case 253:
                                fieldValue = source[k].Replace("LEK STR", "").Trim();
                                if (fieldValue.StartsWith("."))
                                {
                                    fieldValue = fieldValue.Replace(".", "0" + StringParser.NumberDecimalSeparator);
                                }
                                break;

                            case 254:
                                fieldValue = source[k].Replace("BELAST", "").Trim();
                                if (fieldValue.StartsWith("."))
                                {
                                    fieldValue = fieldValue.Replace(".", "0" + StringParser.NumberDecimalSeparator);
                                }
                                break;

                            case 255:
                                fieldValue = source[k].Replace("GEBR.", "").Trim();
                                break;

                            case 475:
                                // Each TEKST line is added with a trailing newline, so the note
                                // keeps one line per entry.
                                note = note + source[k].Replace("TEKST", "").Trim() + Environment.NewLine;
                                fieldValue = note;
                                if (firstNoteLine == 0)
                                {
                                    firstNote = source[k].Replace("TEKST", "").Trim();
                                }
                                firstNoteLine++;
                                break;
                        }
                        if (storeValue)
                        {
                            // Stored value for this code, or null on its first reading. Values
                            // keep any trailing "F", which the next two branches compare.
                            string test2 = meas.getValue(codes[i]);
                            if (test2 == null)
                            {
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = codes[i];
                                meas.Values[valueCount].Value = fieldValue;
                                valueCount++;
                            }
                            else if (source[k].EndsWith("F") && (test2.EndsWith("F") == false))
                            {
                                // A failing line replaces a passing stored value. A passing line
                                // never replaces a failing one, because neither branch runs in
                                // that case.
                                meas.setValue(codes[i], fieldValue);
                            }
                            else if (source[k].EndsWith("F") || (!test2.EndsWith("F")))
                            {
                                // Earth, load and the note keep their largest value, with HIGH or
                                // HOOG ranked on top. The note is compared by string CompareTo and
                                // the readings by CompareReadings.
                                if (((codes[i] == 250) || (codes[i] == 254)) || (codes[i] == 475))
                                {
                                    if ((fieldValue == "HIGH") || (fieldValue == "HOOG"))
                                    {
                                        if ((test2 != "HIGH") && (test2 != "HOOG"))
                                        {
                                            meas.setValue(codes[i], fieldValue);
                                        }
                                    }
                                    else if (((test2 != "HIGH") && (test2 != "HOOG")) && ((codes[i] == 475 ? test2.CompareTo(fieldValue) : CompareReadings(test2, fieldValue)) < 0))
                                    {
                                        meas.setValue(codes[i], fieldValue);
                                    }
                                }
                                else if ((fieldValue != "HIGH") && (fieldValue != "HOOG"))
                                {
                                    // All other stored codes keep their smallest value. A stored
                                    // HIGH or HOOG gives way to any other reading, and a new HIGH
                                    // or HOOG changes nothing.
                                    if ((test2 != "HIGH") && (test2 != "HOOG"))
                                    {
                                        if (CompareReadings(test2, fieldValue) > 0)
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
                        // Codes 248 and 250 to 255 fail the whole measurement when their line ends
                        // in "F". Code 249 and the header codes never do.
                        if (((codes[i] == 248) || (codes[i] == 250) || (codes[i] == 251) || (codes[i] == 252) || (codes[i] == 253) || (codes[i] == 254) || (codes[i] == 255)) && source[k].EndsWith("F"))
                        {
                            meas.Result = (int)EnumResult.FAIL;
                        }
                        break;
                    }
                }
            }
            // Read after the scan because setObject needs the APP NR value (246); it is null when
            // no such line was found.
            string objectIdValue = meas.getValue(246);

            setObject(ref meas, objectIdValue, fieldSpecs);
            // Stores the index of the last filled slot, or -1 when nothing was stored.
            meas.ValueCount = valueCount -= 1;
            // Keeps the date part of the parsed DATUM string, up to its first space.
            meas.Date = StringParser.ParseDateTime(meas.getValue(245)).ToString().Substring(0, StringParser.ParseDateTime(meas.getValue(245)).ToString().IndexOf(" ", 0));
            // Appends the joined TEKST note, including its trailing newline, to any note the
            // measurement already has.
            meas.Note += meas.getValue(475) == null ? "" : meas.getValue(475);

            return true;
        }

        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            // fieldSpecs must split into at most 14 parts, because CopyTo into the 14-slot array
            // throws otherwise.
            string[] specs = fieldSpecs.Split(';');
            string[] positions = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            specs.CopyTo(positions, 0);
            // E_Install measurements are left alone. FM_Device sets ObjectID on a
            // MeasurementObject02, and other types set it on a MeasurementObject03. A mismatched
            // meas.Object makes the as cast yield null, and the exception from the assignment is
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
