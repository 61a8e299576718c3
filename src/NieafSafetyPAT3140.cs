/*
 * Turns an extracted results file into Measurement objects, each with its decoded values and any
 * image files found beside it, after checking the file header's checksum. DownloadFile drives the
 * work: it extracts the given file into TemporaryImageLocation, reads and deletes the results
 * file, walks its length-prefixed records and hands each one to ProcessMeasurement.
 * ProcessMeasurement decodes fixed header fields and then a tag-driven value table, using
 * GetStatus, GetValue, GetValueString and GetStatusText to render each value. Multi-byte integers
 * are little-endian and are rebuilt by concatenating hex strings from GetStringFromByteArray.
 * TemporaryImageLocation must be set before DownloadFile runs, and the measurementvalues field is
 * rebuilt for every record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using System.Collections;
using System.ComponentModel;
using System.IO.Compression;
using Selvivo.Instruments;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Instrument that imports measurements from a file through IDownloadFile and IDownloadImages;
    /// the Description attribute carries its readable name.
    /// </summary>
    [Description("Nieaf - SafetyPAT 3140")]
    public class NieafSafetyPAT3140 : Instrument, IDownloadFile, IDownloadImages
    {
        /// <summary>
        /// Filter string in "label|pattern" form, returned and replaced through Extension.
        /// </summary>
        string _extension = "Gar files|*.gar";
        /// <summary>
        /// Folder that DownloadFile extracts into, reads the results file from and searches for
        /// images; it is set through TemporaryImageLocation.
        /// </summary>
        string _temporaryimagelocation;

        internal string requesteddevicetype = "SafetyPAT 3140";
        internal string[] _measurements;
        private enum DownloadState
        {
            InitFail = -1, Init, GetCount, GetData, Finish
        }
        int _currentrecord;

        List<string[]> _results;
        /// <summary>
        /// Working list for the record being decoded; ProcessMeasurement replaces it on each call
        /// and copies it into the finished measurement.
        /// </summary>
        List<MeasurementValue> measurementvalues = new List<MeasurementValue>();

        /// <summary>
        /// Sets the brand and the device type identifier on the base instrument.
        /// </summary>
        public NieafSafetyPAT3140()
            : base()
        {
            this.DeviceBrand = InstrumentBrands.NieafSmitt;
            this.DeviceType = "SAFETYPAT3140";
        }

        private int? _recordcount = 0;

        /// <summary>
        /// Imports every record it can decode. Results are reported through _eventArgs and
        /// onProcessingComplete, while a failed extraction or a header checksum mismatch returns
        /// early without raising completion.
        /// </summary>
        public void DownloadFile(string filename)
        {
            // Counts the decoded records and doubles as the next free slot in the measurement
            // array.
            int i = 0;
            // Extraction happens only when CreateGarStructure returns more than zero; otherwise
            // the results file is still read from TemporaryImageLocation, so it must already be
            // there.
            if (Decipher.CreateGarStructure(filename) > 0)
            {
                try
                {
                    Decipher.ExtractFiles(filename, this.TemporaryImageLocation);
                }
                catch
                {
                    // A failed extraction ends the download without touching the event arguments
                    // or raising completion.
                    return;
                }
            }

            // ReadAllBytes throws if the file is absent, and nothing here catches that.
            byte[] databytes = File.ReadAllBytes(Path.Combine(this.TemporaryImageLocation, @"TestResults.sss"));
            try
            {
                // The results file is removed once it is in memory; a failed delete is ignored.
                File.Delete(Path.Combine(this.TemporaryImageLocation, @"TestResults.sss"));
            }
            catch
            {
            }

            // The header length is a little-endian 16-bit value in bytes 1 and 2, with byte 2's
            // hex digits first: bytes 0x2C and 0x01 give "012C", parsed as 300.
            int sssheaderorglength = int.Parse(GetStringFromByteArray(databytes, 2, 1, false, true) + GetStringFromByteArray(databytes, 1, 1, false, true), NumberStyles.HexNumber);
            ushort checksumfromfile=0;

            // Sums the header payload bytes starting at offset 7 into a ushort that wraps modulo
            // 65536, so 300 bytes of 0xFF sum to 76500 − 65536 = 10964.
            for (int k = 0; k < sssheaderorglength; k++)
            {
                checksumfromfile += (ushort)databytes[k+7];
            }

            // The expected sum is a little-endian 32-bit value in bytes 3 to 6, built in hex order
            // from bytes 6, 5, 4 and 3.
            int checksumfromheader = int.Parse(GetStringFromByteArray(databytes, 6, 1, false, true) + GetStringFromByteArray(databytes, 5, 1, false, true) + GetStringFromByteArray(databytes, 4, 1, false, true) + GetStringFromByteArray(databytes, 3, 1, false, true), NumberStyles.HexNumber);

            // On a mismatch the download stops with success cleared and interruption set, and
            // onProcessingComplete is not raised.
            if (checksumfromfile != checksumfromheader)
            {
                _eventArgs.DownloadSuccessFull = false;
                _eventArgs.Interrupted = true;
                return;
            }


            DeviceInfo.DeviceBrand = @"NIEAF SMITT";
            // The device type is the 20 text bytes from offset 8, trimmed; the serial number runs
            // from offset 28 up to, but not including, the first 0xFF byte.
            DeviceInfo.DeviceType = GetStringFromByteArray(databytes, 8, 20);
            int endpointmark = GetEndPointMarkPosition(databytes, 28);
            DeviceInfo.DeviceSerialNo = this.GetStringFromByteArray(databytes, 28, endpointmark - 28);

            // Steps past the 0xFF terminator so that endpointmark sits on the first record.
            endpointmark++;

            // Root of the image searches below, which also look in subfolders.
            DirectoryInfo dInfo = new DirectoryInfo(this.TemporaryImageLocation);

            // In each record, bytes +1..+2 hold the payload length (little-endian) and +3..+6 a
            // checksum, and the payload starts at +8; ProcessMeasurement receives +7 and indexes
            // from there.
            while (endpointmark < databytes.Length)
            {
                sssheaderorglength = int.Parse(GetStringFromByteArray(databytes, endpointmark + 2, 1, false, true) + GetStringFromByteArray(databytes, endpointmark + 1, 1, false, true), NumberStyles.HexNumber);

                // A length under 10 is treated as the end of the records and ends the loop even
                // before the end of the array.
                if (sssheaderorglength < 10)
                    break;

                checksumfromfile = 0;
                for (int k = 0; k < sssheaderorglength; k++)
                {
                    checksumfromfile += (ushort)databytes[k + endpointmark + 8];
                }
                checksumfromheader = int.Parse(GetStringFromByteArray(databytes, endpointmark + 6, 1, false, true) + GetStringFromByteArray(databytes, endpointmark + 5, 1, false, true) + GetStringFromByteArray(databytes, endpointmark + 4, 1, false, true) + GetStringFromByteArray(databytes, endpointmark + 3, 1, false, true), NumberStyles.HexNumber);

                try
                {
                    // proces measurement bytes
                    if (meas.Length == i)
                    {
                        // When every slot of the measurement array is used, it is replaced by one
                        // of double the size holding the same entries, so index i stays writable.
                        Measurement[] ms = new Measurement[meas.Length * 2];
                        meas.CopyTo(ms, 0);
                        meas = new Measurement[ms.Length];
                        ms.CopyTo(meas, 0);
                    }

                    Measurements[i] = ProcessMeasurement(databytes, endpointmark + 7, sssheaderorglength);

                    // Skips the 8 record header bytes plus the payload: a record at 100 with
                    // length 400 moves the cursor to 508.
                    endpointmark = endpointmark + sssheaderorglength + 8;

                    // look for images
                    FileInfo[] fs = null;

                    // Builds a stamp of the form yyyy-MM-dd-HH-mm-ss from the record's parsed date
                    // and time; image file names are matched against it.
                    string measurementdatetimestring = StringParser.ParseDateTime(Measurements[i].Date).ToString(@"yyyy-MM-dd") + "-" + StringParser.ParseDateTime(Measurements[i].Time).ToString(@"HH-mm-ss");

                    // Finds files, in any subfolder, named L0_L1_ObjectID_stamp_stamp followed by
                    // anything; if Object isn't a MeasurementObject02 the cast yields null, this
                    // line throws, and the catch ends the loop.
                    fs = dInfo.GetFiles(((Measurements[i].Object as MeasurementObject02).L0 + "_" + (Measurements[i].Object as MeasurementObject02).L1 + "_" + (Measurements[i].Object as MeasurementObject02).ObjectID + "_" + measurementdatetimestring + "_" + measurementdatetimestring + "*"), SearchOption.AllDirectories);
                    if (fs != null && fs.Length > 0)
                    {
                        // Each match becomes an image, flagged as the object image when "ASSET"
                        // (in any case) is found by a backward search starting 14 characters
                        // before the end of the full path.
                        for (int k = 0; k < fs.Length; k++)
                            Measurements[i].MeasurementImages.Add(new MeasurementImage(fs[k].FullName, (fs[k].FullName.LastIndexOf("ASSET", fs[k].FullName.Length - 14, StringComparison.OrdinalIgnoreCase) > 0)));
                    }

                    // A second search adds files named L0_L1_ObjectID_ followed by any text
                    // containing "-ASSET", regardless of the date stamp.
                    fs = dInfo.GetFiles(((Measurements[i].Object as MeasurementObject02).L0 + "_" + (Measurements[i].Object as MeasurementObject02).L1 + "_" + (Measurements[i].Object as MeasurementObject02).ObjectID + "_" + "*-ASSET" + "*"), SearchOption.AllDirectories);
                    if (fs != null && fs.Length > 0)
                    {
                        for (int k = 0; k < fs.Length; k++)
                            Measurements[i].MeasurementImages.Add(new MeasurementImage(fs[k].FullName, (fs[k].FullName.Substring(fs[k].FullName.Length - 14).IndexOf("ASSET", StringComparison.OrdinalIgnoreCase) < fs[k].FullName.Length - 14)));
                    }

                    // Only the first flagged image keeps IsObjectImage and later flagged ones are
                    // cleared, so a measurement ends with at most one object image.
                    if (Measurements[i].MeasurementImages.Count > 1)
                    {
                        // FindAll returns a new list that holds the same MeasurementImage objects,
                        // so clearing flags here changes the measurement's own images.
                        List<MeasurementImage> imglist = ((List<MeasurementImage>)Measurements[i].MeasurementImages.FindAll(delegate(MeasurementImage m) { return m.IsObjectImage == true; })).ToList();
                        for (int k = 1; k < imglist.Count; k++)
                        {
                            imglist[k].IsObjectImage = false;
                        }
                    }
                    // i advances only after the whole record succeeded, so a record that throws is
                    // neither counted nor kept in a slot that later records would skip.
                    i++;
                }
                catch
                {
                    // Any exception while handling a record ends the walk; the measurements
                    // decoded before it are kept and reported as a successful download.
                    break;
                }
            }

            // The measurement count, Length and MeasurementCount are all set to the number of
            // records decoded, then completion is raised.
            this.MeasurementCount = i;
            _eventArgs.DownloadSuccessFull = true;
            _eventArgs.Length = i;
            _eventArgs.MeasurementCount = i;
            this.onProcessingComplete(_eventArgs);
        }

        /// <summary>
        /// Joins brand, type and measurement count with carriage returns.
        /// </summary>
        public override string ToString()
        {
            return DeviceInfo.DeviceBrand + "\r" + DeviceInfo.DeviceType + "\r" + DeviceInfo.MeasurementCount;
        }

        /// <summary>
        /// Decodes one record whose payload runs from startindex + 1 to startindex + length. Fixed
        /// fields sit at set offsets (result, object texts, date and time, note), followed by a
        /// table of tagged values. Each tag is followed by a fixed-size block; its handler reads
        /// the bytes and leaves i on the block's last byte, so the loop increment lands on the next
        /// tag.
        /// </summary>
        private Measurement ProcessMeasurement(byte[] data, int startindex, int length)
        {
            // The shared list is replaced so that values from the previous record don't leak into
            // this one, which also means calls must not overlap.
            measurementvalues = new List<MeasurementValue>();
            Measurement m = new Measurement(Measurement.ObjectTypes.FM_Device);
            // Offset of the value table relative to startindex; the two bytes just before it hold
            // an extra count to skip.
            int datatableoffsetvalue = 315;

            // The result byte at +1 maps 01 to 1, 02 to 2, 03 to 3, FF to 2, 00 to 2, and anything
            // else to 3.
            if (GetStringFromByteArray(data, startindex + 1, 1, true, true).Equals(@"01"))
            {
                m.Result=1;
            }
            else if (GetStringFromByteArray(data, startindex + 1, 1, true, true).Equals(@"02"))
            {
                 m.Result = 2;
            }
            else if (GetStringFromByteArray(data, startindex + 1, 1, true, true).Equals(@"03"))
            {
                m.Result = 3;
            }
            else if (GetStringFromByteArray(data, startindex + 1, 1, true, true).Equals(@"FF"))
            {
                m.Result = 2;
            }
            else if (GetStringFromByteArray(data, startindex + 1, 1, false, true).Equals(@"00"))
            {
                m.Result = 2;
            }
            else
            {
               m.Result = 3;
            }

            // Four fixed-width texts, in order: ObjectID (16 bytes at +2), ObjectDescription (64
            // at +18), L0 (16 at +82) and L1 (16 at +98).
            setObject(ref m, new string[] 
            {
                GetStringFromByteArray(data,startindex + 2,16),
                GetStringFromByteArray(data,startindex + 18,64),
                GetStringFromByteArray(data,startindex + 82,16),
                GetStringFromByteArray(data,startindex + 98,16)
            });

            // The year is little-endian in +119..+120, so the high byte's hex comes first in the
            // string.
            string tmpstr = GetStringFromByteArray(data, startindex + 120, 1, false, true);
            tmpstr += GetStringFromByteArray(data, startindex + 119, 1, false, true);
            try
            {
                // Month (+118), day (+117), hour (+114), minute (+115) and second (+116) are
                // single bytes; out-of-range parts make the constructor throw, which leaves Date
                // and Time unset.
                DateTime dt = new DateTime(int.Parse(tmpstr, NumberStyles.HexNumber),
                    int.Parse(data[startindex + 118].ToString()), int.Parse(data[startindex + 117].ToString()), int.Parse(data[startindex + 114].ToString()),
                    int.Parse(data[startindex + 115].ToString()), int.Parse(data[startindex + 116].ToString()));

                // Date becomes the midnight DateTime formatted by the current culture and Time the
                // TimeSpan text; DownloadFile parses both again to name images.
                m.Date = dt.Date.Date.ToString();
                m.Time = dt.TimeOfDay.ToString();
            }
            catch
            {
            }

            // The note is 128 raw bytes at +137, untrimmed, with zero bytes turned into spaces;
            // setMeasurementDeviceTypeFieldValues later splits it into lines.
            m.Note = GetStringFromByteArray(data, startindex + 137, 128, false, false);
            if (!GetStringFromByteArray(data, startindex + 298, 1, false, true).Equals(@"00"))
            {
                string[] notearr = m.Note.Split(new char[] { '\r' }).ToList<string>().ToArray();
                for (int j = 0; j < 4; j++)
                {
                    switch (GetStringFromByteArray(data, startindex + 298 + j, 1, false, true))
                    {
                        case @"01":
                            break;
                        case @"02":
                            break;
                        case @"03":
                            break;
                        case @"04":
                            break;
                        case @"05":
                            break;
                        case @"06":
                            break;
                        case @"07":
                            break;
                        case @"08":
                            break;
                        case @"09":
                            break;
                        case @"10":
                            break;
                        case @"11":
                            break;
                    }
                }
            }

            // These outputs are cleared before each tag and overwritten by GetStatus whenever a
            // handler calls it.
            string acdc = "";
            bool resultisnull = false;
            bool resultisnegative = false;
            bool greaterthanresult = false;
            bool smallerthanresult = false;
            int status = 0;

            // Reads the little-endian count at +313..+314 that pushes the start of the value table
            // beyond offset 315.
            int endofheader = int.Parse(GetStringFromByteArray(data, startindex + datatableoffsetvalue - 1, 1, false, true) + GetStringFromByteArray(data, startindex + datatableoffsetvalue - 2, 1, false, true), NumberStyles.HexNumber);
            // Scans from startindex + 315 + endofheader through startindex + length, the payload's
            // last byte; with endofheader at 20, the first tag is at startindex + 335.
            for (int i = startindex + 315 + endofheader; i < startindex + length+1; i++)
            {
                acdc = "";
                resultisnull = false;
                resultisnegative = false;
                greaterthanresult = false;
                smallerthanresult = false;
                status = 0;

                // Tags are compared as uppercase hex, and a byte with no matching case is skipped
                // as a single byte.
                switch (GetStringFromByteArray(data, i, 1, false, true))
                {
                    // Tag 01 takes two bytes: a status byte whose text is always stored under 984.
                    case "01":
                        status = GetStatus(data[i + 1], out acdc,out resultisnull,out resultisnegative, out greaterthanresult, out smallerthanresult);
                        measurementvalues.Add(new MeasurementValue(984, GetStatusText(status)));
                        i++;
                        break;
                    // Most tags take four bytes: a 14-bit value in the next two bytes and its
                    // status byte third. The value is stored only when status bit 2 (resultisnull)
                    // is clear, and the block is skipped either way.
                    case @"0E":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if(!resultisnull)
                                measurementvalues.Add(new MeasurementValue(985, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            // Leaving i on the status byte lets the loop increment reach the next
                            // tag: a tag at 400 puts the next tag at 404.
                            i = i + 3;
                            break;
                        }
                    case @"0F":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(986, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"11":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(987, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"12":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(988, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"16":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(989, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"17":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(990, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"18":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(991, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    // Tag 20 takes six bytes: a raw value always stored under 992, then a second
                    // value with its status byte at +5, stored under 993 unless resultisnull is
                    // set.
                    case @"20":
                        {
                            measurementvalues.Add(new MeasurementValue(992, GetValue(data[i + 1], data[i + 2]).ToString()));
                            status = GetStatus(data[i + 5], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(993, GetValueString(GetValue(data[i + 3], data[i + 4]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 5;
                            break;
                        }
                    case @"21":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(994, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"22":
                        {
                            // Tag 22 follows the same six-byte layout as tag 20, storing under 995
                            // and 996.
                            measurementvalues.Add(new MeasurementValue(995, GetValue(data[i + 1], data[i + 2]).ToString()));
                            status = GetStatus(data[i + 5], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(996, GetValueString(GetValue(data[i + 3], data[i + 4]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 5;
                            break;
                        }
                    case @"40":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(997, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"53":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(998, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"54":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(999, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"83":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1000, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case @"90":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1001, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    // Tag 91 takes two bytes; its status byte is also read as a plain number from
                    // 0 to 6 that chooses one message under 1002, and other numbers add nothing.
                    case "91":
                        {
                            status = GetStatus(data[i + 1], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);

                            // ToString gives the byte's decimal text, so byte 3 matches "3", while
                            // 0x10 gives "16" and matches no branch.
                            if (data[i + 1].ToString().Equals(@"1", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_Pass));
                            }
                            else if (data[i + 1].ToString().Equals(@"2", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_LiveOpen));
                            }
                            else if (data[i + 1].ToString().Equals(@"3", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_LiveNeutralReversed));
                            }
                            else if (data[i + 1].ToString().Equals(@"4", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_LiveNeutralShort));
                            }
                            else if (data[i + 1].ToString().Equals(@"5", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_NeutralOpen));
                            }
                            else if (data[i + 1].ToString().Equals(@"6", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_LiveNeutralOpen));
                            }
                            else if (data[i + 1].ToString().Equals(@"0", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_TestNotComplete));
                            }
                            i = i + 1;
                            break;
                        }
                    case "92":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1003, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case "93":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1004, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case "94":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1005, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case "96":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1006, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case "97":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1007, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case "98":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1008, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    case "99":
                        {
                            status = GetStatus(data[i + 3], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1009, GetValueString(GetValue(data[i + 1], data[i + 2]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 3;
                            break;
                        }
                    // Tags 9A and 9B take eight bytes: two raw values that are always stored, then
                    // a third value with its status byte at +7, stored unless resultisnull is set.
                    case "9A":
                        {
                            measurementvalues.Add(new MeasurementValue(977, GetValue(data[i + 1], data[i + 2]).ToString()));
                            measurementvalues.Add(new MeasurementValue(978, GetValue(data[i + 3], data[i + 4]).ToString()));
                            status = GetStatus(data[i + 7], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1010, GetValueString(GetValue(data[i + 5], data[i + 6]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 7;
                            break;
                        }
                    case "9B":
                        {
                            measurementvalues.Add(new MeasurementValue(980, GetValue(data[i + 1], data[i + 2]).ToString()));
                            measurementvalues.Add(new MeasurementValue(981, GetValue(data[i + 3], data[i + 4]).ToString()));
                            status = GetStatus(data[i + 7], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            if (!resultisnull)
                                measurementvalues.Add(new MeasurementValue(1011, GetValueString(GetValue(data[i + 5], data[i + 6]), resultisnegative, greaterthanresult, smallerthanresult)));
                            i = i + 7;
                            break;
                        }
                    // Tag 9C takes two bytes like tag 91, but its numbers 1 to 5 pick a different
                    // set of messages, and 0 adds nothing.
                    case "9C":
                        {
                            status = GetStatus(data[i + 1], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);

                            if (data[i + 1].ToString().Equals(@"1", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NieafSafetyPAT3140_Pass));
                            }
                            else if (data[i + 1].ToString().Equals(@"2", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.Missing_Earth));
                            }
                            else if (data[i + 1].ToString().Equals(@"3", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.VoltageOutOfRange));
                            }
                            else if (data[i + 1].ToString().Equals(@"4", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.ReversedPolarity));
                            }
                            else if (data[i + 1].ToString().Equals(@"5", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(1002, Messages.NoVoltageDetected));
                            }
                            i = i + 1;
                            break;
                        }
                    // Tag FC carries untrimmed texts: 41 bytes at +1, one byte at +42, 13 bytes at
                    // +43 and 31 bytes at +56. They are stored as a single 983 entry, with the
                    // 31-byte text in the second slot and the 13-byte text in the third.
                    case @"FC":
                        {
                            string testobject = GetStringFromByteArray(data, i + 1, 41, false, false);
                            string g8passfail = data[i + 42].ToString();

                            string testlocation = GetStringFromByteArray(data, i + 42 + 1, 13, false,false);

                            string serialorid = GetStringFromByteArray(data, i + 42 + 1 + 13, 31, false, false);

                            measurementvalues.Add(new MeasurementValue(983,
                                testobject,
                                serialorid,
                                testlocation,
                                null,
                                null,
                                ""));
                            // Advancing by the 86 payload bytes leaves i on the block's last byte,
                            // so the loop increment moves to the next tag.
                            i = i + 86;
                            break;
                        }
                    // Tag FD takes 36 bytes: two trimmed 16-byte texts at +1 and +17, a value at
                    // +33..+34 and a status byte at +35.
                    case "FD":
                        {
                            status = GetStatus(data[i + 35], out acdc, out resultisnull, out resultisnegative, out greaterthanresult, out smallerthanresult);
                            // A zero value puts the status text in the entry's second slot; any
                            // other value puts the number there and adds the status text as a
                            // separate 983 entry.
                            if (GetValue(data[i + 33], data[i + 34]).ToString().Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                measurementvalues.Add(new MeasurementValue(983,
                                        GetStringFromByteArray(data, i + 1, 16, true, false),
                                        GetStatusText(status),
                                        GetStringFromByteArray(data, i + 1 + 16, 16, true, false),
                                        null,
                                        null,
                                        ""));
                            }
                            else
                            {
                                measurementvalues.Add(new MeasurementValue(983,
                                        GetStringFromByteArray(data, i + 1, 16, true, false),
                                        GetValue(data[i + 33], data[i + 34]).ToString(),
                                        GetStringFromByteArray(data, i + 1 + 16, 16, true, false),
                                        null,
                                        null,
                                        ""));
                                measurementvalues.Add(new MeasurementValue(983, GetStatusText(status)));
                            }
                            i = i + 35;
                            break;
                        }
                }
            }

            // Copies the collected values into the measurement;
            // setMeasurementDeviceTypeFieldValues then adds numbered fields built from the object
            // texts and the note.
            m.Values = measurementvalues.ToArray();
            setMeasurementDeviceTypeFieldValues(ref m);
            return m;
        }

        /// <summary>
        /// Reads length bytes from startindex, either as uppercase two-digit hex (0x0A becomes
        /// "0A") or as text where each byte becomes the char with that code and zero becomes a
        /// space. trim defaults to true and removes surrounding whitespace, and reading past the
        /// end of the array throws.
        /// </summary>
        string GetStringFromByteArray(byte[] bytearray, int startindex, int length, bool trim = true, bool tohexstring = false)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = startindex; i < startindex + length; i++)
            {
                if (tohexstring)
                    sb.Append(bytearray[i].ToString("X2"));
                else
                {
                    if (bytearray[i] == 0)
                        sb.Append(" ");
                    else
                        sb.Append((char)bytearray[i]);
                }
            }
            if (trim)
                return sb.ToString().Trim();
            else
                return sb.ToString();
        }

        /// <summary>
        /// Returns the index of the first 0xFF byte at or after startindex; if none is left, the
        /// read runs past the end of the array and throws.
        /// </summary>
        int GetEndPointMarkPosition(byte[] bytearray, int startindex)
        {
            int endpointmark = startindex;
            while (true)
            {
                if (GetStringFromByteArray(bytearray, endpointmark, 1, true, true).Equals(@"FF"))
                    return endpointmark;
                endpointmark++;
            }
        }

        /// <summary>
        /// Copies the four header texts into the MeasurementObject02 as ObjectID,
        /// ObjectDescription, L0 and L1, but only for FM_Device measurements. Subclasses may
        /// override it. Any exception, such as from a null cast result, is swallowed and leaves the
        /// remaining fields unset.
        /// </summary>
        protected virtual internal void setObject(ref Measurement meas, string[] values)
        {
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                try
                {
                    (meas.Object as MeasurementObject02).ObjectID = values[0];
                    (meas.Object as MeasurementObject02).ObjectDescription = values[1];
                    (meas.Object as MeasurementObject02).L0 = values[2];
                    (meas.Object as MeasurementObject02).L1 = values[3];
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Splits a byte into a period held in its low 7 bits (0 to 127) and a unit held in bit 7,
        /// where set means weeks and clear means months, so exactly one out flag is true. 0x8C
        /// gives 12 weeks.
        /// </summary>
        int GetRetestPeriod(byte retestperiod, out bool unitmonths, out bool unitweeks)
        {
            int rptinstrval = 0;
            unitmonths = false;
            unitweeks = false;

            BitArray bitarray = new BitArray(new byte[] { retestperiod });

            for (int j = 0; j < 7; j++)
            {
                if (bitarray[j])
                    rptinstrval+=(int)Math.Pow(2,j);
            }

            if (bitarray[7])
                unitweeks = true;
            else
                unitmonths = true;

            return rptinstrval;
        }

        /// <summary>
        /// Decodes a status byte through BitArray, where index 0 is the least significant bit. Bits
        /// 6 and 7 pick the acdc label, and bits 2 to 5 set the null, negative, smaller-than and
        /// greater-than flags. Bits 0 and 1 give the status: 0 when both are set, 1 for bit 0 only,
        /// 2 for bit 1 only and 3 for neither. For example, 0x05 yields status 1 with resultisnull
        /// set, so callers skip the value.
        /// </summary>
        int GetStatus(byte statusbyte, out string acdc, out bool resultisnull, out bool resultisnegative, out bool greaterthanresult, out bool smallerthanresult)
        {
            acdc = "";
            resultisnull = resultisnegative = greaterthanresult = smallerthanresult = false;
            BitArray bitarray = new BitArray(new byte[] { statusbyte });
            // MSB
            // bit 7 & 6
            if (bitarray[6] && bitarray[7]) acdc = "Reversed";
            else if ((bitarray[6]) && !(bitarray[7])) acdc = "AC-Only";
            else if (!(bitarray[6]) && (bitarray[7])) acdc = "DC-Only";
            else if (!(bitarray[6]) && !(bitarray[7])) acdc = "ACDC";

            // bit 2
            resultisnull = bitarray[2];
            // bit 3
            resultisnegative = bitarray[3];
            // bit 4
            smallerthanresult = bitarray[4];
            // bit 5
            greaterthanresult = bitarray[5];

            // bits 0 & 1
            if (bitarray[0] && bitarray[1]) return 0;
            if (bitarray[0] && !bitarray[1]) return 1;
            if (!bitarray[0] && bitarray[1]) return 2;
            if (!bitarray[0] && !bitarray[1]) return 3;

            return 0;
        }

        /// <summary>
        /// Builds a 14-bit magnitude from byte0 (the low 8 bits) and the low 6 bits of byte1, then
        /// divides by 10 when byte1 bit 6 is set and by 100 when bit 7 is set, or by 1000 with
        /// both. Bytes 0xD2 and 0x44 give 210 + 1024 = 1234, which becomes 123.4.
        /// </summary>
        double GetValue(byte byte0, byte byte1)
        {
            double tmpval = 0;

            BitArray bitarray0 = new BitArray(new byte[] { byte0 });
            BitArray bitarray1 = new BitArray(new byte[] { byte1 });

            for (int i = 0; i < 8; i++)
            {
                if (bitarray0[i])
                    tmpval += Math.Pow(2, i);
            }

            // Only bits 0 to 5 of byte1 add to the magnitude, so the largest value before scaling
            // is 16383.
            for (int i = 0; i < 6; i++)
            {
                if (bitarray1[i])
                    tmpval += Math.Pow(2, i + 8);
            }
                 
            if (bitarray1[6])
                tmpval /= 10;
            if (bitarray1[7])
                tmpval /= 100;

            return tmpval;

        }

        /// <summary>
        /// Maps GetStatus codes to text: 0 gives an empty string, 1, 2 and 3 give the Result_OK,
        /// Result_Failed and Result_NA messages, and any other code gives Result_Unknown.
        /// </summary>
        string GetStatusText(int status)
        {
            if (status == 0)
                return "";
            else if (status == 1)
                return Messages.Result_OK;
            else if (status == 2)
                return Messages.Result_Failed;
            else if (status == 3)
                return Messages.Result_NA;
            else
                return Messages.Result_Unknown;
        }

        /// <summary>
        /// Formats the value with the current culture, then prepends "-", then "&gt;", then "&lt;",
        /// so a negative greater-than 1.5 becomes "&gt;-1.5".
        /// </summary>
        string GetValueString(double value, bool resultisnegative, bool greaterthanresult, bool smallerthanresult)
        {
            string returnval = value.ToString();
            if (resultisnegative)
                returnval = "-" + returnval;
            if (greaterthanresult)
                returnval = ">" + returnval;
            if (smallerthanresult)
                returnval = "<" + returnval;
            return returnval;
        }

        /// <summary>
        /// Adds fields "1" to "3" from ObjectID, ObjectDescription and L0, with null becoming an
        /// empty string. A non-blank note is then split into fields "4" to "7" and cleared, so its
        /// text survives only in those fields.
        /// </summary>
        void setMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", (meas.Object as MeasurementObject02).ObjectID == null ? "" : (meas.Object as MeasurementObject02).ObjectID));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", (meas.Object as MeasurementObject02).ObjectDescription == null ? "" : (meas.Object as MeasurementObject02).ObjectDescription));
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", (meas.Object as MeasurementObject02).L0 == null ? "" : (meas.Object as MeasurementObject02).L0));

            if (!string.IsNullOrWhiteSpace(meas.Note))
            {
                try
                {
                    // A note without line feeds yields one element, so only field "4" is added;
                    // lines after the fourth are dropped, and each kept line is trimmed, with
                    // blank lines stored as empty strings.
                    string[] tmparr = meas.Note.Split(new[] { "\n" }, StringSplitOptions.None);
                    if (tmparr.Length >= 1)
                        meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", string.IsNullOrWhiteSpace(tmparr[0]) ? "" : tmparr[0].Trim()));
                    if (tmparr.Length >= 2)
                        meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", string.IsNullOrWhiteSpace(tmparr[1]) ? "" : tmparr[1].Trim()));
                    if (tmparr.Length >= 3)
                        meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", string.IsNullOrWhiteSpace(tmparr[2]) ? "" : tmparr[2].Trim()));
                    if (tmparr.Length >= 4)
                        meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", string.IsNullOrWhiteSpace(tmparr[3]) ? "" : tmparr[3].Trim()));
                }
                catch
                {
                }
                meas.Note = "";
            }

        }

        /// <summary>
        /// Extraction target and image search root for DownloadFile; it must point to a usable
        /// folder before a download starts.
        /// </summary>
        public string TemporaryImageLocation
        {
            get
            {
                return _temporaryimagelocation;
            }
            set
            {
                _temporaryimagelocation = value;
            }
        }

        /// <summary>
        /// Filter string in "label|pattern" form, defaulting to .gar files.
        /// </summary>
        public string Extension
        {
            get
            {
                return _extension;
            }
            set
            {
                _extension = value;
            }
        }
    }
}
