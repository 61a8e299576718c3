/*
 * Parses a ';'-separated text record from an installation tester into coded measurement values.
 * Process treats the first record as a header and matches each later record against the descriptor
 * table filled by the constructor. Depending on the matched code, it pulls one or more numbers out
 * of the record and appends or updates entries in meas.Values, which grows in steps of 20. A
 * reading for a code that already has a value replaces it only under a Max, "o.r." or
 * string-ordering rule. The header, with its spaces removed, then goes to setObject, which copies
 * chosen header characters into the measurement object's text fields as fieldSpecs directs.
 */
using System;
using System.Collections.Generic;
namespace Selvivo.Instruments
{
    [System.Runtime.InteropServices.ComVisible(false)]
    class InstrumentNieafCMBSProtocol : InstrumentProtocol
    {
        /// <summary>
        /// Descriptor texts searched for in each record; descr[i] pairs with codes[i], so both
        /// arrays must keep the same length and order.
        /// </summary>
        String[] descr;
        /// <summary>
        /// Fills the two parallel tables that Process reads. Several descriptors end in "=" so that
        /// removing them from a record leaves only the reading and its unit.
        /// </summary>
        public InstrumentNieafCMBSProtocol() 
            : base() 
        {
            // Descriptors are tried in this order, and the first one found anywhere in a record
            // wins, so inserting or reordering entries can change which code a record gets.
            descr = new String[]{
              "U/f:  U="
            , "Uc 10mA 50V: Uc="
            , "Uc 30mA 50V: Uc="
            , "Uc 100mA 50V: Uc="
            , "Uc 300mA 50V: Uc="
            , "Uc 500mA 50V: Uc="
            , "Uc 10mA 25V: Uc="
            , "Uc 30mA 25V: Uc="
            , "Uc 100mA 25V: Uc="
            , "Uc 300mA 25V: Uc="
            , "Uc 500mA 25V: Uc="
            , "Rs 10mA: Rs="
            , "Rs 30mA: Rs="
            , "Rs 100mA: Rs="
            , "Rs 300mA: Rs="
            , "Rs 500mA: Rs="
            , "RCDt"
            , "Id 0 10mA: Id="
            , "Id 180 10mA: Id="
            , "Id 0 30mA: Id="
            , "Id 180 30mA: Id="
            , "Id 0 100mA: Id="
            , "Id 180 100mA: Id="
            , "Id 0 300mA: Id="
            , "Id 180 300mA: Id="
            , "Id 0 500mA: Id="
            , "Id 180 500mA: Id="
            , "AUTO"
            , "Rloop:  R="
            , "Rline:  R="
            , "Riso:  R="
            , "Rlow:  R=" };

            // The AUTO branch of Process reads this array by position (indexes 1 to 17), not by
            // code, so moving an entry changes which code its t1..t6 and Uc readings land in.
            codes = new int[]{
             328 // "U/f:  U="
            , 330 // "Uc 10mA 50V: Uc="
            , 331 // "Uc 30mA 50V: Uc="
            , 332 // "Uc 100mA 50V: Uc="
            , 333 // "Uc 300mA 50V: Uc="
            , 334 // "Uc 500mA 50V: Uc="
            , 335 // "Uc 10mA 25V: Uc="
            , 336 // "Uc 30mA 25V: Uc="
            , 337 // "Uc 100mA 25V: Uc="
            , 338 // "Uc 300mA 25V: Uc="
            , 339 // "Uc 500mA 25V: Uc="
            , 340 // "Rs 10mA: Rs="
            , 341 // "Rs 30mA: Rs="
            , 342 // "Rs 100mA: Rs="
            , 343 // "Rs 300mA: Rs="
            , 344 // "Rs 500mA: Rs="
            , 345 // "RCDt"
            , 362 // "Id 0 10mA: Id="
            , 363 // "Id 180 10mA: Id="
            , 364 // "Id 0 30mA: Id="
            , 365 // "Id 180 30mA: Id="
            , 366 // "Id 0 100mA: Id="
            , 367 // "Id 180 100mA: Id="
            , 368 // "Id 0 300mA: Id="
            , 369 // "Id 180 300mA: Id="
            , 370 // "Id 0 500mA: Id="
            , 371 // "Id 180 500mA: Id="
            , 372 // "AUTO"
            , 390 // "Rloop:  R="
            , 392 // "Rline:  R="
            , 394 // "Riso:  R="
            , 396 // "Rlow:  R="
            };
        }

