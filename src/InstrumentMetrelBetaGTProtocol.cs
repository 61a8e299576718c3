/*
 * Turns one instrument record, held as text in meas.Data, into coded MeasurementValue entries plus
 * the result, time, date, note and object details. Process splits the text on NUL characters and
 * picks one of two field layouts by whether the text is longer than 255 characters. It writes
 * entries into meas.Values at a running index that every later step continues from.
 * CreateMeasurementValuesForTestCode expands characters of one packed settings field into more
 * entries and returns the advanced index. setMeasurementDeviceTypeFieldValues reads entries back
 * by code, so it must run after they are written. Any exception makes Process return false and
 * keeps whatever was already written.
 */
using System;


namespace Selvivo.Instruments
{
    //-protocoll implementations for Instrument MetrelBetaGT
    internal class InstrumentMetrelBetaGTProtocol : InstrumentProtocol
    {
        //+Override methods
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            // Stays false unless every step completes, including the note lookup and the two
            // helper calls at the end. It becomes true only at the last statement of the try
            // block, so a throw anywhere leaves it false.
            bool result = false;
            // One catch covers the whole decode. Data too short for BB[5], fewer fields than the
            // chosen layout indexes, a result segment too short for its ch[1] or ch[2] read, or a
            // failed cast in setObject all end as a false return, not as an exception passed to
            // the caller.
            try
            {
                // variables
                int valueCount = 0;

                // BB is used only for the result flag at index 5. It is compared with the
                // character codes 1 and 0, not with the digits '1' and '0'. U+0001 gives Result 1,
                // U+0000 gives Result 3, and anything else, such as the digit '1' (code 49), gives
                // Result 2. Data shorter than six characters throws on that read. Because U+0000
                // is also the split separator, a zero flag means position 5 is itself a field
                // boundary in values.
                char[] BB = meas.Data.ToCharArray();
                // StringSplitOptions.None keeps empty fields, so field positions stay fixed even
                // when a field is blank: "A\0\0B" splits into "A", "" and "B". values[0] is the
                // text before the first NUL, and every index used below counts from there.
                string[] values = meas.Data.Split(new string[] { "\0" }, StringSplitOptions.None);

                // get measurement RESULT
                if (BB[5] == 1) meas.Result = 1;
                else if (BB[5] == 0) meas.Result = 3;
                else meas.Result = 2;

                // MEASUREMENT VALUES
                if (meas.Data.Length > 255)
                {
                    // This layout is used when meas.Data is longer than 255 characters. Fields
                    // values[1] to values[17] become codes 815 to 831 in order, so the code is
                    // always 814 plus the field index; values[6] gives 820. valueCount starts at
                    // 0, so these seventeen entries fill slots 0 to 16, and values needs at least
                    // 18 entries or the read throws. meas.Values must already have room for every
                    // entry Process and the settings expansion add, because this code only assigns
                    // by index.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 815;
                    meas.Values[valueCount].Value = values[1].ToString();
                    valueCount++;

                    // Each slot receives a new MeasurementValue, so any object previously in that
                    // slot is replaced rather than edited.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 816;
                    meas.Values[valueCount].Value = values[2].ToString();
                    valueCount++;

                    // values[3], stored under 817, is also the field that setObject copies into
                    // ObjectID for this layout. A change to the field order has to be made in both
                    // places.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 817;
                    meas.Values[valueCount].Value = values[3].ToString();
                    valueCount++;

                    // Index and code advance together. After this block, slot n holds code 815 + n
                    // for n from 0 to 16.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 818;
                    meas.Values[valueCount].Value = values[4].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 819;
                    meas.Values[valueCount].Value = values[5].ToString();
                    valueCount++;

                    // values[6] is the field that is split into Time and Date just after this
                    // block. Its full text is still stored under 820.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 820;
                    meas.Values[valueCount].Value = values[6].ToString();
                    valueCount++;

                    // values[7], under 821, is the same field that Process later passes to
                    // CreateMeasurementValuesForTestCode in this layout, and that setObject stores
                    // as Testcode.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 821;
                    meas.Values[valueCount].Value = values[7].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 822;
                    meas.Values[valueCount].Value = values[8].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 823;
                    meas.Values[valueCount].Value = values[9].ToString();
                    valueCount++;

                    // values[10] lands under 824. Process reads that code back into meas.Note, and
                    // setMeasurementDeviceTypeFieldValues exposes it as key "8".
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 824;
                    meas.Values[valueCount].Value = values[10].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 825;
                    meas.Values[valueCount].Value = values[11].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 826;
                    meas.Values[valueCount].Value = values[12].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 827;
                    meas.Values[valueCount].Value = values[13].ToString();
                    valueCount++;

                    // values[14] under 828 becomes device-type key "12". The next two fields,
                    // values[15] and values[16], are the ones setObject copies into ObjectBrand
                    // and ObjectType.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 828;
                    meas.Values[valueCount].Value = values[14].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 829;
                    meas.Values[valueCount].Value = values[15].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 830;
                    meas.Values[valueCount].Value = values[16].ToString();
                    valueCount++;

                    // values[17] is the last fixed field of this layout. values[18] and values[19]
                    // are not read in this layout, because the result loop starts at index 20.
                    // valueCount is 17 after this entry.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 831;
                    meas.Values[valueCount].Value = values[17].ToString();
                    valueCount++;


                    // The length must be above 6 so that both substrings are valid: Substring(0,
                    // 5) needs five characters and Substring(6) needs at least six. A field such
                    // as "ABCDE FG.HI" (11 characters) gives Time "ABCDE" and Date "FG-HI". A
                    // field of 6 or fewer characters leaves Time and Date as they were before
                    // Process ran.
                    if (values[6].ToString().Length > 6)
                    {
                        // Only characters 0 to 4 go into Time. The character at index 5 falls into
                        // neither Time nor Date.
                        meas.Time = values[6].ToString().Substring(0, 5);
                        // Trim removes surrounding spaces and every '.' becomes '-'. A remainder "
                        // FG.HI.JK " after index 6 therefore becomes "FG-HI-JK".
                        meas.Date = values[6].ToString().Substring(6).Trim().Replace(".", "-");
                    }

                }
                else
                {
                    // This layout is used for data of 255 characters or fewer. The same codes 815
                    // to 831 come from fields shifted one place right, values[2] to values[18], so
                    // here the code is 813 plus the field index, and values needs at least 19
                    // entries. values[1] is not stored under any code in this layout.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 815;
                    meas.Values[valueCount].Value = values[2].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 816;
                    meas.Values[valueCount].Value = values[3].ToString();
                    valueCount++;

                    // values[4] under 817 is the same field that setObject copies into ObjectID
                    // for this layout.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 817;
                    meas.Values[valueCount].Value = values[4].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 818;
                    meas.Values[valueCount].Value = values[5].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 819;
                    meas.Values[valueCount].Value = values[6].ToString();
                    valueCount++;

                    // values[7], under 820, is the time and date field for this layout. It
                    // corresponds to values[6] in the longer layout.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 820;
                    meas.Values[valueCount].Value = values[7].ToString();
                    valueCount++;

                    // values[8] under 821 is the packed settings string in this layout. Process
                    // passes it to CreateMeasurementValuesForTestCode, and setObject stores it as
                    // Testcode.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 821;
                    meas.Values[valueCount].Value = values[8].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 822;
                    meas.Values[valueCount].Value = values[9].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 823;
                    meas.Values[valueCount].Value = values[10].ToString();
                    valueCount++;

                    // values[11] under 824 supplies meas.Note, just as values[10] does in the
                    // longer layout.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 824;
                    meas.Values[valueCount].Value = values[11].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 825;
                    meas.Values[valueCount].Value = values[12].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 826;
                    meas.Values[valueCount].Value = values[13].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 827;
                    meas.Values[valueCount].Value = values[14].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 828;
                    meas.Values[valueCount].Value = values[15].ToString();
                    valueCount++;

                    // values[16] and values[17] (codes 829 and 830) are the fields setObject
                    // copies into ObjectBrand and ObjectType for this layout.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 829;
                    meas.Values[valueCount].Value = values[16].ToString();
                    valueCount++;

                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 830;
                    meas.Values[valueCount].Value = values[17].ToString();
                    valueCount++;

                    // values[18] is the last field of the shorter layout. Afterwards valueCount is
                    // 17, the same as in the longer layout, so later steps continue from slot 17
                    // in both cases.
                    meas.Values[valueCount] = new MeasurementValue();
                    meas.Values[valueCount].Code = 831;
                    meas.Values[valueCount].Value = values[18].ToString();
                    valueCount++;

                    // Time and Date are split out the same way as in the longer layout, only from
                    // one field further on. The field must again be longer than 6 characters.
                    if (values[7].ToString().Length > 6)
                    {
                        meas.Time = values[7].ToString().Substring(0, 5);
                        meas.Date = values[7].ToString().Substring(6).Trim().Replace(".", "-");
                    }

                }

                // RESULTS
                for (int i = 20; i < values.Length; i++)
                {
                    // Every field from index 20 to the end is scanned in both layouts, so trailing
                    // segments are recognised by their first letter, not by their position. Empty
                    // fields, which consecutive NULs produce, start with neither "R" nor "F", so
                    // ch is never indexed for them. If values has 20 or fewer entries, the loop
                    // body never runs.
                    char[] ch = values[i].ToCharArray();

                    //Resistance Results
                    if (values[i].ToString().StartsWith("R"))
                    {
                        // The second character is read as a number, its code point, not as a
                        // digit: a segment whose ch[1] is U+0005 selects case 5 and code 805.
                        // Codes 2 to 14 map to 802 to 814, always 800 plus the character code. Any
                        // other code adds nothing and leaves valueCount unchanged. A segment that
                        // is only "R" throws on ch[1], and Process returns false.
                        switch ((int)ch[1])
                        {
                            // Every case from 2 to 14 has the same body except for the code it
                            // stores.
                            case 2:
                                // The new entry's Value starts unset and is built up by appending
                                // characters.
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 802;
                                // Characters from index 4 onward form the value; ch[2] and ch[3]
                                // are skipped. In C#, appending text to a null string starts from
                                // empty. A segment made of "R", U+0002, two further characters and
                                // then "12.5" therefore gives Value "12.5". A segment of four
                                // characters or fewer appends nothing, and Value stays null.
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                // The '.' from the device text is replaced with
                                // StringParser.NumberDecimalSeparator, so "12.5" becomes "12,5"
                                // when that separator is a comma. If the loop above appended
                                // nothing, Value is still null, this call throws, and Process
                                // returns false.
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                // The index moves only after the entry is complete. A repeated
                                // segment with the same selector adds a second entry with the same
                                // code rather than replacing the first one.
                                valueCount++;
                                break;
                            case 3:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 803;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            // Selector code 4 stores under 804. As in every case, only characters
                            // from index 4 onward contribute to the value.
                            case 4:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 804;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 5:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 805;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 6:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 806;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            // Selector code 7 stores under 807. Segment text "0.08" from index 4
                            // onward becomes "0.08" with its dot swapped for the current
                            // separator.
                            case 7:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 807;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 8:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 808;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 9:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 809;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            // Selector code 10 stores under 810. It is the first two-digit code
                            // point in this range, but it is still a single character in the
                            // segment.
                            case 10:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 810;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 11:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 811;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 12:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 812;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            // Case 13 stores under 813, and case 14, the highest handled, stores
                            // under 814. A selector of 0, 1 or 15 and above adds nothing.
                            case 13:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 813;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                            case 14:
                                meas.Values[valueCount] = new MeasurementValue();
                                meas.Values[valueCount].Code = 814;
                                for (int j = 4; j < ch.Length; j++) meas.Values[valueCount].Value += ch[j].ToString();
                                meas.Values[valueCount].Value = meas.Values[valueCount].Value.Replace(".", StringParser.NumberDecimalSeparator);
                                valueCount++;
                                break;
                        }
                    }

                    //Function Test Result
                    if (values[i].ToString().StartsWith("F"))
                    {
                        // ch[1] is compared with the character code 1, not with the digit '1'.
                        // When ch[1] is U+0001, the segment must have at least three characters,
                        // because ch[2] is read next; otherwise that read throws and Process
                        // returns false. Any other ch[1] adds no entry. A segment that is only "F"
                        // throws on ch[1].
                        if (ch[1] == 1)
                        {
                            meas.Values[valueCount] = new MeasurementValue();
                            // Every qualifying F segment appends its own 801 entry, so two such
                            // segments produce two entries with that code.
                            meas.Values[valueCount].Code = 801;
                            // Only U+0001 at index 2 gives the Result_Yes text. Every other
                            // character, including the digit '1', gives Result_No. Both texts come
                            // from Resources.Messages, not from the device data.
                            if (ch[2] == 1) meas.Values[valueCount].Value = Selvivo.Instruments.Resources.Messages.Result_Yes;
                            else meas.Values[valueCount].Value = Selvivo.Instruments.Resources.Messages.Result_No;
                            valueCount++;
                        }
                    }
                }


                // TestCode depending on Data Format us1 or us2
                if (meas.Data.Length > 255) valueCount = CreateMeasurementValuesForTestCode(ref meas, valueCount, values[7].ToString());
                else valueCount = CreateMeasurementValuesForTestCode(ref meas, valueCount, values[8].ToString());




                // Before the settings call, valueCount counts the fixed and result entries; the
                // call returns that count plus the settings entries. That call reads values[7]
                // when the data is longer than 255 characters and values[8] otherwise. ValueCount
                // is stored as the total minus one, the index of the last entry: 17 fixed, 2
                // result and 5 settings entries fill slots 0 to 23, so ValueCount is 23. The fixed
                // block always writes 17 entries, so a successful run never stores less than 16.
                // The note, object and device-type steps follow and read entries already written.
                meas.ValueCount = valueCount = valueCount - 1; //always decrement here!


                // Note
                meas.Note = meas.getValue(824);


                // Object
                setObject(ref meas, values);


                //MeasurementDeviceTypeFieldValues
                setMeasurementDeviceTypeFieldValues(ref meas, values);


                // Reached only after the note lookup for code 824, setObject and the device-type
                // fields have all finished. An exception in any of them still makes the whole call
                // return false.
                result = true;

            }
            catch (Exception)
            {
                // The exception is discarded. Entries, Result, Time or Date written before the
                // failure remain on meas, so a caller that receives false may still see a partly
                // filled measurement.
                result = false;
            }

