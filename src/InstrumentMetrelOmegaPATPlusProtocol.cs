/*
 * Turns one raw instrument record held in meas.Data into coded MeasurementValue entries and object
 * fields. Process reads a status character, splits the rest on NUL into positional fields, copies
 * seventeen header fields to codes 815 to 831, derives Time and Date, then scans later fields for
 * R and F records. It hands field 7, a test code of at least 32 characters, to
 * CreateMeasurementValuesForTestCode, which appends setting values and returns the next free slot.
 * Every writer shares meas.Values and one running index, so order matters: Note and the
 * device-type field list read codes back through getValue only after the slots are filled.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
	/// <summary>
	/// Protocol handler derived from InstrumentProtocol that overrides Process and
	/// setMeasurementResult. Parsing is purely positional: the field indexes and character
	/// positions below only carry meaning if the device keeps its fields at fixed places, separated
	/// by NUL characters.
	/// </summary>
	class InstrumentMetrelOmegaPATPlusProtocol : InstrumentProtocol
	{
        /// <summary>
        /// Parses meas.Data and fills meas in place. meas.Data needs at least six characters, and
        /// after offset 5 at least eighteen NUL-separated fields, because values[17] is read
        /// unconditionally; a shorter record surfaces as an exception from indexing, not as a false
        /// return.
        /// </summary>
        protected internal override bool Process(Measurement meas, String fieldSpecs)
        {
            // Running index into meas.Values. Each stored value takes the slot at valuecount and
            // then increments it, so after the header block it is 17, and it later becomes the
            // start index for the test-code values.
            int valuecount = 0;

            // Character view of the raw record, used only to read the status character at position
            // 5.
            char[] Data = meas.Data.ToCharArray();
            // Fields start at offset 5, so values[0] is whatever lies between the status position
            // and the first NUL. StringSplitOptions.None keeps empty fields, which keeps every
            // later index stable when a field is blank: text X, NUL, A, NUL, NUL, B after offset 5
            // yields values X, A, an empty string and B, with B still at index 3.
            string[] values = meas.Data.Substring(5).Split(new string[] { "\0" }, System.StringSplitOptions.None);

            // Data[5] is compared with the numeric code of the character, not with a digit. Code 0
            // (NUL) gives Result 3, code 2 gives Result 2, and anything else, including the digit
            // '0' (code 48), gives Result 1. When Data[5] is NUL, values[0] is the empty string.
            if (Data[5] == 0)
                meas.Result = 3;
            else if (Data[5] == 2)
                meas.Result = 2;
            else
                meas.Result = 1;


            // Offset added to every header field index in this method; with 0 the header fields
            // occupy values[1] to values[17]. setObject indexes values directly without this
            // offset, so its positions match these only while startLV is 0.
            int startLV = 0;

            //lV0
            meas.Values[valuecount] = new MeasurementValue();
            // Header fields are copied in order, one code per field, so the code is 814 plus the
            // field index: values[1] becomes 815 and values[17] becomes 831. values[1] is also
            // copied to L0 in setObject.
            meas.Values[valuecount].Code = 815;
            // ToString on a string returns the same text, so each header value is the raw field as
            // sent, with no trimming and no decimal separator change, unlike the R records decoded
            // further down.
            meas.Values[valuecount].Value = values[1 + startLV].ToString();
            valuecount++;

            //lV1
            meas.Values[valuecount] = new MeasurementValue();
            // values[2], stored as 816, is also copied to L1 by setObject.
            meas.Values[valuecount].Code = 816;
            meas.Values[valuecount].Value = values[2 + startLV].ToString();
            valuecount++;

            //ID
            meas.Values[valuecount] = new MeasurementValue();
            // values[3], stored as 817, is copied again as ObjectID by setObject for FM_Device
            // measurements.
            meas.Values[valuecount].Code = 817;
            meas.Values[valuecount].Value = values[3 + startLV].ToString();
            valuecount++;

            //date
            meas.Values[valuecount] = new MeasurementValue();
            // Codes 815 through 819 become device-type fields "1" to "5" in
            // setMeasurementDeviceTypeFieldValues.
            meas.Values[valuecount].Code = 818;
            meas.Values[valuecount].Value = values[4 + startLV].ToString();
            valuecount++;

            //time
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 819;
            meas.Values[valuecount].Value = values[5 + startLV].ToString();
            valuecount++;

            //serial number
            meas.Values[valuecount] = new MeasurementValue();
            // values[6] is stored unchanged as code 820 and is also parsed below into meas.Time
            // and meas.Date; setMeasurementDeviceTypeFieldValues does not pass 820 on as a field.
            meas.Values[valuecount].Code = 820;
            meas.Values[valuecount].Value = values[6 + startLV].ToString();
            valuecount++;

            //count MM
            meas.Values[valuecount] = new MeasurementValue();
            // values[7] is stored as code 821 and is also the test code handed to
            // CreateMeasurementValuesForTestCode and copied to Testcode in setObject, so the same
            // string drives three outputs.
            meas.Values[valuecount].Code = 821;
            meas.Values[valuecount].Value = values[7 + startLV].ToString();
            valuecount++;

            //count FF
            meas.Values[valuecount] = new MeasurementValue();
            // Code 822 stays in meas.Values, but along with 820 it is one of the two header codes
            // that setMeasurementDeviceTypeFieldValues leaves out.
            meas.Values[valuecount].Code = 822;
            meas.Values[valuecount].Value = values[8 + startLV].ToString();
            valuecount++;

            //count MP
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 823;
            meas.Values[valuecount].Value = values[9 + startLV].ToString();
            valuecount++;

            //count RISO
            meas.Values[valuecount] = new MeasurementValue();
            // Code 824 is read back after parsing to become meas.Note and device-type field "8".
            meas.Values[valuecount].Code = 824;
            meas.Values[valuecount].Value = values[10 + startLV].ToString();
            valuecount++;

            //count LR
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 825;
            meas.Values[valuecount].Value = values[11 + startLV].ToString();
            valuecount++;

            //count TCC
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 826;
            meas.Values[valuecount].Value = values[12 + startLV].ToString();
            valuecount++;

            //count OR
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 827;
            meas.Values[valuecount].Value = values[13 + startLV].ToString();
            valuecount++;

            //count VIS
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 828;
            meas.Values[valuecount].Value = values[14 + startLV].ToString();
            valuecount++;

            //count FI
            meas.Values[valuecount] = new MeasurementValue();
            // values[15], stored as 829, is also copied to ObjectBrand by setObject.
            meas.Values[valuecount].Code = 829;
            meas.Values[valuecount].Value = values[15 + startLV].ToString();
            valuecount++;

            //count PE
            meas.Values[valuecount] = new MeasurementValue();
            // values[16], stored as 830, is also copied to ObjectType by setObject.
            meas.Values[valuecount].Code = 830;
            meas.Values[valuecount].Value = values[16 + startLV].ToString();
            valuecount++;

            //count VDE
            meas.Values[valuecount] = new MeasurementValue();
            meas.Values[valuecount].Code = 831;
            meas.Values[valuecount].Value = values[17 + startLV].ToString();
            // After this increment valuecount is 17, and slots 0 to 16 hold codes 815 to 831 in
            // order.
            valuecount++;


            // Only strings longer than six characters are split, so a short or empty field leaves
            // meas.Time and meas.Date as they were. For a 16-character field, Time takes
            // characters 0 to 4, character 5 is dropped, and Date takes character 6 onward,
            // trimmed, with each '.' turned into '-'.
            if (values[6 + startLV].ToString().Length > 6)
            {
                // Takes exactly five characters; character 5 is treated as a separator and skipped
                // by both assignments.
                meas.Time = values[6 + startLV].ToString().Substring(0, 5);
                // Trim runs before Replace, so surrounding whitespace is stripped and does not end
                // up in Date; only periods are converted, and other separators pass through
                // unchanged.
                meas.Date = values[6 + startLV].ToString().Substring(6).Trim().Replace(".", "-");
            }

            // The record scan starts at values[20]. A field becomes a value only if it starts with
            // R, or with F followed by a character of code 1; anything else is skipped without
            // taking a slot.
            for (int i = 20; i < values.Length; i++)
            {
                // Characters of one record, read by position: index 0 is the record letter, index
                // 1 a selector read as its character code, and for R records the payload starts at
                // index 3.
                char[] mdv = values[i].ToCharArray();

                // Matches only an uppercase R as the first character; the remaining characters are
                // interpreted by the switch on mdv[1].
                if (values[i].ToString().StartsWith("R"))     //value
                {
                    // The selector is the numeric code of mdv[1], so the device sends a control
                    // character such as code 2, not the digit '2' (code 50), which would fall to
                    // default.
                    switch ((int)mdv[1])
                    {
                        // Every case from 2 to 12 stores under code 800 plus the selector, so
                        // selector 2 becomes 802 and selector 12 becomes 812; the payload handling
                        // is the same in each case.
                        case 2:         //cV1
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 802;
                            // Copies from index 3 to the end, so mdv[2] is dropped. For R, code 2,
                            // any character, then "1.5", the value becomes "1.5" before the
                            // separator change.
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                // Value starts out null; string concatenation treats null as
                                // empty, so the first += yields just that character and later ones
                                // append.
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            // Swaps '.' for StringParser.NumberDecimalSeparator, so with a ','
                            // separator "1.5" is stored as "1,5"; every other character passes
                            // through.
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 3:         //cV2
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 803;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 4:         //cV3
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 804;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 5:         //cV4
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 805;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 6:         //cV5
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 806;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        // The blocks for selectors 3 to 12 differ from the case 2 block only in
                        // the Code they set; copying and separator conversion are identical.
                        case 7:         //stepTime
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 807;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 8:         //highSpeed
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 808;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 9:         //flash
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 809;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 10:        //maxCurrent
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 810;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 11:        //maxPower
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 811;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        case 12:        //normalWork
                            meas.Values[valuecount] = new MeasurementValue();
                            meas.Values[valuecount].Code = 812;
                            for (int j = 3; j < mdv.Length; j++)
                            {
                                meas.Values[valuecount].Value += mdv[j].ToString();
                            }
                            meas.Values[valuecount].Value = meas.Values[valuecount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                            valuecount++;
                            break;
                        // Unknown selectors consume nothing, so valuecount only advances for
                        // recognised records.
                        default:
                            break;
                    }
                }
                else if (values[i].ToString().StartsWith("F") && mdv[1] == 1)        //finishFlag
                {
                    // A finish record needs F at index 0 and a character of code 1 at index 1; it
                    // stores code 801, and several such records each add their own 801 value.
                    meas.Values[valuecount] = new MeasurementValue();
                    meas.Values[valuecount].Code = 801;

                    // Again compares the character code: code 1 at index 2 yields the Result_Yes
                    // resource text, and any other character yields Result_No.
                    if (mdv[2] == 1)
                        meas.Values[valuecount].Value = Selvivo.Instruments.Resources.Messages.Result_Yes;
                    else
                        meas.Values[valuecount].Value = Selvivo.Instruments.Resources.Messages.Result_No;

                    valuecount++;
                }
            }

            //Add the values for the test code
            valuecount = CreateMeasurementValuesForTestCode(ref meas, valuecount, values[7 + startLV].ToString());

            // ValueCount becomes the next free index minus one, which is the index of the last
            // filled slot rather than the number of values. Example: 17 header values, two R
            // records and five test-code values leave valuecount at 24, so ValueCount becomes 23.
            meas.ValueCount = (valuecount = valuecount - 1);

            //MR
            meas.Note = meas.getValue(824);

            //set object values
            setObject(ref meas, values);

            // Reads stored codes back through getValue, so it has to follow the filling of
            // meas.Values and the CreateMeasurementValuesForTestCode call.
            setMeasurementDeviceTypeFieldValues(ref meas, values);

            // Reaching here means the record was parsed; problems in the data show up as
            // exceptions thrown above, not as a false result.
            return true;
        }


        /// <summary>
        /// Left empty for this protocol; meas.Result is assigned in Process from the status
        /// character at position 5 instead.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
            
        }

        /// <summary>
        /// Builds fifteen device-type field values keyed "1" to "15" from stored codes. The mapping
        /// skips 820 and 822, so keys and codes drift apart: key "6" holds code 821 and key "8"
        /// holds 824. When getValue returns null, the ?? operator stores an empty string instead.
        /// </summary>
        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            // Keys "1" to "5" are the codes 815 to 819 minus 814.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(815) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(816) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", meas.getValue(817) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", meas.getValue(818) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", meas.getValue(819) ?? ""));
            // Key "6" comes from 821 and key "7" from 823, skipping 820 and 822.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", meas.getValue(821) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", meas.getValue(823) ?? ""));
            // From key "8" on, each key is the code minus 816, covering 824 to 831.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", meas.getValue(824) ?? ""));
            
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(825) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("10", meas.getValue(826) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("11", meas.getValue(827) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("12", meas.getValue(828) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("13", meas.getValue(829) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("14", meas.getValue(830) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("15", meas.getValue(831) ?? ""));
        }

        /// <summary>
        /// For FM_Device measurements only, copies raw header fields into meas.Object, which must
        /// then be a MeasurementObject02 or the casts throw InvalidCastException. values[3] goes to
        /// ObjectID, values[1] and values[2] to L0 and L1, values[15] and values[16] to ObjectBrand
        /// and ObjectType, and values[7] to Testcode.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            // Any other measurement type leaves meas.Object untouched.
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                ((MeasurementObject02)meas.Object).ObjectID = values[3].ToString();
                ((MeasurementObject02)meas.Object).L0 = values[1].ToString();
                ((MeasurementObject02)meas.Object).L1 = values[2].ToString();
                ((MeasurementObject02)meas.Object).ObjectBrand = values[15].ToString();
                ((MeasurementObject02)meas.Object).ObjectType = values[16].ToString();
                ((MeasurementObject02)meas.Object).Testcode = values[7].ToString();
            }
        }


        #region Test code values

        /// <summary>
        /// Create MeasurementValues for a given Testcode.
        /// </summary>
        /// <param name="valuecount">Counter for Valuecount before</param>
        /// <param name="testcode">Testcode</param>
        /// <returns>Valuecount after adding values to the MeasurementValues</returns>
        /// <remarks></remarks>
        protected internal int CreateMeasurementValuesForTestCode(ref Measurement meas, int valuecount, string testcode)
        {
            // Local cursor starting at the caller's next free slot. Each emitted value goes to
            // meas.Values[i] and increments i, and the final i is returned so the caller can
            // continue from it.
            int i = valuecount;
            // OTI records whether the current section's selector chose one of its enabled modes,
            // gating that section's detail values; BRC is set only by the tc[0] cases that add
            // code 848.
            bool OTI = false;
            bool BRC = false;
            // tc keeps the untrimmed characters, so position n is character n of the string as
            // received, including any leading spaces.
            char[] tc = testcode.ToCharArray();

            // A trimmed length of 32 or more guarantees the untrimmed array reaches index 31, the
            // highest position read below. A shorter or blank code returns valuecount unchanged
            // and adds no test-code values.
            if (testcode.Trim().Length < 32) return i;

            // Shared scale for the two factor-based sections. It is reset to 0 before each, so a
            // factor character outside '0' to '8' leaves 0 and the unit switch then stores "0".
            double factor;

            // Position 0 picks one of the letters H to O; each of these cases stores 846 and 847
            // as Yes or No resource texts, and J, K, N and O also add 848 and set BRC. Any other
            // character emits nothing here. String switches compare ordinally and
            // case-sensitively, so 'h' falls to default.
            switch (tc[0].ToString())
            {
                case "H":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;
                    break;
                case "I":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;
                    break;
                // J is the first case that adds a third value: 847 becomes Yes, and code 848 holds
                // the literal "230".
                case "J":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 848;
                    meas.Values[i].Value = "230";
                    i++;
                    // BRC marks that 848 was written; J and K write "230", and N and O write
                    // "115".
                    BRC = true;
                    break;
                case "K":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 848;
                    meas.Values[i].Value = "230";
                    i++;
                    BRC = true;
                    break;
                case "L":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;
                    break;
                case "M":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;
                    break;
                // N mirrors J and O mirrors K, except that 848 holds "115" instead of "230".
                case "N":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_No;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 848;
                    meas.Values[i].Value = "115";
                    i++;
                    BRC = true;
                    break;
                case "O":
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 846;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 847;
                    meas.Values[i].Value = Messages.Result_Yes;
                    i++;

                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 848;
                    meas.Values[i].Value = "115";
                    i++;
                    BRC = true;
                    break;
                // Any other first character adds no 846, 847 or 848 value and leaves BRC false.
                default:
                    break;
            }

            // Entered only after J, K, N or O set BRC.
            if (BRC)
            {
                if (tc[0].ToString().Equals("0", System.StringComparison.OrdinalIgnoreCase))
                {
                    // Normal
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 892;
                    meas.Values[i].Value = Messages.Mode_Normal;
                    i++;
                }
                else if (tc[0].ToString().Equals("1", System.StringComparison.OrdinalIgnoreCase))
                {
                    // Active
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 892;
                    meas.Values[i].Value = Messages.Mode_Active;
                    i++;
                }
            }


            // Each following section has the same shape: clear OTI, read one selector position,
            // store a count-of-tests resource text for '1' or '2', and only then decode the
            // section's other positions. A '0' or any unlisted selector skips the whole section,
            // so its detail characters are ignored.
            OTI = false;
            factor = 0;
            // Position 14 selects the first section, whose selector text is stored under code 853.
            switch (tc[14].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                // '1' stores the NumberOfTests_Single text and enables the details, and '2' does
                // the same with NumberOfTests_Continuous.
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 853;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 853;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            // Positions 8, 1 and 2 are read only when position 14 was '1' or '2'.
            if (OTI)
            {
                // Position 8 maps '1' to '5' onto the strings 2, 3, 5, 10 and 30 under code 852;
                // other characters, '0' included, add nothing.
                switch (tc[8].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 852;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 852;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 852;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 852;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 852;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 1 sets factor to (digit + 1) / 1000, so '0' gives 0.001 and '8' gives
                // 0.009; '9' and letters leave factor at 0.
                switch (tc[1].ToString())
                {
                    case "0":
                        factor = 0.001;
                        break;
                    case "1":
                        factor = 0.002;
                        break;
                    case "2":
                        factor = 0.003;
                        break;
                    case "3":
                        factor = 0.004;
                        break;
                    case "4":
                        factor = 0.005;
                        break;
                    case "5":
                        factor = 0.006;
                        break;
                    case "6":
                        factor = 0.007;
                        break;
                    case "7":
                        factor = 0.008;
                        break;
                    case "8":
                        factor = 0.009;
                        break;
                    default:
                        break;
                }

                // Position 2 chooses both the code and the multiplier: '2', '3' and '4' store
                // under 849, 'B', 'C' and 'D' under 850, and 'F', 'G' and 'H' under 851, with
                // factor times 10, 100 or 1000 in that order within each group.
                switch (tc[2].ToString())
                {
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 849;
                        // Double.ToString formats with the current culture, so unlike the literal
                        // strings elsewhere, the decimal separator here follows the machine
                        // setting. Position 1 '4' and position 2 '2' give 0.005 * 10, written as
                        // 0.05.
                        meas.Values[i].Value = ((Double)(factor * 10)).ToString();
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 849;
                        meas.Values[i].Value = ((Double)(factor * 100)).ToString();
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 849;
                        meas.Values[i].Value = ((Double)(factor * 1000)).ToString();
                        i++;
                        break;
                    // Letters B to D reuse the same multipliers but store under 850, so the letter
                    // rather than the number decides which code the setting lands in.
                    case "B":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 850;
                        meas.Values[i].Value = ((Double)(factor * 10)).ToString();
                        i++;
                        break;
                    case "C":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 850;
                        meas.Values[i].Value = ((Double)(factor * 100)).ToString();
                        i++;
                        break;
                    case "D":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 850;
                        // Position 1 '4' and position 2 'D' give 0.005 * 1000, stored under 850 as
                        // "5".
                        meas.Values[i].Value = ((Double)(factor * 1000)).ToString();
                        i++;
                        break;
                    // F to H store under 851 with the same 10, 100 and 1000 steps.
                    case "F":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 851;
                        meas.Values[i].Value = ((Double)(factor * 10)).ToString();
                        i++;
                        break;
                    case "G":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 851;
                        meas.Values[i].Value = ((Double)(factor * 100)).ToString();
                        i++;
                        break;
                    case "H":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 851;
                        meas.Values[i].Value = ((Double)(factor * 1000)).ToString();
                        i++;
                        break;
                    // Any other position 2 character stores nothing, even when factor was set.
                    default:
                        break;
                }
            }


            // Position 15 opens the second section, with its selector text under 857 and positions
            // 9 and 3 as its details.
            OTI = false;
            switch (tc[15].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 857;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 857;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 9 adds '6' for "60" to the five steps used by position 8, all stored
                // under 856.
                switch (tc[9].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 856;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 856;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 856;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 856;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 856;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 856;
                        meas.Values[i].Value = "60";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 3 uses the digits '0' to '7' for code 854 and '8' to 'F' for code 855.
                switch (tc[3].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        // These values are fixed strings with a comma decimal separator rather
                        // than numbers formatted at runtime, so they read the same whatever
                        // StringParser or the culture holds.
                        meas.Values[i].Value = "0,01";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "0,10";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "0,5";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "1,0";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "2,0";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "4,0";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "7,0";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 854;
                        meas.Values[i].Value = "10,0";
                        i++;
                        break;
                    // From '8' on, the same amounts start over under 855: '8' matches '0', '9'
                    // matches '1', and so on up to 'F' matching '7'.
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "0,01";
                        i++;
                        break;
                    case "9":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "0,10";
                        i++;
                        break;
                    case "A":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "0,50";
                        i++;
                        break;
                    case "B":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "1,0";
                        i++;
                        break;
                    case "C":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "2,0";
                        i++;
                        break;
                    case "D":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "4,0";
                        i++;
                        break;
                    case "E":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "7,0";
                        i++;
                        break;
                    case "F":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 855;
                        meas.Values[i].Value = "10,0";
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // Position 16 opens the third section, with its selector text under 860 and positions
            // 10 and 4 as its details.
            OTI = false;
            switch (tc[16].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 860;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 860;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 10 uses letters instead of digits: Q, R, S, T and U map to 2, 3, 5, 10
                // and 30 under 859, and a digit here adds nothing.
                switch (tc[10].ToString())
                {
                    case "Q":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 859;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "R":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 859;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "S":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 859;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "T":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 859;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "U":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 859;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 4 maps '0' to '9' onto ten fixed comma-decimal strings under 858, from
                // 0,25 up to 9,90.
                switch (tc[4].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "0,25";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "0,50";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "0,75";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "1,00";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "1,50";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "2,25";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "2,50";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "3,00";
                        i++;
                        break;
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "3,50";
                        i++;
                        break;
                    case "9":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 858;
                        meas.Values[i].Value = "9,90";
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // Position 18 opens the fourth section, with its selector text under 863, read
            // together with positions 12 and 6.
            OTI = false;
            switch (tc[18].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 863;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 863;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 12 extends the usual 2 to 60 steps with '7' for 120 and '8' for 180,
                // all under 862.
                switch (tc[12].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "60";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "120";
                        i++;
                        break;
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = "180";
                        i++;
                        break;
                    // '9' stores the Generic_Limit_None resource text instead of a number, so code
                    // 862 can hold non-numeric text.
                    case "9":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 862;
                        meas.Values[i].Value = Messages.Generic_Limit_None;
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 6 uses the same ten strings as position 4 but stores them under 861.
                switch (tc[6].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "0,25";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "0,50";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "0,75";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "1,00";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "1,50";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "2,25";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "2,50";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "3,00";
                        i++;
                        break;
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "3,50";
                        i++;
                        break;
                    case "9":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 861;
                        meas.Values[i].Value = "9,90";
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // Position 19 opens the fifth section, with its selector text under 866, read together
            // with positions 13 and 7.
            OTI = false;
            switch (tc[19].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 866;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 866;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 13 decodes exactly like position 12, including '9' for
                // Generic_Limit_None, but stores under 865.
                switch (tc[13].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "60";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "120";
                        i++;
                        break;
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = "180";
                        i++;
                        break;
                    case "9":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 865;
                        meas.Values[i].Value = Messages.Generic_Limit_None;
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 7 knows only four values under 864; '4' to '9' add nothing, unlike
                // positions 4 and 6.
                switch (tc[7].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 864;
                        meas.Values[i].Value = "0,25";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 864;
                        meas.Values[i].Value = "0,50";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 864;
                        meas.Values[i].Value = "1,00";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 864;
                        meas.Values[i].Value = "3,50";
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // Position 27 opens the sixth section, with its selector text under 869 and its
            // details at positions 26 and 25.
            OTI = false;
            switch (tc[27].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 869;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 869;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 26 maps '1' to '8' onto 2 through 180 under 868; '9' adds nothing here.
                switch (tc[26].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "60";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "120";
                        i++;
                        break;
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 868;
                        meas.Values[i].Value = "180";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 25 has twelve options under 867: the steps of position 4 with 5,00
                // inserted at '9', 9,90 moved to 'A', and 'B' for the Generic_Limit_None text.
                switch (tc[25].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "0,25";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "0,50";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "0,75";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "1,00";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "1,50";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "2,25";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "2,50";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "3,00";
                        i++;
                        break;
                    case "8":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "3,50";
                        i++;
                        break;
                    case "9":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "5,00";
                        i++;
                        break;
                    case "A":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = "9,90";
                        i++;
                        break;
                    case "B":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 867;
                        meas.Values[i].Value = Messages.Generic_Limit_None;
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // Position 31, the highest one the length guard protects, opens the seventh section
            // under 882; here '2' stores the Autotest text rather than Continuous.
            OTI = false;
            switch (tc[31].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 882;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 882;
                    meas.Values[i].Value = Messages.NumberOfTests_Autotest;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 28 maps '0', '1' and '2' to 10, 15 and 30 under 879; unlike most detail
                // positions, '0' is a valid choice here.
                switch (tc[28].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 879;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 879;
                        meas.Values[i].Value = "15";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 879;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    default:
                        break;
                }

                switch (tc[29].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 880;
                        // Stored as literal label text containing a period; no separator
                        // conversion is applied to any of these strings.
                        meas.Values[i].Value = "X 0.5";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 880;
                        meas.Values[i].Value = "X 1";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 880;
                        meas.Values[i].Value = "X 5";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 30 stores one of three labels under 881, the last of which covers both
                // 0 and 180.
                switch (tc[30].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 881;
                        meas.Values[i].Value = "0";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 881;
                        meas.Values[i].Value = "180";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 881;
                        meas.Values[i].Value = "0 / 180";
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // Position 17 opens the eighth section, with its selector text under 886, read
            // together with positions 11 and 5.
            OTI = false;
            switch (tc[17].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 886;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 886;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 11 maps '1' to '5' onto 2 to 30 under 885.
                switch (tc[11].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 885;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 885;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 885;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 885;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 885;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 5 splits into two codes: '0' to '3' store under 883 and '4' to '7'
                // under 884, each half carrying the same four amounts from 1 to 2,25.
                switch (tc[5].ToString())
                {
                    case "0":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 883;
                        meas.Values[i].Value = "1";
                        i++;
                        break;
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 883;
                        meas.Values[i].Value = "1,50";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 883;
                        meas.Values[i].Value = "2,00";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 883;
                        meas.Values[i].Value = "2,25";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 884;
                        meas.Values[i].Value = "1,00";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 884;
                        meas.Values[i].Value = "1,50";
                        i++;
                        break;
                    case "6":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 884;
                        meas.Values[i].Value = "2,00";
                        i++;
                        break;
                    case "7":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 884;
                        meas.Values[i].Value = "2,25";
                        i++;
                        break;
                    default:
                        break;
                }
            }


            // factor is reset before the last section, so a value left over from position 1 cannot
            // carry into codes 887 to 889.
            OTI = false;
            factor = 0;
            // Position 23 opens the last section, with its selector text under 891, read together
            // with positions 22, 20 and 21.
            switch (tc[23].ToString())
            {
                case "0":
                    OTI = false;
                    break;
                case "1":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 891;
                    meas.Values[i].Value = Messages.NumberOfTests_Single;
                    i++;
                    break;
                case "2":
                    OTI = true;
                    meas.Values[i] = new MeasurementValue();
                    meas.Values[i].Code = 891;
                    meas.Values[i].Value = Messages.NumberOfTests_Continuous;
                    i++;
                    break;
                default:
                    break;
            }
            if (OTI)
            {
                // Position 22 maps '1' to '5' onto 2 to 30 under 890.
                switch (tc[22].ToString())
                {
                    case "1":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 890;
                        meas.Values[i].Value = "2";
                        i++;
                        break;
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 890;
                        meas.Values[i].Value = "3";
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 890;
                        meas.Values[i].Value = "5";
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 890;
                        meas.Values[i].Value = "10";
                        i++;
                        break;
                    case "5":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 890;
                        meas.Values[i].Value = "30";
                        i++;
                        break;
                    default:
                        break;
                }

                // Position 20 decodes like position 1: digit d gives (d + 1) / 1000, and anything
                // else keeps factor at 0.
                switch (tc[20].ToString())
                {
                    case "0":
                        factor = 0.001;
                        break;
                    case "1":
                        factor = 0.002;
                        break;
                    case "2":
                        factor = 0.003;
                        break;
                    case "3":
                        factor = 0.004;
                        break;
                    case "4":
                        factor = 0.005;
                        break;
                    case "5":
                        factor = 0.006;
                        break;
                    case "6":
                        factor = 0.007;
                        break;
                    case "7":
                        factor = 0.008;
                        break;
                    case "8":
                        factor = 0.009;
                        break;
                    default:
                        break;
                }

                // Position 21 decodes like position 2 but into 887, 888 and 889. Position 20 '0'
                // and position 21 'G' store 0.001 * 100 under 889, written as 0.1 with the current
                // culture's separator.
                switch (tc[21].ToString())
                {
                    case "2":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 887;
                        meas.Values[i].Value = ((Double)(factor * 10)).ToString();
                        i++;
                        break;
                    case "3":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 887;
                        meas.Values[i].Value = ((Double)(factor * 100)).ToString();
                        i++;
                        break;
                    case "4":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 887;
                        meas.Values[i].Value = ((Double)(factor * 1000)).ToString();
                        i++;
                        break;
                    case "B":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 888;
                        meas.Values[i].Value = ((Double)(factor * 10)).ToString();
                        i++;
                        break;
                    case "C":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 888;
                        meas.Values[i].Value = ((Double)(factor * 100)).ToString();
                        i++;
                        break;
                    case "D":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 888;
                        meas.Values[i].Value = ((Double)(factor * 1000)).ToString();
                        i++;
                        break;
                    case "F":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 889;
                        meas.Values[i].Value = ((Double)(factor * 10)).ToString();
                        i++;
                        break;
                    case "G":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 889;
                        meas.Values[i].Value = ((Double)(factor * 100)).ToString();
                        i++;
                        break;
                    case "H":
                        meas.Values[i] = new MeasurementValue();
                        meas.Values[i].Code = 889;
                        meas.Values[i].Value = ((Double)(factor * 1000)).ToString();
                        i++;
                        break;
                    default:
                        break;
                }
            }

            // The returned index is one past the last test-code value; Process stores it back into
            // valuecount before computing ValueCount.
            return i;
        }

        #endregion

    }
}
