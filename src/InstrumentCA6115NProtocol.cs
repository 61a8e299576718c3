/*
 * Decodes one measurement record, given in meas.Data as a string of hex characters, into coded
 * MeasurementValue entries on a Measurement. Process cuts the text into two-character byte pieces
 * and reads fixed positions from them: date, time, origin and error flags, a measurement number,
 * bit-packed selections, four-byte numeric fields and one-byte status fields. It appends each kept
 * entry at a running index in meas.Values. Private helpers turn four-byte groups into rounded
 * decimal text or a "NaN" marker, hex into integers, and status bytes into OK, unknown or fail
 * text. After decoding, Process passes stored entries on to setObject,
 * setMeasurementDeviceTypeFieldValues and setMeasurement1Values, which look entries up by code and
 * so must run after them, and finally sets a fixed result.
 */
using System;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Overrides InstrumentProtocol. Process does the decoding and setMeasurementResult fixes the
    /// result; the other members are helpers that Process calls.
    /// </summary>
    internal class InstrumentCA6115NProtocol : InstrumentProtocol
    {
        /// <summary>
        /// meas.Data must hold at least 316 hex characters, because the highest piece read is index
        /// 157; a shorter string throws IndexOutOfRangeException. Returns true whenever it
        /// finishes. Bytes parsed directly with Convert (42, 43, 44) and the status bytes passed to
        /// GetStatus are not guarded, so non-hex text there raises FormatException out of this
        /// method.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            int valuecnt = 0;
            // One slot per two hex characters. With an odd length the integer division drops the
            // last character; for example, 317 characters give 158 pieces.
            string[] dataArr = new string[meas.Data.Length / 2];

            for (int i = 0; i < (meas.Data.Length / 2); i++)
            {
                // Piece i starts at character 2*i, so piece 0 is characters 0-1 and piece 3 is
                // characters 6-7. The i == 0 branch gives the same start as the formula.
                dataArr[i] = meas.Data.Substring((i == 0) ? 0 : i * 2, 2);
            }

            // Pieces 6, 5 and 4 are joined in that order with hyphens, with "20" put in front of
            // piece 4. The pieces are used as raw text and are not checked to be digits.
            meas.Date = dataArr[6] + "-" + dataArr[5] + "-20" + dataArr[4];
            // Pieces 7, 8 and 9 are joined with colons, also as raw text.
            meas.Time = dataArr[7] + ":" + dataArr[8] + ":" + dataArr[9];

            // The origin entry is always the first one kept. valuecnt is the write position in
            // meas.Values and moves on only when an entry is to be kept.
            meas.Values[valuecnt] = new MeasurementValue();
            // Only the first hex digit of piece 0 decides the origin. Matching is case-sensitive,
            // so lowercase a-f reach the default and give 562, the same as digit 0.
            switch (dataArr[0].Substring(0, 1)) //Data origin
            {
                case "":
                case "0":
                    meas.Values[valuecnt].Code = 562; //"CA6115: Derived data '40 50' (manually entered)";
                    break;
                case "1":
                    meas.Values[valuecnt].Code = 563; //"CA6115: Derived data '40 50' from measurement file";
                    break;
                case "2":
                    meas.Values[valuecnt].Code = 564; //"CA6115: Derived data '40 50' from non-measurement file";
                    break;
                case "3":
                    meas.Values[valuecnt].Code = 565; //"CA6115: Derived data '41' from measurement file";
                    break;
                case "4":
                    meas.Values[valuecnt].Code = 566; //"CA6115: Derived data '42' from measurement file";
                    break;
                case "5":
                    meas.Values[valuecnt].Code = 567; //"CA6115: Derived data '43' from measurement file";
                    break;
                case "6":
                    meas.Values[valuecnt].Code = 568; //"CA6115: Derived data '44' from measurement file";
                    break;
                case "7":
                    meas.Values[valuecnt].Code = 569; //"CA6115: Derived data '45' from measurement file";
                    break;
                case "8":
                    meas.Values[valuecnt].Code = 570; //"CA6115: Derived data '60' from measurement file";
                    break;
                case "9":
                    meas.Values[valuecnt].Code = 571; //"CA6115: Derived data '80' from measurement file";
                    break;
                case "A":
                    meas.Values[valuecnt].Code = 572; //"CA6115: Manual data '80'";
                    break;
                case "B":
                    meas.Values[valuecnt].Code = 573; //"CA6115: Derived from '48 49 = 2'";
                    break;
                case "C":
                    meas.Values[valuecnt].Code = 574; //"CA6115: Derived from '418220 41 = 1'";
                    break;
                case "D":
                    meas.Values[valuecnt].Code = 575; //"CA6115: Derived from '40 50 041 = 0 and 45 = 0'";
                    break;
                case "E":
                    meas.Values[valuecnt].Code = 576; //"CA6115: Derived from '39 , .( 70 + 39 + 70+ 1.5.In)/45'";
                    break;
                case "F":
                    meas.Values[valuecnt].Code = 577; //"CA6115: Derived from line (11 )";
                    break;
                default:
                    meas.Values[valuecnt].Code = 562; //"CA6115: Derived data '40 50' (manually entered)";
                    break;
            }
            valuecnt++;

            // The slot is prepared before the switch. When no case matches (first digit 8 or
            // higher, or first digit 0 with a second digit other than 0, 1 or 2), valuecnt stays
            // where it is and the next entry overwrites this slot, so no error entry is kept.
            meas.Values[valuecnt] = new MeasurementValue();
            string dataArr2 = dataArr[2].ToString().Substring(0,1);

            switch (dataArr2) //r1
            {
                case "0":
                    // The second digit of piece 2 matters only when the first digit is 0; for
                    // example, piece "01" gives 586.
                    if (dataArr[2].ToString().Substring(1, 1).Equals("0", StringComparison.OrdinalIgnoreCase))
                    {
                        meas.Values[valuecnt].Code = 585; //"CA6115: No fault";
                        valuecnt++;
                    }
                    else if (dataArr[2].ToString().Substring(1, 1).Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                        meas.Values[valuecnt].Code = 586; //"CA6115: Internal Ri measured";
                        valuecnt++;
                        }
                    else if (dataArr[2].ToString().Substring(1, 1).Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                        meas.Values[valuecnt].Code = 587; //"CA6115: Internal Ri pending");
                        valuecnt++;
                        }
                    break;
                case "1":
                    meas.Values[valuecnt].Code = 584; //"CA6115: Invalid fuse";
                    valuecnt++;
                    break;
                case "2":
                    meas.Values[valuecnt].Code = 583; //"CA6115: Invalid earthleakage fault current";
                    valuecnt++;
                    break;
                case "3":
                    meas.Values[valuecnt].Code = 582; //"CA6115: Invalid RE";
                    valuecnt++;
                    break;
                case "4":
                    meas.Values[valuecnt].Code = 581; //"CA6115: Human error";
                    valuecnt++;
                    break;
                case "5":
                    meas.Values[valuecnt].Code = 580; //"CA6115: Invalid Ik";
                    valuecnt++;
                    break;
                case "6":
                    meas.Values[valuecnt].Code = 579; //"CA6115: Invalid voltage";
                    valuecnt++;
                    break;
                case "7":
                    meas.Values[valuecnt].Code = 578; //"CA6115: Illegal sequence";
                    valuecnt++;
                    break;
            }

            // The date and time entries copy the strings built above and are always kept.
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt].Code = 588; //"CA6115: Meas.Date 35";
            meas.Values[valuecnt].Value = meas.Date;
            valuecnt++;

            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt].Code = 589; //"CA6115: Meas.Time 36 37 38";
            meas.Values[valuecnt].Value = meas.Time;
            valuecnt++;

            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt].Code = 590; //"CA6115: Meas.Code 10";
            // Piece 10 is stored as its two raw hex characters and is not converted to a number.
            meas.Values[valuecnt].Value = dataArr[10];
            valuecnt++;

            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt].Code = 591; //"CA6115: Meas.No. 11-14";
            // The four bytes are one number, most significant byte first. For example, 00 00 01 2C
            // gives 300. Bytes that are not valid hex give 0.
            int val = GetNumber(dataArr[11] + dataArr[12] + dataArr[13] + dataArr[14]);
            meas.Values[valuecnt].Value = val.ToString();
            valuecnt++;

            // Every four-byte numeric field follows this pattern. The eight hex characters are
            // decoded once for the test and again for the value. When decoding fails the field
            // gets no entry at all, so later entries move down and the position of a given code in
            // meas.Values can differ from one record to the next.
            if (!GetFloatingPointNumber(dataArr[16] + dataArr[17] + dataArr[18] + dataArr[19]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 592; //CA6115: .Umains 16-19";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[16] + dataArr[17] + dataArr[18] + dataArr[19]); ;
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[20] + dataArr[21] + dataArr[22] + dataArr[23]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 593; //"CA6115: Meas.f 20-23";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[20] + dataArr[21] + dataArr[22] + dataArr[23]);
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[24] + dataArr[25] + dataArr[26] + dataArr[27]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 594; //"CA6115: Meas.T1 24-27";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[24] + dataArr[25] + dataArr[26] + dataArr[27]);
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[28] + dataArr[29] + dataArr[30] + dataArr[31]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 595; // "CA6115: Meas.T2 28-31";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[28] + dataArr[29] + dataArr[30] + dataArr[31]);
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[38] + dataArr[39] + dataArr[40] + dataArr[41]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 596; //"CA6115: Meas.In 38-41";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[38] + dataArr[39] + dataArr[40] + dataArr[41]);
                valuecnt++;
            }

            // Byte 42 packs four selections into groups of bits. It is turned into a binary string
            // and padded on the left to eight characters, so index 0 is the most significant bit;
            // for example, 4A gives 1001010, which is padded to 01001010.
            string myString = Convert.ToString(Convert.ToUInt32(dataArr[42], 16), 2);

            int length = myString.Length;

            // Adds one leading zero per missing digit; a value of 0 yields "0", which becomes
            // 00000000.
            for (int j = 0; j < (8 - length); j++)
            {
                myString = "0" + myString;
            }

            meas.Values[valuecnt] = new MeasurementValue();
            // Characters 5-7 are the three lowest bits. For 01001010 they read 010 = 2, which
            // gives code 605. The values 0 and 7 match no case and leave the prepared slot to be
            // overwritten.
            UInt32 bitvalue = Convert.ToUInt32(myString.Substring(5, 3), 2);

            switch (bitvalue)
            {
                case 1:
                    meas.Values[valuecnt].Code = 604; //"CA6115: Ri fuse and t-max selected";
                    valuecnt++;
                    break;
                case 2:
                    meas.Values[valuecnt].Code = 605; //"CA6115: Ri RCD with marked trip current and related t-max selected";
                    valuecnt++;
                    break;
                case 3:
                    meas.Values[valuecnt].Code = 606; //"CA6115: Ri fuse and RCD with marked trip current and related t-max selected";
                    valuecnt++;
                    break;
                case 4:
                    meas.Values[valuecnt].Code = 607; //"CA6115: Ri fuse and t-max selected and earth loop ministration in the distribution box";
                    valuecnt++;
                    break;
                case 5:
                    meas.Values[valuecnt].Code = 608; //"CA6115: Ri RCD with marked trip current and related t-max selected and earth loop ministration in the distribution box";
                    valuecnt++;
                    break;
                case 6:
                    meas.Values[valuecnt].Code = 609;// CA6115: Ri fuse and RCD with marked trip current and related t-max selected and earth loop ministration in the distribution box;
                    valuecnt++;
                    break;
            }

            meas.Values[valuecnt] = new MeasurementValue();
            // Characters 2-4 are the next three bits up. 01001010 gives 001 = 1, which is code
            // 600; the values 0, 5, 6 and 7 keep no entry.
            bitvalue = Convert.ToUInt32(myString.Substring(2, 3), 2);
            
            switch (bitvalue)  // 42 2-4";
            {
                case 1:
                    meas.Values[valuecnt].Code = 600;// CA6115: Ri fuse selected";
                    valuecnt++;
                    break;
                case 2:
                    meas.Values[valuecnt].Code = 601; //"CA6115: Ri RCD with marked trip current selected";
                    valuecnt++;
                    break;
                case 3:
                    meas.Values[valuecnt].Code = 602; //"CA6115: Ri fuse and RCD with marked trip current selected";
                    valuecnt++;
                    break;
                case 4:
                    meas.Values[valuecnt].Code = 603; //"CA6115: ZL+ selected";
                    valuecnt++;
                    break;
            }

            meas.Values[valuecnt] = new MeasurementValue();
            // Character 1 is a single bit, so one of the two cases always matches and this entry
            // is always kept; 01001010 gives 1, which is code 599.
            bitvalue = Convert.ToUInt32(myString.Substring(1, 1), 2); // 42 1-1
            switch (bitvalue)
            {
                case 0:
                    meas.Values[valuecnt].Code = 598; //"CA6115: Not RCD";
                    valuecnt++;
                    break;
                case 1:
                    meas.Values[valuecnt].Code = 599; //"CA6115: RCD";
                    valuecnt++;
                    break;
            }

            meas.Values[valuecnt] = new MeasurementValue();
            // The top bit picks between the texts "25" and "50" under the same code 597; 01001010
            // gives 0, so the value is "25".
            bitvalue = Convert.ToUInt32(myString.Substring(0, 1), 2); // 42 1-0";
            switch (bitvalue)  //42 1-0
            {
                case 0:
                    meas.Values[valuecnt].Code = 597; //"CA6115: Meas.Ik selection 42 5-7";
                    meas.Values[valuecnt].Value = "25";
                    valuecnt++;
                    break;
                case 1:
                    meas.Values[valuecnt].Code = 597; //"CA6115: Meas.Ik selection 42 5-7";
                    meas.Values[valuecnt].Value = "50";
                    valuecnt++;
                    break;
            }

            // Unlike byte 42, bytes 43 and 44 are compared as whole numbers. The slot is created
            // inside each case, so any value other than 0, 1 or 2 adds nothing.
            int nl = Convert.ToInt32(dataArr[43], 16);

            switch (nl) // 43 1-0
            {
                case 0:
                    meas.Values[valuecnt] = new MeasurementValue();
                    meas.Values[valuecnt].Code = 610; //"CA6115: Meas.NL selection";
                    valuecnt++;
                    break;
                case 1:
                    meas.Values[valuecnt] = new MeasurementValue();
                    meas.Values[valuecnt].Code = 611; //"CA6115: Uc selection";
                    valuecnt++;
                    break;
                case 2:
                    meas.Values[valuecnt] = new MeasurementValue();
                    meas.Values[valuecnt].Code = 612; //"CA6115: Umax selection";
                    valuecnt++;
                    break;
            }
            // All three cases use code 613 and differ only in the value text: 0 gives "100", 1
            // gives "250" and 2 gives "500".
            int rcd = Convert.ToInt32(dataArr[44], 16);

            switch (rcd) // 44 1-0
            {
                case 0:
                    meas.Values[valuecnt] = new MeasurementValue();
                    meas.Values[valuecnt].Code = 613; //"CA6115: Meas.RCD selection";
                    meas.Values[valuecnt].Value = "100";
                    valuecnt++;
                    break;
                case 1:
                    meas.Values[valuecnt] = new MeasurementValue();
                    meas.Values[valuecnt].Code = 613; //"CA6115: Meas.RCD selection";
                    meas.Values[valuecnt].Value = "250";
                    valuecnt++;
                    break;
                case 2:
                    meas.Values[valuecnt] = new MeasurementValue();
                    meas.Values[valuecnt].Code = 613; //"CA6115: Meas.RCD selection";
                    meas.Values[valuecnt].Value = "500";
                    valuecnt++;
                    break;
            }

            if (!GetFloatingPointNumber(dataArr[46] + dataArr[47] + dataArr[48] + dataArr[49]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 614;  //"CA6115: Meas.Ri 46-49";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[46] + dataArr[47] + dataArr[48] + dataArr[49]);
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[50] + dataArr[51] + dataArr[52] + dataArr[53]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                // The code depends on the origin recorded in the first entry: 834 when meas.Exists
                // finds 571 (origin digit 9), 615 for 572 (digit A), and 835 for any other origin.
                // The same three-way choice comes back below for the RE status and the impedance
                // and Ik entries.
                meas.Values[valuecnt].Code = meas.Exists(571) ? 834 : meas.Exists(572) ? 615 : 835; //"CA6115: Meas.Z 50-53";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[50] + dataArr[51] + dataArr[52] + dataArr[53]);
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[54] + dataArr[55] + dataArr[56] + dataArr[57]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 616; //"CA6115: Meas.Rnl 54-57";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[54] + dataArr[55] + dataArr[56] + dataArr[57]);
                valuecnt++;
            }
            if (!GetFloatingPointNumber(dataArr[58] + dataArr[59] + dataArr[60] + dataArr[61]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 617; //"CA6115: Meas.Rnlp 58-61";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[58] + dataArr[59] + dataArr[60] + dataArr[61]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            // Status entries replace the prepared slot with the object GetStatus builds and are
            // always kept, unlike the numeric fields. The status bytes 62-67 alternate in output
            // with the numeric groups from 68 to 87, so entry order does not follow byte order.
            meas.Values[valuecnt] = GetStatus(618, dataArr[62]); //"Meas.NL status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[68] + dataArr[69] + dataArr[70] + dataArr[71]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 624; //"CA6115: Meas.Uc 68-71";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[68] + dataArr[69] + dataArr[70] + dataArr[71]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(619, dataArr[63]); //"Meas.NL result";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[72] + dataArr[73] + dataArr[74] + dataArr[75]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 625; //"CA6115: Meas.Uc+ 72-75";
                meas.Values[valuecnt].Value =  GetFloatingPointNumber(dataArr[72] + dataArr[73] + dataArr[74] + dataArr[75]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(620, dataArr[64]); //"Meas.NLp-status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[76] + dataArr[77] + dataArr[78] + dataArr[79]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 626; //"CA6115: Meas.U 76-79";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[76] + dataArr[77] + dataArr[78] + dataArr[79]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(621, dataArr[65]); //"Meas.U status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[80] + dataArr[81] + dataArr[82] + dataArr[83]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 627; //"CA6115: Meas.U+ 80-83";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[80] + dataArr[81] + dataArr[82] + dataArr[83]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(622, dataArr[66]); //"Meas.U-status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[84] + dataArr[85] + dataArr[86] + dataArr[87]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 628; //"CA6115: Meas.Fault current 84-87";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[84] + dataArr[85] + dataArr[86] + dataArr[87]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(623, dataArr[67]); //"Meas.Fault current status";
            valuecnt++;

            if (!GetFloatingPointNumber(dataArr[88] + dataArr[89] + dataArr[90] + dataArr[91]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 629; //"CA6115: DMN probe resistance 88-91";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[88] + dataArr[89] + dataArr[90] + dataArr[91]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(630, dataArr[92]); //"Meas.DMN Probe resistance status")
            valuecnt++;

            // Output order again differs from byte order. The group 106-109 is written before the
            // status in byte 93, and each later group from 110 to 153 is followed in turn by the
            // status bytes 94 to 104.
            if (!GetFloatingPointNumber(dataArr[106] + dataArr[107] + dataArr[108] + dataArr[109]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 643; //"CA6115: Grp. Earth leakage current";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[106] + dataArr[107] + dataArr[108] + dataArr[109]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(631, dataArr[93]); //"Impedance fMeas Result";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[110] + dataArr[111] + dataArr[112] + dataArr[113]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 644; //"CA6115: Zm";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[110] + dataArr[111] + dataArr[112] + dataArr[113]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(632, dataArr[94]); //"ZMnPStat";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[114] + dataArr[115] + dataArr[116] + dataArr[117]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 645; //"CA6115: Earth leakage current time";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[114] + dataArr[115] + dataArr[116] + dataArr[117]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(633, dataArr[95]); //"Earth leakage time status" 
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[118] + dataArr[119] + dataArr[120] + dataArr[121]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 646; //"CA6115: RE 118-121";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[118] + dataArr[119] + dataArr[120] + dataArr[121]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            // The RE status code also follows the origin: 842 for 571, 634 for 572, otherwise 843.
            meas.Values[valuecnt] = GetStatus(meas.Exists(571) ? 842 : meas.Exists(572) ? 634 : 843, dataArr[96]); //"RE status" 
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[122] + dataArr[123] + dataArr[124] + dataArr[125]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                // setMeasurement1Values later reads the circuit impedance back from one of these
                // codes: 832 for origin 571, 647 for 572, or 833 for any other origin.
                meas.Values[valuecnt].Code = meas.Exists(571) ? 832 : meas.Exists(572) ? 647 : 833; //"CA6115: ZLn" 
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[122] + dataArr[123] + dataArr[124] + dataArr[125]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(meas.Exists(571) ? 840 : meas.Exists(572) ? 635 : 841, dataArr[97]); //"Zln status"
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[126] + dataArr[127] + dataArr[128] + dataArr[129]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = meas.Exists(571) ? 836 : meas.Exists(572) ? 648 : 837; //"CA6115: Zlnp" 
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[126] + dataArr[127] + dataArr[128] + dataArr[129]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(636, dataArr[98]); //"Zlnp status" 
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[130] + dataArr[131] + dataArr[132] + dataArr[133]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                // In the same way, 838, 649 or 839 hold the Ik value that setMeasurement1Values
                // reads back for its Ik fields.
                meas.Values[valuecnt].Code = meas.Exists(571) ? 838 : meas.Exists(572) ? 649 : 839; //"CA6115: Ik" 
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[130] + dataArr[131] + dataArr[132] + dataArr[133]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(637, dataArr[99]); //"Ik status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[134] + dataArr[135] + dataArr[136] + dataArr[137]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 650; //"CA6115: Isol L1-PE 134-137";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[134] + dataArr[135] + dataArr[136] + dataArr[137]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(638, dataArr[100]);//"Isol L1-PE status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[138] + dataArr[139] + dataArr[140] + dataArr[141]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 651; //"CA6115: Isol N-PE 138 -141";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[138] + dataArr[139] + dataArr[140] + dataArr[141]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(639, dataArr[101]); //"Isol N-PE status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[142] + dataArr[143] + dataArr[144] + dataArr[145]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 652; //"CA6115: Isol L1-PE(CL) 142-145";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[142] + dataArr[143] + dataArr[144] + dataArr[145]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(640, dataArr[102]); // "Isol L1-PE(CL) status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[146] + dataArr[147] + dataArr[148] + dataArr[149]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 653; //"CA6115: Isol N-PE(CL) 146 -149";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[146] + dataArr[147] + dataArr[148] + dataArr[149]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(641, dataArr[103]); //"Isol N-PE(CL) status";
            valuecnt++;
            if (!GetFloatingPointNumber(dataArr[150] + dataArr[151] + dataArr[152] + dataArr[153]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 654; //"CA6115: Per/Com TCP PIN -150-153";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[150] + dataArr[151] + dataArr[152] + dataArr[153]);
                valuecnt++;
            }
            meas.Values[valuecnt] = new MeasurementValue();
            meas.Values[valuecnt] = GetStatus(642, dataArr[104]); //""Per/Com TCP PIN status";
            valuecnt++;
            // The last numeric group is not followed by a status byte.
            if (!GetFloatingPointNumber(dataArr[154] + dataArr[155] + dataArr[156] + dataArr[157]).Equals("NaN"))
            {
                meas.Values[valuecnt] = new MeasurementValue();
                meas.Values[valuecnt].Code = 655; //"CA6115: CRC 154-157";
                meas.Values[valuecnt].Value = GetFloatingPointNumber(dataArr[154] + dataArr[155] + dataArr[156] + dataArr[157]);
                valuecnt++;
            }

            // The pre-decrement makes ValueCount the index of the last written entry, one less
            // than the number of entries kept; for example, 40 stored entries give 39.
            meas.ValueCount = --valuecnt;

            // Both calls use the measurement number stored under 591, the decimal text of bytes
            // 11-14. They read it back from meas, so they must come after that entry is written.
            this.setObject(ref meas, new string[]{meas.getValue(591)});
            this.setMeasurementDeviceTypeFieldValues(ref meas, new string[] { meas.getValue(591) });
            // Reads entries by code, so it has to run after all decoding is done.
            // setMeasurementResult does not read its two null arguments.
            this.setMeasurement1Values(ref meas);
            this.setMeasurementResult(meas, null, null);

            return true;
        }

        /// <summary>
        /// Overrides the base result step with a fixed value. BB and values are not read, so
        /// callers may pass null, as Process does.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
            meas.Result = 3;
        }

        /// <summary>
        /// Adds one field with key "1" taken from values[0]; values must hold at least one element
        /// or the index throws. Each call adds another field.
        /// </summary>
        protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", values[0]));
        }

        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            // Acts only when meas.Type equals ObjectTypes.E_Install. In that case meas.Object is
            // cast to MeasurementObject01, which throws InvalidCastException for any other object
            // type, and values[0] becomes GroupField. Any other type is left unchanged.
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                ((MeasurementObject01)(meas.Object)).GroupField = values[0];
            }
        }

        /// <summary>
        /// Turns eight hex characters into rounded decimal text, or returns the marker "NaN" when
        /// any step throws: bad hex, a value too large for UInt32, or an exception from
        /// BasicMethods.StringToFloat. Callers compare the result against this marker to leave a
        /// field out.
        /// </summary>
        private string GetFloatingPointNumber(string hexstring)
        {
            double result = 0.0;

            try
            {
                // The hex is parsed as an unsigned number and written as a binary string without
                // leading zeros, which is the form handed to BasicMethods.StringToFloat; for
                // example, 0000000A arrives as "1010".
                result =BasicMethods.StringToFloat(Convert.ToString(Convert.ToUInt32(hexstring, 16), 2));
                // Rounds to three decimals with halves away from zero, so 12.34567 becomes 12.346.
                // ToString then follows the current culture, so the decimal separator can change
                // from machine to machine.
                result = Math.Round(result, 3, MidpointRounding.AwayFromZero);
                return result.ToString();
            }
            catch
            {
                //We don't care here
            }
            return "NaN";
        }

        private int GetNumber(string hexstring)
        {
            try
            {
                // Parses the hex as a signed 32-bit integer. With eight digits, values from
                // 80000000 upward come out negative; for example, FFFFFFFF gives -1.
                return Convert.ToInt32(hexstring, 16);
            }
            catch
            {
                //We don't care here
            }
            return 0;
        }

        /// <summary>
        /// Builds a status entry from one byte. The text starts as OK for 0 and as unknown for 255.
        /// Each of the lower seven bits is then tested, and any one that is set replaces the text
        /// with fail, because these tests run last. Unlike the other helpers it does not catch
        /// parse errors.
        /// </summary>
        private MeasurementValue GetStatus(int codeno, string hexstring)
        {
            MeasurementValue val = new MeasurementValue();
            val.Code = codeno;
            int result = Convert.ToInt32(hexstring, 16);
            if (result == 0)
            {
                val.Value = Resources.Messages.Result_OK;
            }
            else if (result == 255)
            {
                val.Value = Resources.Messages.Result_Unknown;
            }

            // Uses the same padding as byte 42: index 0 is the top bit and index 7 the lowest. For
            // example, 05 becomes 00000101, whose set bits at indexes 5 and 7 each give fail.
            string myString = Convert.ToString(Convert.ToUInt32(hexstring, 16), 2);

            int length = myString.Length;

            for (int i = 0; i < (8 - length); i++)
            {
                myString = "0" + myString;
            }

            // The tests cover indexes 1 to 7; the top bit at index 0 does not set fail.
            if (myString.Substring(1, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }
            if (myString.Substring(2, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }
            if (myString.Substring(3, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }
            if (myString.Substring(4, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }
            if (myString.Substring(5, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }
            if (myString.Substring(6, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }
            if (myString.Substring(7, 1) == "1")
            {
                val.Value = Resources.Messages.Result_Fail;
            }

            return val;
        }

        /// <summary>
        /// Fills the distribution and group summary fields of a Measurement1 from entries already
        /// stored, looking each one up by code.
        /// </summary>
        protected virtual void setMeasurement1Values(ref Measurement meas)
        {
            // Compares the exact runtime type, so a subclass of Measurement1 also returns here,
            // and a plain Measurement gets nothing.
            if (!meas.GetType().Equals(typeof(Measurement1)))
            {
                return;
            }

            Measurement1 meas1 = meas as Measurement1;
            // Origin 571 reads the 832 and 838 entries, origin 572 reads the 647 and 649 entries,
            // and any other origin leaves the field empty.
            meas1.Distr_Circuit_Zcirc = meas.Exists(571) ? meas.getValue(832) : meas.Exists(572) ? meas.getValue(647) : "";
            meas1.Distr_Circuit_Zcirc_Ik = meas.Exists(571) ? meas.getValue(838) : meas.Exists(572) ? meas.getValue(649) : "";
            // The internal impedance is filled only for origin 573 (first digit B). That origin is
            // neither 571 nor 572, so its impedance and Ik entries were written under 833 and 839,
            // which are read here; for example, a record whose piece 0 starts with B puts bytes
            // 122-125 into 833 and from there into Distr_Circuit_Zinternal.
            meas1.Distr_Circuit_Zinternal = meas.Exists(573) ? meas.getValue(833) : "";
            meas1.Distr_Circuit_Zinternal_Ik = meas.Exists(573) ? meas.getValue(839) : "";
            // These read the fault current (628), RE (646) and Uc (624) entries. Each of these
            // exists only when its numeric group decoded.
            meas1.Distr_I_L1 = meas.getValue(628);
            meas1.Distr_RE = meas.getValue(646);
            meas1.Distr_U_L1N = meas.getValue(624);

            // One group value is built per call. It repeats the impedance choices above and adds
            // the earth leakage current and time (643, 645) and the isolation entries 652 and 653.
            Measurement1GroupValue groupval = new Measurement1GroupValue();

            groupval.Group_Circuit_Zcirc = meas.Exists(571) ? meas.getValue(832) : meas.Exists(572) ? meas.getValue(647) : "";
            groupval.Group_Circuit_Zcirc_Ik = meas.Exists(571) ? meas.getValue(838) : meas.Exists(572) ? meas.getValue(649) : "";
            groupval.Group_Circuit_Zinternal = meas.Exists(573) ? meas.getValue(833) : "";
            groupval.Group_Circuit_Zinternal_Ik = meas.Exists(573) ? meas.getValue(839) : "";
            groupval.Group_EarthLeak_I = meas.getValue(643);
            groupval.Group_EarthLeak_T = meas.getValue(645);
            groupval.Group_Isolation_L1PE = meas.getValue(652);
            groupval.Group_Isolation_NPE = meas.getValue(653);

            // Each call appends a group value; nothing here clears GroupValues first.
            meas1.GroupValues.Add(groupval);
        }

    }
}