        /// <summary>
        /// Always returns true and sets Result to 1. Values are written into meas.Values starting
        /// at index 0, and ValueCount, Date and Time are set at the end. Record 0 is used only as
        /// the header for setObject.
        /// </summary>
        protected internal override bool Process(Measurement meas, String fieldSpecs)
        {
            // Each ';'-separated piece is one record; a record with no descriptor match adds
            // nothing.
            String[] lines = meas.Data.Split(new char[] { (char)(';') });
            // Index of the next free slot in meas.Values. Every append writes there and then
            // increments it.
            Int32 PC = 0;
            meas.Result = 1;
            // Starts at 1 because record 0 is the header, which is handled after the loop.
            for (Int32 j = 1; j < lines.Length; j++)
            {
                // Turns carriage returns into spaces and trims, so a record that held only
                // line-end characters becomes empty and is skipped.
                lines[j] = lines[j].Replace(((char)13), ' ').Trim();
                if (!lines[j].Equals(""))
                {
                    // Grows the array by 20 whenever 20 or fewer slots lie past PC, so at least 20
                    // are free before the record is parsed. For example, Length 0 with PC 0
                    // becomes Length 20, and Length 20 with PC 1 becomes 40.
                    if (meas.Values.Length <= PC + 20)
                    {
                        MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                        meas.Values.CopyTo(magicMeasVal, 0);
                        meas.Values = new MeasurementValue[magicMeasVal.Length];
                        magicMeasVal.CopyTo(meas.Values, 0);
                    }
                    for (Int32 desc = 0; desc < descr.Length; desc++)
                    {
                        // A descriptor may hold several ';'-joined parts that must all appear in
                        // the record. The shown descriptors contain no ';', so each one is a
                        // single part.
                        String[] part = descr[desc].Split(new char[] { (char)(';') });
                        Boolean ALL = true;
                        for (Int32 a = 0; a < part.Length; a++)
                        {
                            // IndexOf returns -1 when the part is absent, so any missing part
                            // rejects this descriptor.
                            if (lines[j].IndexOf(part[a]) <= -Math.Abs(1))
                            {
                                ALL = false;
                                break;
                            }
                        }
                        if (ALL)
                        {
                            String value = "";
                            // A trailing "!" sets Max, which forces a later reading to overwrite a
                            // stored one. Every "!" is then stripped from the record so it cannot
                            // reach the parsed numbers.
                            Boolean Max = lines[j].EndsWith("!");
                            lines[j] = lines[j].Replace("!", "");
                            Boolean Skip = false;
                            String var;

                            switch (codes[desc])
                            {
                                case 328: //U/f:  U=   .Hz
                                    // For "U/f:  U=230V f=50Hz" the descriptor removal leaves
                                    // "230V f=50Hz". The frequency comes from the text after the
                                    // first "V" and the voltage from the text before it. A leading
                                    // "." has every dot rewritten as "0" plus the decimal
                                    // separator.
                                    value = lines[j].Replace(descr[desc], "").Trim();
                                    if (value.StartsWith("."))
                                    {
                                        value = value.Replace(".", "0" + StringParser.NumberDecimalSeparator);
                                    }
                                    // The frequency goes under its own code, 329. It is added only
                                    // if absent; otherwise it replaces the stored value when Max
                                    // is set, the new text is "o.r.", or the stored string sorts
                                    // before the new one.
                                    var = meas.getValue(329);
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = 329;
                                        meas.Values[PC].Value = value.Substring(((value.IndexOf("V", 0) + 1))).Replace("f=", "").Replace("Hz", "").Trim();
                                        PC = PC + 1;
                                    }
                                    else
                                    {
                                        if (Max || (value.Substring(((value.IndexOf("V", 0) + 1))).Replace("f=", "").Replace("Hz", "").Trim() == "o.r.") || (var.CompareTo(value.Substring(((value.IndexOf("V", 0) + 1))).Replace("f=", "").Replace("Hz", "").Trim()) < 0))
                                        {
                                            meas.setValue(329, value.Substring(((value.IndexOf("V", 0) + 1))).Replace("f=", "").Replace("Hz", "").Trim());
                                        }
                                    }
                                    // The record's main value becomes the text before the first
                                    // "V", e.g. "230" from "230V f=50Hz".
                                    value = value.Substring(0, (value.IndexOf("V", 0)));
                                    break;
                                case 330: //Uc 10mA 50V: Uc=   :V
                                case 331: //Uc 30mA 50V: Uc=
                                case 332: //Uc 100mA 50V: Uc=
                                case 333: //Uc 300mA 50V: Uc=
                                case 334: //Uc 500mA 50V: Uc=
                                case 335: //Uc 10mA 25V: Uc=
                                case 336: //Uc 30mA 25V: Uc=
                                case 337: //Uc 100mA 25V: Uc=
                                case 338: //Uc 300mA 25V: Uc=
                                case 339: //Uc 500mA 25V: Uc=
                                    // Removing the descriptor and every "V" leaves the contact
                                    // voltage, and dots become the current decimal separator.
                                    value = lines[j].Replace(descr[desc], "").Replace("V", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                                case 340: //Rs 10mA: Rs=   :Ohm
                                case 341: //Rs 30mA: Rs=
                                case 342: //Rs 100mA: Rs=
                                case 343: //Rs 300mA: Rs=
                                case 344: //Rs 500mA: Rs=
                                    // Removing the descriptor and "Ohm" leaves the resistance,
                                    // with dots changed to the decimal separator.
                                    value = lines[j].Replace(descr[desc], "").Replace("Ohm", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                                case 345: //RCDt  br T=178.1mS  I=0.50mA  Uc=   .V
                                    // Takes the three characters just before the first "mA" as the
                                    // nominal current: " 30mA" gives "30" and "500mA" gives "500".
                                    // This is stored under 345 only if 345 has no value yet.
                                    value = lines[j].Substring(((lines[j].IndexOf("mA", 0) - 3)), 3).Replace("mA", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    var = meas.getValue(codes[desc]);
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = codes[desc];

                                        meas.Values[PC].Value = value;
                                        PC = PC + 1;
                                    }

                                    // Trip time is everything after ": t=" with "ms" removed.
                                    // Which code receives it depends on markers in the record,
                                    // added up in the lines below.
                                    value = lines[j].Substring(((lines[j].IndexOf(": t=", 0) + 4))).Replace("ms", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    // Code offset: 1 by default and 9 with " S ". "RCDt 180" adds
                                    // 1, " x1 " adds 2, " x2 " adds 4 and " x5 " adds 6. For
                                    // example, "RCDt 180 ... x2 ..." without " S " gives 1+1+4 =
                                    // 6, so the time is stored under 351.
                                    Int32 Next = 1;
                                    if (lines[j].IndexOf(" S ", 0) > -1)
                                    {
                                        Next = 9;
                                    }
                                    if (lines[j].IndexOf("RCDt 180", 0) > -1)
                                    {
                                        Next = Next + 1;
                                    }
                                    if (lines[j].IndexOf(" x1 ", 0) > -1)
                                    {
                                        Next = Next + 2;
                                    }
                                    if (lines[j].IndexOf(" x2 ", 0) > -1)
                                    {
                                        Next = Next + 4;
                                    }
                                    if (lines[j].IndexOf(" x5 ", 0) > -1)
                                    {
                                        Next = Next + 6;
                                    }

                                    // The trip time is added if its code is absent; otherwise it
                                    // replaces the stored value by the Max, "o.r." or ordering
                                    // rule.
                                    var = meas.getValue(codes[desc] + Next);
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = (codes[desc] + Next);

                                        meas.Values[PC].Value = value;
                                        PC = PC + 1;
                                    }
                                    else
                                    {
                                        if (Max || (value == "o.r.") || (var.CompareTo(value) < 0))
                                        {
                                            meas.setValue(codes[desc] + Next, value);
                                        }
                                    }
                                    // Both readings are already stored, so Skip stops the generic
                                    // store below from also writing this record under 345.
                                    Skip = true;
                                    break;
                                case 362: //Id 0 10mA: Id=     mA
                                case 363: //Id 180 10mA: Id=   mA
                                case 364: //Id 0 30mA: Id=     mA
                                case 365: //Id 180 30mA: Id=   mA
                                case 366: //Id 0 100mA: Id=    mA
                                case 367: //Id 180 100mA: Id=  mA
                                case 368: //Id 0 300mA: Id=    mA
                                case 369: //Id 180 300mA: Id=  mA
                                case 370: //Id 0 500mA: Id=    mA
                                case 371: //Id 180 500mA: Id=  mA
                                    // Takes the text from the space after the angle up to the first
                                    // colon: for "Id 180 30mA: Id=" that is " 30mA"; the later "mA"
                                    // removal and Trim leave the nominal current.
                                    value = lines[j].Substring(lines[j].IndexOf(" ", 4), ((lines[j].IndexOf(":", 0)) - (lines[j].IndexOf(" ", 4))));
                                    value = value.Replace("mA", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    // The nominal current goes under 397 only once; later Id
                                    // records leave it untouched.
                                    var = meas.getValue(397); // 397=Residual current
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = (397);
                                        meas.Values[PC].Value = value;
                                        PC = PC + 1;
                                    }
                                    // The tripping current is the first space-delimited token
                                    // after the descriptor. "Id 0 30mA: Id=12.3 mA" gives "12.3",
                                    // with the dot then changed to the decimal separator.
                                    value = lines[j].Replace(descr[desc], "").Trim();
                                    value = value.Substring(0, value.IndexOf(" ", 0)).Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                                case 372: //Auto: T=220mS  IStart=  6   Id=1.13mA   T+=98.7mS  T-=   801mS Uc=12.22V
                                    // Takes the text from index 6 up to the first ":" and strips
                                    // "mA". It is stored under 372 only if 372 has no value yet.
                                    value = lines[j].Substring(6, (lines[j].IndexOf(":", 0)) - 6);
                                    value = value.Replace("mA", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    var = meas.getValue(codes[desc]);
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = codes[desc];

                                        meas.Values[PC].Value = value;
                                        PC = PC + 1;
                                    }

                                    value = lines[j].Replace(descr[desc], "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    // Next shifts t1..t6 from codes[1..6] to codes[7..12] when " S
                                    // " appears. The offset picks which codes entry (13 to 17)
                                    // receives Uc, chosen by the last nominal-current label found:
                                    // with " S " and " 30mA:", t3 maps to codes[9] and Uc to
                                    // codes[14].
                                    Next = 0;
                                    Int32 offset = 13;
                                    if (value.IndexOf(" S ", 0) > -1) { Next = 6; }
                                    if (value.IndexOf(" 30mA:", 0) > -1) { offset = 14; }
                                    if (value.IndexOf(" 100mA:", 0) > -1) { offset = 15; }
                                    if (value.IndexOf(" 300mA:", 0) > -1) { offset = 16; }
                                    if (value.IndexOf(" 500mA:", 0) > -1) { offset = 17; }
                                    // Each row pairs a label with a codes index held as text.
                                    // Int32.Parse turns that text back into a position in codes.
                                    String[,] help = { { "t1=", ((1 + Next)).ToString() }, { "t2=", ((2 + Next)).ToString() }, { "t3=", ((3 + Next)).ToString() }, { "t4=", ((4 + Next)).ToString() }, { "t5=", ((5 + Next)).ToString() }, { "t6=", ((6 + Next)).ToString() }, { "Uc=", offset.ToString() } };

                                    for (Int32 i = 0; i <= help.GetUpperBound(0); i++)
                                    {
                                        if (value.IndexOf(help[i, 0], 0) != (-1))
                                        {
                                            String found;
                                            if (i < help.GetUpperBound(0))
                                            {
                                                // A time reading runs from its label to the next
                                                // space and has "ms" removed, e.g. "t2=98,7ms "
                                                // becomes "98,7".
                                                found = value.Substring(value.IndexOf(help[i, 0], 0), ((value.IndexOf(" ", value.IndexOf(help[i, 0], 0)))) - (value.IndexOf(help[i, 0], 0))).Replace("ms", "").Trim();
                                            }
                                            else
                                            {
                                                // Uc, the last row, runs from its label up to the
                                                // next "V" instead of a space.
                                                found = value.Substring(value.IndexOf(help[i, 0], 0), ((value.IndexOf("V", value.IndexOf(help[i, 0], 0)))) - (value.IndexOf(help[i, 0], 0))).Trim();
                                            }
                                            found = found.Replace(help[i, 0], "");
                                            // Each found reading is added if its code is absent;
                                            // otherwise it replaces the stored value by the Max,
                                            // "o.r." or ordering rule.
                                            var = meas.getValue(codes[Int32.Parse(help[i, 1])]);
                                            if (var == null)
                                            {
                                                if (meas.Values.Length == PC)
                                                {
                                                    MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                                    meas.Values.CopyTo(magicMeasVal, 0);
                                                    meas.Values = new MeasurementValue[magicMeasVal.Length];
                                                    magicMeasVal.CopyTo(meas.Values, 0);
                                                }
                                                meas.Values[PC] = new MeasurementValue();
                                                meas.Values[PC].Code = (codes[Int32.Parse(help[i, 1])]);

                                                meas.Values[PC].Value = found;
                                                PC = PC + 1;
                                            }
                                            else
                                            {
                                                if (Max || found == "o.r." || var.CompareTo(found) < 0)
                                                {
                                                    meas.setValue(codes[Int32.Parse(help[i, 1])], found);
                                                }
                                            }
                                        }
                                    }
                                    // The record's main value for 372 becomes the nominal current
                                    // implied by the offset, e.g. offset 14 gives "30". It is
                                    // stored or compared by the generic step below.
                                    if (offset == 13)
                                    {
                                        value = "10";
                                    }
                                    if (offset == 14)
                                    {
                                        value = "30";
                                    }
                                    if (offset == 15)
                                    {
                                        value = "100";
                                    }
                                    if (offset == 16)
                                    {
                                        value = "300";
                                    }
                                    if (offset == 17)
                                    {
                                        value = "500";
                                    }
                                    break;
                                case 390: //Rloop:  R=0.35Ohm  Ik=279.35A
                                case 392: //Rline:  R=0.35Ohm  Ik=279.35A
                                    // When the stored resistance is "o.r.", the whole record is
                                    // skipped, so neither R nor Ik overwrites it.
                                    if (meas.getValue(codes[desc]) == "o.r.") { Skip = true; break; }
                                    value = lines[j].Replace(descr[desc], "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    // Ik, the text after "Ik=" without "A", goes under code+1 (391
                                    // or 393) using the add-or-replace rule.
                                    var = meas.getValue(codes[desc] + 1);
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = (codes[desc] + 1);

                                        meas.Values[PC].Value = value.Substring(((value.IndexOf("Ik=", 0) + 3))).Replace("A", "").Trim();
                                        PC = PC + 1;
                                    }
                                    else
                                    {
                                        if (Max || value.Substring(((value.IndexOf("Ik=", 0) + 3))).Replace("A", "").Trim() == "o.r." || var.CompareTo(value.Substring(((value.IndexOf("Ik=", 0) + 3))).Replace("A", "").Trim()) < 0)
                                        {
                                            meas.setValue(codes[desc] + 1, value.Substring(((value.IndexOf("Ik=", 0) + 3))).Replace("A", "").Trim());
                                        }
                                    }
                                    // The resistance is the text before "Ohm": "0,35Ohm
                                    // Ik=279,35A" gives "0,35".
                                    value = value.Substring(0, (value.IndexOf("Ohm", 0)));
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                                case 394: //Riso:  R=2.06MOhm  U=500V
                                    // Same as Rloop/Rline: a stored "o.r." blocks the whole
                                    // record.
                                    if (meas.getValue(codes[desc]) == "o.r.") { Skip = true; break; }
                                    value = lines[j].Replace(descr[desc], "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    // The test voltage after "U=", without "V", goes under 395
                                    // using the add-or-replace rule.
                                    var = meas.getValue(codes[desc] + 1);
                                    if (var == null)
                                    {
                                        if (meas.Values.Length == PC)
                                        {
                                            MeasurementValue[] magicMeasVal = new MeasurementValue[meas.Values.Length + 20];
                                            meas.Values.CopyTo(magicMeasVal, 0);
                                            meas.Values = new MeasurementValue[magicMeasVal.Length];
                                            magicMeasVal.CopyTo(meas.Values, 0);
                                        }
                                        meas.Values[PC] = new MeasurementValue();
                                        meas.Values[PC].Code = (codes[desc] + 1);

                                        meas.Values[PC].Value = value.Substring(((value.IndexOf("U=", 0) + 2))).Replace("V", "").Trim();
                                        PC = PC + 1;
                                    }
                                    else
                                    {
                                        if (Max || value.Substring(((value.IndexOf("U=", 0) + 2))).Replace("V", "").Trim() == "o.r." || var.CompareTo(value.Substring(((value.IndexOf("U=", 0) + 2))).Replace("V", "").Trim()) < 0)
                                        {
                                            meas.setValue(codes[desc] + 1, value.Substring(((value.IndexOf("U=", 0) + 2))).Replace("V", "").Trim());
                                        }
                                    }
                                    // The insulation resistance is the text before "MOhm", e.g.
                                    // "2,06" from "2,06MOhm  U=500V".
                                    value = value.Substring(0, (value.IndexOf("MOhm", 0)));
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                                case 396: //Rlow:  R=0.33Ohm
                                    // Strips the descriptor and "Ohm", leaving just the low
                                    // resistance.
                                    value = lines[j].Replace(descr[desc], "").Replace("Ohm", "").Trim();
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                    break;
                            }
                            // Leaves the descriptor loop without the generic store; the case has
                            // already stored what it needs, or the record was blocked.
                            if (Skip)
                            {
                                break;
                            }
                            // Generic store of the record's main value under the matched code. The
                            // slot at PC relies on the room made at the top of the record loop and
                            // on the growth checks before earlier appends.
                            var = meas.getValue(codes[desc]);
                            if (var == null)
                            {
                                meas.Values[PC] = new MeasurementValue();
                                meas.Values[PC].Code = codes[desc];

                                meas.Values[PC].Value = value;
                                PC = PC + 1;
                            }
                            else
                            {
                                // For Riso the new reading replaces the stored one when it sorts
                                // before it. All other codes replace when it sorts after. Max and
                                // "o.r." replace in both cases. The comparison is on strings, not
                                // numbers.
                                if (descr[desc].IndexOf("Riso", 0) > -1)
                                {
                                    if (Max || (value == "o.r.") || (var.CompareTo(value) > 0))
                                    {
                                        meas.setValue(codes[desc], value);
                                    }
                                }
                                else
                                {
                                    if (Max || (value == "o.r.") || (var.CompareTo(value) < 0))
                                    {
                                        meas.setValue(codes[desc], value);
                                    }
                                }
                            }
                            // Stops trying further descriptors once one has matched and been
                            // handled.
                            break;
                        }
                    }
                }
            }

            // Spaces are removed from the header before setObject indexes its characters, so
            // positions in fieldSpecs count only non-space characters.
            String header = lines[0].Replace(" ", "");
            String specs = fieldSpecs;
            setObject(ref meas, header, specs);
            // ValueCount gets PC minus one, the index of the last value appended.
            meas.ValueCount = PC = PC - 1;
            // Stamps local time in the forms "d-M-yyyy" and "H:mm"; only the minute is
            // zero-padded, so 9:05 on 3 April appears as "3-4-yyyy" and "9:05".
            meas.Date = DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year;
            meas.Time = DateTime.Now.Hour + ":" + (DateTime.Now.Minute.ToString().Length != 1 ? DateTime.Now.Minute.ToString() : "0" + DateTime.Now.Minute.ToString());
            meas.Result = 1;
            return true;
        }

        /// <summary>
        /// Has an empty body, so this override makes no change to the measurement.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, Int32[] valueCodes, String[] values)
        {
        }

        /// <summary>
        /// Each fieldSpecs part is a run of hex digits, and each digit is a 1-based position in the
        /// header text. The characters at those positions are appended, in order, to one field of
        /// the measurement or its object. For example, the part "3A" appends header characters 3
        /// and 10.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, String values, String fieldSpecs)
        {
            char[] chars = values.ToCharArray(0, values.Length);
            String[] specs = fieldSpecs.Split(new char[] { (char)(';') });
            // Fourteen slots, one per target field. fieldSpecs must have at most 14 ';'-separated
            // parts, because a longer list makes CopyTo throw before the try is reached.
            String[] fields = new String[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            specs.CopyTo(fields, 0);
            // Only installation measurements are filled; every other type is left unchanged.
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // Any failure, such as a non-hex digit, digit 0, a position past the header's end,
                // or an object that is not MeasurementObject01, ends the filling silently. Fields
                // filled before the failure keep what they got.
                try
                {
                    // An empty part leaves its field untouched. Characters are appended to
                    // existing text, so calling this twice repeats them.
                    if (fields[0] != "")
                    {
                        for (Int32 j = 0; j < fields[0].Length; j++)
                        {
                            // Slot 0 fills the measurement's Reference; slots 1 to 13 fill
                            // MeasurementObject01 fields in the order below.
                            meas.Reference = meas.Reference + chars[Int32.Parse(fields[0].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[1] != "")
                    {
                        for (Int32 j = 0; j < fields[1].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).Relation = ((MeasurementObject01)(meas.Object)).Relation + chars[Int32.Parse(fields[1].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[2] != "")
                    {
                        for (Int32 j = 0; j < fields[2].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).L0 = ((MeasurementObject01)(meas.Object)).L0 + chars[Int32.Parse(fields[2].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[3] != "")
                    {
                        for (Int32 j = 0; j < fields[3].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).L1 = ((MeasurementObject01)(meas.Object)).L1 + chars[Int32.Parse(fields[3].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[4] != "")
                    {
                        for (Int32 j = 0; j < fields[4].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).L2 = ((MeasurementObject01)(meas.Object)).L2 + chars[Int32.Parse(fields[4].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[5] != "")
                    {
                        for (Int32 j = 0; j < fields[5].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).L3 = ((MeasurementObject01)(meas.Object)).L3 + chars[Int32.Parse(fields[5].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[6] != "")
                    {
                        for (Int32 j = 0; j < fields[6].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).Distribution = ((MeasurementObject01)(meas.Object)).Distribution + chars[Int32.Parse(fields[6].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[7] != "")
                    {
                        for (Int32 j = 0; j < fields[7].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).EarthLeakSwitch = ((MeasurementObject01)(meas.Object)).EarthLeakSwitch + chars[Int32.Parse(fields[7].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[8] != "")
                    {
                        for (Int32 j = 0; j < fields[8].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).GroupField = ((MeasurementObject01)(meas.Object)).GroupField + chars[Int32.Parse(fields[8].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[9] != "")
                    {
                        for (Int32 j = 0; j < fields[9].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).ObjectL0 = ((MeasurementObject01)(meas.Object)).ObjectL0 + chars[Int32.Parse(fields[9].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[10] != "")
                    {
                        for (Int32 j = 0; j < fields[10].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).ObjectL1 = ((MeasurementObject01)(meas.Object)).ObjectL1 + chars[Int32.Parse(fields[10].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[11] != "")
                    {
                        for (Int32 j = 0; j < fields[11].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).ObjectL2 = ((MeasurementObject01)(meas.Object)).ObjectL2 + chars[Int32.Parse(fields[11].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[12] != "")
                    {
                        for (Int32 j = 0; j < fields[12].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).ObjectL3 = ((MeasurementObject01)(meas.Object)).ObjectL3 + chars[Int32.Parse(fields[12].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                    if (fields[13] != "")
                    {
                        for (Int32 j = 0; j < fields[13].Length; j++)
                        {
                            ((MeasurementObject01)(meas.Object)).ObjectID = ((MeasurementObject01)(meas.Object)).ObjectID + chars[Int32.Parse(fields[13].Substring(j, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                        }
                    }
                }
                catch { }
            }
        }

    }

}
