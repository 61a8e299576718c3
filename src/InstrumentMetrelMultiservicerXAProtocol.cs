/*
 * Turns raw instrument records into a populated Measurement. A record is a string whose first
 * eight characters are a prefix holding status and count bytes, followed by fields separated by
 * NUL characters. Process handles one self-contained record: fixed fields become numbered
 * MeasurementValues, tagged "R" and "F" fields become results and a pass flag, and the test-code
 * field is expanded into configuration values by CreateMeasurementValuesForTestCode.
 * ProcessHeaderLines handles a header line followed by a counted run of result lines in a string
 * array, and returns the index where the next block begins. Both paths build a list plus a running
 * count, store them in meas.Values and meas.ValueCount, copy id 824 into meas.Note, and only then
 * fill the measurement object and the device-type field list from the stored values.
 */
using Selvivo.Instruments.Resources;
using System;
using System.Collections.Generic;
using Measurement = Selvivo.Instruments.Measurement;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Declares no fields, so every method works only on the Measurement and the strings passed to
    /// it. Calls on one instance do not affect each other through state held in this class.
    /// </summary>
    class InstrumentMetrelMultiservicerXAProtocol : Selvivo.Instruments.InstrumentProtocol
    {
        /// <summary>
        /// Parses meas.Data as one complete record. Data must be longer than 8 characters and must
        /// split into at least 17 fields, or Substring and the fixed indexing throw. Character 5 of
        /// the raw string is the status byte. Fields 0 to 16 become ids 815 to 831 in that order,
        /// tagged fields from index 18 add results and the limit flag, and field 6 is expanded as a
        /// test code. Every path that does not throw returns true. fieldSpecs is never read.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            // Values are appended in the order they are met and no id is checked for an earlier
            // entry. If the test-code expansion writes an id that already exists, the list ends up
            // holding both entries.
            List<MeasurementValue> measurementvaluelist = new List<MeasurementValue>();
            // Reused for each tagged field. Every case assigns a new instance before adding it, so
            // no value object is shared between two list entries.
            MeasurementValue measurementvalue = null;
            // Running total, incremented once per append in this method. It is handed to the
            // test-code expansion, which returns it with its own additions, and is then reduced by
            // one before it is stored.
            int valuecount = 0;

            // Raw characters of the whole record, prefix included. They are used only to read the
            // status byte at index 5, which lies inside the prefix that the split below drops.
            char[] id = meas.Data.ToCharArray();
            // Drops the 8-character prefix and splits on NUL. StringSplitOptions.None keeps empty
            // pieces, so an empty field still occupies its slot and every later index stays
            // aligned. For example "a\0\0b" yields three entries, the middle one empty, and field
            // 2 is still "b".
            string[] measurementfieldvalues = meas.Data.Substring(8).Split(new string[] {"\0"}, StringSplitOptions.None); //measurement has two headerline + one measurement line

            // Only the exact byte values 0x01 and 0x00 are matched. Every other value of character
            // 5 falls to the last branch, so an unknown status byte is recorded as Result 2 rather
            // than raising an error.
            if (id[5] == 0x01) //PASS
            {
                meas.Result = 1;
            }
            else if (id[5] == 0x00) //ABORT
            {
                meas.Result = 3;
            }
            else //FAIL
            {
                meas.Result = 2;
            }

            // A constant offset of zero added to every fixed index below. With j at zero, the
            // fixed fields are read from positions 0 to 16 of the split array.
            int j = 0;

            // Fixed fields take consecutive ids, 815 for position 0 up to 831 for position 16.
            // Each append is paired with an increment, so after this block valuecount is 17 and
            // equals the list length.
            measurementvaluelist.Add(new MeasurementValue(815, measurementfieldvalues[0+j].ToString())); //objectID
            valuecount++;

            // Position 1 is stored as 816. setObject later copies the same raw position into L1,
            // and the device-type list copies id 816 into key "2".
            measurementvaluelist.Add(new MeasurementValue(816, measurementfieldvalues[1+j].ToString())); //L1
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(817, measurementfieldvalues[2+j].ToString())); //L2
            valuecount++;

            // Position 3 is stored as 818, which the device-type list later copies into key "4".
            measurementvaluelist.Add(new MeasurementValue(818, measurementfieldvalues[3+j].ToString())); //Location
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(819, measurementfieldvalues[4+j].ToString())); //Memory
            valuecount++;

            // Position 5 is kept whole as 820. It is also split further below into meas.Time and
            // meas.Date when it is long enough.
            measurementvaluelist.Add(new MeasurementValue(820, measurementfieldvalues[5+j].ToString())); //Time
            valuecount++;

            // Position 6 is stored here as 821. The same text is passed unchanged to
            // CreateMeasurementValuesForTestCode near the end of the method, and setObject copies
            // it into Testcode.
            measurementvaluelist.Add(new MeasurementValue(821, measurementfieldvalues[6+j].ToString())); //Testcode
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(822, measurementfieldvalues[7+j].ToString())); //Setup
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(823, measurementfieldvalues[8+j].ToString())); //Tester
            valuecount++;

            // Position 9 is stored as 824. After Values is assigned, it is read back to set
            // meas.Note and to fill device-type key "8".
            measurementvaluelist.Add(new MeasurementValue(824, measurementfieldvalues[9+j].ToString())); //Note (has priority over record note)
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(825, measurementfieldvalues[10+j].ToString())); //Location Line
            valuecount++;

            // Positions 11 to 16 (ids 826 to 831) feed device-type keys "10" to "15". Positions 14
            // and 15 are also copied raw into ObjectBrand and ObjectType by setObject.
            measurementvaluelist.Add(new MeasurementValue(826, measurementfieldvalues[11+j].ToString())); //Phase
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(827, measurementfieldvalues[12+j].ToString())); //System
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(828, measurementfieldvalues[13+j].ToString())); //Class
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(829, measurementfieldvalues[14+j].ToString())); //No. of Conduct
            valuecount++;

            measurementvaluelist.Add(new MeasurementValue(830, measurementfieldvalues[15+j].ToString())); //CSA
            valuecount++;

            // Position 16 is the last fixed field. Position 17 is read neither by this block nor
            // by the tag loop, which starts at 18.
            measurementvaluelist.Add(new MeasurementValue(831, measurementfieldvalues[16+j].ToString())); //Length
            valuecount++;

            // Splits the time field only when it has more than 6 characters, so Substring(6)
            // always has text to start from. A shorter or empty field leaves meas.Time and
            // meas.Date as they were before the call.
            if (measurementfieldvalues[5 + j].ToString().Length > 6)
            {
                // The first five characters become the time, for example "hh:mm". Character 5 is
                // skipped as the separator between time and date.
                meas.Time = measurementfieldvalues[5+j].ToString().Substring(0, 5); //time
                // Everything from index 6 onward, trimmed and with every dot replaced by a hyphen,
                // becomes the date. A remainder "dd.mm.yyyy " becomes "dd-mm-yyyy".
                meas.Date = measurementfieldvalues[5+j].ToString().Substring(6).Trim().Replace(".", "-"); //date
            }

            // Inspects every field from index 18 to the end. Fields that start with neither "R"
            // nor "F", and tagged fields whose code matches no case, are ignored without error. An
            // empty field fails both StartsWith tests, so empty trailing pieces from the split are
            // harmless.
            for (int i = 18; i < measurementfieldvalues.Length; i++)
            {
                // Layout of a tagged field: character 0 is the tag and character 1 is the code the
                // switches compare. For results, character 2 is skipped and characters 3 onward
                // carry the value text. For flags, character 2 holds the state byte.
                char[] measurementfieldid = measurementfieldvalues[i].ToCharArray();

                // An "R" field carries a numeric result. Its character 1 is cast to int and
                // compared with the integer values of the result enumeration.
                if (measurementfieldvalues[i].ToString().StartsWith("R")) // measurement results, right for resistance 
                {
                    // An "R" field must have at least two characters, or reading character 1
                    // throws. A code with no matching case leaves measurementvalue untouched and
                    // adds nothing.
                    switch ((int)measurementfieldid[1])
                    {
                        // Every result case follows the same steps: create a value under the
                        // mapped id, append characters 3 to the end, replace "." with the
                        // configured decimal separator, then add the value and count it. Only the
                        // id differs between cases, so a new result needs just a new case with its
                        // id.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RLO_OHM:
                            measurementvalue = new MeasurementValue(802);
                            // Copies characters from index 3 onward one at a time. A field made of
                            // tag, code, one skipped character and "0.52" contributes exactly
                            // "0.52" to the value text.
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            // Instrument text uses "." as its decimal point. Replacing it with
                            // StringParser.NumberDecimalSeparator stores the number in the
                            // configured format, so "0.52" becomes "0,52" when that separator is a
                            // comma and stays unchanged when it is a dot.
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // The insulation result maps to 803. The copying and separator steps are
                        // the same as for 802, and ProcessHeaderLines uses the same id for this
                        // code.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RISO_ISOLATION:
                            measurementvalue = new MeasurementValue(803);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // The loop resistance result maps to 804, the same id ProcessHeaderLines
                        // uses.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_LOOP_OHM:
                            measurementvalue = new MeasurementValue(804);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // Line-to-neutral Zs goes to 805 and line-to-line Zs to 806 in the next
                        // case. Both paths use this pair of ids.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZS_OHM_L_N:
                            measurementvalue = new MeasurementValue(805);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZS_OHM_L_L:
                            measurementvalue = new MeasurementValue(806);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // RS line-to-neutral maps to 807. ProcessHeaderLines also has a separate
                        // RESULT_RS_OHM case that writes 927, and this path does not handle that
                        // code.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RS_OHM_L_N:
                            measurementvalue = new MeasurementValue(807);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // The short-circuit current result maps to 896, outside the 802–814 run
                        // used by the neighbouring cases. ProcessHeaderLines uses the same id for
                        // it.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_SHORT_CIRCUIT_CURRENT:
                            measurementvalue = new MeasurementValue(896);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;
                            
                        // Fault-loop impedance maps to 809 in this single-record path.
                        // ProcessHeaderLines stores the same code under 919 and uses 809 for the
                        // combination short-circuit current instead.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_FAULTLOOP_IMPEDANCE:
                            measurementvalue = new MeasurementValue(809);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // Prospective earth fault current maps to 810, as it does in
                        // ProcessHeaderLines.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_PROSPECTIVE_EARTH_FAULT_CURRENT:
                            measurementvalue = new MeasurementValue(810);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // Nominal voltage, measured voltage and frequency take 811, 812 and 813,
                        // the same ids as in the header path.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_NOMINAL_VOLTAGE:
                            measurementvalue = new MeasurementValue(811);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_MEASURED_VOLTAGE:
                            measurementvalue = new MeasurementValue(812);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_FREQUENCY:
                            measurementvalue = new MeasurementValue(813);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;

                        // This is the last result code handled here. Codes that ProcessHeaderLines
                        // also accepts, such as temperature, stray resistance and compensated
                        // voltages, fall out of this switch, and those fields are dropped.
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_TEMPERATURE_COEF:
                            measurementvalue = new MeasurementValue(814);
                            for (int k = 3; k < measurementfieldid.Length; k++)
                            {
                                measurementvalue.Value += measurementfieldid[k].ToString();
                            }
                            measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;
                    }
                }

                else if (measurementfieldvalues[i].ToString().StartsWith("F"))
                {
                    // Flag fields use character 1 as the flag code and character 2 as its state.
                    // Only the limit-passed flag is recognised, and other flag codes add nothing.
                    switch ((int)measurementfieldid[1])
                    {
                        case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementFlags.FLAG_LIMIT_PASSED:
                            // Stored under 801 as a localized Yes or No text, not as the raw byte.
                            measurementvalue = new MeasurementValue(801);

                            // Only the byte 0x01 counts as passed, and any other character at
                            // position 2 yields the No text. A flag field shorter than three
                            // characters throws here.
                            if (measurementfieldid[2] == 0x01)
                            {
                                measurementvalue.Value = Messages.Result_Yes;
                            }
                            else
                            {
                                measurementvalue.Value = Messages.Result_No;
                            }
                            measurementvaluelist.Add(measurementvalue);
                            valuecount++;
                            break;
                    }
                }
            }

            // Expands the test-code text from position 6 into configuration values. They are
            // appended to the same list, and the returned count includes them. A trimmed code
            // shorter than 36 characters adds nothing and returns the count unchanged.
            valuecount = CreateMeasurementValuesForTestCode(ref measurementvaluelist, valuecount, measurementfieldvalues[6 + j].ToString());

            // Values is assigned before the getValue lookup for the note and before setObject and
            // the device-type fill, all of which query meas after this line. Keep that order when
            // adding further lookups.
            meas.Values = measurementvaluelist.ToArray();
            // ValueCount is one less than the number of entries appended. With 17 fixed fields,
            // two results and a test code under 36 characters, the list holds 19 entries and
            // ValueCount becomes 18. The chained assignment also writes the reduced value back
            // into valuecount.
            meas.ValueCount = valuecount = valuecount - 1;
            // Overwrites meas.Note with id 824 taken from position 9, so the record's own note
            // replaces any note set before this call.
            meas.Note = meas.getValue(824); //Note has priority

            // setObject reads the raw split array, not the value list, so its indices refer
            // directly to field positions, including the fixed positions used above.
            setObject(ref meas, measurementfieldvalues); //object
            // Must run after Values is set, because every device-type key is filled through
            // meas.getValue for ids added in this method.
            setMeasurementDeviceTypeFieldValues(ref meas, measurementfieldvalues);

            return true;
        }

        /// <summary>
        /// Parses the header line at measurements[headerline] and the counted result lines that
        /// follow it. If the header's length check fails it returns false, sets
        /// lastprocessedmeasurementline past the end of the array and leaves meas unchanged.
        /// Otherwise it returns true with the index just after the block. The test-code expansion
        /// is not applied in this path.
        /// </summary>
        protected internal bool ProcessHeaderLines(Measurement meas, string[] measurements, int headerline, out int lastprocessedmeasurementline)
        {
            // Collects header fields first and then the results of every accepted result line, all
            // into one list for the whole block.
            List<MeasurementValue> measurementvaluelist = new List<MeasurementValue>(); ;
            int valuecount = 0;

            // Characters of the header: 3 and 4 form the payload length, 5 and 6 give the number
            // of result lines that follow, and 7 is the status byte.
            char[] id = measurements[headerline].ToCharArray(); ; //IDENTIFICATION TEXT
            // Same split rule as Process: the 8-character prefix is dropped and empty fields keep
            // their positions.
            string[] measurementfieldvalues = measurements[headerline].Substring(8).Split(new string[] { "\0" }, StringSplitOptions.None); //measurement has two headerline + one measurement line

            // The line must be exactly as long as the two-byte count in characters 3 (high) and 4
            // (low), plus 5. Character codes 0 and 60 give 0*256+60+5 = 65, so only a 65-character
            // line passes. Strings.Asc supplies each character's code.
            if (id.Length == (Microsoft.VisualBasic.Strings.Asc(id[3]) * 256 + Microsoft.VisualBasic.Strings.Asc(id[4])) + 5) //COUNT
            {
                // Same three-way status mapping as Process, but read from character 7 in this
                // layout. Any byte other than 0x01 and 0x00 becomes Result 2.
                if (id[7] == 0x01) //PASS
                {
                    meas.Result = 1;
                }
                else if (id[7] == 0x00) //ABORT
                {
                    meas.Result = 3;
                }
                else //FAIL
                {
                    meas.Result = 2;
                }

                // k shifts every fixed index by one when field 1 is empty or whitespace. With
                // fields "T", "", "C1", ... and k at 1, Object Type is read from the blank field 1
                // and Circuit ID from "C1".
                int k = 0;

                if (measurementfieldvalues[1].ToString().Trim().Length == 0)
                    k++;

                // Header fields use a mix of header-only ids (916, 917, 918) and ids shared with
                // Process (825, 816, 819, 820, 822, 824). The shared ids reach the same
                // device-type keys and Note handling as in the single-record path.
                measurementvaluelist.Add(new MeasurementValue(916, measurementfieldvalues[0 + k].ToString())); //Object Type
                valuecount++;

                measurementvaluelist.Add(new MeasurementValue(917, measurementfieldvalues[1 + k].ToString())); //Circuit ID
                valuecount++;

                // Description 1 is stored under 825, the id Process uses for its Location Line
                // field, so device-type key "9" is filled from it.
                measurementvaluelist.Add(new MeasurementValue(825, measurementfieldvalues[2 + k].ToString())); //Description 1
                valuecount++;

                // Description 2 is stored under 816, which fills device-type key "2".
                measurementvaluelist.Add(new MeasurementValue(816, measurementfieldvalues[3 + k].ToString())); //Description 2
                valuecount++;

                measurementvaluelist.Add(new MeasurementValue(918, measurementfieldvalues[4 + k].ToString())); //Description 3
                valuecount++;

                measurementvaluelist.Add(new MeasurementValue(819, measurementfieldvalues[5 + k].ToString())); //Memory
                valuecount++;

                // The time field sits at position 6+k here, one later than in Process. The split
                // into Time and Date further down reads the same position.
                measurementvaluelist.Add(new MeasurementValue(820, measurementfieldvalues[6 + k].ToString())); //Time
                valuecount++;

                measurementvaluelist.Add(new MeasurementValue(822, measurementfieldvalues[7 + k].ToString())); //Setup
                valuecount++;

                valuecount++; //here are three fields: bodytype, empty, mobile code - but currently not processed anywhere

                // The note is added without an increment. Together with the bare increment just
                // above, valuecount still equals the number of list entries at this point: nine
                // appends and nine increments.
                measurementvaluelist.Add(new MeasurementValue(824, measurementfieldvalues[8 + k].ToString())); //Note (has priority over record note)

                // Same rule as Process: only a field longer than 6 characters is split. The first
                // five characters become the time, and the trimmed remainder, with dots turned
                // into hyphens, becomes the date.
                if (measurementfieldvalues[6 + k].ToString().Length > 6)
                {
                    meas.Time = measurementfieldvalues[6 + k].ToString().Substring(0, 5); //time
                    meas.Date = measurementfieldvalues[6 + k].ToString().Substring(6).Trim().Replace(".", "-"); //date
                }

                // Number of result lines after the header, taken from characters 5 (high) and 6
                // (low). Codes 0 and 3 mean lines headerline+1 to headerline+3 are read. The array
                // must hold that many lines or indexing throws.
                int headerline2 = (Microsoft.VisualBasic.Strings.Asc(id[5]) * 256 + Microsoft.VisualBasic.Strings.Asc(id[6]));

                // The inclusive upper bound makes the loop visit exactly headerline2 lines, and a
                // count of zero skips the loop entirely.
                for (int line2 = headerline + 1; line2 <= headerline + headerline2;line2++)
                {
                    // Each result line is split the same way as the header, with its own prefix
                    // dropped. Its character array is used only for the length check below.
                    char[] id2 = measurements[line2].ToCharArray(); ; //IDENTIFICATION TEXT
                    string[] measurementfieldvalues2 = measurements[line2].Substring(8).Split(new string[] { "\0" }, StringSplitOptions.None); //measurement has two headerline + one measurement line
                    // Declared per line. Each case assigns a fresh instance, so entries from
                    // different lines never share an object.
                    MeasurementValue measurementvalue = null;

                    // Each result line must pass the same length rule as the header. A line that
                    // fails is skipped without error and the loop moves to the next line, so one
                    // bad line does not reject the block or change the returned index.
                    if (id2.Length == (Microsoft.VisualBasic.Strings.Asc(id2[3]) * 256 + Microsoft.VisualBasic.Strings.Asc(id2[4])) + 5) //COUNT
                    {
                        // Result lines are scanned from field index 4, and fields 0 to 3 are not
                        // read. Fields with no "R" or "F" tag, or with an unknown code, add
                        // nothing.
                        for (int i = 4; i < measurementfieldvalues2.Length; i++)
                        {
                            char[] measurementfieldid = measurementfieldvalues2[i].ToCharArray();

                            // Same tagged layout as in Process: the code is character 1 and the
                            // value text starts at character 3.
                            if (measurementfieldvalues2[i].ToString().StartsWith("R")) // measurement results, right for resistance 
                            {
                                // A tagged field shorter than two characters throws when character
                                // 1 is read. An unmatched code leaves the list unchanged.
                                switch ((int)measurementfieldid[1])
                                {
                                    // The cases up to the temperature coefficient reuse the ids of
                                    // Process, except fault-loop impedance. The later cases add
                                    // ids 920 to 937 that only this path produces.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RLO_OHM:
                                        measurementvalue = new MeasurementValue(802);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        // Same separator swap as in Process, so values from both
                                        // paths share the configured decimal mark.
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RISO_ISOLATION:
                                        measurementvalue = new MeasurementValue(803);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_LOOP_OHM:
                                        measurementvalue = new MeasurementValue(804);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZS_OHM_L_N:
                                        measurementvalue = new MeasurementValue(805);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZS_OHM_L_L:
                                        measurementvalue = new MeasurementValue(806);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RS_OHM_L_N:
                                        measurementvalue = new MeasurementValue(807);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // Short-circuit current keeps id 896 here, matching the
                                    // single-record path.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_SHORT_CIRCUIT_CURRENT:
                                        measurementvalue = new MeasurementValue(896);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_FAULTLOOP_IMPEDANCE:
                                        // Fault-loop impedance is stored under 919 in this path,
                                        // while Process stores it under 809.
                                        measurementvalue = new MeasurementValue(919);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_PROSPECTIVE_EARTH_FAULT_CURRENT:
                                        measurementvalue = new MeasurementValue(810);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_NOMINAL_VOLTAGE:
                                        measurementvalue = new MeasurementValue(811);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_MEASURED_VOLTAGE:
                                        measurementvalue = new MeasurementValue(812);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_FREQUENCY:
                                        measurementvalue = new MeasurementValue(813);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_TEMPERATURE_COEF:
                                        measurementvalue = new MeasurementValue(814);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // Temperature (920), stray resistance (921) and
                                    // neutral-to-earth minimum and maximum (922, 923) are
                                    // recognised only in this path. A single record parsed by
                                    // Process never yields these ids.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_TEMPERATURE:
                                        measurementvalue = new MeasurementValue(920);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_LPLUS_STRAY_RESISTANCE:
                                        measurementvalue = new MeasurementValue(921);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_MIN_NEUTR_TO_EARTH:
                                        measurementvalue = new MeasurementValue(922);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_MAX_NEUTR_TO_EARTH:
                                        measurementvalue = new MeasurementValue(923);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // Compensated voltages use 924 for L1 but 935, 936 and 937 for
                                    // L2 to L4, so their ids are not consecutive.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_COMP_VOLTAGE_L1_N:
                                        measurementvalue = new MeasurementValue(924);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_COMP_VOLTAGE_L2_N:
                                        measurementvalue = new MeasurementValue(935);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_COMP_VOLTAGE_L3_N:
                                        measurementvalue = new MeasurementValue(936);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;


                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_COMP_VOLTAGE_L4_N:
                                        measurementvalue = new MeasurementValue(937);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // Two result codes share this case, and both are stored under
                                    // 925. A line carrying both gives two 925 entries, and which
                                    // one a lookup returns depends on getValue.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZL_ZN_OHM:
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZL_ZN_K_OHM:
                                        measurementvalue = new MeasurementValue(925);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // EL-ZN resistance maps to 926 and RS resistance to 927 in the
                                    // next case. Neither code is handled by Process.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_EL_ZN_OHM:
                                        measurementvalue = new MeasurementValue(926);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RS_OHM:
                                        measurementvalue = new MeasurementValue(927);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // Fault current (928), insulation in this unit (929), tripping
                                    // delay (930) and tripping current (931) are header-path
                                    // results with their own ids.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_IF_MA:
                                        measurementvalue = new MeasurementValue(928);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_RISO_MA:
                                        measurementvalue = new MeasurementValue(929);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_TRIPPING_DELAY_MS:
                                        measurementvalue = new MeasurementValue(930);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_TRIPPING_CURRENT_MA:
                                        measurementvalue = new MeasurementValue(931);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;


                                    // The combination short-circuit current is stored under 809,
                                    // the id Process uses for fault-loop impedance. Lookups of 809
                                    // therefore depend on which path filled the measurement.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_SHORT_CIRCUIT_CURRENT_COMBINATION:
                                        measurementvalue = new MeasurementValue(809);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    // The last three result codes map to 932, 933 and 934. Any
                                    // code after these in the enumeration is ignored.
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_ZPHP_OHM:
                                        measurementvalue = new MeasurementValue(932);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_SUBCIRCUIT_POWER_W:
                                        measurementvalue = new MeasurementValue(933);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;

                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementResult.RESULT_SUBCIRCUIT_CURRENT_A:
                                        measurementvalue = new MeasurementValue(934);
                                        for (int q = 3; q < measurementfieldid.Length; q++)
                                        {
                                            measurementvalue.Value += measurementfieldid[q].ToString();
                                        }
                                        measurementvalue.Value = measurementvalue.Value.Replace(".", StringParser.NumberDecimalSeparator);
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;
                                }
                            }

                            else if (measurementfieldvalues2[i].ToString().StartsWith("F"))
                            {
                                // Same flag handling as in Process: only the limit-passed code is
                                // known, and only byte 0x01 at position 2 gives Yes.
                                switch ((int)measurementfieldid[1])
                                {
                                    case (int)MetrelMultiservicerXA.MetrelMultiservicerXAMeasurementFlags.FLAG_LIMIT_PASSED:
                                        measurementvalue = new MeasurementValue(801);

                                        if (measurementfieldid[2] == 0x01)
                                        {
                                            measurementvalue.Value = Messages.Result_Yes;
                                        }
                                        else
                                        {
                                            measurementvalue.Value = Messages.Result_No;
                                        }
                                        measurementvaluelist.Add(measurementvalue);
                                        valuecount++;
                                        break;
                                }
                            }
                        }
                    }
                }

                // The list now holds the header fields plus every accepted result from every valid
                // line, in line order.
                meas.Values = measurementvaluelist.ToArray();
                // ValueCount is again the entry count minus one. Eight header fields, the note and
                // four results give 13 entries and a ValueCount of 12.
                meas.ValueCount = valuecount = valuecount - 1;
                // The header's note at position 8+k replaces any earlier meas.Note.
                meas.Note = meas.getValue(824); //Note has priority

                // The object and header device-type helpers receive the unshifted split of the
                // header line. The k offset applied above does not move the positions they read.
                setObjectHeaderLines(ref meas, measurementfieldvalues); //object
                setMeasurementDeviceTypeFieldValuesHeaderLines(ref meas, measurementfieldvalues);

                // Points just past the last result line. Header index 10 with 3 result lines gives
                // 14, the index after the block.
                lastprocessedmeasurementline = headerline + headerline2 + 1;

                return true;
            }

            // A rejected header leaves meas untouched and reports an index past any valid position
            // in the array, together with false.
            lastprocessedmeasurementline = measurements.Length + 1;
            return false;
        }

        /// <summary>
        /// The body is empty. Result values for this protocol are set inside Process and
        /// ProcessHeaderLines from the status byte, so calling this override changes nothing.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
            
        }

        /// <summary>
        /// Adds fifteen device-type fields, keys "1" to "15", in the order of the fixed record
        /// fields but without Time (820) and Setup (822). Missing values are written as empty
        /// strings through ??, so every key is added on every call. Must run after meas.Values is
        /// filled. The values parameter is not read, and meas is not reassigned.
        /// </summary>
        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            // Key numbering is continuous while the ids skip 820 and 822, so key "6" holds 821,
            // key "7" holds 823 and keys shift against the ids from there on.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(815) ?? "")); //objectID
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(816) ?? "")); //L1
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", meas.getValue(817) ?? "")); //L2
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", meas.getValue(818) ?? "")); //Location
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", meas.getValue(819) ?? "")); //Memory
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", meas.getValue(821) ?? "")); //Testcode
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", meas.getValue(823) ?? "")); //Tester
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", meas.getValue(824) ?? "")); //Note (has priority over record note)
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(825) ?? "")); //Location Line
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("10", meas.getValue(826) ?? "")); //Phase
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("11", meas.getValue(827) ?? "")); //System
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("12", meas.getValue(828) ?? "")); //Class
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("13", meas.getValue(829) ?? "")); //No. of Conduct
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("14", meas.getValue(830) ?? "")); //CSA
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("15", meas.getValue(831) ?? "")); //Length
        }

        /// <summary>
        /// Header-path variant: adds keys "2", "5", "8" and "9", shared with the single-record
        /// layout, plus keys "16" to "18" for the header-only ids 916 to 918. Absent ids are
        /// written as empty strings. The values parameter is not read.
        /// </summary>
        protected internal virtual void setMeasurementDeviceTypeFieldValuesHeaderLines(ref Measurement meas, string[] values)
        {
            // Key "2" is filled from 816, which the header path loads from its Description 2 field
            // rather than from an L1 field.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(816) ?? "")); //L1
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", meas.getValue(819) ?? "")); //Memory
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", meas.getValue(824) ?? "")); //Note
            // Key "9" takes 825, loaded here from Description 1.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(825) ?? "")); //Location Note
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("16", meas.getValue(916) ?? "")); //objectType
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("17", meas.getValue(917) ?? "")); //circuitId
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("18", meas.getValue(918) ?? "")); //circuitDescription
        }

        /// <summary>
        /// Sets object properties only for FM_Device measurements, and other types return
        /// unchanged. Each property is set through its own as-cast of meas.Object to
        /// MeasurementObject02. Values come straight from raw split positions 0, 1, 2, 6, 14 and
        /// 15.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            // Cross reference with the value ids from Process: position 2 is 817, 0 is 815, 1 is
            // 816, 14 is 829, 15 is 830 and 6 is 821. The object properties and those ids
            // therefore hold the same raw text.
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                (meas.Object as Selvivo.Instruments.MeasurementObject02).ObjectID = values[2].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).L0 = values[0].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).L1 = values[1].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).ObjectBrand = values[14].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).ObjectType = values[15].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).Testcode = values[6].ToString();
            }
        }

        /// <summary>
        /// Header-path object fill for FM_Device only. ObjectID, L0 and L1 come from raw header
        /// positions 1, 2 and 3. When field 1 is not blank, these are the same fields stored as
        /// 917, 825 and 816.
        /// </summary>
        protected internal virtual void setObjectHeaderLines(ref Measurement meas, string[] values)
        {
            // These raw positions stay fixed even when ProcessHeaderLines applies its k shift
            // because field 1 is blank.
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                (meas.Object as Selvivo.Instruments.MeasurementObject02).ObjectID = values[1].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).L0 = values[2].ToString();
                (meas.Object as Selvivo.Instruments.MeasurementObject02).L1 = values[3].ToString();
            }
        }

        //https://www.metrel.si/media/downloads/manuals/mi/MI_2330_com_protocol_20_ENG_c.pdf
        protected internal int CreateMeasurementValuesForTestCode(ref List<MeasurementValue> measurementvaluelist, int valuecount, string testcode)
        {
            // Decodes the test-code string position by position into configuration values. Works
            // on a local copy of the count and returns it. The list is appended to in place, but
            // the count is passed by value, so the caller must store the result. Every append is
            // matched by one increment, so the return equals the incoming count plus the entries
            // added.
            int valuecountlocal = valuecount;
            // Reused by every section. The section's enable position sets it, and it gates whether
            // that section's timer and limit positions are read.
            bool lockbool = false;
            // Set only for first characters J, K, N and O. It enables reading the mode character
            // at position 20.
            bool armedDelayedautodiffbool = false;
            // Base value for the two derived limit groups, ISOLATION and the continuity block. It
            // is reset before each use, so an unmatched step digit yields zero rather than a value
            // left from earlier.
            double step = 0.0;

            // Indexes the untrimmed string. The length checks use the trimmed length, which is
            // never longer, so any index a trimmed check allows is always inside this array.
            char[] testcodeindex = testcode.ToCharArray();

            // A trimmed length of 36 or more is required because the base sections read every
            // position from 0 to 35. A shorter code returns the incoming count without appending
            // anything.
            if (testcode.Trim().Length < 36) //od leta 2017-10 se pojavi dodatna informacija o testni konfiguraciji (36+)
                return valuecountlocal;

            switch (testcodeindex[0].ToString())
            {
                // Lock No and reverse No, with no voltage and no mode read; L produces the
                // identical pair.
                case "H":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_No));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_No));
                    valuecountlocal++; //REVERSE
                    break;

                // Lock Yes and reverse No; M produces the identical pair.
                case "I":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_Yes));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_No));
                    valuecountlocal++; //REVERSE
                    break;

                // Reverse Yes is always paired with a phase voltage and the armed mode read. For J
                // that voltage is the "230" literal.
                case "J":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_No));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_Yes));
                    valuecountlocal++; //REVERSE
                    measurementvaluelist.Add(new MeasurementValue(848, "230")); //U.PHASE
                    valuecountlocal++;
                    armedDelayedautodiffbool = true;
                    break;

                // Both lock and reverse Yes with "230", matching O except for the voltage.
                case "K":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_Yes));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_Yes));
                    valuecountlocal++; //REVERSE
                    measurementvaluelist.Add(new MeasurementValue(848, "230")); //U.PHASE
                    valuecountlocal++;
                    armedDelayedautodiffbool = true;
                    break;

                case "L":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_No));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_No));
                    valuecountlocal++; //REVERSE
                    break;
                    
                case "M":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_Yes));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_No));
                    valuecountlocal++; //REVERSE
                    break;

                // Same as J except the voltage literal, "115".
                case "N":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_No));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_Yes));
                    valuecountlocal++; //REVERSE
                    measurementvaluelist.Add(new MeasurementValue(848, "115")); //U.PHASE
                    valuecountlocal++;
                    armedDelayedautodiffbool = true;
                    break;

                case "O":
                    measurementvaluelist.Add(new MeasurementValue(846, Messages.Result_Yes));
                    valuecountlocal++; //LOCK
                    measurementvaluelist.Add(new MeasurementValue(847, Messages.Result_Yes));
                    valuecountlocal++; //REVERSE
                    measurementvaluelist.Add(new MeasurementValue(848, "115")); //U.PHASE
                    valuecountlocal++;
                    armedDelayedautodiffbool = true;
                    break;
            }

            // Position 20 is read only after J, K, N or O. '0' writes Normal and '1' writes Active
            // under 892, and any other character adds nothing. The case-insensitive comparison has
            // no effect on digits.
            if (armedDelayedautodiffbool)
            {
                if (testcodeindex[20].ToString().Equals("0", StringComparison.OrdinalIgnoreCase))
                {
                    measurementvaluelist.Add(new MeasurementValue(892, Messages.Mode_Normal));
                    valuecountlocal++;
                }
                else if (testcodeindex[20].ToString().Equals("1", StringComparison.OrdinalIgnoreCase))
                {
                    measurementvaluelist.Add(new MeasurementValue(892, Messages.Mode_Active));
                    valuecountlocal++;
                }
            }


            //ISOLATION

            lockbool = false;
            // ISOLATION section. Position 14 enables it, position 8 chooses the timer, and
            // positions 1 and 2 together derive the limit value.
            step = 0;
            // '0' or any character not listed keeps the section off and adds nothing. '1' records
            // Single and '2' records Continuous under 853, and either one turns the section on.
            switch (testcodeindex[14].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(853, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Number Of Tests
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(853, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Number Of Tests
                    break;
            }

            if (lockbool)
            {
                // Timer codes '1' to '6' map to 5, 10, 30, 60, 120 and 180 under 852. '0' or any
                // other character adds no timer value, but the limit is still derived.
                switch (testcodeindex[8].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(852, "5"));
                        valuecountlocal++; //Show
                                           // LOCK  FIELDS  Need Value (5 10 30 60 120 180)
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(852, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(852, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(852, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(852, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(852, "180"));
                        valuecountlocal++; //Show
                        break;
                }

                // Position 1 gives the base step as (digit+1)/1000, so '0' is 0.001 and '8' is
                // 0.009. Any other character leaves step at 0.
                switch (testcodeindex[1].ToString())
                {
                    case "0":
                        step = 0.001;
                        break;

                    case "1":
                        step = 0.002;
                        break;

                    case "2":
                        step = 0.003;
                        break;

                    case "3":
                        step = 0.004;
                        break;

                    case "4":
                        step = 0.005;
                        break;

                    case "5":
                        step = 0.006;
                        break;

                    case "6":
                        step = 0.007;
                        break;

                    case "7":
                        step = 0.008;
                        break;

                    case "8":
                        step = 0.009;
                        break;
                }

                // Position 2 chooses the id and the multiplier: '2' to '4' write 849, 'B' to 'D'
                // write 850, and 'F' to 'H' write 851, each group with ×10, ×100 and ×1000.
                // Position 1 '4' (0.005) with position 2 'C' gives 0.5 under 850. Unlisted
                // characters add no limit.
                switch (testcodeindex[2].ToString())
                {
                    case "2":
                        // The product is formatted by double.ToString with the current culture and
                        // is subject to floating-point rounding. If position 1 matched no step
                        // digit, step is 0 and these cases write zero.
                        measurementvaluelist.Add(new MeasurementValue(849, ((step) * 10.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(849, ((step) * 100.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(849, ((step) * 1000.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(850, ((step) * 10.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "C":
                        measurementvaluelist.Add(new MeasurementValue(850, ((step) * 100.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "D":
                        measurementvaluelist.Add(new MeasurementValue(850, ((step) * 1000.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "F":
                        measurementvaluelist.Add(new MeasurementValue(851, ((step) * 10.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    // 'F', 'G' and 'H' scale by 10, 100 and 1000 into 851.
                    case "G":
                        measurementvaluelist.Add(new MeasurementValue(851, ((step) * 100.0).ToString()));
                        valuecountlocal++; //Show
                        break;

                    case "H":
                        measurementvaluelist.Add(new MeasurementValue(851, ((step) * 1000.0).ToString()));
                        valuecountlocal++; //Show
                        break;
                }
            }

            //CONT


            lockbool = false;
            // CONT section. Position 15 enables it (857), position 9 chooses the timer (856), and
            // position 3 chooses the limit, with '0'–'8' going to 854 and '9'–'H' going to 855.
            switch (testcodeindex[15].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(857, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(857, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                // Same timer table as ISOLATION for '1' to '5', but '6' writes the no-limit text
                // instead of 180.
                switch (testcodeindex[9].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(856, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(856, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(856, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(856, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(856, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(856, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // The limit strings are fixed text with a comma decimal mark, and unlike result
                // values they are not passed through NumberDecimalSeparator. Both halves give the
                // same nine choices under two ids: '0' and '9' both give "0,10", and '8' and 'H'
                // give the no-limit text.
                switch (testcodeindex[3].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(854, "0,10"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(854, "0,30"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(854, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(854, "1,0"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(854, "2,0"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(854, "4,0"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(854, "7,0"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(854, "10,0"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(854, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(855, "0,10"));
                        valuecountlocal++; //Show
                        break;

                    case "A":
                        measurementvaluelist.Add(new MeasurementValue(855, "0,30"));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(855, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "C":
                        measurementvaluelist.Add(new MeasurementValue(855, "1,0"));
                        valuecountlocal++; //Show
                        break;

                    case "D":
                        measurementvaluelist.Add(new MeasurementValue(855, "2,0"));
                        valuecountlocal++; //Show
                        break;

                    case "E":
                        measurementvaluelist.Add(new MeasurementValue(855, "4,0"));
                        valuecountlocal++; //Show
                        break;

                    case "F":
                        measurementvaluelist.Add(new MeasurementValue(855, "7,0"));
                        valuecountlocal++; //Show
                        break;

                    case "G":
                        measurementvaluelist.Add(new MeasurementValue(855, "10,0"));
                        valuecountlocal++; //Show
                        break;

                    case "H":
                        measurementvaluelist.Add(new MeasurementValue(855, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //SELECTIVITY                       

            lockbool = false;
            // SELECTIVITY section. Position 16 enables it (860), position 10 chooses the timer
            // (859), and position 4 chooses the limit (858).
            switch (testcodeindex[16].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(860, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(860, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                // Timer codes '1' to '5' give 5 to 120 and '6' gives the no-limit text, the same
                // table as CONT.
                switch (testcodeindex[10].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(859, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(859, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(859, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(859, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(859, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(859, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // Sixteen limit choices, '0' to '9' then 'A' to 'F', from "0,25" up to "9,00",
                // with 'F' meaning no limit. The match is case-sensitive, so lowercase letters add
                // nothing.
                switch (testcodeindex[4].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(858, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(858, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(858, "0,75"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(858, "1,00"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(858, "1,50"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(858, "2,50"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(858, "3,50"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(858, "4,00"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(858, "4,50"));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(858, "5,00"));
                        valuecountlocal++; //Show
                        break;

                    case "A":
                        measurementvaluelist.Add(new MeasurementValue(858, "5,50"));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(858, "6,00"));
                        valuecountlocal++; //Show
                        break;

                    case "C":
                        measurementvaluelist.Add(new MeasurementValue(858, "7,00"));
                        valuecountlocal++; //Show
                        break;

                    case "D":
                        measurementvaluelist.Add(new MeasurementValue(858, "8,00"));
                        valuecountlocal++; //Show
                        break;

                    case "E":
                        measurementvaluelist.Add(new MeasurementValue(858, "9,00"));
                        valuecountlocal++; //Show
                        break;

                    case "F":
                        measurementvaluelist.Add(new MeasurementValue(858, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //PSCC


            lockbool = false;
            // PSCC section. Position 18 enables it (863), position 12 chooses the timer (862), and
            // position 6 chooses the limit (861).
            switch (testcodeindex[18].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(863, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(863, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                switch (testcodeindex[12].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(862, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(862, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(862, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(862, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(862, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(862, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // Same sixteen-entry table as SELECTIVITY, written under 861 instead of 858.
                switch (testcodeindex[6].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(861, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(861, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(861, "0,75"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(861, "1,00"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(861, "1,50"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(861, "2,50"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(861, "3,50"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(861, "4,00"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(861, "4,50"));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(861, "5,00"));
                        valuecountlocal++; //Show
                        break;

                    case "A":
                        measurementvaluelist.Add(new MeasurementValue(861, "5,50"));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(861, "6,00"));
                        valuecountlocal++; //Show
                        break;

                    case "C":
                        measurementvaluelist.Add(new MeasurementValue(861, "7,00"));
                        valuecountlocal++; //Show
                        break;

                    case "D":
                        measurementvaluelist.Add(new MeasurementValue(861, "8,00"));
                        valuecountlocal++; //Show
                        break;

                    case "E":
                        measurementvaluelist.Add(new MeasurementValue(861, "9,00"));
                        valuecountlocal++; //Show
                        break;

                    case "F":
                        measurementvaluelist.Add(new MeasurementValue(861, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //EARTHCONTINUITY         



            lockbool = false;
            // EARTHCONTINUITY section. Position 19 enables it (866), position 13 chooses the timer
            // (865), and position 7 chooses the limit (864).
            switch (testcodeindex[19].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(866, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(866, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                switch (testcodeindex[13].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(865, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(865, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(865, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(865, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(865, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(865, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // A shorter table: '0' to '5' give "0,25" to "2,00" and '6' means no limit.
                // Characters '7' and above add nothing here, although other sections accept them.
                switch (testcodeindex[7].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(864, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(864, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(864, "0,75"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(864, "1,00"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(864, "1,50"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(864, "2,00"));
                        valuecountlocal++; //Show
                        break;
                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(864, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //PFC         

            lockbool = false;
            // PFC section. Position 23 enables it (869), position 22 chooses the timer (868), and
            // position 21 chooses the limit (867).
            switch (testcodeindex[23].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(869, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(869, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                switch (testcodeindex[22].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(868, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(868, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(868, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(868, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(868, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(868, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // Twelve choices, '0' to 'B', with 'B' as no limit. The values "2,25" and "9,90"
                // appear only in this table.
                switch (testcodeindex[21].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(867, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(867, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(867, "0,75"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(867, "1,00"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(867, "1,50"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(867, "2,25"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(867, "2,50"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(867, "3,00"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(867, "3,50"));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(867, "5,00"));
                        valuecountlocal++; //Show
                        break;

                    case "A":
                        measurementvaluelist.Add(new MeasurementValue(867, "9,90"));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(867, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //RCD         



            lockbool = false;
            // RCD section. Position 26 enables it (873), position 25 chooses the timer (872), and
            // position 24 chooses the limit under 870 or 871.
            switch (testcodeindex[26].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(873, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(873, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                switch (testcodeindex[25].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(872, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(872, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(872, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(872, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(872, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(872, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // Split like the CONT limits: '0'–'8' go to 870 and '9'–'H' to 871. In both halves
                // the second value is "0,25", where CONT uses "0,30".
                switch (testcodeindex[24].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(870, "0,10"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(870, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(870, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(870, "1,0"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(870, "2,0"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(870, "4,0"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(870, "7,0"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(870, "10,0"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(870, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(871, "0,10"));
                        valuecountlocal++; //Show
                        break;

                    case "A":
                        measurementvaluelist.Add(new MeasurementValue(871, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(871, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "C":
                        measurementvaluelist.Add(new MeasurementValue(871, "1,0"));
                        valuecountlocal++; //Show
                        break;

                    case "D":
                        measurementvaluelist.Add(new MeasurementValue(871, "2,0"));
                        valuecountlocal++; //Show
                        break;

                    case "E":
                        measurementvaluelist.Add(new MeasurementValue(871, "4,0"));
                        valuecountlocal++; //Show
                        break;

                    case "F":
                        measurementvaluelist.Add(new MeasurementValue(871, "7,0"));
                        valuecountlocal++; //Show
                        break;

                    case "G":
                        measurementvaluelist.Add(new MeasurementValue(871, "10,0"));
                        valuecountlocal++; //Show
                        break;

                    case "H":
                        measurementvaluelist.Add(new MeasurementValue(871, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //PHASE



            lockbool = false;
            // PHASE section. Position 29 enables it (876), position 28 chooses the timer (875),
            // and position 27 chooses the limit (874).
            switch (testcodeindex[29].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(876, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(876, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                switch (testcodeindex[28].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(875, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(875, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(875, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(875, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(875, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(875, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }

                // '0' to '8' give "0,25" up to "3,50" and '9' means no limit. No letter codes are
                // accepted.
                switch (testcodeindex[27].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(874, "0,25"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(874, "0,50"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(874, "0,75"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(874, "1,00"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(874, "1,50"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(874, "2,00"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(874, "2,50"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(874, "3,00"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(874, "3,50"));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(874, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }



            //INSTMESSURE
            lockbool = false;
            // INSTMESSURE section. Position 35 enables it under 882, and '2' records Autotest
            // instead of the Continuous text the other sections use. When enabled, positions 32,
            // 33 and 34 each add at most one value.
            switch (testcodeindex[35].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(882, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(882, Messages.NumberOfTests_Autotest));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                // Position 32 writes 10, 15, 30, 100, 300 and 500 under 879 for '0' to '5'. Unlike
                // the timer tables, '0' is a valid choice here.
                switch (testcodeindex[32].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(879, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(879, "15"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(879, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(879, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(879, "300"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(879, "500"));
                        valuecountlocal++; //Show
                        break;
                }

                // Multiplier text under 880 for '0' to '2'. These literals use a dot, not the
                // comma used by the limit tables.
                switch (testcodeindex[33].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 0.5"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 1"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 5"));
                        valuecountlocal++; //Show
                        break;
                }

                // Nine choices, '0' to '8', in groups of three for the AC, A and B types, each
                // group with plus, minus and plus-minus text under 881.
                switch (testcodeindex[34].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_AC_Plus));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_AC_Minus));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_AC_PlusMinus));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_A_Plus));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_A_Minus));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_A_PlusMinus));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_B_Plus));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_B_Minus));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_EarthLeakageCircuitBreakerPhase_B_PlusMinus));
                        valuecountlocal++; //Show
                        break;
                }
            }



            //VARIANT DELAY RCD         


            lockbool = false;
            // VARIANT DELAY RCD section. Position 17 enables it (886), position 11 chooses the
            // timer (885), and position 5 chooses a value under 897, 898 or 899.
            switch (testcodeindex[17].ToString())
            {
                case "0":
                    lockbool = false;
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(886, Messages.NumberOfTests_Single));
                    valuecountlocal++; //Show
                    break;

                case "2":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(886, Messages.NumberOfTests_Continuous));
                    valuecountlocal++; //Show
                    break;
            }

            if (lockbool)
            {
                // Same timer table as ISOLATION, with '6' giving 180.
                switch (testcodeindex[11].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(885, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(885, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(885, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(885, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(885, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(885, "180"));
                        valuecountlocal++; //Show
                        break;
                }

                // Eighteen choices split over three ids: '0'–'5' write 897 (5 to 200), '6'–'B'
                // write 898 (2 to 100), and 'C'–'H' write 899 (2 to 100).
                switch (testcodeindex[5].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(897, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(897, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(897, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(897, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(897, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(897, "200"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(898, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "7":
                        measurementvaluelist.Add(new MeasurementValue(898, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "8":
                        measurementvaluelist.Add(new MeasurementValue(898, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "9":
                        measurementvaluelist.Add(new MeasurementValue(898, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "A":
                        measurementvaluelist.Add(new MeasurementValue(898, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "B":
                        measurementvaluelist.Add(new MeasurementValue(898, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "C":
                        measurementvaluelist.Add(new MeasurementValue(899, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "D":
                        measurementvaluelist.Add(new MeasurementValue(899, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "E":
                        measurementvaluelist.Add(new MeasurementValue(899, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "F":
                        measurementvaluelist.Add(new MeasurementValue(899, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "G":
                        measurementvaluelist.Add(new MeasurementValue(899, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "H":
                        measurementvaluelist.Add(new MeasurementValue(899, "100"));
                        valuecountlocal++; //Show
                        break;
                }
            }



            //RCBO


            lockbool = false;
            // Unlike the other sections, '0' also writes a value, the Disabled text, under 895.
            // '1' writes Enabled and turns on the timer at position 30. Any other character writes
            // nothing and leaves the timer unread.
            switch (testcodeindex[31].ToString())
            {
                case "0":
                    lockbool = false;
                    measurementvaluelist.Add(new MeasurementValue(895, Messages.FunctionalTest_Disabled));
                    valuecountlocal++; //Show
                    break;

                case "1":
                    lockbool = true;
                    measurementvaluelist.Add(new MeasurementValue(895, Messages.FunctionalTest_Enabled));
                    valuecountlocal++; //Show
                    break;

            }

            if (lockbool)
            {
                // Timer codes '1' to '5' give 5 to 120 and '6' gives the no-limit text, under 894.
                switch (testcodeindex[30].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(894, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(894, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(894, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(894, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(894, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(894, Messages.Generic_Limit_None));
                        valuecountlocal++; //Show
                        break;
                }
            }


            //MI3092

            if (testcode.Trim().Length > 57)
            {
                // Extended positions 36 to 57. Several ids here (879, 880, 881, 902, 903, 904,
                // 905) were already set above, so one record can hold two entries under the same id.
                switch (testcodeindex[36].ToString())
                {
                    // Position 36 selects one of four earth-bond test-mode texts under 893. The
                    // outer check guarantees positions 36 to 57 exist.
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(893, Messages.EarthBond_TestMode_Uc));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(893, Messages.EarthBond_TestMode_RCDt));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(893, Messages.EarthBond_TestMode_RCDI));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(893, Messages.EarthBond_TestMode_RCDauto));
                        valuecountlocal++; //Show
                        break;
                }

                // Position 37 writes a second 879 entry from a different table than position 32:
                // here '1' is 30 and '5' is 1000. When both positions match, the list holds two
                // 879 entries.
                switch (testcodeindex[37].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(879, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(879, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(879, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(879, "300"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(879, "500"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(879, "1000"));
                        valuecountlocal++; //Show
                        break;
                }

                // The RCD type text under 900 has six choices, '0' to '5'. Other characters add
                // nothing.
                switch (testcodeindex[38].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(900, Messages.Metrel_MetrelMultiservicerXA_RCDType_AC));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(900, Messages.Metrel_MetrelMultiservicerXA_RCDType_A));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(900, Messages.Metrel_MetrelMultiservicerXA_RCDType_ACS));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(900, Messages.Metrel_MetrelMultiservicerXA_RCDType_AS));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(900, Messages.Metrel_MetrelMultiservicerXA_RCDType_B));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(900, Messages.Metrel_MetrelMultiservicerXA_RCDType_BS));
                        valuecountlocal++; //Show
                        break;
                }

                // Four multipliers under 880, including "X 2", which position 33 lacks. The dot
                // decimal is the same as there.
                switch (testcodeindex[39].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 0.5"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 1"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 2"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(880, "X 5"));
                        valuecountlocal++; //Show
                        break;
                }

                // Phase text under 881: '0' and '1' give the 0 and 180 entries, written in
                // addition to any 881 value from position 34.
                switch (testcodeindex[40].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_Phase_0));
                        valuecountlocal++; //Show                        
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(881, Messages.Metrel_MetrelMultiservicerXA_Phase_180));
                        valuecountlocal++; //Show

                        break;
                }

                // Id 901 takes "25" or "50", and other characters add nothing.
                switch (testcodeindex[41].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(901, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(901, "50"));
                        valuecountlocal++; //Show
                        break;

                }

                // Fuse type under 902 with seven choices. Position 46 repeats this table, so a
                // long code yields two 902 entries when both positions are valid.
                switch (testcodeindex[42].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_F));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_NV));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_gG));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_B));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_C));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_K));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_D));
                        valuecountlocal++; //Show
                        break;
                }

                // Five literal values under 903. Position 47 uses the same table.
                switch (testcodeindex[43].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,035"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,1"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,2"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,4"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(903, "5"));
                        valuecountlocal++; //Show
                        break;
                }

                // Casts the character to int and compares its decimal code as text, so a character
                // with code 36 gives "36" and maps to "16". Codes 32 to 119 each map to one rating
                // under 904. The sequence restarts at 56, 71, 81, 96 and 108, so different codes
                // can give the same value: 32 and 56 both give "2". Codes outside that range add
                // nothing.
                switch (((int)testcodeindex[44]).ToString())
                {
                    // First run, codes 32 to 55: ascending ratings from "2" to "1250".
                    case "32":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "33":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "34":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "35":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "36":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "37":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "38":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "39":
                        measurementvaluelist.Add(new MeasurementValue(904, "35"));
                        valuecountlocal++; //Show
                        break;

                    case "40":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "41":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    case "42":
                        measurementvaluelist.Add(new MeasurementValue(904, "80"));
                        valuecountlocal++; //Show
                        break;

                    case "43":
                        measurementvaluelist.Add(new MeasurementValue(904, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "44":
                        measurementvaluelist.Add(new MeasurementValue(904, "125"));
                        valuecountlocal++; //Show
                        break;

                    case "45":
                        measurementvaluelist.Add(new MeasurementValue(904, "160"));
                        valuecountlocal++; //Show
                        break;

                    case "46":
                        measurementvaluelist.Add(new MeasurementValue(904, "200"));
                        valuecountlocal++; //Show
                        break;

                    case "47":
                        measurementvaluelist.Add(new MeasurementValue(904, "250"));
                        valuecountlocal++; //Show
                        break;

                    case "48":
                        measurementvaluelist.Add(new MeasurementValue(904, "315"));
                        valuecountlocal++; //Show
                        break;

                    case "49":
                        measurementvaluelist.Add(new MeasurementValue(904, "400"));
                        valuecountlocal++; //Show
                        break;

                    case "50":
                        measurementvaluelist.Add(new MeasurementValue(904, "500"));
                        valuecountlocal++; //Show
                        break;

                    case "51":
                        measurementvaluelist.Add(new MeasurementValue(904, "630"));
                        valuecountlocal++; //Show
                        break;

                    case "52":
                        measurementvaluelist.Add(new MeasurementValue(904, "710"));
                        valuecountlocal++; //Show
                        break;

                    case "53":
                        measurementvaluelist.Add(new MeasurementValue(904, "800"));
                        valuecountlocal++; //Show
                        break;

                    case "54":
                        measurementvaluelist.Add(new MeasurementValue(904, "1000"));
                        valuecountlocal++; //Show
                        break;

                    case "55":
                        measurementvaluelist.Add(new MeasurementValue(904, "1250"));
                        valuecountlocal++; //Show
                        break;

                    // Second run, codes 56 to 70: from "2" to "100", including "13" and "32",
                    // which the first run lacks.
                    case "56":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "57":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "58":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "59":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "60":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "61":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "62":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "63":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "64":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "65":
                        measurementvaluelist.Add(new MeasurementValue(904, "35"));
                        valuecountlocal++; //Show
                        break;

                    case "66":
                        measurementvaluelist.Add(new MeasurementValue(904, "40"));
                        valuecountlocal++; //Show
                        break;

                    case "67":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "68":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    case "69":
                        measurementvaluelist.Add(new MeasurementValue(904, "80"));
                        valuecountlocal++; //Show
                        break;

                    case "70":
                        measurementvaluelist.Add(new MeasurementValue(904, "100"));
                        valuecountlocal++; //Show
                        break;

                    // Third run, codes 71 to 80: from "6" to "63".
                    case "71":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "72":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "73":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "74":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "75":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "76":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "77":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "78":
                        measurementvaluelist.Add(new MeasurementValue(904, "40"));
                        valuecountlocal++; //Show
                        break;

                    case "79":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "80":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    // Fourth run, codes 81 to 95: starts at "0,5" with a comma decimal and goes up
                    // to "63".
                    case "81":
                        measurementvaluelist.Add(new MeasurementValue(904, "0,5"));
                        valuecountlocal++; //Show
                        break;

                    case "82":
                        measurementvaluelist.Add(new MeasurementValue(904, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "83":
                        measurementvaluelist.Add(new MeasurementValue(904, "1,6"));
                        valuecountlocal++; //Show
                        break;

                    case "84":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "85":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "86":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "87":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "88":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "89":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "90":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "91":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "92":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "93":
                        measurementvaluelist.Add(new MeasurementValue(904, "40"));
                        valuecountlocal++; //Show
                        break;

                    case "94":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "95":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    // Codes 96 to 107 and 108 to 119 each run again from "0,5" to "32".
                    case "96":
                        measurementvaluelist.Add(new MeasurementValue(904, "0,5"));
                        valuecountlocal++; //Show
                        break;

                    case "97":
                        measurementvaluelist.Add(new MeasurementValue(904, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "98":
                        measurementvaluelist.Add(new MeasurementValue(904, "1,6"));
                        valuecountlocal++; //Show
                        break;

                    case "99":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "100":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "101":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "102":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "103":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "104":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "105":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "106":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "107":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "108":
                        measurementvaluelist.Add(new MeasurementValue(904, "0,5"));
                        valuecountlocal++; //Show
                        break;

                    case "109":
                        measurementvaluelist.Add(new MeasurementValue(904, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "110":
                        measurementvaluelist.Add(new MeasurementValue(904, "1,6"));
                        valuecountlocal++; //Show
                        break;

                    case "111":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "112":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "113":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "114":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "115":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "116":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "117":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "118":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "119":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;
                }

                // Position 45 writes 905 from a four-entry table. Position 57 later writes 905
                // again from a different table.
                switch (testcodeindex[45].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_ZLoop));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_Zs));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_Rs));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_Zm));
                        valuecountlocal++; //Show
                        break;
                }

                // Same fuse table as position 42, giving a second 902 entry.
                switch (testcodeindex[46].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_F));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_NV));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_gG));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_B));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_C));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_K));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(902, Messages.Metrel_MetrelMultiservicerXA_TypeFuseZline_D));
                        valuecountlocal++; //Show
                        break;
                }

                // Same five literals as position 43, giving a second 903 entry.
                switch (testcodeindex[47].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,035"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,1"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,2"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(903, "0,4"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(903, "5"));
                        valuecountlocal++; //Show
                        break;
                }

                // Same code-as-number table as position 44, read from position 48 into 904.
                switch (((int)testcodeindex[48]).ToString())
                {
                    case "32":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "33":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "34":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "35":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "36":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "37":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "38":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "39":
                        measurementvaluelist.Add(new MeasurementValue(904, "35"));
                        valuecountlocal++; //Show
                        break;

                    case "40":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "41":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    case "42":
                        measurementvaluelist.Add(new MeasurementValue(904, "80"));
                        valuecountlocal++; //Show
                        break;

                    case "43":
                        measurementvaluelist.Add(new MeasurementValue(904, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "44":
                        measurementvaluelist.Add(new MeasurementValue(904, "125"));
                        valuecountlocal++; //Show
                        break;

                    case "45":
                        measurementvaluelist.Add(new MeasurementValue(904, "160"));
                        valuecountlocal++; //Show
                        break;

                    case "46":
                        measurementvaluelist.Add(new MeasurementValue(904, "200"));
                        valuecountlocal++; //Show
                        break;

                    case "47":
                        measurementvaluelist.Add(new MeasurementValue(904, "250"));
                        valuecountlocal++; //Show
                        break;

                    case "48":
                        measurementvaluelist.Add(new MeasurementValue(904, "315"));
                        valuecountlocal++; //Show
                        break;

                    case "49":
                        measurementvaluelist.Add(new MeasurementValue(904, "400"));
                        valuecountlocal++; //Show
                        break;

                    case "50":
                        measurementvaluelist.Add(new MeasurementValue(904, "500"));
                        valuecountlocal++; //Show
                        break;

                    case "51":
                        measurementvaluelist.Add(new MeasurementValue(904, "630"));
                        valuecountlocal++; //Show
                        break;

                    case "52":
                        measurementvaluelist.Add(new MeasurementValue(904, "710"));
                        valuecountlocal++; //Show
                        break;

                    case "53":
                        measurementvaluelist.Add(new MeasurementValue(904, "800"));
                        valuecountlocal++; //Show
                        break;

                    case "54":
                        measurementvaluelist.Add(new MeasurementValue(904, "1000"));
                        valuecountlocal++; //Show
                        break;

                    case "55":
                        measurementvaluelist.Add(new MeasurementValue(904, "1250"));
                        valuecountlocal++; //Show
                        break;

                    case "56":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "57":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "58":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "59":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "60":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "61":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "62":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "63":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "64":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "65":
                        measurementvaluelist.Add(new MeasurementValue(904, "35"));
                        valuecountlocal++; //Show
                        break;

                    case "66":
                        measurementvaluelist.Add(new MeasurementValue(904, "40"));
                        valuecountlocal++; //Show
                        break;

                    case "67":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "68":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    case "69":
                        measurementvaluelist.Add(new MeasurementValue(904, "80"));
                        valuecountlocal++; //Show
                        break;

                    case "70":
                        measurementvaluelist.Add(new MeasurementValue(904, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "71":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "72":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "73":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "74":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "75":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "76":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "77":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "78":
                        measurementvaluelist.Add(new MeasurementValue(904, "40"));
                        valuecountlocal++; //Show
                        break;

                    case "79":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "80":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    case "81":
                        measurementvaluelist.Add(new MeasurementValue(904, "0,5"));
                        valuecountlocal++; //Show
                        break;

                    case "82":
                        measurementvaluelist.Add(new MeasurementValue(904, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "83":
                        measurementvaluelist.Add(new MeasurementValue(904, "1,6"));
                        valuecountlocal++; //Show
                        break;

                    case "84":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "85":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "86":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "87":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "88":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "89":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "90":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "91":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "92":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "93":
                        measurementvaluelist.Add(new MeasurementValue(904, "40"));
                        valuecountlocal++; //Show
                        break;

                    case "94":
                        measurementvaluelist.Add(new MeasurementValue(904, "50"));
                        valuecountlocal++; //Show
                        break;

                    case "95":
                        measurementvaluelist.Add(new MeasurementValue(904, "63"));
                        valuecountlocal++; //Show
                        break;

                    case "96":
                        measurementvaluelist.Add(new MeasurementValue(904, "0,5"));
                        valuecountlocal++; //Show
                        break;

                    case "97":
                        measurementvaluelist.Add(new MeasurementValue(904, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "98":
                        measurementvaluelist.Add(new MeasurementValue(904, "1,6"));
                        valuecountlocal++; //Show
                        break;

                    case "99":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "100":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "101":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "102":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "103":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "104":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "105":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "106":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "107":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;

                    case "108":
                        measurementvaluelist.Add(new MeasurementValue(904, "0,5"));
                        valuecountlocal++; //Show
                        break;

                    case "109":
                        measurementvaluelist.Add(new MeasurementValue(904, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "110":
                        measurementvaluelist.Add(new MeasurementValue(904, "1,6"));
                        valuecountlocal++; //Show
                        break;

                    case "111":
                        measurementvaluelist.Add(new MeasurementValue(904, "2"));
                        valuecountlocal++; //Show
                        break;

                    case "112":
                        measurementvaluelist.Add(new MeasurementValue(904, "4"));
                        valuecountlocal++; //Show
                        break;

                    case "113":
                        measurementvaluelist.Add(new MeasurementValue(904, "6"));
                        valuecountlocal++; //Show
                        break;

                    case "114":
                        measurementvaluelist.Add(new MeasurementValue(904, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "115":
                        measurementvaluelist.Add(new MeasurementValue(904, "13"));
                        valuecountlocal++; //Show
                        break;

                    case "116":
                        measurementvaluelist.Add(new MeasurementValue(904, "16"));
                        valuecountlocal++; //Show
                        break;

                    case "117":
                        measurementvaluelist.Add(new MeasurementValue(904, "20"));
                        valuecountlocal++; //Show
                        break;

                    case "118":
                        measurementvaluelist.Add(new MeasurementValue(904, "25"));
                        valuecountlocal++; //Show
                        break;

                    case "119":
                        measurementvaluelist.Add(new MeasurementValue(904, "32"));
                        valuecountlocal++; //Show
                        break;
                }

                // Each case adds a pair, 906 and 907, and counts both, so the two ids always
                // appear together or not at all.
                switch (testcodeindex[49].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(906, "10"));
                        valuecountlocal++; //Show
                        measurementvaluelist.Add(new MeasurementValue(907, "5000"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(906, "30"));
                        valuecountlocal++; //Show
                        measurementvaluelist.Add(new MeasurementValue(907, "1666"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(906, "100"));
                        valuecountlocal++; //Show
                        measurementvaluelist.Add(new MeasurementValue(907, "500"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(906, "300"));
                        valuecountlocal++; //Show
                        measurementvaluelist.Add(new MeasurementValue(907, "166"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(906, "500"));
                        valuecountlocal++; //Show
                        measurementvaluelist.Add(new MeasurementValue(907, "100"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(906, "1000"));
                        valuecountlocal++; //Show
                        measurementvaluelist.Add(new MeasurementValue(907, "50"));
                        valuecountlocal++; //Show
                        break;
                }

                // Id 908 takes "60" or "120".
                switch (testcodeindex[50].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(908, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(908, "120"));
                        valuecountlocal++; //Show
                        break;
                }

                // Id 909 takes "1" or "2".
                switch (testcodeindex[51].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(909, "1"));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(909, "2"));
                        valuecountlocal++; //Show
                        break;

                }

                // Continuity block. Position 55 chooses manual or auto under 913, and only auto
                // enables positions 54, 52 and 53. lockbool and step are reset first so that
                // nothing carries over from the sections above.
                lockbool = false;
                step = 0.0;
                switch (testcodeindex[55].ToString())
                {
                    case "0":
                        lockbool = false;
                        measurementvaluelist.Add(new MeasurementValue(913, Messages.Metrel_MetrelMultiservicerXA_Continuity_Manual));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        lockbool = true;
                        measurementvaluelist.Add(new MeasurementValue(913, Messages.Metrel_MetrelMultiservicerXA_Continuity_Auto));
                        valuecountlocal++; //Show
                        break;
                }

                if (lockbool)
                {
                    // Same timer table as ISOLATION, with '6' as 180, under 912.
                    switch (testcodeindex[54].ToString())
                    {
                        case "1":
                            measurementvaluelist.Add(new MeasurementValue(912, "5"));
                            valuecountlocal++; //Show
                            break;

                        case "2":
                            measurementvaluelist.Add(new MeasurementValue(912, "10"));
                            valuecountlocal++; //Show
                            break;

                        case "3":
                            measurementvaluelist.Add(new MeasurementValue(912, "30"));
                            valuecountlocal++; //Show
                            break;

                        case "4":
                            measurementvaluelist.Add(new MeasurementValue(912, "60"));
                            valuecountlocal++; //Show
                            break;

                        case "5":
                            measurementvaluelist.Add(new MeasurementValue(912, "120"));
                            valuecountlocal++; //Show
                            break;

                        case "6":
                            measurementvaluelist.Add(new MeasurementValue(912, "180"));
                            valuecountlocal++; //Show
                            break;
                    }

                    // Same step rule as position 1: digit n gives (n+1)/1000, and an unlisted
                    // character leaves step at 0.
                    switch (testcodeindex[52].ToString())
                    {
                        case "0":
                            step = 0.001;
                            break;

                        case "1":
                            step = 0.002;
                            break;

                        case "2":
                            step = 0.003;
                            break;

                        case "3":
                            step = 0.004;
                            break;

                        case "4":
                            step = 0.005;
                            break;

                        case "5":
                            step = 0.006;
                            break;

                        case "6":
                            step = 0.007;
                            break;

                        case "7":
                            step = 0.008;
                            break;

                        case "8":
                            step = 0.009;
                            break;
                    }

                    // Like position 2 but with only two groups: '2'–'4' write 910 and 'B'–'D'
                    // write 911. Step 0.002 with '4' gives about 2 under 910.
                    switch (testcodeindex[53].ToString())
                    {
                        case "2":
                            measurementvaluelist.Add(new MeasurementValue(910, ((step) * 10.0).ToString()));
                            valuecountlocal++; //Show
                            break;

                        case "3":
                            measurementvaluelist.Add(new MeasurementValue(910, ((step) * 100.0).ToString()));
                            valuecountlocal++; //Show
                            break;

                        case "4":
                            measurementvaluelist.Add(new MeasurementValue(910, ((step) * 1000.0).ToString()));
                            valuecountlocal++; //Show
                            break;

                        case "B":
                            measurementvaluelist.Add(new MeasurementValue(911, ((step) * 10.0).ToString()));
                            valuecountlocal++; //Show
                            break;

                        case "C":
                            measurementvaluelist.Add(new MeasurementValue(911, ((step) * 100.0).ToString()));
                            valuecountlocal++; //Show
                            break;

                        case "D":
                            measurementvaluelist.Add(new MeasurementValue(911, ((step) * 1000.0).ToString()));
                            valuecountlocal++; //Show
                            break;
                    }
                }


                // Position 56 is read whatever position 55 holds. Timer codes '1' to '6' give 5 to
                // 180 under 914.
                switch (testcodeindex[56].ToString())
                {
                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(914, "5"));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(914, "10"));
                        valuecountlocal++; //Show
                        break;

                    case "3":
                        measurementvaluelist.Add(new MeasurementValue(914, "30"));
                        valuecountlocal++; //Show
                        break;

                    case "4":
                        measurementvaluelist.Add(new MeasurementValue(914, "60"));
                        valuecountlocal++; //Show
                        break;

                    case "5":
                        measurementvaluelist.Add(new MeasurementValue(914, "120"));
                        valuecountlocal++; //Show
                        break;

                    case "6":
                        measurementvaluelist.Add(new MeasurementValue(914, "180"));
                        valuecountlocal++; //Show
                        break;
                }

                // A second 905 entry from a three-entry table, separate from the one at position
                // 45.
                switch (testcodeindex[57].ToString())
                {
                    case "0":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_ZLN));
                        valuecountlocal++; //Show
                        break;

                    case "1":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_ZmOhmLL));
                        valuecountlocal++; //Show
                        break;

                    case "2":
                        measurementvaluelist.Add(new MeasurementValue(905, Messages.Metrel_MetrelMultiservicerXA_Function_ZmOhmLN));
                        valuecountlocal++; //Show
                        break;
                }

                // A trimmed length over 58 guarantees index 58 exists, because the untrimmed array
                // is at least as long.
                if (testcode.Trim().Length > 58)
                {
                    switch (testcodeindex[58].ToString()) //FOR 3501 Insulation version 8 and newer 
                    {
                        case "0":
                            measurementvaluelist.Add(new MeasurementValue(915, Messages.Metrel_MetrelMultiservicerXA_Standard_EN61008_EN61009));
                            valuecountlocal++; //Show
                            break;

                        case "1":
                            measurementvaluelist.Add(new MeasurementValue(915, Messages.Metrel_MetrelMultiservicerXA_Standard_IEC603644441));
                            valuecountlocal++; //Show
                            break;

                        case "2":
                            measurementvaluelist.Add(new MeasurementValue(915, Messages.Metrel_MetrelMultiservicerXA_Standard_BS7671));
                            valuecountlocal++; //Show
                            break;
                    }
                }
            }
                        
            

            // Incoming count plus every entry appended in this call. A code shorter than 36
            // characters returns the incoming count unchanged.
            return valuecountlocal;
        }

        /// <summary>
        /// Parameterless constructor with an empty body. This class declares no fields to
        /// initialise.
        /// </summary>
        public InstrumentMetrelMultiservicerXAProtocol()
        {
            
        }
    }
}
