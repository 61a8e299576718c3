/*
 * Downloads a memory image from an instrument over a serial port and parses it into Measurement
 * objects. DownloadMeasurements opens the port and arms the base-class timers. DataReceived then
 * waits for two single 0x11 chunks and answers them with a four-byte request. It stores and echoes
 * each following byte as a hex string, sends back a checksum byte after 29695 stored bytes, and
 * closes the port once the instrument replies. The captured hex strings, joined by carriage
 * returns, become ReceivedData, which ProcessDownloadedData splits again: the first 512 entries
 * are a table of two-byte record pointers, and each record yields one Measurement with a note, a
 * date, a time and groups of three-entry values. setObject copies note characters into object
 * fields chosen by a fieldSpecs string, and Initialise resets the receive state these methods
 * share through fields.
 */
using System;
using System.IO.Ports;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Provides support for "Profitest-204"
    /// </summary>
    [Description("Gossen Metrawatt - Profitest-204")]
    public class Profitest204 : Instrument, IDownloadMeasurementsRS232
    {
        /// <summary>
        /// Most recent chunk read by ReadExisting; DataReceived takes its value from the first
        /// character only, but echoes the chunk back whole.
        /// </summary>
        private string _inBuff;
        /// <summary>
        /// False until the second single-0x11 chunk has been answered with the request; it switches
        /// DataReceived from waiting to storing.
        /// </summary>
        private bool _startCounting;
        /// <summary>
        /// During a download this holds one unpadded lowercase hex string per stored byte, indexed
        /// by _bitsSend; ProcessDownloadedData replaces it with the entries split from the received
        /// text, and the store helpers read that array.
        /// </summary>
        private string[] _receiveBuff;
        /// <summary>
        /// Number of bytes stored so far and also the next free index; the value 29695 triggers the
        /// checksum reply and 29696 the check of the instrument's answer.
        /// </summary>
        private int _bitsSend;
        /// <summary>
        /// Running sum of every stored byte's code; only its lowest byte, the last two hex digits,
        /// is ever sent back.
        /// </summary>
        private long _checkSum;
        /// <summary>
        /// Counts chunks that are exactly one 0x11 character before the request goes out; other
        /// chunks do not reset it.
        /// </summary>
        private int _bofCount;

        /// <summary>
        /// Holds the same hex strings as _receiveBuff, each followed by '\r'; this is the text
        /// ProcessDownloadedData later splits on '\r'.
        /// </summary>
        private StringBuilder _receivedText = new StringBuilder();

        /// <summary>
        /// Class constructor
        /// </summary>
        /// 
        public Profitest204()
        {
            // Port named "1" at 28800 baud with 8 data bits, no parity and one stop bit;
            // DownloadMeasurements replaces it with a port on the requested name using the same
            // settings.
            port = new PelsalioPort("1", 28800, Parity.None, 8, StopBits.One);
            DeviceBrand = InstrumentBrands.GossenMetrawatt;
            DeviceType = "PROFI-204";
        }

        /// <summary>
        /// Finalizer that closes whatever port the instance still holds and drops the reference.
        /// </summary>
        ~Profitest204()
        {
            if (port != null)
            {
                port.Close();
            }
            port = null;
        }

        /// <summary>
        /// Initialisation
        /// </summary>
        private void Initialise()
        {
            // Resets every per-download field so a new download starts empty; the 29697-entry
            // buffer covers every index DataReceived writes, 0 to 29694.
            _inBuff = "";
            _startCounting = false;
            _checkSum = 0;
            _receiveBuff = new string[29697];
            _bitsSend = 0;
            _bofCount = 0;
            _receivedText = new StringBuilder();
        }

        /// <summary>
        /// Download Request Function
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="PortName"></param>
        /// <param name="fieldSpecs"></param>
        /// <param name="downloadType"></param>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
        {
            // Kept on the instance because later calls read these values, for example
            // ProcessDownloadedData checks DownloadType to decide whether to parse at all.
            FieldSpecs = fieldSpecs;
            ObjectType = objectType;
            DownloadType = downloadType;
            DeviceInfo.DevicePortNo = PortName;

            try
            {
                port = null;
                // Same line settings as the constructor, but on the caller's port name.
                port = new PelsalioPort(DeviceInfo.DevicePortNo, 28800, Parity.None, 8, StopBits.One);
                port.DataReceived += DataReceived;
                // A threshold of one lets the port raise DataReceived for every waiting byte,
                // which suits DataReceived's one-character-per-chunk handling.
                port.ReceivedBytesThreshold = 1;
                port.Handshake = Handshake.None;
                port.WriteBufferSize = 1024;
                port.ReadBufferSize = 2048;
                // The encoding decides how ReadExisting and Write map bytes to characters, which
                // the Chr and Asc conversions in DataReceived depend on.
                port.Encoding = Encoding.Default;
                port.WriteTimeout = 500;
                // Keeps the garbage collector from running the port object's own finalizer.
                GC.SuppressFinalize(port);
                port.Open();

                // Clears the buffer, counters and collected text that DataReceived fills, before
                // the timers are enabled.
                Initialise();


                DownloadFinished = false;
                DownloadSuccessFull = false;


                // LastReceipTime is refreshed on every received chunk in DataReceived; the timers
                // and ReactionTime belong to the base class and are armed here with 20000 ms and
                // 5000 ms intervals.
                LastReceipTime = 0;
                ReactionTime = DateTime.Now.Ticks;
                ReactionTimer.Interval = 20000;
                ReceipTimer.Interval = 5000;
                ReactionTimer.Enabled = true;
                ReceipTimer.Enabled = true;
                RefreshTimer.Enabled = true;
            }
            catch
            {
                // Any exception while configuring or opening the port ends the download at once as
                // failed and reports it through DownloadComplete.
                DownloadFinished = true;
                DownloadSuccessFull = false;
                _eventArgs.StateMessage = "2107";//Error opening port!
                DownloadComplete();
            }


        }

        /// <summary>
        /// Data Processing Function
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="data"></param>
        /// <param name="fieldSpecs"></param>
        /// <returns></returns>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            int i;
            int j;
            int k = 0;
            int l = 0;
            long blockSize;
            long length;
            long value;

            // Null or empty data is reported with 2108 and returns false before anything is
            // parsed.
            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";//port is null or empty!
                return false;
            }

            // RawData downloads keep the text as received and build no Measurement objects.
            if (DownloadType == DownloadTypes.RawData)
            {
                return true;
            }

            // Each entry is the unpadded hex of one byte, as DataReceived wrote it; the trailing
            // '\r' yields one empty last entry.
            _receiveBuff = data.Split('\r');
            ReceivedData = data;
            string strNote = null;
            int[] noOfValues;
            string binNoOfVals = "";
            string binDataNoOfVals = "";
            long varOffset;
            // This starting value is overwritten for each record before it is used.
            long totalOffset = 24 + 1;

            // The first 512 entries form 256 pairs; a pair whose first entry is "0" is skipped,
            // and any other pair points to one record.
            for (i = 0; i < 512 ; i += 2)
            {

                if (_receiveBuff[i] != "0")
                {
                    // Entries carry no leading zeros, so single digits are padded to keep the
                    // four-digit concatenation correct; a lone "0" low byte becomes "00" as well.
                    if (_receiveBuff[i].Length == 1)
                    {
                        _receiveBuff[i] = "0" + _receiveBuff[i];
                    }
                    if (_receiveBuff[i + 1] == "0")
                    {
                        _receiveBuff[i + 1] = "00";
                    }
                    if (_receiveBuff[i + 1].Length == 1)
                    {
                        _receiveBuff[i + 1] = "0" + _receiveBuff[i + 1];
                    }

                    // Example: the pair "87","10" gives 0x8710 = 34576, so blockSize is 16 and the
                    // record starts at entry R = 768 + 16 = 784.
                    blockSize = Convert.ToInt32(_receiveBuff[i] + _receiveBuff[i + 1], 16) - 34560;


                    // meas grows by one slot at a time, so index k always exists before it is
                    // assigned.
                    if (meas.Length == k)
                    {
                        var temp1 = new Measurement[meas.Length + 1];
                        meas.CopyTo(temp1, 0);
                        meas = new Measurement[temp1.Length];
                        temp1.CopyTo(meas, 0);
                    }


                    // E_Install records get a Measurement1, while every other type gets a plain
                    // Measurement.
                    if (objectType == Measurement.ObjectTypes.E_Install)
                    {
                        meas[k] = new Measurement1(objectType);
                    }
                    else
                    {
                        meas[k] = new Measurement(objectType);
                    }


                    // The event is raised before any field of the record is filled.
                    onProcessingData(new InstrumentEventArgs(InstrumentState.Processing, k, this.meas[k]));


                    // Record layout from its start R = 768 + blockSize: R+1 and R+2 form a 16-bit
                    // value bounding the value groups, R+3 is a length byte L, and L-1 note
                    // characters follow from R+4.
                    if (_receiveBuff[768 + blockSize + 1].Length == 1)
                    {
                        _receiveBuff[768 + blockSize + 1] = "0" + _receiveBuff[768 + blockSize + 1];
                    }

                    if (_receiveBuff[768 + blockSize + 2].Length == 1)
                    {
                        _receiveBuff[768 + blockSize + 2] = "0" + _receiveBuff[768 + blockSize + 2];
                    }

                    // value is the end of the record relative to R; the group loop below stops
                    // once an offset reaches R + value.
                    value = Convert.ToInt32(_receiveBuff[768 + blockSize + 1] + _receiveBuff[768 + blockSize + 2], 16);

                    if (_receiveBuff[768 + blockSize + 3].Length == 1)
                    {
                        _receiveBuff[768 + blockSize + 3] = "0" + _receiveBuff[768 + blockSize + 3];
                    }

                    // Example: L = 6 gives length 5, so the note characters are read from R+4
                    // through R+8.
                    length = Convert.ToInt32(_receiveBuff[768 + blockSize + 3], 16) - 1;

                    strNote = "";
                    for (j = 4; j < 4 + length ; j++)
                    {
                        // strNote and Note are built from the same characters; strNote later feeds
                        // setObject.
                        strNote = strNote + Strings.Chr(Convert.ToInt32(_receiveBuff[768 + blockSize + j], 16));
                        meas[k].Note = meas[k].Note + Strings.Chr(Convert.ToInt32(_receiveBuff[768 + blockSize + j], 16));
                    }


                    // After this step totalOffset equals R + L + 4, so with L = 6 the date starts
                    // at R+10.
                    length = length + 5;

                    totalOffset = 768 + blockSize + length;

                    // The day and month entries are used as they stand; the year entry is parsed
                    // as a decimal number and added to 2000, so "17" gives 2017, and an entry
                    // containing a hex letter makes int.Parse throw out of this method.
                    meas[k].Date = _receiveBuff[totalOffset] + "-" + _receiveBuff[totalOffset + 1] + "-" + (2000 + int.Parse(_receiveBuff[totalOffset + 2])).ToString();
                    // Hour and minute come straight from the two raw entries after the date.
                    meas[k].Time = _receiveBuff[totalOffset + 3] + ":" + _receiveBuff[totalOffset + 4];

                    // Together with the starting varOffset of 25, this puts the first group header
                    // at date start + 5, just after the five date and time entries, and the first
                    // value at date start + 6.
                    totalOffset = totalOffset - 19;


                    varOffset = 25;
                    l = 0;


                    // Each pass handles one group made of a header byte, its values and an
                    // optional note, and the loop runs until the next value offset reaches R +
                    // value.
                    while (totalOffset + varOffset < (768 + blockSize + value))
                    {

                        long groupStart = varOffset;
                        // The header sits one entry before the group's first value; the weighted
                        // sums below treat index 0 as the lowest bit, so bits 0-3 give the note
                        // length and bits 4-7 pick the group kind.
                        noOfValues = InstrumentProtocol.Dec2Bin(Convert.ToInt32(_receiveBuff[totalOffset + varOffset - 1], 16));

                        binNoOfVals = "";
                        binDataNoOfVals = "";

                        // Prepending makes binNoOfVals read bit 3 down to bit 0 and
                        // binDataNoOfVals bit 7 down to bit 4; for example, header 0x23 gives
                        // "0010" and "0011", a two-phase group with a three-character note.
                        for (j = 0; j <= 3; j++)
                        {
                            binNoOfVals = noOfValues[j] + binNoOfVals;
                        }
                        for (j = 4; j <= 7; j++)
                        {
                            binDataNoOfVals = noOfValues[j] + binDataNoOfVals;
                        }


                        // Room is made for four values plus one note slot, because
                        // storeMeasurementValue and storeMeasurementNote write straight into
                        // Values[l].
                        if (binDataNoOfVals == "0001") // 1-phase
                        {
                            if (meas[k].Values.Length < (l + 5))
                            {
                                var temp2 = new MeasurementValue[meas[k].Values.Length + 5];
                                meas[k].Values.CopyTo(temp2, 0);
                                meas[k].Values = new MeasurementValue[temp2.Length];
                                temp2.CopyTo(meas[k].Values, 0);
                            }

                            storeMeasurementValue(totalOffset + varOffset, 4, new[] { "507", "508", "509", "510" }, k, ref l);
                            // Four values use 12 entries; the step of 13 covers those plus one,
                            // and storeMeasurementNote starts one entry before the offset it is
                            // given, so the note begins right after the last value.
                            varOffset = varOffset + 13;
                            if (binNoOfVals != "0000")
                            {
                                // The note length is the low nibble read as a number, from 0 to
                                // 15.
                                storeMeasurementNote(totalOffset + varOffset, (noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0]), new[] { "511" }, k, ref l);
                            }

                        }
                        // Three values over 9 entries with a step of 10, following the same offset
                        // rule as the one-phase branch, with room for three values and a note.
                        if (binDataNoOfVals == "0010") //2-phase
                        {
                            if (meas[k].Values.Length < (l + 4))
                            {
                                var temp3 = new MeasurementValue[meas[k].Values.Length + 4];
                                meas[k].Values.CopyTo(temp3, 0);
                                meas[k].Values = new MeasurementValue[temp3.Length];
                                temp3.CopyTo(meas[k].Values, 0);
                            }

                            storeMeasurementValue(totalOffset + varOffset, 3, new[] { "512", "513", "514" }, k, ref l);
                            varOffset = varOffset + 10;
                            if (binNoOfVals != "0000")
                            {
                                storeMeasurementNote(totalOffset + varOffset, (noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0]), new[] { "515" }, k, ref l);
                            }
                        }
                        // Same layout as the two-phase branch, storing codes 516 to 518 and note
                        // code 519.
                        if (binDataNoOfVals == "0011") // 3-phase
                        {
                            if (meas[k].Values.Length < (l + 4))
                            {
                                var temp4 = new MeasurementValue[meas[k].Values.Length + 4];
                                meas[k].Values.CopyTo(temp4, 0);
                                meas[k].Values = new MeasurementValue[temp4.Length];
                                temp4.CopyTo(meas[k].Values, 0);
                            }

                            storeMeasurementValue(totalOffset + varOffset, 3, new[] { "516", "517", "518" }, k, ref l);
                            varOffset = varOffset + 10;
                            if (binNoOfVals != "0000")
                            {
                                storeMeasurementNote(totalOffset + varOffset, (noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0]), new[] { "519" }, k, ref l);
                            }
                        }
                        // Same layout as the one-phase branch, storing codes 520 to 523 and note
                        // code 524.
                        if (binDataNoOfVals == "0100") // 4-phase
                        {
                            if (meas[k].Values.Length < (l + 5))
                            {
                                var temp5 = new MeasurementValue[meas[k].Values.Length + 5];
                                meas[k].Values.CopyTo(temp5, 0);
                                meas[k].Values = new MeasurementValue[temp5.Length];
                                temp5.CopyTo(meas[k].Values, 0);
                            }

                            storeMeasurementValue(totalOffset + varOffset, 4, new[] { "520", "521", "522", "523" }, k, ref l);
                            varOffset = varOffset + 13;
                            if (binNoOfVals != "0000")
                            {
                                storeMeasurementNote(totalOffset + varOffset, (noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0]), new[] { "524" }, k, ref l);
                            }
                        }
                        // Five values over 15 entries with a step of 16, with room made for six
                        // slots including the note.
                        if (binDataNoOfVals == "0101") // Star Tiangle
                        {
                            if (meas[k].Values.Length < (l + 6))
                            {
                                var temp6 = new MeasurementValue[meas[k].Values.Length + 6];
                                meas[k].Values.CopyTo(temp6, 0);
                                meas[k].Values = new MeasurementValue[temp6.Length];
                                temp6.CopyTo(meas[k].Values, 0);
                            }

                            storeMeasurementValue(totalOffset + varOffset, 5, new[] { "525", "526", "527", "528", "529" }, k, ref l);
                            varOffset = varOffset + 16;
                            if (binNoOfVals != "0000")
                            {
                                storeMeasurementNote(totalOffset + varOffset, (noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0]), new[] { "530" }, k, ref l);
                            }
                        }
                        // Same layout as the preceding branch, storing codes 531 to 535 and note
                        // code 536.
                        if (binDataNoOfVals == "0110") // Open Connection
                        {
                            if (meas[k].Values.Length < (l + 6))
                            {
                                var temp7 = new MeasurementValue[meas[k].Values.Length + 6];
                                meas[k].Values.CopyTo(temp7, 0);
                                meas[k].Values = new MeasurementValue[temp7.Length];
                                temp7.CopyTo(meas[k].Values, 0);
                            }

                            storeMeasurementValue(totalOffset + varOffset, 5, new[] { "531", "532", "533", "534", "535" }, k, ref l);
                            varOffset = varOffset + 16;
                            if (binNoOfVals != "0000")
                            {
                                storeMeasurementNote(totalOffset + varOffset, (noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0]), new[] { "536" }, k, ref l);
                            }
                        }

                        // Skips the note characters, so the next header sits right after the note;
                        // for example, in a one-phase group with a two-character note, values fill
                        // G..G+11, the note G+12 and G+13, the next header G+14 and the next
                        // values start at G+15.
                        varOffset = varOffset + noOfValues[3] * 8 + noOfValues[2] * 4 + noOfValues[1] * 2 + noOfValues[0];
                        // A header whose high nibble matches no branch and whose low nibble is 0
                        // leaves varOffset unchanged; breaking here stops the loop from rereading
                        // the same header forever.
                        if (varOffset == groupStart)
                        {
                            break;
                        }

                    }

                    // ValueCount gets one less than the number of entries stored, so 5 stored
                    // gives 4 and none gives -1.
                    meas[k].ValueCount = l = l - 1;

                    // The note text is handed to setObject, which spreads its characters over
                    // object fields according to fieldSpecs.
                    setObject(ref meas[k], strNote, fieldSpecs);
                    CreateMeasurementDeviceTypeFieldValues(ref meas[k]);
                    k = k + 1;
                }

            }

            // k counts the records built, one per table pair whose first entry is not "0".
            MeasurementCount = k;
            onProcessingComplete(new InstrumentEventArgs(InstrumentState.Processed, k));

            return true;
        }

        /// <summary>
        /// Data Maps the locations and measurement values to respective fields
        /// </summary>
        /// <param name="meas"></param>
        /// <returns></returns>
        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            // The list is cleared first, so repeated calls never leave more than the single field
            // added below.
            meas.MeasurementDeviceTypeFieldValues.Clear();
            // Only FM_Device records get a field value, the object ID under field "1"; other types
            // return false and leave the list empty.
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                string measID = ((MeasurementObject02)meas.Object).ObjectID;

                meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", measID));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the measurement object to the measurement being stored thru the modules
        /// </summary>
        /// <param name="meas"></param>
        /// <param name="values"></param>
        /// <param name="fieldSpecs"></param>
        private void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            // An empty note leaves the measurement untouched, including the ObjectID that the
            // later branches would otherwise set.
            if (values.Length == 0)
            {
                return;
            }

            char[] arrChar = values.ToCharArray(0, values.Length);
            // fieldSpecs is split into at most 14 slots and fewer slots leave the rest empty; more
            // than 14 slots, or a null fieldSpecs, throws here before any try block.
            string[] arrField = fieldSpecs.Split(';');
            string[] arrFieldBuff = { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            arrField.CopyTo(arrFieldBuff, 0);


            // Each slot holds hex digits, and each digit names a 1-based position in the note
            // whose character is appended to that slot's field; for example, note "AB-12" with
            // slot "153" appends "A2-".
            if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                // One try covers all 14 slots, so a bad digit (0, a non-hex character or a
                // position past the note) stops every remaining slot while keeping whatever was
                // already appended.
                try
                {
                    if (arrFieldBuff[0] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[0].Length; i++)
                        {
                            // Slot 0 fills Reference for every object type.
                            meas.Reference = meas.Reference + arrChar[int.Parse(arrFieldBuff[0].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[1] != "")
                    {
                        // Slots 1 to 13 fill the MeasurementObject01 fields in the order written,
                        // and the casts assume E_Install records carry that object type.
                        for (int i = 0; i < arrFieldBuff[1].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).Relation = ((MeasurementObject01)meas.Object).Relation + arrChar[int.Parse(arrFieldBuff[1].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[2] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[2].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L0 = ((MeasurementObject01)meas.Object).L0 + arrChar[int.Parse(arrFieldBuff[2].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[3] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[3].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L1 = ((MeasurementObject01)meas.Object).L1 + arrChar[int.Parse(arrFieldBuff[3].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[4] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[4].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L2 = ((MeasurementObject01)meas.Object).L2 + arrChar[int.Parse(arrFieldBuff[4].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[5] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[5].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).L3 = ((MeasurementObject01)meas.Object).L3 + arrChar[int.Parse(arrFieldBuff[5].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[6] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[6].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).Distribution = ((MeasurementObject01)meas.Object).Distribution + arrChar[int.Parse(arrFieldBuff[6].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[7] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[7].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).EarthLeakSwitch = ((MeasurementObject01)meas.Object).EarthLeakSwitch + arrChar[int.Parse(arrFieldBuff[7].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[8] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[8].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).GroupField = ((MeasurementObject01)meas.Object).GroupField + arrChar[int.Parse(arrFieldBuff[8].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[9] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[9].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL0 = ((MeasurementObject01)meas.Object).ObjectL0 + arrChar[int.Parse(arrFieldBuff[9].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[10] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[10].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL1 = ((MeasurementObject01)meas.Object).ObjectL1 + arrChar[int.Parse(arrFieldBuff[10].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[11] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[11].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL2 = ((MeasurementObject01)meas.Object).ObjectL2 + arrChar[int.Parse(arrFieldBuff[11].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[12] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[12].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectL3 = ((MeasurementObject01)meas.Object).ObjectL3 + arrChar[int.Parse(arrFieldBuff[12].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                    if (arrFieldBuff[13] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[13].Length; i++)
                        {
                            ((MeasurementObject01)meas.Object).ObjectID = ((MeasurementObject01)meas.Object).ObjectID + arrChar[int.Parse(arrFieldBuff[13].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }

            }

            else if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                //measurement ID on device
                ((MeasurementObject02)meas.Object).ObjectID = values;

                // For FM_Device the whole note has just become ObjectID; here each slot has its
                // own try, so a bad slot loses only its own field, and only slots 0 to 5 are used.
                try
                {
                    if (arrFieldBuff[0] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[0].Length; i++)
                        {
                            meas.Reference = meas.Reference + arrChar[int.Parse(arrFieldBuff[0].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[1] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[1].Length; i++)
                        {
                            ((MeasurementObject02)meas.Object).Relation = ((MeasurementObject02)meas.Object).Relation + arrChar[int.Parse(arrFieldBuff[1].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[2] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[2].Length; i++)
                        {
                            ((MeasurementObject02)meas.Object).L0 = ((MeasurementObject02)meas.Object).L0 + arrChar[int.Parse(arrFieldBuff[2].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[3] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[3].Length; i++)
                        {
                            ((MeasurementObject02)meas.Object).L1 = ((MeasurementObject02)meas.Object).L1 + arrChar[int.Parse(arrFieldBuff[3].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[4] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[4].Length; i++)
                        {
                            ((MeasurementObject02)meas.Object).L2 = ((MeasurementObject02)meas.Object).L2 + arrChar[int.Parse(arrFieldBuff[4].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[5] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[5].Length; i++)
                        {
                            ((MeasurementObject02)meas.Object).L3 = ((MeasurementObject02)meas.Object).L3 + arrChar[int.Parse(arrFieldBuff[5].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }

            }
            else 
            {
                //Measurement ID on the device
                ((MeasurementObject03)meas.Object).ObjectID = values;

                // Any other type is treated as MeasurementObject03 and uses slots 0 to 4, again
                // with one try per slot.
                try
                {
                    if (arrFieldBuff[0] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[0].Length; i++)
                        {
                            meas.Reference = meas.Reference + arrChar[int.Parse(arrFieldBuff[0].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[1] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[1].Length; i++)
                        {
                            ((MeasurementObject03)meas.Object).Relation = ((MeasurementObject03)meas.Object).Relation + arrChar[int.Parse(arrFieldBuff[1].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[2] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[2].Length; i++)
                        {
                            ((MeasurementObject03)meas.Object).Location = ((MeasurementObject03)meas.Object).Location + arrChar[int.Parse(arrFieldBuff[2].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[3] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[3].Length; i++)
                        {
                            ((MeasurementObject03)meas.Object).Depotgroup = ((MeasurementObject03)meas.Object).Depotgroup + arrChar[int.Parse(arrFieldBuff[3].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    if (arrFieldBuff[4] != "")
                    {
                        for (int i = 0; i < arrFieldBuff[4].Length; i++)
                        {
                            ((MeasurementObject03)meas.Object).Depot = ((MeasurementObject03)meas.Object).Depot + arrChar[int.Parse(arrFieldBuff[4].Substring(i, 1), NumberStyles.HexNumber) - 1];
                        }
                    }
                }
                catch
                {
                }

            }




        }

        /// <summary>
        /// Reads noOfMeasurements triplets of high, low and exponent entries starting at
        /// totalOffset, stores each at Values[valueCount] with the code at the same position, and
        /// advances valueCount.
        /// </summary>
        private void storeMeasurementValue(long totalOffset, int noOfMeasurements, string[] codeNo, int measCount, ref int valueCount)
        {
            double currentValue = double.MinValue;
            string valueHi;
            string valueLow;
            string valueExp;

            // i steps 0, 3, 6 and so on, so i / 3 is the triplet's index into codeNo.
            for (int i = 0; i <= 3 * (noOfMeasurements - 1); i = i + 3)
            {
                // A triplet whose first entry is 2D, in any letter case, is skipped: it uses no
                // slot and its code is dropped, while later triplets keep their own codes.
                if (_receiveBuff[totalOffset + i].ToUpper() != "2D")
                {
                    valueHi = _receiveBuff[totalOffset + i];
                    valueLow = _receiveBuff[totalOffset + 1 + i];
                    // checkExp adjusts bit 5 of the exponent byte before the bias of 128 is
                    // removed.
                    valueExp = checkExp(_receiveBuff[totalOffset + 2 + i]).ToString();

                    if (valueHi.Length == 1)
                    {
                        valueHi = "0" + valueHi;
                    }
                    if (valueLow.Length == 1)
                    {
                        valueLow = "0" + valueLow;
                    }

                    // Example: high "0C" = 12 gives 1200 and low "22" = 34 gives 1234; exponent
                    // byte 83 is 131, so exp = 3 and currentValue = 0.1234 × 1000 = 123.4.
                    try
                    {
                        //currentValue = Value/10,000 * 10^(Exponent - 128)
                        int high = int.Parse(valueHi, NumberStyles.HexNumber) * 100;
                        int low = int.Parse(valueLow, NumberStyles.HexNumber);
                        double vale = high + low;
                        int exp = Convert.ToInt32(valueExp) - 128;
                        currentValue = (vale / 10000) * Math.Pow(10, exp);
                        Console.Write(string.Format("High value : {0}", int.Parse(valueHi, NumberStyles.HexNumber) * 100));
                        Console.Write(string.Format("Low value : {0}", int.Parse(valueLow, NumberStyles.HexNumber)));
                        Console.Write(string.Format("Value : {0}", vale));
                        Console.Write(string.Format("Exponent : {0}", exp));
                        Console.WriteLine(string.Format("Current value : {0}", currentValue));

                    }
                    catch(Exception exc)
                    {
                        // A parse failure only writes a console message; currentValue keeps its
                        // earlier value, which is double.MinValue for the first triplet of the
                        // call, and that value is still stored below.
                        Console.WriteLine(string.Format("Error while storing measurement value," +
                            "valueHi: {0} / valueLow: {1} / valueExp: {2} / error: {3}", valueHi, valueLow, valueExp, exc.Message));
                    }
                    // Values[valueCount] must already exist, so the callers in
                    // ProcessDownloadedData grow the array before calling.
                    meas[measCount].Values[valueCount] = new MeasurementValue();
                    meas[measCount].Values[valueCount].Code = int.Parse(codeNo[i / 3]);

                    // Values of at least a billion, a million or a thousand are divided down and
                    // suffixed G, M or K, so 1234000 becomes "1.234M"; 123.4 and any negative
                    // value are written as they stand in the current culture's format.
                    if (currentValue / 1000000000 >= 1)
                    {
                        meas[measCount].Values[valueCount].Value = (currentValue / 1000000000) + "G";
                    }
                    else if (currentValue / 1000000 >= 1)
                    {
                        meas[measCount].Values[valueCount].Value = (currentValue / 1000000) + "M";
                    }
                    else if (currentValue / 1000 >= 1)
                    {
                        meas[measCount].Values[valueCount].Value = (currentValue / 1000) + "K";
                    }
                    else
                    {
                        meas[measCount].Values[valueCount].Value = currentValue.ToString();
                    }

                    valueCount = valueCount + 1;
                }
            }


        }

        /// <summary>
        /// Returns the exponent byte with bit 5 forced to the opposite of bit 7: when the two bits
        /// match, adding 32 sets bit 5 and subtracting 32 clears it. For example, 0x00 becomes 32,
        /// 0xA0 (160) becomes 128 and 0x83 (131) is unchanged.
        /// </summary>
        private long checkExp(string val)
        {
            int[] binExp;

            long rawExp = Convert.ToInt32(val, 16);
            binExp = InstrumentProtocol.Dec2Bin(rawExp);

            if (binExp[5] == binExp[7])
            {
                if (binExp[5] == 0)
                {
                    return rawExp = rawExp + 32;
                }
                else
                {
                    return rawExp = rawExp - 32;
                }
            }
            else
            {
                return rawExp;
            }
        }

        /// <summary>
        /// Builds one text value from noOfNotes entries starting one entry before totalOffset and
        /// stores it under codeNo[0]; it always uses exactly one slot, even when the text comes out
        /// empty.
        /// </summary>
        private void storeMeasurementNote(long totalOffset, int noOfNotes, string[] codeNo, int measCount, ref int valueCount)
        {
            string strTempbuffer = "";
            for (int i = 0; i < noOfNotes ; i++)
            {
                // Entries of "0" are dropped instead of becoming a zero character.
                if (_receiveBuff[totalOffset + (i - 1)] != "0")
                {
                    strTempbuffer = strTempbuffer + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + (i - 1)], 16));
                }
            }
            meas[measCount].Values[valueCount] = new MeasurementValue();
            meas[measCount].Values[valueCount].Code = int.Parse(codeNo[0]);

            meas[measCount].Values[valueCount].Value = strTempbuffer;

            valueCount = valueCount + 1;

        }

        /// <summary>
        /// Port data reception handling function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Eof events, and anything arriving after the download has ended, are ignored.
            if (e.EventType == SerialData.Eof || DownloadFinished == true)
            {
                return;
            }

            // ReadExisting can return several characters; later steps use only the first
            // character's code but echo the whole chunk.
            _inBuff = ((PelsalioPort)sender).ReadExisting();
            // Tick timestamp of the latest received chunk, kept in the base-class field.
            LastReceipTime = DateTime.Now.Ticks;

            if (_startCounting == false)
            {
                // Only a chunk that is exactly one 0x11 character counts; after the second one the
                // four-byte request is written and storing begins at index 0.
                if (_inBuff == Strings.Chr(0x11).ToString())
                {
                    _bofCount++;
                    if (_bofCount == 2)
                    {
                        ((PelsalioPort)sender).Write(Strings.Chr(0x84).ToString() + Strings.Chr(0x0).ToString() + Strings.Chr(0xF8).ToString() + Strings.Chr(0x0).ToString());
                        _startCounting = true;
                        _bitsSend = 0;
                        return;
                    }

                }
            }
            else
            {
                // Storage phase covering indexes 0 to 29694.
                if (_bitsSend < 29695)
                {
                    // A 0x11 arriving as the very first chunk after the request is discarded, but
                    // any later 0x11 is stored as data.
                    if (_bitsSend == 0 && _inBuff == Strings.Chr(0x11).ToString())
                    {
                    }
                    else
                    {
                        // Stored as unpadded lowercase hex, so 0x0A becomes "a", which is why
                        // ProcessDownloadedData pads single digits.
                        _receiveBuff[_bitsSend] = Convert.ToString(Strings.Asc(_inBuff), 16);
                        _receivedText.Append(_receiveBuff[_bitsSend] + "\r");
                        _bitsSend = _bitsSend + 1;
                        _checkSum = _checkSum + Strings.Asc(_inBuff);
                        ((PelsalioPort) sender).Write(_inBuff);

                        // Reports to listeners how many bytes have been stored so far.
                        _eventArgs.Length = _bitsSend;
                    }
                }
                else
                {
                    // The chunk at this count is neither stored nor added to the checksum; it is
                    // echoed together with the checksum's low byte. For example, a sum of 0x1A3F5
                    // gives "1a3f5", whose last two digits "f5" send 245.
                    if (_bitsSend == 29695)
                    {
                        string hexVal = Convert.ToString(_checkSum, 16);
                        int send = Convert.ToInt32(hexVal.Substring(hexVal.Length - 2), 16);
                        ((PelsalioPort)sender).Write(_inBuff + Strings.Chr(send));
                        _bitsSend = _bitsSend + 1;
                    }
                    else if (_bitsSend == 29696)
                    {
                        // The instrument's answer to the checksum decides the outcome: 0x3E
                        // triggers four 0xFF bytes, publishes the collected text as ReceivedData
                        // and marks success, and anything else marks failure with 2102. Either way
                        // the port is closed and DownloadFinished stops further handling.
                        if (Strings.Asc(_inBuff) == 0x3E)
                        {
                            ((PelsalioPort)sender).Write(Strings.Chr(0xFF).ToString() + Strings.Chr(0xFF).ToString() + Strings.Chr(0xFF).ToString() + Strings.Chr(0xFF).ToString());
                            ReceivedData = _receivedText.ToString();
                            ((PelsalioPort)sender).Close();
                            DownloadSuccessFull = true;
                            DownloadFinished = true;
                        }
                        else
                        {
                            _eventArgs.StateMessage = "2102";//Not Downloaded: Download checksum error
                            ((PelsalioPort)sender).Close();
                            DownloadSuccessFull = false;
                            DownloadFinished = true;
                        }
                    }

                }




            }


        }

    }
}
