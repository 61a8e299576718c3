/*
 * Parses one downloaded measurement record into a Measurement, reading its string one character
 * per byte: the first 93 bytes are a fixed header and the rest is a data area of marker-tagged
 * blocks. Process checks a summed checksum, stores the header text, date and time as coded values,
 * then scans the data area for each marker in identifiers, using the parallel codes and
 * identifierLength tables to store what follows. It then fills object fields from a
 * caller-supplied spec, adds numbered device-type field values and sets the result from the
 * header. StoreValue appends to a growing Values array, and LocateData is a forward byte scan.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments {
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    internal class InstrumentNieafMultiPatPlusProtocolSSS : InstrumentProtocol {
        public InstrumentNieafMultiPatPlusProtocolSSS()
            : base() {
            // Each entry is the value code stored for the marker at the same index of identifiers.
            // The value -1 appears only for markers whose branch stores nothing under codes[i].
            // Markers 249 and 250 share 559.
            codes = new int[] {
                -1,     // 224
                465,    //	240
                471,    //	241
                249,    //	242
                553,    //	243
                554,    //	244
                -1,     //	245
                555,    //	246
                557,    //	247
                558,    //	248
                559,    //	249
                559,    //	250
                475,    //	251
                -1,     //	252
                560,    //	254
                -1,     //	255
            };
        }

        /// <summary>
        /// Returns false and sets Valid to -1 when the checksum fails, and true otherwise;
        /// fieldSpecs is only passed on to setObject. An impossible header date, or a marker too
        /// close to the end of the data, throws out of this method instead of returning false.
        /// </summary>
        protected internal override bool Process(Measurement meas, string fieldSpecs) {
            byte[] _header = new byte[93];
            byte[] _data = null;
            // A 16-bit running sum over header bytes 6 to 92 plus every data byte, with additions
            // wrapping modulo 65536.
            ushort checksum = 0x0000;
            int cnt = 0; // values

            uint headerChecksum;

            // get control characters
            for (int i = 0; i < 93; i++) {
                // char.Parse on a one-character substring yields that character, and the cast
                // keeps only its low 8 bits, so the record string has to carry one byte per
                // character.
                _header[i] = (byte)char.Parse(meas.Data.Substring(i, 1).ToString());

                // calculate header checksum
                if (i > 5)
                    checksum += _header[i];
            }

            _data = new byte[BasicMethods.MAKEWORD(_header[1], _header[0]) - 88];

            // The data area is everything after the 93-byte header and is sized from the actual
            // string length.
            _data = new byte[meas.Data.Length - 93];
            // get data
            for (int i = 0; i < _data.Length; i++) {
                _data[i] = (byte)char.Parse(meas.Data.Substring(i + 93, 1).ToString());

                // calculate data checksum
                checksum += _data[i];
            }

            headerChecksum = 0;
            // Header bytes 2 to 5, combined into two words through BasicMethods, hold the expected
            // sum. Bytes 0 to 5 are themselves left out of the running sum.
            headerChecksum = BasicMethods.MAKEDWORD(BasicMethods.MAKEWORD(_header[5], _header[4]), BasicMethods.MAKEWORD(_header[3], _header[2]));
            // check checksum
            if (checksum != headerChecksum) {
                // On a mismatch the method stops before any value is stored.
                meas.Valid = -1;
                return false;
            }

            // Header bytes 23 and 24 are joined by a colon without padding, so bytes 9 and 5 give
            // 9:5.
            meas.Time = Convert.ToInt16(_header[23].ToString()).ToString() + ":" + Convert.ToInt16(_header[24].ToString()).ToString();
            // The day comes from byte 25, the month from byte 26 and the year from the word in
            // bytes 27 and 28. A value such as month 0 makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            meas.Date = new System.DateTime(Convert.ToInt16(BasicMethods.MAKEWORD(_header[28], _header[27])), Convert.ToInt16(_header[26]), Convert.ToInt16(_header[25])).ToString();
            // Keeps only the text before the first space of the culture-formatted DateTime, which
            // drops its time part.
            meas.Date = meas.Date.Substring(0, meas.Date.IndexOf(" "));

            // The header holds fixed-width text fields: location details in bytes 7 to 22, program
            // name in 29 to 44, the next two fields in 45 to 60 and 61 to 71, and the last in 72
            // to 92.
            string sAlgorithm = "";
            string sProgramName = "";
            string sSeparateNLongestResistance = "";
            string sClampValue = "";
            string sLocationDetails = "";
            // Bytes 23 to 28 hold time and date and match no branch. Zero bytes are skipped rather
            // than ending a field, so padding anywhere within a field's width is dropped.
            for (int i = 7; i < 93; i++) {
                if (i >= 7 && i < 23) {
                    if (_header[i] != (byte)0x00)
                        sLocationDetails += ((char)_header[i]).ToString();
                } else if (i >= 29 && i < 45) {
                    if (_header[i] != (byte)0x00)
                        sProgramName += ((char)_header[i]).ToString();
                } else if (i >= 45 && i < 61) {
                    if (_header[i] != (byte)0x00)
                        sSeparateNLongestResistance += ((char)_header[i]).ToString();
                } else if (i >= 61 && i < 72) {
                    if (_header[i] != (byte)0x00)
                        sClampValue += ((char)_header[i]).ToString();
                } else if (i >= 72) {
                    if (_header[i] != (byte)0x00)
                        sAlgorithm += ((char)_header[i]).ToString();
                }
            }

            // save to measurement
            StoreValue(ref meas, 246, sLocationDetails, ref cnt);
            // Header values take fixed codes ahead of any data-area value. The texts stored under
            // 246 and 548 to 550 are read back later by setObject and the device-type field
            // values.
            StoreValue(ref meas, 473, meas.Date, ref cnt);
            StoreValue(ref meas, 474, meas.Time, ref cnt);
            StoreValue(ref meas, 548, sProgramName, ref cnt);
            StoreValue(ref meas, 549, sSeparateNLongestResistance, ref cnt);
            StoreValue(ref meas, 550, sClampValue, ref cnt);
            StoreValue(ref meas, 551, sAlgorithm, ref cnt);

            int identifierPos = 0;
            string values;
            // Each marker is searched for repeatedly. LocateData returns the first byte equal to
            // the marker at or after lastPos, wherever that byte lies, and each branch either ends
            // that marker with break or moves lastPos past the marker and its payload.
            for (int i = 0; i < identifiers.Length; i++) {
                int lastPos = 0;
                // Every branch below either breaks or advances lastPos, so the loop ends once
                // LocateData returns -1.
                while (true) {
                    identifierPos = LocateData(_data, identifiers[i], lastPos);
                    values = "";

                    // Marker 224 stores nothing here; setObject and
                    // GetMeasurementDeviceTypeFieldValues read its four following bytes directly.
                    if (identifierPos == -1 || identifiers[i] == 224)
                        break;

                    #region - 240 and 241 -
                    // Only presence counts: a single Yes is stored, under 465 for 240 or 471 for
                    // 241, however often the marker occurs.
                    if (identifiers[i] == 240 || identifiers[i] == 241) {
                        values = Selvivo.Instruments.Resources.Messages.Result_Yes;
                        StoreValue(ref meas, codes[i], values, ref cnt);
                        break;
                    }
                    #endregion
                    #region - 242 -
                    else if (identifiers[i] == 242) {
                        // The byte after marker 242 selects one of seven label strings for values
                        // 0x00 to 0x06; any other value stores no label for this occurrence.
                        if (_data[identifierPos + 1] == 0x00)
                            StoreValue(ref meas, codes[i], "4A ac", ref cnt);
                        else if (_data[identifierPos + 1] == 0x01)
                            StoreValue(ref meas, codes[i], "10A ac", ref cnt);
                        else if (_data[identifierPos + 1] == 0x02)
                            StoreValue(ref meas, codes[i], "25A ac", ref cnt);
                        else if (_data[identifierPos + 1] == 0x03)
                            StoreValue(ref meas, codes[i], "100mA ac", ref cnt);
                        else if (_data[identifierPos + 1] == 0x04)
                            StoreValue(ref meas, codes[i], "+200mA dc", ref cnt);
                        else if (_data[identifierPos + 1] == 0x05)
                            StoreValue(ref meas, codes[i], "-200mA dc", ref cnt);
                        else if (_data[identifierPos + 1] == 0x06)
                            StoreValue(ref meas, codes[i], "±200mA dc", ref cnt);

                        // A flag byte of 0x02 at offset 2 adds a Yes under code 552.
                        if (_data[identifierPos + 2] == 0x02)
                            StoreValue(ref meas, 552, Selvivo.Instruments.Resources.Messages.Result_Yes, ref cnt);

                        // Offsets 4 and 3 form a packed reading, which PatvalToString decodes and
                        // which is stored under 250.
                        values = PatvalToString(BasicMethods.MAKEWORD(_data[identifierPos + 4], _data[identifierPos + 3]));
                        StoreValue(ref meas, 250, values, ref cnt);

                        // identifierLength for 242 is 4, so the next search begins 5 bytes after
                        // this marker, just past its payload. Each further occurrence stores
                        // another set of values.
                        lastPos = identifierPos + identifierLength[i] + 1;
                    }
                    #endregion
                    #region - 243, 244, 247 and 248 -
                    else if (identifiers[i] == 243 ||
                        identifiers[i] == 244 ||
                        identifiers[i] == 247 ||
                        identifiers[i] == 248
                        ) {
                        // Maps the marker to the code for its reading: 243 to 251, 244 to 252, 247
                        // to 253 and 248 to 254. The Yes flag goes under codes[i] instead.
                        int ID = -1;

                        if (identifiers[i] == 243) ID = 251;
                        if (identifiers[i] == 244) ID = 252;
                        if (identifiers[i] == 247) ID = 253;
                        if (identifiers[i] == 248) ID = 254;

                        if (_data[identifierPos + 1] == 0x02)
                            StoreValue(ref meas, codes[i], Selvivo.Instruments.Resources.Messages.Result_Yes, ref cnt);

                        // This is the same packed-reading layout as 242, but one byte earlier, at
                        // offsets 2 and 3.
                        values = PatvalToString(BasicMethods.MAKEWORD(_data[identifierPos + 3], _data[identifierPos + 2]));
                        StoreValue(ref meas, ID, values, ref cnt);

                        lastPos = identifierPos + identifierLength[i] + 1;
                    }
                    #endregion
                    #region - 245 -
                    else if (identifiers[i] == 245)
                        break;
                    #endregion
                    #region - 246 -
                    else if (identifiers[i] == 246) {
                        // Works like the 243 group, except that the reading goes under 556. With
                        // identifierLength 5, the next search starts 6 bytes on.
                        if (_data[identifierPos + 1] == 0x02)
                            StoreValue(ref meas, codes[i], Selvivo.Instruments.Resources.Messages.Result_Yes, ref cnt);

                        values = PatvalToString(BasicMethods.MAKEWORD(_data[identifierPos + 3], _data[identifierPos + 2]));
                        StoreValue(ref meas, 556, values, ref cnt);

                        lastPos = identifierPos + identifierLength[i] + 1;
                    }
                    #endregion
                    #region - 249 -
                    else if (identifiers[i] == 249) {
                        // Markers 249 and 250 store G or F under the same code 559, so if both
                        // occur, two entries share that code.
                        values = "G";
                        StoreValue(ref meas, codes[i], values, ref cnt);
                        break;
                    }
                    #endregion
                    #region - 250 -
                    else if (identifiers[i] == 250) {
                        values = "F";
                        StoreValue(ref meas, codes[i], values, ref cnt);
                        break;
                    }
                    #endregion
                    #region - 251 -
                    else if (identifiers[i] == 251) {
                        // The 84 payload bytes are four 21-byte text fields. At each field end (j
                        // equal to 21, 42, 63 or 84), a non-empty field is stored under 475,
                        // giving zero to four values. Only the first 251 marker is read.
                        for (int j = 1; j <= identifierLength[i]; j++) {
                            if (_data[identifierPos + j] != (byte)0x00)
                                values += ((char)_data[identifierPos + j]).ToString();

                            switch (j) {
                                case 21:
                                case 42:
                                case 63:
                                case 84:
                                    // An all-zero field collects no characters and is skipped.
                                    // Resetting values starts the next field empty.
                                    if (values != "") {
                                        StoreValue(ref meas, codes[i], values, ref cnt);
                                        values = "";
                                    }
                                    break;
                            }
                        }
                        break;
                    }
                    #endregion
                    #region - 252 -
                    else if (identifiers[i] == 252)
                        break;
                    #endregion
                    #region  - 254 -
                    else if (identifiers[i] == 254) {
                        // Offsets 1 to 11 are text with zero bytes skipped, stored under 560.
                        for (int j = 1; j <= identifierLength[i]; j++) {
                            if (j < 12)
                                if (_data[identifierPos + j] != (byte)0x00)
                                    values += ((char)_data[identifierPos + j]).ToString();
                        }
                        StoreValue(ref meas, codes[i], values, ref cnt);
                        // Offsets 12 and 13 become a dotted pair stored under 561, so bytes 2 and
                        // 7 give 2.7.
                        values = Convert.ToInt16(_data[identifierPos + 12].ToString()).ToString() + "." + Convert.ToInt16(_data[identifierPos + 13].ToString()).ToString();
                        StoreValue(ref meas, 561, values, ref cnt);
                        break;
                    }
                    #endregion
                    #region - 255 -
                    else if (identifiers[i] == 255)
                        break;
                    #endregion
                }
            }

            // ValueCount gets the number of stored entries. Values may be longer, because
            // StoreValue grows it in steps of 20.
            meas.ValueCount = cnt--;
            // These calls must follow every StoreValue call above, because they read codes 246 and
            // 548 to 550 back through getValue.
            setObject(ref meas, _header, _data, fieldSpecs);
            GetMeasurementDeviceTypeFieldValues(ref meas, _header, _data);
            setMeasurementResult(ref meas, _header);

            return true;
        }

        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values) {

        }
        /// <summary>
        /// Result is 1 when the low nibble of header byte 6 equals 1, and 0 otherwise; 0x21 gives 1
        /// and 0x12 gives 0.
        /// </summary>
        protected internal void setMeasurementResult(ref Measurement meas, byte[] _header) {
            if ((_header[6] & 0x0F) == 0x01) {
                meas.Result = 1;
            } else {
                meas.Result = 0;
            }

        }

        /// <summary>
        /// fieldSpecs is a semicolon-separated list of parts. Each character of a part is a hex
        /// digit giving a 1-based position in locDetails, and the chosen characters are appended to
        /// one field. With locDetails AB-CD, the spec 12;;3 appends AB to Reference, leaves part 1
        /// unused and appends a hyphen to the third field.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, byte[] _header, byte[] _data, string fieldSpecs) {
            string[] tempGuestInformation = fieldSpecs.Split(';');

            // locDetails is the trimmed program name followed by the trimmed next header text, cut
            // to 15 characters, which are exactly the positions that hex digits 1 to F address.
            string temp = meas.getValue(548).ToString().Trim() + meas.getValue(549).ToString().Trim();

            if (temp.Length > 15)
                temp = temp.Substring(0, 15);

            char[] locDetails = temp.ToCharArray(0, temp.Length);


            // The location details text stored under 246 becomes ObjectID.
            string code = meas.getValue(246);
            byte[] objectdescription = new byte[4];
            string[] content = new string[4];
            int pos = 0;

            // The first 251 marker is followed by four 21-byte text fields, read here with zero
            // bytes skipped. If the marker is missing, every content entry stays null.
            pos = LocateData(_data, 251);
            if (pos != -1) {
                for (int hy = 0; hy < 4; hy++) {
                    content[hy] = "";
                    for (int l = 1; l < (21 + 1); l++) {
                        if (_data[pos + l + (hy * 21)] != (byte)0x00)
                            content[hy] += ((char)_data[pos + l + (hy * 21)]).ToString();
                    }
                }
            }

            // The four bytes after the first 224 marker are tags telling which content field holds
            // which item: 1 is the description, 3 the brand, 4 the type and 5 the serial number.
            // Without the marker all tags stay 0, and those items become empty.
            pos = LocateData(_data, 224);
            if (pos != -1) {
                for (int hy = 1; hy < 5; hy++)
                    objectdescription[hy - 1] = _data[pos + hy];
            }

            // check object type
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install)) {
                // E_Install measurements get nothing. FM_Device uses MeasurementObject02 with
                // Relation and L0 to L3, and every other type uses MeasurementObject03 with
                // Relation, Location, Depotgroup and Depot.
                if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device)) {
                    // The outer catch also absorbs a failed cast of meas.Object; any text already
                    // appended to Reference stays.
                    try {
                        // device reference
                        try {
                            // Each spec part has its own try, so a missing part, a non-hex
                            // character or digit 0 (index -1) ends only that field. Characters
                            // appended before the failure are kept.
                            if (tempGuestInformation[0] != "") {
                                for (int i = 0; i < tempGuestInformation[0].Length; i++) {
                                    // Characters are appended, so any existing Reference text
                                    // stays in front.
                                    meas.Reference = meas.Reference + locDetails[int.Parse(tempGuestInformation[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        MeasurementObject02 tempObject = (MeasurementObject02)meas.Object;

                        try {
                            if (tempGuestInformation[1] != "") {
                                for (int i = 0; i < tempGuestInformation[1].Length; i++) {
                                    tempObject.Relation = tempObject.Relation + locDetails[int.Parse(tempGuestInformation[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[2] != "") {
                                for (int i = 0; i < tempGuestInformation[2].Length; i++) {
                                    tempObject.L0 = tempObject.L0 + locDetails[int.Parse(tempGuestInformation[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[3] != "") {
                                for (int i = 0; i < tempGuestInformation[3].Length; i++) {
                                    tempObject.L1 = tempObject.L1 + locDetails[int.Parse(tempGuestInformation[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[4] != "") {
                                for (int i = 0; i < tempGuestInformation[4].Length; i++) {
                                    tempObject.L2 = tempObject.L2 + locDetails[int.Parse(tempGuestInformation[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[5] != "") {
                                for (int i = 0; i < tempGuestInformation[5].Length; i++) {
                                    tempObject.L3 = tempObject.L3 + locDetails[int.Parse(tempGuestInformation[5].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        tempObject.ObjectID = code;
                        // The first tag slot holding the wanted number wins. Tags 3, 1, 0, 0 give
                        // content[0] as the brand, content[1] as the description, and an empty
                        // type and serial number.
                        tempObject.ObjectDescription = objectdescription[0] == 1 ? content[0] : objectdescription[1] == 1 ? content[1] : objectdescription[2] == 1 ? content[2] : objectdescription[3] == 1 ? content[3] : "";
                        tempObject.ObjectBrand = objectdescription[0] == 3 ? content[0] : objectdescription[1] == 3 ? content[1] : objectdescription[2] == 3 ? content[2] : objectdescription[3] == 3 ? content[3] : "";
                        tempObject.ObjectType = objectdescription[0] == 4 ? content[0] : objectdescription[1] == 4 ? content[1] : objectdescription[2] == 4 ? content[2] : objectdescription[3] == 4 ? content[3] : "";
                        tempObject.ObjectSerialNo = objectdescription[0] == 5 ? content[0] : objectdescription[1] == 5 ? content[1] : objectdescription[2] == 5 ? content[2] : objectdescription[3] == 5 ? content[3] : "";
                    } catch { }
                } else {
                    try {
                        // device reference
                        try {
                            if (tempGuestInformation[0] != "") {
                                for (int i = 0; i < tempGuestInformation[0].Length; i++) {
                                    meas.Reference = meas.Reference + locDetails[int.Parse(tempGuestInformation[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        // Uses the same spec parts as the branch above, with parts 2 to 4 filling
                        // Location, Depotgroup and Depot; part 5 is not read here.
                        MeasurementObject03 tempObject = (MeasurementObject03)meas.Object;

                        try {
                            if (tempGuestInformation[1] != "") {
                                for (int i = 0; i < tempGuestInformation[1].Length; i++) {
                                    tempObject.Relation = tempObject.Relation + locDetails[int.Parse(tempGuestInformation[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[2] != "") {
                                for (int i = 0; i < tempGuestInformation[2].Length; i++) {
                                    tempObject.Location = tempObject.Location + locDetails[int.Parse(tempGuestInformation[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[3] != "") {
                                for (int i = 0; i < tempGuestInformation[3].Length; i++) {
                                    tempObject.Depotgroup = tempObject.Depotgroup + locDetails[int.Parse(tempGuestInformation[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        try {
                            if (tempGuestInformation[4] != "") {
                                for (int i = 0; i < tempGuestInformation[4].Length; i++) {
                                    tempObject.Depot = tempObject.Depot + locDetails[int.Parse(tempGuestInformation[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1].ToString();
                                }
                            }
                        } catch { }

                        tempObject.ObjectID = code;
                        tempObject.ObjectDescription = objectdescription[0] == 1 ? content[0] : objectdescription[1] == 1 ? content[1] : objectdescription[2] == 1 ? content[2] : objectdescription[3] == 1 ? content[3] : "";
                        tempObject.ObjectBrand = objectdescription[0] == 3 ? content[0] : objectdescription[1] == 3 ? content[1] : objectdescription[2] == 3 ? content[2] : objectdescription[3] == 3 ? content[3] : "";
                        tempObject.ObjectType = objectdescription[0] == 4 ? content[0] : objectdescription[1] == 4 ? content[1] : objectdescription[2] == 4 ? content[2] : objectdescription[3] == 4 ? content[3] : "";
                        tempObject.ObjectSerialNo = objectdescription[0] == 5 ? content[0] : objectdescription[1] == 5 ? content[1] : objectdescription[2] == 5 ? content[2] : objectdescription[3] == 5 ? content[3] : "";
                    } catch { }
                }
            }
        }

        /// <summary>
        /// Builds field values 1 to 9 from data already stored instead of raw bytes, and leaves out
        /// field 3. meas.Object must be a MeasurementObject02 or null.
        /// </summary>
        protected internal void GetMeasurementDeviceTypeFieldValues(ref Measurement meas) {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(246)));

            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", (meas.Object != null ? (meas.Object as MeasurementObject02).ObjectDescription : "")));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", (meas.Object != null ? (meas.Object as MeasurementObject02).ObjectBrand : "")));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", (meas.Object != null ? (meas.Object as MeasurementObject02).ObjectType : "")));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", (meas.Object != null ? (meas.Object as MeasurementObject02).ObjectSerialNo : "")));

            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", meas.getValue(548)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", meas.getValue(549)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(550)));
        }
        /// <summary>
        /// Re-reads the 251 content fields and the 224 tags the same way setObject does, for every
        /// object type. It adds, in order: field 1 the object code, fields 2 to 6 the content
        /// tagged 1 to 5, and fields 7 to 9 the header texts under 548 to 550.
        /// </summary>
        protected internal void GetMeasurementDeviceTypeFieldValues(ref Measurement meas, byte[] _header, byte[] _data) {
            string temp = meas.getValue(548).ToString().Trim() + meas.getValue(549).ToString().Trim();

            if (temp.Length > 15)
                temp = temp.Substring(0, 15);

            char[] locDetails = temp.ToCharArray(0, temp.Length);


            string code = meas.getValue(246);
            byte[] objectdescription = new byte[4];
            string[] content = new string[4];
            int pos = 0;

            pos = LocateData(_data, 251);
            if (pos != -1) {
                for (int hy = 0; hy < 4; hy++) {
                    content[hy] = "";
                    for (int l = 1; l < (21 + 1); l++) {
                        if (_data[pos + l + (hy * 21)] != (byte)0x00)
                            content[hy] += ((char)_data[pos + l + (hy * 21)]).ToString();
                    }
                }
            }

            pos = LocateData(_data, 224);
            if (pos != -1) {
                for (int hy = 1; hy < 5; hy++)
                    objectdescription[hy - 1] = _data[pos + hy];
            }


            // standard readings
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(246)));

            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", objectdescription[0] == 1 ? content[0] : objectdescription[1] == 1 ? content[1] : objectdescription[2] == 1 ? content[2] : objectdescription[3] == 1 ? content[3] : ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", objectdescription[0] == 2 ? content[0] : objectdescription[1] == 2 ? content[1] : objectdescription[2] == 2 ? content[2] : objectdescription[3] == 2 ? content[3] : ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", objectdescription[0] == 3 ? content[0] : objectdescription[1] == 3 ? content[1] : objectdescription[2] == 3 ? content[2] : objectdescription[3] == 3 ? content[3] : ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", objectdescription[0] == 4 ? content[0] : objectdescription[1] == 4 ? content[1] : objectdescription[2] == 4 ? content[2] : objectdescription[3] == 4 ? content[3] : ""));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", objectdescription[0] == 5 ? content[0] : objectdescription[1] == 5 ? content[1] : objectdescription[2] == 5 ? content[2] : objectdescription[3] == 5 ? content[3] : ""));

            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", meas.getValue(548)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", meas.getValue(549)));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", meas.getValue(550)));
        }
       
        /// <summary>
        /// Writes code and value into the slot at valueCount and advances the count. When the array
        /// is full it grows by 20, so 20 filled slots become a 40-slot array with the first 20
        /// copied over. meas.Values must already exist.
        /// </summary>
        private void StoreValue(ref Measurement meas, int code, string value, ref int valueCount) {
            if (meas.Values.Length == valueCount) {
                MeasurementValue[] currentValues = new MeasurementValue[meas.Values.Length + 20];
                meas.Values.CopyTo(currentValues, 0);

                meas.Values = new MeasurementValue[currentValues.Length];
                currentValues.CopyTo(meas.Values, 0);
            }

            meas.Values[valueCount] = new MeasurementValue();
            meas.Values[valueCount].Code = code;
            meas.Values[valueCount].Value = value;

            valueCount = valueCount + 1;
        }
        /// <summary>
        /// Searches from the first byte.
        /// </summary>
        private int LocateData(byte[] source, byte value) {
            return LocateData(source, value, 0);
        }
        /// <summary>
        /// Scans forward from startPos and returns the index of the first byte equal to value. It
        /// returns -1 if there is none, including when startPos is at or past the end.
        /// </summary>
        private int LocateData(byte[] source, byte value, int startPos) {
            int strt = 0;
            bool fnd = false;

            strt = startPos;

            for (; strt < source.Length; strt++) {
                if (source[strt] == value) {
                    fnd = true;
                    break;
                }
            }

            if (!fnd)
                return -1;

            return strt;
        }
        /// <summary>
        /// The top two bits select a divider of 1, 0.1, 0.01 or 0.001, and the low 14 bits are the
        /// magnitude; 0x4123 gives 291 times 0.1, about 29.1, formatted in the current culture.
        /// </summary>
        private string PatvalToString(ushort patval) {
            double[] divider = { 1, 0.1, 0.01, 0.001 };
            return ((patval & 0x3FFF) * divider[patval >> 14]).ToString();
        }


        /// <summary>
        /// Marker bytes searched for in the data area. Index i here matches identifierLength[i] and
        /// codes[i], so the three tables must stay aligned.
        /// </summary>
        static byte[] identifiers = new byte[16] {
            224, 240, 241, 242, 243, 244, 245, 246, 247, 248, 249, 250, 251, 252, 254, 255
        };
        /// <summary>
        /// Payload byte counts after each marker, used to step past occurrences of 242, 243, 244,
        /// 246, 247 and 248 and as the read length for 251 and 254.
        /// </summary>
        static int[] identifierLength = {
            4,      // 224
            0,      // 240
            0,      // 241
            4,      // 242
            3,      // 243
            3,      // 244
            1,      // 245
            5,      // 246
            3,      // 247
            3,      // 248
            0,      // 249
            0,      // 250
            84,     // 251
            4,      // 252
            14,     // 254
            0,      // 255
        };
    }
}