            // true means every step above completed. false means something threw somewhere between
            // the split and the device-type fields.
            return result;
        }
        /// <summary>
        /// An empty override: calling it changes nothing on meas. In this class the result is set
        /// inside Process from BB[5], and Process does not call this method.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }
        /// <summary>
        /// Publishes fifteen of the seventeen fixed entries under keys "1" to "15", reading each
        /// back by code with getValue. A null from getValue is stored as an empty string through
        /// ??. Each call appends fifteen items with Add, and Process calls it once per measurement,
        /// after the fixed entries exist. It is virtual, so a derived protocol can publish a
        /// different set.
        /// </summary>
        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            // Key "1" maps to code 815, which holds values[1] in the longer layout and values[2]
            // in the shorter one.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(815) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(816) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", meas.getValue(817) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", meas.getValue(818) ?? ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", meas.getValue(819) ?? ""));
            // Code 820, the time and date field, is skipped, so key "6" takes code 821, the packed
            // settings field.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", meas.getValue(821) ?? ""));
            // Code 822 is skipped as well. Key "7" takes 823, and the keys then advance one per
            // code up to key "15" for 831.
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", meas.getValue(823) ?? ""));
            // Key "8" carries the same code-824 value that Process stores in meas.Note.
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
        /// Copies identifying fields directly from the split values onto meas.Object, but only when
        /// meas.Type equals ObjectTypes.FM_Device; for any other type it does nothing. meas.Object
        /// is cast to MeasurementObject02 for each assignment, so an object of another class makes
        /// the cast throw and Process return false. ObjectID, L0, L1, ObjectBrand, ObjectType and
        /// Testcode come from the fields Process stored under codes 817, 815, 816, 829, 830 and
        /// 821.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            // OBJECT
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                // Uses the same 255-character test as Process, so the indexes here match the
                // fixed-field layout Process chose. In the shorter layout each field is read one
                // index higher: ObjectID from values[4] instead of values[3], and so on.
                if (meas.Data.Length > 255)
                {
                    ((MeasurementObject02)meas.Object).ObjectID = values[3].ToString();
                    ((MeasurementObject02)meas.Object).L0 = values[1].ToString();
                    ((MeasurementObject02)meas.Object).L1 = values[2].ToString();
                    ((MeasurementObject02)meas.Object).ObjectBrand = values[15].ToString();
                    ((MeasurementObject02)meas.Object).ObjectType = values[16].ToString();
                    ((MeasurementObject02)meas.Object).Testcode = values[7].ToString();
                }
                else
                {
                    ((MeasurementObject02)meas.Object).ObjectID = values[4].ToString();
                    ((MeasurementObject02)meas.Object).L0 = values[2].ToString();
                    ((MeasurementObject02)meas.Object).L1 = values[3].ToString();
                    ((MeasurementObject02)meas.Object).ObjectBrand = values[16].ToString();
                    ((MeasurementObject02)meas.Object).ObjectType = values[17].ToString();
                    ((MeasurementObject02)meas.Object).Testcode = values[8].ToString();
                }
            }
        }

        // Testcode analysis by us2 protocol
        protected internal int CreateMeasurementValuesForTestCode(ref Measurement meas, int valuecount, string testcode)
        {
            // value is the next free slot in meas.Values. It starts at the count passed in, grows
            // by one per entry, and is returned so Process continues from the right place. The
            // method adds at most 36 entries: 3 for the class character, 3 each for the resistance
            // block and the eight other limit blocks, 2 for Continuity and 4 for Insulation4.
            int value = valuecount;
            // isSetting is cleared before each block and set only when that block's mode character
            // selects an active mode. A block's detail switches run only while it is true.
            bool isSetting;

            // C holds the untrimmed test code, which is read at fixed character positions from 0
            // to 35.
            char[] C = testcode.ToCharArray();

            // A code whose trimmed length is under 36 is ignored, and the index comes back
            // unchanged, so no settings entries appear. The untrimmed string is never shorter than
            // the trimmed one, so passing this check guarantees that C[0] to C[35] exist. Leading
            // spaces still occupy positions, so a code padded at the front is read with those
            // spaces at its first positions.
            if (testcode.Trim().Length < 36) return value;

            // resistanceValue is a base chosen by C[1] and scaled by C[2], and only the resistance
            // block uses it.
            double resistanceValue;

            // ProtectiveClass
            switch (C[0].ToString())
            {
                case "H":
                    {
                        // Each letter writes 846 first, then 847, then 848 if present, so these
                        // entries always appear in that order.
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        // value advances after each entry, so the second entry of a pair never
                        // overwrites the first.
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        break;
                    }
                // Writes 846 Yes and 847 No, and nothing under 848.
                case "I":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        break;
                    }
                // J is one of the letters that write a third entry, so value ends three slots
                // further on instead of two.
                case "J":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        // 848 is written only by J, K, N and O, and always as the third entry of
                        // the class group.
                        meas.Values[value] = new MeasurementValue(); // U-Result
                        meas.Values[value].Code = 848;  // u-res idx
                        meas.Values[value].Value = "230";
                        value++;
                        break;
                    }
                // K gives Yes for both 846 and 847, then 848 "230".
                case "K":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // U-Result
                        meas.Values[value].Code = 848;  // u-res idx
                        meas.Values[value].Value = "230";
                        value++;
                        break;
                    }
                // L writes the same two entries as H.
                case "L":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        break;
                    }
                // M writes the same two entries as I.
                case "M":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        break;
                    }
                // N is the same as J except that 848 holds "115" instead of "230".
                case "N":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_No; // no
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // U-Result
                        meas.Values[value].Code = 848;  // u-res idx
                        meas.Values[value].Value = "115";
                        value++;
                        break;
                    }
                // O is the same as K except that 848 holds "115".
                case "O":
                    {
                        meas.Values[value] = new MeasurementValue(); // EquipClass I
                        meas.Values[value].Code = 846; // I
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // EquipClass II
                        meas.Values[value].Code = 847; // II
                        meas.Values[value].Value = Resources.Messages.Result_Yes; // yes
                        value++;
                        meas.Values[value] = new MeasurementValue(); // U-Result
                        meas.Values[value].Code = 848;  // u-res idx
                        meas.Values[value].Value = "115";
                        value++;
                        break;
                    }
            }

            // Resistance Measure Settings
            isSetting = false;
            // The base starts at 0 and stays 0 unless C[1] is a digit from "0" to "8".
            resistanceValue = 0;
            // C[14] is the resistance block's mode. "1" and "2" first add a code-853 entry with
            // the single or continuous text and then enable the detail switches on C[8], C[1] and
            // C[2]. "0" or any other character skips the block.
            switch (C[14].ToString())
            {
                // "0" is the explicit off state. It has the same effect as an unmatched character.
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        // isSetting is set inside the matching case, and that is what lets the
                        // detail switches run. A block's mode entry is always written before any
                        // of its detail entries.
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 853; // mode id -> single
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 853; // mode id -> continuous
                        // "2" differs from "1" only in the message text stored under 853. The
                        // detail switches behave the same for both.
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            // Only C[8] and C[2] write entries here; C[1] only sets the base. An active resistance
            // block therefore adds between one and three entries.
            if (isSetting)
            {
                // C[8] digits "1" to "6" store "5", "10", "30", "60", "120" and "180" under 852;
                // "0" or anything else adds nothing. The same six-step table, read from a
                // different position and stored under a different code, recurs in every later
                // block except Insulation4.
                switch (C[8].ToString())
                {
                    // With C[8] = "1" the entry is the text "5". These values are stored as
                    // strings, not as numbers.
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 852; // u-no load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 852; // u-no load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 852; // u-no load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 852; // u-no load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 852; // u-no load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 852; // u-no load idx
                            meas.Values[value].Value = "180";
                            value++;
                            // "6" is the highest step. "7" to "9" or letters fall through without
                            // an entry.
                            break;
                        }
                }
                // For a digit d from "0" to "8", C[1] sets the base to (d + 1) / 1000, so "0"
                // gives 0.001 and "8" gives 0.009. Any other character leaves the base at 0, and
                // the entry written below then holds "0". This switch adds no entry itself.
                switch (C[1].ToString())
                {
                    case "0":
                        {
                            // "0" gives the smallest base, 0.001, not zero. Only an unmatched
                            // character leaves the base at 0.
                            resistanceValue = 0.001;
                            break;
                        }
                    case "1":
                        {
                            resistanceValue = 0.002;
                            break;
                        }
                    case "2":
                        {
                            resistanceValue = 0.003;
                            break;
                        }
                    case "3":
                        {
                            resistanceValue = 0.004;
                            break;
                        }
                    case "4":
                        {
                            resistanceValue = 0.005;
                            break;
                        }
                    case "5":
                        {
                            resistanceValue = 0.006;
                            break;
                        }
                    case "6":
                        {
                            resistanceValue = 0.007;
                            break;
                        }
                    case "7":
                        {
                            resistanceValue = 0.008;
                            break;
                        }
                    case "8":
                        {
                            resistanceValue = 0.009;
                            break;
                        }
                }
                // C[2] picks both the code and the scale. "2", "3" and "4" write code 849, "B",
                // "C" and "D" write 850, and "F", "G" and "H" write 851. Within each trio the base
                // is multiplied by 10, 100 and 1000. With C[1] = "4" (0.005) and C[2] = "C", the
                // entry is 0.005 × 100, nominally 0.5. Other characters add nothing, so at most
                // one of the three codes appears.
                switch (C[2].ToString())
                {
                    // The product is converted to text by double.ToString in the current culture,
                    // so its decimal separator follows the machine settings. The later blocks
                    // store fixed literals instead.
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 849; // Rmin idx
                            // C[1] = "0" and C[2] = "2" give 0.001 × 10, nominally 0.01, under
                            // 849.
                            meas.Values[value].Value = (resistanceValue * 10).ToString();
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 849; // Rmin idx
                            meas.Values[value].Value = (resistanceValue * 100).ToString();
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 849; // Rmin idx
                            // C[1] = "8" and C[2] = "4" give 0.009 × 1000, nominally 9, under 849.
                            meas.Values[value].Value = (resistanceValue * 1000).ToString();
                            value++;
                            break;
                        }
                    // The same three scales as "2" to "4", stored under 850 instead.
                    case "B":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 850; // Rmax idx
                            meas.Values[value].Value = (resistanceValue * 10).ToString();
                            value++;
                            break;
                        }
                    case "C":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 850; // Rmax idx
                            meas.Values[value].Value = (resistanceValue * 100).ToString();
                            value++;
                            break;
                        }
                    case "D":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 850; // Rmax idx
                            meas.Values[value].Value = (resistanceValue * 1000).ToString();
                            value++;
                            break;
                        }
                    // The same scales again, stored under 851.
                    case "F":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 851; // Rload idx
                            meas.Values[value].Value = (resistanceValue * 10).ToString();
                            value++;
                            break;
                        }
                    case "G":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 851; // Rload idx
                            meas.Values[value].Value = (resistanceValue * 100).ToString();
                            value++;
                            break;
                        }
                    case "H":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 851; // Rload idx
                            // "H" at C[2] means the 851 ×1000 case. The same letter at C[0] or
                            // C[3] selects something unrelated, because each position has its own
                            // table.
                            meas.Values[value].Value = (resistanceValue * 1000).ToString();
                            value++;
                            break;
                        }
                }
            }

            // Insulation1 Measure Settings
            isSetting = false;
            // Insulation1 uses C[15] for the mode, stored under 857, C[9] for the six-step table
            // under 856, and C[3] for a limit split across 854 and 855.
            switch (C[15].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        // Mode positions 14 to 19 pair with table positions 8 to 13 and limit
                        // positions 1 to 7. Insulation1 uses 15, 9 and 3, Insulation2 uses 16, 10
                        // and 4, PEFE 17, 11 and 5, Leakage1 18, 12 and 6, Leakage2 19, 13 and 7.
                        // Resistance uses 14, 8 and both 1 and 2.
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 857;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 857; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            // When active, Insulation1 adds its mode entry, at most one 856 entry from C[9], and
            // at most one entry from C[3] under either 854 or 855, never both.
            if (isSetting)
            {
                // C[9] uses the same six-step table as C[8], stored under 856.
                switch (C[9].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 856; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 856; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 856; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 856; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 856; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 856; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // C[3] covers two codes with one shared list of nine values. "0" to "8" write 854
                // and "9" to "H" write 855, each running through "0,10", "0,30", "0,50", "1,0",
                // "2,0", "4,0", "7,0", "10,0" and the Generic_Limit_None text. So "3" gives 854
                // "1,0" and "C" gives 855 "1,0". Only uppercase letters match.
                switch (C[3].ToString())
                {
                    // These values are literal strings with a comma and are stored exactly as
                    // written. Unlike the result values, they are not passed through
                    // StringParser.NumberDecimalSeparator.
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "0,10";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "0,30";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "1,0";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "2,0";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "4,0";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "7,0";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = "10,0";
                            value++;
                            break;
                        }
                    // "8" ends the 854 range with the Generic_Limit_None resource text instead of
                    // a number.
                    case "8":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 854; // I limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                    case "9":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            // "9" starts the list again at "0,10", now under 855.
                            meas.Values[value].Value = "0,10";
                            value++;
                            break;
                        }
                    case "A":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "0,30";
                            value++;
                            break;
                        }
                    case "B":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "C":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "1,0";
                            value++;
                            break;
                        }
                    case "D":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "2,0";
                            value++;
                            break;
                        }
                    case "E":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "4,0";
                            value++;
                            break;
                        }
                    case "F":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "7,0";
                            value++;
                            break;
                        }
                    case "G":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = "10,0";
                            value++;
                            break;
                        }
                    case "H":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 855; // i nom idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }

            // Insulation2 Measure Settings
            isSetting = false;
            // Insulation2 has the same structure: C[16] for the mode under 860, C[10] for the
            // table under 859, and C[4] for the limit under 858.
            switch (C[16].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 860;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 860; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            // An active Insulation2 block adds its mode entry and up to two more, one from C[10]
            // and one from C[4].
            if (isSetting)
            {
                switch (C[10].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 859; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 859; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 859; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 859; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 859; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 859; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // C[4] accepts sixteen characters, "0" to "9" and "A" to "F", all stored under
                // 858. The values run from "0,25" up to "9,00", and "F" gives Generic_Limit_None.
                // The steps are uneven: "4" is "1,50" and "5" jumps to "2,50". Leakage1's C[6]
                // uses exactly this table under 861.
                switch (C[4].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "0,75";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "1,00";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "2,50";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "3,50";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "4,00";
                            value++;
                            break;
                        }
                    case "8":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "4,50";
                            value++;
                            break;
                        }
                    case "9":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "5,00";
                            value++;
                            break;
                        }
                    case "A":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "5,50";
                            value++;
                            break;
                        }
                    case "B":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "6,00";
                            value++;
                            break;
                        }
                    case "C":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "7,00";
                            value++;
                            break;
                        }
                    case "D":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "8,00";
                            value++;
                            break;
                        }
                    case "E":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = "9,00";
                            value++;
                            break;
                        }
                    // Only "F" gives the no-limit text here. A "G" or "H", which Insulation1
                    // accepts, adds nothing in this block.
                    case "F":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 858; // i limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }

            // Leakage1 Measure Settings
            isSetting = false;
            // Leakage1 uses C[18] for the mode under 863, C[12] for the table under 862, and C[6]
            // for the limit under 861. C[17], between the Insulation2 and Leakage1 mode positions,
            // belongs to the PEFE block at the end.
            switch (C[18].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 863;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 863; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            // When active, Leakage1 adds at most three entries: the mode, one 862 entry and one
            // 861 entry.
            if (isSetting)
            {
                switch (C[12].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 862; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 862; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 862; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 862; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 862; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 862; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // The same sixteen-value list as Insulation2's C[4]; for example, "A" gives 861
                // "5,50".
                switch (C[6].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "0,75";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "1,00";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "2,50";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "3,50";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "4,00";
                            value++;
                            break;
                        }
                    case "8":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "4,50";
                            value++;
                            break;
                        }
                    case "9":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "5,00";
                            value++;
                            break;
                        }
                    case "A":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "5,50";
                            value++;
                            break;
                        }
                    case "B":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "6,00";
                            value++;
                            break;
                        }
                    case "C":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "7,00";
                            value++;
                            break;
                        }
                    case "D":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "8,00";
                            value++;
                            break;
                        }
                    case "E":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = "9,00";
                            value++;
                            break;
                        }
                    case "F":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 861; // i limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }

            // Leakage2 Measure Settings
            isSetting = false;
            // Leakage2 uses C[19] for the mode under 866, C[13] for the table under 865, and C[7]
            // for the limit under 864.
            switch (C[19].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 866;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 866; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            if (isSetting)
            {
                switch (C[13].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 865; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 865; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 865; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 865; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 865; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 865; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // A shorter list of seven: "0" to "5" give "0,25", "0,50", "0,75", "1,00", "1,50"
                // and "2,00", and "6" gives the no-limit text. "7" and above add nothing.
                switch (C[7].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = "0,75";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = "1,00";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = "2,00";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 864; // i limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }

            // Insulation3 Measure Settings
            isSetting = false;
            // Insulation3 reads its positions in descending order: C[23] for the mode under 869,
            // C[22] for the table under 868, and C[21] for the limit under 867. No block reads
            // C[20].
            switch (C[23].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 869;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 869; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            // When active, Insulation3 adds its mode entry and at most one entry each under 868
            // and 867.
            if (isSetting)
            {
                switch (C[22].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 868; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 868; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 868; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 868; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 868; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 868; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // Twelve characters, "0" to "B", all under 867: "0,25", "0,50", "0,75", "1,00",
                // "1,50", "2,25", "2,50", "3,00", "3,50", "5,00", "9,90", and the no-limit text
                // for "B". So "5" gives "2,25" here, not the "2,50" it gives in the Insulation2
                // list.
                switch (C[21].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "0,75";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "1,00";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "2,25";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "2,50";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "3,00";
                            value++;
                            break;
                        }
                    case "8":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "3,50";
                            value++;
                            break;
                        }
                    case "9":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "5,00";
                            value++;
                            break;
                        }
                    case "A":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = "9,90";
                            value++;
                            break;
                        }
                    case "B":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 867; // I limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }

            // Leakage3 Measure Settings
            isSetting = false;
            // Leakage3 uses C[26] for the mode under 873, C[25] for the table under 872, and C[24]
            // for a limit split between 870 and 871.
            switch (C[26].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 873;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 873; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            if (isSetting)
            {
                switch (C[25].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 872; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 872; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 872; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 872; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 872; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 872; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // As with Insulation1's C[3], "0" to "8" and "9" to "H" share one list of nine
                // values, first under 870 and then under 871. This list starts "0,10", "0,25",
                // "0,50" rather than "0,10", "0,30", "0,50". So "A" gives 871 "0,25".
                switch (C[24].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "0,10";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "1,0";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "2,0";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "4,0";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "7,0";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = "10,0";
                            value++;
                            break;
                        }
                    case "8":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 870; // i limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                    case "9":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "0,10";
                            value++;
                            break;
                        }
                    case "A":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "B":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "C":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "1,0";
                            value++;
                            break;
                        }
                    case "D":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "2,0";
                            value++;
                            break;
                        }
                    case "E":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "4,0";
                            value++;
                            break;
                        }
                    case "F":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "7,0";
                            value++;
                            break;
                        }
                    case "G":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = "10,0";
                            value++;
                            break;
                        }
                    case "H":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 871; // i nom idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }

            // Backup Leakage3 Measure Settings
            isSetting = false;
            // Backup Leakage3 uses C[29] for the mode under 876, C[28] for the table under 875,
            // and C[27] for the limit under 874, the same three-position pattern as Leakage3 one
            // group further on.
            switch (C[29].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 876;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 876; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            if (isSetting)
            {
                switch (C[28].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 875; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 875; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 875; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 875; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 875; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 875; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // Ten characters, "0" to "9", all under 874: "0,25", "0,50", "0,75", "1,00",
                // "1,50", "2,00", "2,50", "3,00", "3,50", and the no-limit text for "9".
                switch (C[27].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "0,25";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "0,50";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "0,75";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "1,00";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "2,00";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "2,50";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "3,00";
                            value++;
                            break;
                        }
                    case "8":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = "3,50";
                            value++;
                            break;
                        }
                    case "9":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 874; // i limit idx
                            meas.Values[value].Value = Resources.Messages.Generic_Limit_None;
                            value++;
                            break;
                        }
                }
            }


            // Continuity Settings
            isSetting = false;
            // Continuity has only one active mode. "1" adds the single text under 878. "2" matches
            // no case here and leaves the block off, unlike every other block.
            switch (C[31].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 878;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
            }
            // No limit switch follows in this block, so an active Continuity block adds at most
            // two entries.
            if (isSetting)
            {
                // C[30] uses the six-step table, stored under 877.
                switch (C[30].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 877; // u-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 877; // u-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 877; // u-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 877; // u-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 877; // u-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 877; // u-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
            }


            // Insulation4 Measure Settings
            isSetting = false;
            // In Insulation4, C[35] is the mode; it is the last position the length check
            // guarantees. "2" stores the NumberOfTests_Autotest text under 882, not the continuous
            // text the other blocks use.
            switch (C[35].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 882;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 882; // mode id -> auto
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Autotest;
                        value++;
                        break;
                    }
            }
            // Insulation4 has three detail switches instead of two, on C[32], C[33] and C[34], so
            // it can add up to four entries.
            if (isSetting)
            {
                // C[32] has its own three-step list under 879: "0", "1" and "2" give "10", "15"
                // and "30". Here "0" is a valid setting, whereas in the six-step tables "0" adds
                // nothing.
                switch (C[32].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 879; // U anzhal idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 879; // U anzhal idx
                            meas.Values[value].Value = "15";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 879; // U anzhal idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                }
                // C[33], under 880, stores one of three fixed texts, "X 0.5", "X 1" or "X 5".
                // These keep a dot rather than a comma and are not converted.
                switch (C[33].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 880; // R time idx
                            meas.Values[value].Value = "X 0.5";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 880; // R time idx
                            meas.Values[value].Value = "X 1";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 880; // R time idx
                            meas.Values[value].Value = "X 5";
                            value++;
                            break;
                        }
                }
                // C[34], under 881, stores "0", "180" or the combined text "0 / 180" for "0", "1"
                // and "2". Any other character adds nothing.
                switch (C[34].ToString()) // Lossload
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 881; // R no loss idx
                            meas.Values[value].Value = "0";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 881; // R no loss idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 881; // R no loss idx
                            meas.Values[value].Value = "0 / 180";
                            value++;
                            break;
                        }
                }
            }















            // PEFE Settings
            isSetting = false;
            // PEFE is processed last even though its mode sits at C[17], so its entries follow
            // Insulation4's in meas.Values. C[17] is the mode under 886, C[11] the six-step table
            // under 885, and C[5] the limit.
            switch (C[17].ToString())
            {
                case "0":
                    {
                        isSetting = false;
                        break;
                    }
                case "1":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 886;
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Single;
                        value++;
                        break;
                    }
                case "2":
                    {
                        isSetting = true;
                        meas.Values[value] = new MeasurementValue();
                        meas.Values[value].Code = 886; // mode id -> continuous
                        meas.Values[value].Value = Resources.Messages.NumberOfTests_Continuous;
                        value++;
                        break;
                    }
            }
            // When active, PEFE adds the 886 mode entry, at most one 885 entry, and at most one
            // entry under 883 or 884.
            if (isSetting)
            {
                switch (C[11].ToString())
                {
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 885; // U-load idx
                            meas.Values[value].Value = "5";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 885; // U-load idx
                            meas.Values[value].Value = "10";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 885; // U-load idx
                            meas.Values[value].Value = "30";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 885; // U-load idx
                            meas.Values[value].Value = "60";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 885; // U-load idx
                            meas.Values[value].Value = "120";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 885; // U-load idx
                            meas.Values[value].Value = "180";
                            value++;
                            break;
                        }
                }
                // C[5] is split between two codes. "0" to "3" write 883 with "1", "1,50", "2,00",
                // "2,25"; "4" to "7" write 884 with "1,00", "1,50", "2,00", "2,25". So "2" gives
                // 883 "2,00" and "6" gives 884 "2,00". "0" stores "1" without decimals, while "4"
                // stores "1,00". "8" and above add nothing.
                switch (C[5].ToString())
                {
                    case "0":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 883; // R PEFE idx
                            meas.Values[value].Value = "1";
                            value++;
                            break;
                        }
                    case "1":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 883; // R PEFE idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "2":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 883; // R PEFE idx
                            meas.Values[value].Value = "2,00";
                            value++;
                            break;
                        }
                    case "3":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 883; // R PEFE idx
                            meas.Values[value].Value = "2,25";
                            value++;
                            break;
                        }
                    case "4":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 884; // R Leakage idx
                            meas.Values[value].Value = "1,00";
                            value++;
                            break;
                        }
                    case "5":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 884; // R Leakage idx
                            meas.Values[value].Value = "1,50";
                            value++;
                            break;
                        }
                    case "6":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 884; // R Leakage idx
                            meas.Values[value].Value = "2,00";
                            value++;
                            break;
                        }
                    case "7":
                        {
                            meas.Values[value] = new MeasurementValue();
                            meas.Values[value].Code = 884; // R Leakage idx
                            meas.Values[value].Value = "2,25";
                            value++;
                            break;
                        }
                }
            }



            // Returns the next free slot; Process then subtracts one when it stores ValueCount.
            // For a code with C[0] = "I" and every mode character "0", two entries are added, and
            // the returned index is two above the one passed in.
            return value;
        }
    }
}
