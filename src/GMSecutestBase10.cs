/*
 * Drives a serial-connected tester. It finds the instrument by trying several baud rates on a
 * port, downloads an XML export and optionally a translation table over a line-based command
 * protocol, and turns that XML into Measurement objects with values, limits and device and
 * customer data. Detect and DownloadData both rely on SearchDevice, which leaves the port open at
 * the speed that answered and sets speedcounter; each later wait indexes threadsleeptime with that
 * counter. ProcessDownloadedData picks one of two recursive parsers from the shape of the XML, and
 * both fill the inherited meas array at measurementcount. The static language state set by
 * SetCulture drives every GetTextForCode lookup.
 */
namespace Selvivo.Instruments
{
    #region Namespaces
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    using Selvivo.Instruments.Resources;
    #endregion

    /// <summary>
    /// Implements detection, RS-232 download and parsing for one instrument type. All port I/O goes
    /// through the inherited port field, which initialisePort opens and CleanUpPort releases.
    /// Parsing state (measurementvalues, measurementgroup, measurementcount) lives in instance
    /// fields that the recursive parsers share while they walk the XML. The translation state is
    /// static, so every instance of this class shares it.
    /// </summary>
    [Description("Gossen Metrawatt - Secutest Base 10")]
    public class GMSecutestBase10 : Instrument, IDownloadMeasurements, IDownloadMeasurementsRS232, IDetectDevice
    {
        #region Variables
        /// <summary>
        /// Candidate speeds. SearchDevice tries them from the last entry down to the first, so the
        /// highest speed is tried first. The index that answered is kept in speedcounter.
        /// </summary>
        private string[] baud = new string[] { "9600", "19200", "38400", "115200" };
        /// <summary>
        /// Wait in milliseconds after each command, indexed by speedcounter so that entry i pairs
        /// with baud[i]. For example, 9600 baud waits 400 ms and 115200 waits 300 ms. Both arrays
        /// must keep the same length and order.
        /// </summary>
        private int[] threadsleeptime = new int[] { 400, 200, 200, 300 };

        /// <summary>New instrument data, which was downloaded.</summary>
        private List<MeasurementValue> measurementvalues = new List<MeasurementValue>();
        /// <summary>
        /// Text of the most recent step element. It becomes the group name of every
        /// MeasurementValue added until the parser meets the next step element, so values are
        /// grouped by the step that precedes them in document order.
        /// </summary>
        private string measurementgroup = "";

        /// <summary>
        /// Parsed translation document, static and therefore shared by all instances.
        /// DownloadMeasurements fills it once, from the device or from the embedded resource.
        /// ProcessDownloadedData clears it, and SetCulture and GetTextForCode reload it from an
        /// embedded resource when they need it.
        /// </summary>
        private static XmlDocument xmllanguagelist = null;
        /// <summary>
        /// LANGUAGES node taken from the measurement export itself. While it is set, newer-layout
        /// culture selection and text lookups use it instead of the embedded resource.
        /// </summary>
        private static XmlNode xmllanguagenode = null;
        /// <summary>
        /// Culture name chosen by SetCulture and passed to every GetTextForCode call during
        /// parsing. It stays empty until SetCulture finds a language node.
        /// </summary>
        private static string language = "";
        /// <summary>
        /// Fallback culture used by SetCulture when the UI culture matches no entry in the language
        /// table.
        /// </summary>
        private static string defaultlanguage = "en-GB";

        /// <summary>
        /// Selects which file DownloadData requests from the device and which closing tag the
        /// received text is cut after.
        /// </summary>
        public enum DownloadMode
        {
            LanguageData,
            Measurements
        }

        /// <summary>Speed counter</summary>
        private int speedcounter = 0;

        /// <summary>
        /// Index of the next free slot in meas and count of finished measurements. It only goes up
        /// when a MEASUREMENT or TESTRESULT element finishes with a non-null entry.
        /// ProcessDownloadedData reports it as MeasurementCount and in the completion event.
        /// </summary>
        private int measurementcount = 0;

        /// <summary>
        /// Attributes of the most recent TESTDEVICE element in the older layout. setObject copies
        /// them onto each following measurement, and they are the fallback source of a
        /// measurement's note.
        /// </summary>
        private XmlAttributeCollection testdeviceattributes = null;
        /// <summary>
        /// Attributes of the most recent CUSTOMER element in the older layout. They apply to every
        /// measurement that follows until another CUSTOMER element appears.
        /// </summary>
        private XmlAttributeCollection customerattributes = null;

        /// <summary>
        /// Read-only snapshot of a DEVICE element's attributes in the newer layout. The recursion
        /// passes it down, so every TESTRESULT beneath that DEVICE gets its manufacturer, type, id,
        /// text, serial number and info, and its customerref selects the customer address.
        /// </summary>
        private class Device
        {
            private string _costcentre = "";
            private string _customerref = "";
            private string _department = "";
            private string _guid = "";
            private string _id = "";
            private string _info = "";
            private string _manufacturer = "";
            private string _protection_class = "";
            private string _retest_interval = "";
            private string _serialno = "";
            private string _txt = "";
            private string _type = "";

            /// <summary>
            /// Stores the values as given. ProcessNode_v0201001 reads each one from the XML
            /// attribute of the same name, so a DEVICE element that lacks any of the twelve
            /// attributes throws before this constructor runs.
            /// </summary>
            public Device(string costcentre, string customerref, string department,
                          string guid, string id, string info, string manufacturer,
                          string protection_class, string retest_interval, string serialno,
                          string txt, string type)
            {
                _costcentre = costcentre;
                _customerref = customerref;
                _department = department;
                _guid = guid;
                _id = id;
                _info = info;
                _manufacturer = manufacturer;
                _protection_class = protection_class;
                _retest_interval = retest_interval;
                _serialno = serialno;
                _txt = txt;
                _type = type;
            }

            public string CostCentre { get { return _costcentre; } }
            public string CustomerRef { get { return _customerref; } }
            public string Department { get { return _department; } }
            public string Guid { get { return _guid; } }
            public string ID { get { return _id; } }
            public string Info { get { return _info; } }
            public string Manufacturer { get { return _manufacturer; } }
            public string Protection_Class { get { return _protection_class; } }
            public string Retest_Interval { get { return _retest_interval; } }
            public string Serialno { get { return _serialno; } }
            public string Txt { get { return _txt; } }
            public string Type { get { return _type; } }
        }

        /// <summary>
        /// Holds the id, description, remark and address fields of a location element together with
        /// its level in the location hierarchy.
        /// </summary>
        private class LocationItem
        {
            private string _id = "";
            private string _descr = "";
            private string _remark = "";
            private string _street = "";
            private string _zip = "";
            private string _city = "";
            private LocationType _locationtype = LocationType.Building;

            /// <summary>
            /// Numbered 0 to 3 in the order Property, Building, Floor, Room. The same four names
            /// are the location elements that ProcessNode_v0201001 passes through without reading
            /// anything from them.
            /// </summary>
            public enum LocationType
            {
                Property = 0,
                Building = 1,
                Floor = 2,
                Room = 3
            }

            public LocationItem(string id, string descr, string remark, string street, string zip, string city, LocationType locationtype)
            {
                _id = id;
                _descr = descr;
                _remark = remark;
                _street = street;
                _zip = zip;
                _city = city;
                _locationtype = locationtype;
            }

            public string ID { get { return _id; } }
            public string Descr { get { return _descr; } }
            public string Remark { get { return _remark; } }
            public string Street { get { return _street; } }
            public string Zip { get { return _zip; } }
            public string City { get { return _city; } }
            public LocationType Type { get { return _locationtype; } }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Sets only the base-class brand and type identity. DeviceInfo's port, brand, type, serial
        /// number and date are filled later by Detect(string).
        /// </summary>
        public GMSecutestBase10()
        {
            this.DeviceBrand = InstrumentBrands.GossenMetrawatt;
            this.DeviceType = "SECUTEST-BASE10";
        }
        #endregion

        #region Properties
        /// <summary>
        /// If the encoding is different for this instrument
        /// </summary>
        public override Encoding TextEncoding { get { return System.Text.Encoding.UTF8; } }

        /// <summary>Firmware version of Gossen Metaware Secutest Base 10</summary>
        public enum FirmwareVersion { Version_1, Version_02_01_001 }
        #endregion

        #region IDetectDevice
        /// <summary>
        /// Detect Gossen Metrawatt - Secutest Base 10
        /// </summary>
        /// <returns>TRUE - detected, false - not detected</returns>
        public bool Detect()
        {
            // Starts true, but every path that does not find the instrument overwrites it with
            // false, so the method returns true only through the early return inside the loop.
            bool _result = true;
            try
            {
                // Clears any earlier cancel request so that it does not abort this scan at the
                // first check.
                this.ResetInterrupt();
                this.IsBusy = true;
                string[] portnames = GetPortNames();
                // A null port list ends the scan without raising a finished event. The finally
                // block still clears IsBusy.
                if (portnames == null) return false;
                // Ports are tried in the order GetPortNames returns them, and the first one where
                // the instrument answers ends the scan with true. Each call to Detect(string)
                // raises its own finished event for that port.
                for (int i = 0, j = portnames.Length; i < j; i++)
                {
                    // Detect instrument on a portname
                    if (this.Detect(portnames[i]))
                    {
                        return true;
                    }
                    // Cancellation is checked after each port that did not answer. Detect(string)
                    // also checks for it between its own steps.
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        _result = false;
                        break;
                    }
                }
                // if no ports are available then send an event to say so
                if (portnames.Length == 0)
                {
                    // With no ports, Detect(string) never ran and so never raised a finished
                    // event. This one tells listeners that the scan ended with nothing found.
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
                }
                _result = false;
            }
            catch
            {
                // Any exception, including one from GetPortNames, reports not detected.
                // LastException is left as it was.
                _result = false;
            }
            finally
            {
                this.IsBusy = false;
            }
            return _result;
        }

        /// <summary>
        /// Detect this instrument on given Portname.
        /// </summary>
        /// <param name="portname">Portname, on which instrument is connected.</param>
        /// <returns>(true) - instrument found, (false) instrument not found.</returns>
        public bool Detect(string portname)
        {
            // Probes one port. SearchDevice finds a working speed and leaves the port open. Four
            // identity queries are then sent at that same speed and their values stored in
            // DeviceInfo. Any missing or non-"0;" reply throws, which ends in the catch and a
            // failure event.
            bool result = false;
            // Reset before the probe so that only a cancel issued during this call interrupts it.
            this.ResetInterrupt();
            try
            {
                this.IsBusy = true;
                // SearchDevice is called with events enabled, so it raises its own scanning and
                // finished events. This method raises a second finished event in its finally
                // block.
                if (SearchDevice(portname, true) == true)
                {
                    // Lets the UI thread process a pending cancel click before more commands are
                    // sent.
                    Application.DoEvents();
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        return false;
                    }

                    // Raw replies for manufacturer, type, serial number and calibration date, in
                    // that order, matching the four queries below.
                    string[] info = new string[4];
                    port.WriteLine("IDN:GET:MANUFACTURER");
                    // A single fixed wait, with no read loop. A reply that arrives after the wait
                    // counts as no reply and throws.
                    Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                    if (port.BytesToRead == 0)
                    {
                        throw new Exception(Messages.S2118);
                    }
                    // ReadExisting takes everything buffered. A reply that starts with "0;" is
                    // accepted, and the text after the first ";" is the value.
                    info[0] = port.ReadExisting();
                    if (!info[0].StartsWith("0;"))
                    {
                        throw new Exception(String.Format(Messages.S2119, Messages.Detect_Manufacturer));
                    }

                    port.WriteLine("IDN:GET:TYPE");
                    Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                    if (port.BytesToRead == 0)
                    {
                        throw new Exception(Messages.S2118);
                    }
                    info[1] = port.ReadExisting();
                    if (!info[1].StartsWith("0;"))
                    {
                        throw new Exception(String.Format(Messages.S2119, Messages.Detect_Type));
                    }

                    port.WriteLine("IDN:GET:SERIALNO");
                    Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                    if (port.BytesToRead == 0)
                    {
                        throw new Exception(Messages.S2118);
                    }
                    info[2] = port.ReadExisting();
                    if (!info[2].StartsWith("0;"))
                    {
                        throw new Exception(String.Format(Messages.S2119, Messages.Detect_SerialNo));
                    }

                    port.WriteLine("IDN:GET:CALIB_DATETIME");
                    Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                    if (port.BytesToRead == 0)
                    {
                        throw new Exception(Messages.S2118);
                    }
                    info[3] = port.ReadExisting();
                    if (!info[3].StartsWith("0;"))
                    {
                        throw new Exception(String.Format(Messages.S2119, Messages.Detect_Date));
                    }

                    // Stored only after all four replies have passed the prefix check, so a
                    // partial failure leaves the previous identity values in place except the port
                    // name.
                    this.DeviceInfo.DevicePortNo = portname;
                    // Drops the status prefix, turns newlines into spaces and trims. For example,
                    // "0;ABC\n" becomes "ABC". The same treatment applies to the type, serial
                    // number and date below.
                    this.DeviceInfo.DeviceBrand = info[0].Substring(info[0].IndexOf(";") + 1).Replace('\n', ' ').Trim();
                    this.DeviceInfo.DeviceType = info[1].Substring(info[1].IndexOf(";") + 1).Replace('\n', ' ').Trim(); ;
                    this.DeviceInfo.DeviceSerialNo = info[2].Substring(info[2].IndexOf(";") + 1).Replace('\n', ' ').Trim(); ;
                    this.DeviceInfo.DeviceDateTime = info[3].Substring(info[3].IndexOf(";") + 1).Replace('\n', ' ').Trim(); ;
                    result = true;
                }
                else
                {
                    result = false;
                }
                // Turns "not found" into an exception, so the catch records it in LastException
                // and the finally reports the failure with that exception.
                if (!result)
                    throw new Exception(Messages.S2104);
            }
            catch (Exception exc)
            {
                this.LastException = exc;
                result = false;
            }
            finally
            {
                this.IsBusy = false;
                // The port is closed on every path, including success, so a later download has to
                // run SearchDevice again.
                CleanUpPort();

                // The baud reported is the speed at which SearchDevice stopped, which is still
                // held in speedcounter.
                if (result)
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(true,
                                                                                          portname,
                                                                                          baud[speedcounter],
                                                                                          null));
                else
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", this.LastException));
            }
            return result;
        }
        #endregion IDetectDevice

        #region Communication
        /// <summary>
        /// Overload without progress events, used by DownloadData.
        /// </summary>
        private bool SearchDevice(string PortName)
        {
            return this.SearchDevice(PortName, false);
        }

        /// <summary>
        /// Tries each speed from highest to lowest. At each one it opens the port 8N1 with no
        /// handshake, sends IDN:GET:TYPE and accepts a "0;" reply whose value contains the expected
        /// model text. On success it breaks out with the port still open and speedcounter at the
        /// matching index, and the caller must call CleanUpPort.
        /// </summary>
        private bool SearchDevice(string PortName, bool enableevents)
        {
            int trycount = 0;
            bool detected = false;
            // Cleared so that a stale error is neither reported nor mistaken for the baud-rate
            // error tested below.
            LastException = null;

            try
            {
                this.IsBusy = true;
                // Starts at the last index, 3, which is 115200 baud, and counts down to 0.
                this.speedcounter = baud.Length - 1;
                while (this.speedcounter >= 0)
                {
                    System.Windows.Forms.Application.DoEvents();
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        return false;
                    }

                    // Attempt number shown in the progress event. It is 1 for the first speed
                    // tried and 4 for 9600.
                    trycount++;
                    detected = false;

                    if (enableevents)
                    {
                        this.onScanningDevice(new ScanningDeviceEventArgs(PortName, baud[this.speedcounter], trycount));
                    }

                    if (!this.initialisePort(PortName, this.baud[this.speedcounter], Handshake.None, Parity.None, 8, StopBits.One, 1))
                    {
                        // A speed that the port rejects as out of range for the Baudrate parameter
                        // is skipped and the next lower speed is tried. Any other failure to open
                        // the port aborts the whole search.
                        if (LastException != null && LastException.GetType() == typeof(ArgumentOutOfRangeException) &&
                            ((ArgumentOutOfRangeException)LastException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase))
                        {
                            LastException = null;
                        }
                        else
                            throw (new Exception(Messages.S2106));
                    }
                    else
                    {
                        port.WriteLine("IDN:GET:TYPE");
                        Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                        // No reply, or a reply without the "0;" prefix, means this speed did not
                        // work. The loop then moves to the next lower speed.
                        if (port.BytesToRead > 0)
                        {
                            String test = port.ReadExisting();
                            if (test.StartsWith("0;"))
                            {
                                test = test.Substring(test.IndexOf(";") + 1).Replace('\n', ' ').Trim();
                                // An instrument that answers but reports a different type aborts
                                // the search immediately instead of trying the remaining speeds.
                                if (!test.Contains("SecuTest S4"))
                                {
                                    throw new Exception(Messages.S2112);
                                }
                                detected = true;
                                // The break comes before the decrement, so speedcounter keeps the
                                // index of the speed that answered.
                                if (detected) break;
                            }
                        }
                    }
                    // If no speed matched, the loop ends with speedcounter at -1. baud and
                    // threadsleeptime may only be indexed with it after a successful search.
                    this.speedcounter--;
                }
            }
            catch (Exception exc)
            {
                this.LastException = exc;
                detected = false;
            }

            // Makes sure every failed search leaves an exception in LastException. DownloadData
            // rethrows it.
            if (!detected && LastException == null)
                LastException = new Exception(Messages.S2104);

            if (enableevents)
            {
                if (detected)
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(detected,
                                                                                          PortName,
                                                                                          baud[this.speedcounter],
                                                                                          LastException));
                else
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(detected, "", "", LastException));
            }
            // Reset here although callers set IsBusy again afterwards.
            this.IsBusy = false;
            return detected;
        }
        #endregion

        #region IDownloadMeasurements
        /// <summary>Download measurements from 'GMSecutestBase10' connected on given port.</summary>
        /// <param name="objectType"></param>
        /// <param name="PortName">Name of Port on which instrument is connected.</param>
        /// <param name="fieldSpecs"></param>
        /// <param name="downloadType"></param>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType)
        {
            // The object type, field specs and download type are ignored. Every request goes to
            // the single-port download.
            this.DownloadMeasurements(PortName);
        }

        /// <summary>
        /// Download measurements from 'GMSecutestBase10' connected on given port.
        /// Measurement event is triggered on download complete
        /// </summary>
        /// <param name="PortName">Name of Port on which instrument is connected.</param>
        public void DownloadMeasurements(string PortName)
        {
            // Fetches the translation table, once while the static cache is empty, and then the
            // measurement export, and stores the export in ReceivedData. It ends with
            // DownloadComplete on every path. Parsing happens later, in ProcessDownloadedData.
            string res = "";
            DownloadType = Instrument.DownloadTypes.Measurements;
            bool result = true;

            this.IsBusy = true;
            this.DownloadFinished = false;
            this.DownloadSuccessFull = false;
            this.LastException = null;
            this.DeviceInfo.DevicePortNo = PortName;

            try
            {
                // The translation table is fetched only while no document is cached. Because the
                // cache is static, it is shared with every other instance.
                if (xmllanguagelist == null)
                {
                    // If the device cannot supply the language file, the embedded resource is used
                    // and the download goes on. DownloadData resets LastException and the status
                    // flags when it starts, so a failed language fetch leaves no trace once the
                    // measurement fetch begins.
                    if (DownloadData(PortName, DownloadMode.LanguageData, out res) == false)
                    {
                        xmllanguagelist = new XmlDocument();
                        xmllanguagelist.LoadXml(Properties.Resources.GossenMetraWatt_Base10_Translation);
                    }
                    else
                    {
                        // A trailing "0" after the trimmed text is removed before parsing. For
                        // example, "...</LANGUAGES>0" becomes "...</LANGUAGES>".
                        if (res.Trim().EndsWith("0"))
                            res = res.Trim().Remove(res.Trim().Length - 1);
                        xmllanguagelist = new XmlDocument();
                        xmllanguagelist.LoadXml(res);
                    }
                }

                res = "";
                if (!DownloadData(PortName, DownloadMode.Measurements, out res))
                {
                    throw new Exception(Messages.S2100);
                }
                // Drops any bytes received before the export's opening tag. When the tag is at
                // index 0 or missing, the text is kept unchanged.
                if (res.ToString().IndexOf("<SECUTEST") > 0)
                    ReceivedData = res.ToString().Substring(res.ToString().IndexOf("<SECUTEST"));
                else
                    ReceivedData = res.ToString();
            }
            catch (Exception exc)
            {
                this.LastException = exc;
                result = false;
            }
            finally
            {
                // The port is released again, even though DownloadData already closed it in its
                // own finally block.
                this.IsBusy = false;
                this.CleanUpPort();
                // Both branches mark the download as finished; only the success flag differs.
                if (result)
                {
                    this.DownloadSuccessFull = true;
                    this.DownloadFinished = true;
                }
                else
                {
                    this.DownloadSuccessFull = false;
                    this.DownloadFinished = true;
                }
                this.DownloadComplete();
            }
        }

        /// <summary>
        /// Downloads the data from instrument
        /// </summary>
        /// <param name="portname">Portname</param>
        /// <param name="downloadmode">Download the Translation / Data from instrument</param>
        /// <param name="data">The data downloaded</param>
        /// <returns>true : Download completed / false : Download not completed</returns>
        public bool DownloadData(string portname, DownloadMode downloadmode, out string data)
        {
            // Finds the instrument, sends the request for the selected mode and collects UTF-8
            // text until a closing LANGUAGES or SECUTEST tag arrives. It then cuts the text after
            // that tag. It returns false, with LastException set, on search failure, device error
            // codes, timeout or interrupt, and the port is closed on every exit.
            DownloadType = Instrument.DownloadTypes.Measurements;

            this.ResetInterrupt();
            this.IsBusy = true;
            this.DownloadFinished = false;
            this.DownloadSuccessFull = false;
            this.LastException = null;
            this.DeviceInfo.DevicePortNo = portname;

            try
            {
                // Detect the device
                if (!SearchDevice(portname))
                    throw LastException;

                // Set again because SearchDevice cleared IsBusy before returning.
                this.IsBusy = true;

                StringBuilder sb = new StringBuilder();
                bool retry = true;

                // The command is sent again on each pass until the buffer starts with "<", with a
                // 2 s wait after each send. After that, the loop only reads until a closing tag
                // arrives, or fails after 2 s without data.
                do
                {
                    Application.DoEvents();
                    if (this.IsInterrupted)
                    {
                        this.DownloadSuccessFull = false;
                        this.DownloadFinished = true;
                        data = "";
                        return false;
                    }
                    // Leaves the loop as soon as DownloadFinished is true at the start of a pass.
                    if (this.DownloadFinished) break;
                    if (retry)
                    {
                        // Language mode reads a locale file from the device's storage. Measurement
                        // mode asks for the whole database export.
                        if (downloadmode == DownloadMode.LanguageData)
                            port.WriteLine("FS:FILE:READ nand:0:\\locale\\Measure.xml");
                        else if (downloadmode == DownloadMode.Measurements)
                            port.WriteLine("DATABASE:GET:DATA");
                        Thread.Sleep(2000);
                    }

                    if (port.BytesToRead > 0)
                    {
                        while (port.IsOpen && port.BytesToRead > 0)
                        {
                            // Each chunk is sized to what is buffered at that moment and decoded
                            // as UTF-8 as it is appended.
                            byte[] buffer = new byte[port.BytesToRead];
                            port.Read(buffer, 0, buffer.Length);
                            sb.Append(Encoding.UTF8.GetChars(buffer));

                            // Sleeping between chunks gives more bytes time to arrive, so the
                            // inner loop drains a whole burst before the outer loop checks for
                            // closing tags.
                            Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                            // Progress reports the total number of characters received so far, not
                            // the size of this chunk.
                            this.onReceivingData(new InstrumentEventArgs(sb.Length));
                            Application.DoEvents();

                            if (this.IsInterrupted)
                            {
                                this.DownloadSuccessFull = false;
                                this.DownloadFinished = true;
                                data = "";
                                return false;
                            }
                        }
                        // Once the received text starts with "<", the command is no longer resent.
                        // A reply that does not start with "<", such as an error code, keeps the
                        // resending going.
                        if (retry)
                        {
                            if (sb.ToString().StartsWith("<"))
                            {
                                retry = false;
                            }
                        }
                        // Time of the most recent data, in DateTime ticks of 100 ns, used by the
                        // silence timeout below.
                        LastReceipTime = DateTime.Now.Ticks;
                    }
                    // A tester that stops sending before the closing tag ends the download after
                    // 2 s without data.
                    else if (!retry && DateTime.Now.Ticks - LastReceipTime > 20000000)
                        throw new Exception(Messages.S2111);

                    // These checks run after every pass and match only when the whole buffer is
                    // exactly the code followed by a newline. A code followed by more text is not
                    // recognised here.
                    if (sb.ToString().Equals("200\n"))    // Method not supported
                        throw new NotSupportedException(downloadmode == DownloadMode.LanguageData ?
                                                            "Translations are not supported, please contact your vendor for an update." :
                                                            "Data download are not supported, please contact your vendor.");

                    if (sb.ToString().Equals("201\n"))    // Method argument error
                        throw new ArgumentException(downloadmode == DownloadMode.LanguageData ?
                                                        "Argument exception while downloading translation data" :
                                                        "Argument exception while downloading data");

                    if (sb.ToString().Equals("203\n"))    // Unknown device
                        throw new Exception("Device not found");

                    if (sb.ToString().Equals("204\n"))    // No data available
                        throw new Exception("Data not available");

                    if (sb.ToString().Equals("205\n"))    // General error
                        throw new Exception("An error occured during data transfer");

                    if (sb.ToString().Equals("207\n"))    // File not available
                        throw new Exception("File not found");

                }
                while (!sb.ToString().Contains("</SECUTEST>") && !sb.ToString().Contains("</LANGUAGES>"));

                if (sb.ToString() == "")
                    throw new Exception(Messages.S2100);

                // Keeps the text up to and including the last closing tag of the requested kind.
                // Anything after it is dropped.
                data = sb.ToString();
                if (downloadmode == DownloadMode.LanguageData)
                    data = data.Substring(0, data.LastIndexOf("</LANGUAGES>") + "</LANGUAGES>".Length);
                else
                    data = data.Substring(0, data.LastIndexOf("</SECUTEST>") + "</SECUTEST>".Length);
                return true;
            }
            catch (Exception exc)
            {
                // The error is recorded and the flags are set to finished and unsuccessful. The
                // caller decides whether to fall back or to fail.
                this.LastException = exc;
                data = "";
                this.DownloadSuccessFull = false;
                this.DownloadFinished = true;
                return false;
            }
            finally
            {
                this.IsBusy = false;
                // Runs on every exit, including the interrupt returns inside the loop, so the port
                // is never left open by this method.
                this.CleanUpPort();
            }
        }
        #region ProcessDownloadedData
        /// <summary>Process the given downloaded data.</summary>
        /// <param name="objectType"></param>
        /// <param name="data">Downloaded data.</param>
        /// <param name="fieldSpecs"></param>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            // The object type and field specs are ignored.
            return this.ProcessDownloadedData(data);
        }

        /// <summary>Process the given downloaded data.</summary>
        /// <param name="data">Downloaded data.</param>
        public bool ProcessDownloadedData(string data)
        {
            // Checks the input, extracts the export, picks a parser from the XML layout and runs
            // it. It then copies object data into numbered device-type fields on each measurement.
            // The finally block always raises onProcessingComplete with the success flag and
            // measurementcount, even after the early returns for empty or malformed input.
            bool result = false;

            try
            {
                this.IsBusy = true;
                this._eventArgs.StateMessage = "";
                LastException = null;
                if (string.IsNullOrWhiteSpace(data))
                {
                    // State code read by listeners. Empty or blank input returns false, but the
                    // finally block still raises the completion event.
                    this._eventArgs.StateMessage = "2108";
                    return false;
                }

                XmlDocument doc_meas = new XmlDocument();
                XmlNode node = null;
                // Clears the cached translation document, so the lookups made while parsing load
                // an embedded resource instead of any device-supplied table.
                xmllanguagelist = null;

                try
                {
                    // Keeps the text from the first "<SECUTEST" through the first "</SECUTEST>".
                    // For example, "xx<SECUTEST a='1'>..</SECUTEST>yy" loses the "xx" and "yy". If
                    // either tag is missing, Substring throws and the error is reported as state
                    // 2103.
                    data = data.Substring(data.IndexOf("<SECUTEST"),
                             data.IndexOf("</SECUTEST>") - data.IndexOf("<SECUTEST") + "</SECUTEST>".Length);
                    doc_meas.LoadXml(data);
                }
                catch (Exception exc_xml)
                {
                    this.LastException = new Exception(Messages.S2103 + " - " + exc_xml.Message);
                    this._eventArgs.StateMessage = "2103";
                    return false;
                }

                // A DATABASE element selects the older layout. Without one, the TREE layout
                // handled by ProcessNode_v0201001 is expected.
                node = doc_meas.GetElementsByTagName("DATABASE")[0];
                string firmwareversion = "";
                if (node == null)
                {
                    //Firmware version: 02_01_001
                    List<XmlAttributeCollection> testdevices = new List<XmlAttributeCollection>();
                    List<XmlAttributeCollection> customers = new List<XmlAttributeCollection>();

                    node = doc_meas.GetElementsByTagName("TESTEQUIPMENTLIST")[0];
                    if (node != null)
                    {
                        foreach (XmlNode childnode in node.ChildNodes)
                        {
                            if (childnode.Name.Equals("TESTEQUIPMENT", StringComparison.OrdinalIgnoreCase))
                            {
                                // With several TESTEQUIPMENT elements, the serial number and
                                // firmware of the last one win, while all of them are added to the
                                // list.
                                this.DeviceInfo.DeviceSerialNo = childnode.Attributes["serialno"].Value;
                                firmwareversion = childnode.Attributes["firmware"].Value;
                                testdevices.Add(childnode.Attributes);
                            }
                        }
                        DeviceBrand = InstrumentBrands.GossenMetrawatt;
                    }
                    node = doc_meas.GetElementsByTagName("CUSTOMERLIST")[0];
                    if (node != null)
                    {
                        foreach (XmlNode childnode in node.ChildNodes)
                        {
                            if (childnode.Name.Equals("CUSTOMER", StringComparison.OrdinalIgnoreCase))
                            {
                                customers.Add(childnode.Attributes);
                            }
                        }
                    }

                    // Reset so that a language table from an earlier export is not reused. It is
                    // set only when this export carries its own.
                    xmllanguagenode = null;
                    node = doc_meas.GetElementsByTagName("sl:LANGUAGES")[0];
                    if (node != null)
                    {
                        xmllanguagenode = node;
                    }

                    node = doc_meas.GetElementsByTagName("TREE")[0];
                    if (node != null)
                    {
                        // Only the part before the first "." is checked. "02.01.001" gives "02"
                        // and is accepted, while "04.00" or an empty firmware string is rejected
                        // with FirmwareNotSupported. Without a TREE element, nothing is parsed and
                        // no error is raised.
                        string[] firmwarecode = firmwareversion.Split('.');
                        if (new List<string>() { "02", "03" }.Contains(firmwarecode[0]))
                        {
                            // The culture must be chosen before parsing, because every
                            // GetTextForCode call during the walk uses the static language field.
                            SetCulture(FirmwareVersion.Version_02_01_001);
                            foreach (XmlNode childnode in node.ChildNodes)
                            {
                                // Each top-level child of TREE starts with no device. A DEVICE
                                // element found lower down applies only to its own subtree.
                                ProcessNode_v0201001(childnode, testdevices, customers, null);
                            }
                        }
                        else
                        {
                            throw new Exception(String.Format(Messages.FirmwareNotSupported, firmwareversion, DeviceType));
                        }
                    }
                }
                else
                {
                    // The older layout always uses the older translation resource and culture
                    // table.
                    SetCulture(FirmwareVersion.Version_1);
                    foreach (XmlNode childnode in node.ChildNodes)
                    {
                        ProcessNode(childnode);
                    }
                }

                // Runs after either parser, so device and customer data assigned when a TESTRESULT
                // finishes are included. Null object fields are stored as empty strings under the
                // keys "1" to "11".
                foreach (Measurement meas in this.Measurements)
                {
                    if (meas != null)
                        if (meas.Object != null)
                        {
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", ((MeasurementObject02)meas.Object).ObjectID ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", ((MeasurementObject02)meas.Object).ObjectDescription ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", ((MeasurementObject02)meas.Object).ObjectBrand ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("4", ((MeasurementObject02)meas.Object).ObjectType ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("5", ((MeasurementObject02)meas.Object).ObjectSerialNo ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("6", ((MeasurementObject02)meas.Object).Relation ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("7", ((MeasurementObject02)meas.Object).Relation_Name ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("8", ((MeasurementObject02)meas.Object).Address ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("9", ((MeasurementObject02)meas.Object).Zipcode ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("10", ((MeasurementObject02)meas.Object).Place ?? ""));
                            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("11", ((MeasurementObject02)meas.Object).Remarks ?? ""));
                        }
                }
                InstrumentEventArgs ev = new InstrumentEventArgs(0, measurementcount, (Measurement)null);

                result = true;
                // Reports the running counter, which includes measurements stored by earlier calls
                // on this instance.
                MeasurementCount = measurementcount;
            }
            catch (Exception exc)
            {
                this.LastException = exc;
                result = false;
            }
            finally
            {
                this.IsBusy = false;
                // The event arguments are filled in on success and failure alike, before the
                // completion event fires.
                this._eventArgs.DownloadSuccessFull = result;
                this._eventArgs.Length = this.measurementcount;
                this._eventArgs.MeasurementCount = this.measurementcount;
                onProcessingComplete(this._eventArgs);
            }
            return result;
        }

        /// <summary>
        /// Handles one element of the older layout by name, then visits its children, then, when
        /// the element is MEASUREMENT, stores the values gathered for it. Because the handling
        /// happens before the children are visited, CUSTOMER and TESTDEVICE elements must come
        /// before the MEASUREMENT elements they apply to.
        /// </summary>
        private void ProcessNode(XmlNode node)
        {
            bool processchild = true;
            // Grows meas by doubling when the next slot would be out of range. For example, a
            // length of 4 with 4 measurements stored becomes 8, with the first 4 copied over.
            if (meas.Length == this.measurementcount)
            {
                Measurement[] tempmeas = new Measurement[meas.Length * 2];
                meas.CopyTo(tempmeas, 0);
                meas = new Measurement[tempmeas.Length];
                tempmeas.CopyTo(meas, 0);
            }

            #region operations
            // The attributes are remembered and applied to every later measurement until another
            // element of the same name replaces them.
            if (node.Name.Equals("CUSTOMER", StringComparison.OrdinalIgnoreCase))
            {
                customerattributes = node.Attributes;
            }
            else if (node.Name.Equals("TESTDEVICE", StringComparison.OrdinalIgnoreCase))
            {
                testdeviceattributes = node.Attributes;
            }
            else if (node.Name.Equals("GROUP", StringComparison.OrdinalIgnoreCase))
            {

            }
            else if (node.Name.Equals("MEASUREMENT", StringComparison.OrdinalIgnoreCase))
            {
                // Creates the measurement in the current slot. measurementcount only advances
                // after the children have been visited, so LIMIT, M_VALUE and the other child
                // elements add to this measurement's value list.
                meas[measurementcount] = new Measurement(Measurement.ObjectTypes.FM_Device);
                setObject(ref this.meas[measurementcount], testdeviceattributes, customerattributes);

                try
                {
                    DateTime time;
                    // An unparseable time leaves Time and Date unset. The catch also covers a
                    // missing time attribute.
                    if (DateTime.TryParse(node.Attributes["time"].Value, out time))
                    {
                        meas[measurementcount].Time = time.TimeOfDay.ToString();
                        meas[measurementcount].Date = time.Date.ToString();
                    }
                }
                catch { }

                // The measurement's own info is preferred. If it is blank, the info of the most
                // recent TESTDEVICE is used, if one was seen.
                if (!String.IsNullOrWhiteSpace(node.Attributes["info"].Value))
                {
                    meas[measurementcount].Note = node.Attributes["info"].Value;
                }
                else if (testdeviceattributes != null)
                {
                    meas[measurementcount].Note = testdeviceattributes["info"].Value;
                }

                // "0" means passed and maps to 1. Any other value maps to 2, which is the same
                // pairing GetMeasurementResult uses for passed and failed.
                meas[measurementcount].Result = node.Attributes["passed"].Value.Equals("0") ? 1 : 2;
            }
            else if (node.Name.Equals("CLASSIFICATION", StringComparison.OrdinalIgnoreCase))
            {
                // "1" marks the name and value as codes to look up in the translation table.
                // Otherwise they are used as written.
                if (node.Attributes["toTranslate"].Value.Equals("1"))
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                GetTextForCode(language, node.Attributes["name"].Value, FirmwareVersion.Version_1),
                                                                GetTextForCode(language, node.Attributes["value"].Value, FirmwareVersion.Version_1),
                                                                "", null, null, Messages.Generic_Classification));
                }
                else
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                node.Attributes["name"].Value,
                                                                node.Attributes["value"].Value,
                                                                "", null, null, Messages.Generic_Classification));
                }
            }
            else if (node.Name.Equals("MEASUREMENT_STEP", StringComparison.OrdinalIgnoreCase))
            {
                // The step text becomes the group name. For function TS1001, a passed step ("0")
                // adds one value with the translated function name and the passed text. Other
                // functions add nothing here; their values come from child elements.
                measurementgroup = node.Attributes["txt"].Value;
                if (node.Attributes["function"].Value.Equals("TS1001", StringComparison.OrdinalIgnoreCase))
                {
                    if (node.Attributes["passed"].Value.Equals("0"))
                    {
                        measurementvalues.Add(new MeasurementValue(null,
                                                                GetTextForCode(language, node.Attributes["function"].Value, FirmwareVersion.Version_1),
                                                                Messages.Result_Passed, "", null, null, measurementgroup));
                    }
                }
            }
            else if (node.Name.Equals("SIGHT_CHECK", StringComparison.OrdinalIgnoreCase))
            {
                // A sight check is recorded only when its answer is not "0", and then always as
                // failed under the current group.
                if (!node.Attributes["answer"].Value.Equals("0"))
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                        node.Attributes["question"].Value,
                                                                        Messages.Result_Failed,
                                                                        "", null, null, measurementgroup));
                }
            }
            else if (node.Name.Equals("LIMIT", StringComparison.OrdinalIgnoreCase))
            {
                // Scales the limit by 10^-si and rounds it to the given precision, away from zero.
                // For example, value "1500" with si 3 and precision 1 gives 1.5. The result is
                // attached to the most recently added value, so an M_VALUE must come before its
                // LIMIT.
                double value = 0;
                // When the current culture uses "," as its decimal separator, the "." in the
                // device's number is replaced with StringParser's separator before parsing.
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                    value = Math.Round(StringParser.ParseFloat(node.Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator)) / Math.Pow(10, int.Parse(node.Attributes["si"].Value)), int.Parse(node.Attributes["precision"].Value), MidpointRounding.AwayFromZero);
                else
                    value = Math.Round(StringParser.ParseFloat(node.Attributes["value"].Value) / Math.Pow(10, int.Parse(node.Attributes["si"].Value)), int.Parse(node.Attributes["precision"].Value), MidpointRounding.AwayFromZero);
                getSIPrefix(int.Parse(node.Attributes["si"].Value));

                // Ranges 1 and 2 set the lower limit and 3 and 4 the upper limit. Ranges 5 to 8 do
                // the same with the absolute value. Any other range leaves the limits unchanged.
                switch (int.Parse(node.Attributes["range"].Value))
                {
                    case 1:
                        measurementvalues[measurementvalues.Count - 1].LowerLimitValue = value;
                        break;
                    case 2:
                        measurementvalues[measurementvalues.Count - 1].LowerLimitValue = value;
                        break;
                    case 3:
                        measurementvalues[measurementvalues.Count - 1].UpperLimitValue = value;
                        break;
                    case 4:
                        measurementvalues[measurementvalues.Count - 1].UpperLimitValue = value;
                        break;
                    case 5:
                        measurementvalues[measurementvalues.Count - 1].LowerLimitValue = Math.Abs(value);
                        break;
                    case 6:
                        measurementvalues[measurementvalues.Count - 1].LowerLimitValue = Math.Abs(value);
                        break;
                    case 7:
                        measurementvalues[measurementvalues.Count - 1].UpperLimitValue = Math.Abs(value);
                        break;
                    case 8:
                        measurementvalues[measurementvalues.Count - 1].UpperLimitValue = Math.Abs(value);
                        break;
                }
            }
            else if (node.Name.Equals("PARAM", StringComparison.OrdinalIgnoreCase))
            {

            }
            else if (node.Name.Equals("M_VALUE", StringComparison.OrdinalIgnoreCase))
            {
                // Uses the same scaling as LIMIT but keeps the result as text. For example,
                // "0.123" with si -3 and precision 2 gives 0.123 / 0.001 = 123, shown as "123",
                // with a unit of "m" plus the unit attribute.
                string tempvalue = "";

                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                    tempvalue = Math.Round(StringParser.ParseFloat(node.Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator)) /
                                                                        Math.Pow(10, int.Parse(node.Attributes["si"].Value)), int.Parse(node.Attributes["precision"].Value), MidpointRounding.AwayFromZero).ToString();
                else
                    tempvalue = Math.Round(StringParser.ParseFloat(node.Attributes["value"].Value) /
                                                                        Math.Pow(10, int.Parse(node.Attributes["si"].Value)), int.Parse(node.Attributes["precision"].Value), MidpointRounding.AwayFromZero).ToString();

                // rsign "1" marks the reading as above the measuring range, giving "> ", and "2"
                // as below it, giving "< ". Any other rsign leaves the number as it is.
                if (node.Attributes["rsign"].Value.Equals("1", StringComparison.OrdinalIgnoreCase))
                {
                    tempvalue = "> " + tempvalue;
                }
                else if (node.Attributes["rsign"].Value.Equals("2", StringComparison.OrdinalIgnoreCase))
                {
                    tempvalue = "< " + tempvalue;
                }
                // The grandparent element must carry a step_type attribute. Type "3" adds every
                // value, and other step types add only values marked main="1".
                if (node.ParentNode.ParentNode.Attributes["step_type"].Value.Equals("3", StringComparison.OrdinalIgnoreCase))
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                GetTextForCode(language, node.Attributes["name"].Value, FirmwareVersion.Version_1),
                                                                tempvalue,
                                                                getSIPrefix(int.Parse(node.Attributes["si"].Value)) + node.Attributes["unit"].Value,
                                                                null, null, measurementgroup));
                }
                else
                {
                    if (node.Attributes["main"].Value.Equals("1", StringComparison.OrdinalIgnoreCase))
                    {
                        measurementvalues.Add(new MeasurementValue(null,
                                                                    GetTextForCode(language, node.Attributes["name"].Value, FirmwareVersion.Version_1),
                                                                    tempvalue,
                                                                    getSIPrefix(int.Parse(node.Attributes["si"].Value)) + node.Attributes["unit"].Value,
                                                                    null, null, measurementgroup));
                    }
                }
            }
            #endregion
            // TUPLE children are visited only when main is "1". Every other element always has its
            // children visited.
            if (node.Name.Equals("TUPLE", StringComparison.OrdinalIgnoreCase))
            {
                if (node.Attributes["main"].Value.Equals("1", StringComparison.OrdinalIgnoreCase))
                {
                    processchild = true;
                }
                else
                {
                    processchild = false;
                }
            }
            else
            {
                processchild = true;
            }

            if (processchild)
            {
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    ProcessNode(childnode);
                }
            }

            // Moves the gathered values onto the finished measurement and starts a fresh list, so
            // the next measurement begins with no values.
            if (node.Name.Equals("MEASUREMENT", StringComparison.OrdinalIgnoreCase))
            {
                if (meas[measurementcount] != null)
                {
                    meas[measurementcount].Values = measurementvalues.ToArray();
                    meas[measurementcount].ValueCount = measurementvalues.Count;
                    measurementvalues = new List<MeasurementValue>();
                    measurementcount++;
                }
            }
        }

        /// <summary>
        /// Handles one element of the newer TREE layout with the same visit-then-store pattern as
        /// ProcessNode. The current device is passed as a parameter instead of being kept in a
        /// field, so a DEVICE element affects only the TESTRESULT elements below it. NUMERIC_PARAM
        /// and M_VALUE are handled fully here and their children are not visited.
        /// </summary>
        private void ProcessNode_v0201001(XmlNode node, List<XmlAttributeCollection> testdevices, List<XmlAttributeCollection> customers, Device device)
        {
            // Starts as the device from the caller. A DEVICE element replaces it, and the
            // replacement is passed on to this node's children only.
            Device _device = device;
            bool processchild = true;
            // Same doubling growth as in ProcessNode, checked before any TESTRESULT can write to
            // the next slot.
            if (meas.Length == this.measurementcount)
            {
                Measurement[] tempmeas = new Measurement[meas.Length * 2];
                meas.CopyTo(tempmeas, 0);
                meas = new Measurement[tempmeas.Length];
                tempmeas.CopyTo(meas, 0);
            }

            #region operations
            if (node.Name.Equals("DEVICE", StringComparison.OrdinalIgnoreCase))
            {
                _device = new Device(node.Attributes["costcentre"].Value,
                                     node.Attributes["customerref"].Value,
                                     node.Attributes["department"].Value,
                                     node.Attributes["guid"].Value,
                                     node.Attributes["id"].Value,
                                     node.Attributes["info"].Value,
                                     node.Attributes["manufacturer"].Value,
                                     node.Attributes["protection_class"].Value,
                                     node.Attributes["retest_interval"].Value,
                                     node.Attributes["serialno"].Value,
                                     node.Attributes["txt"].Value,
                                     node.Attributes["type"].Value);
            }
            else if (node.Name.Equals("PROPERTY", StringComparison.OrdinalIgnoreCase) ||
                        node.Name.Equals("BUILDING", StringComparison.OrdinalIgnoreCase) ||
                        node.Name.Equals("FLOOR", StringComparison.OrdinalIgnoreCase) ||
                        node.Name.Equals("ROOM", StringComparison.OrdinalIgnoreCase))
            {
            }
            else if (node.Name.Equals("TESTRESULT", StringComparison.OrdinalIgnoreCase))
            {
                meas[measurementcount] = new Measurement(Measurement.ObjectTypes.FM_Device);
                // Every measurement gets the first test equipment and the first customer.
                // FirstOrDefault gives null for an empty list, and setObject then skips that part.
                setObject(ref this.meas[measurementcount], testdevices.FirstOrDefault(), customers.FirstOrDefault());

                try
                {
                    DateTime time;
                    if (DateTime.TryParse(node.Attributes["time"].Value, out time))
                    {
                        meas[measurementcount].Time = time.TimeOfDay.ToString();
                        meas[measurementcount].Date = time.Date.ToString();
                    }
                }
                catch { }

                // The result's own info is preferred. The fallback reads testdeviceattributes,
                // which only ProcessNode assigns.
                if (!String.IsNullOrWhiteSpace(node.Attributes["info"].Value))
                {
                    meas[measurementcount].Note = node.Attributes["info"].Value;
                }
                else if (testdeviceattributes != null)
                {
                    meas[measurementcount].Note = testdeviceattributes["info"].Value;
                }

                // Maps the text result to a number: passed is 1, failed is 2, skipped is 3, and
                // anything else is 0.
                meas[measurementcount].Result = GetMeasurementResult(node.Attributes["passed"].Value);
            }
            else if (node.Name.Equals("CLASSIFICATION", StringComparison.OrdinalIgnoreCase))
            {
                // This layout marks translatable codes with "true" instead of "1".
                if (node.Attributes["toTranslate"].Value.Equals("true"))
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                GetTextForCode(language, node.Attributes["name"].Value, FirmwareVersion.Version_02_01_001),
                                                                GetTextForCode(language, node.Attributes["value"].Value, FirmwareVersion.Version_02_01_001),
                                                                "", null, null, Messages.Generic_Classification));
                }
                else
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                node.Attributes["name"].Value,
                                                                node.Attributes["value"].Value,
                                                                "", null, null, Messages.Generic_Classification));
                }
            }
            else if (node.Name.Equals("SIGHT_CHECK_STEP", StringComparison.OrdinalIgnoreCase))
            {
                measurementgroup = node.Attributes["txt"].Value;
            }
            else if (node.Name.Equals("SIGHT_CHECK", StringComparison.OrdinalIgnoreCase))
            {
                // Recorded as failed unless the failed attribute is "false", compared without
                // regard to case. A missing attribute throws.
                if (!node.Attributes["failed"].Value.Equals("false", StringComparison.OrdinalIgnoreCase))
                {
                    measurementvalues.Add(new MeasurementValue(null,
                                                                        node.Attributes["question"].Value,
                                                                        Messages.Result_Failed,
                                                                        "", null, null, measurementgroup));
                }
            }
            else if (node.Name.Equals("MEASUREMENT_STEP_MULTI", StringComparison.OrdinalIgnoreCase))
            {
                measurementgroup = node.Attributes["txt"].Value;
            }
            else if (node.Name.Equals("MEASUREMENT_STEP_SINGLE", StringComparison.OrdinalIgnoreCase))
            {
                measurementgroup = node.Attributes["txt"].Value;
            }
            else if (node.Name.Equals("MEASUREMENT_STEP_USER_RATED", StringComparison.OrdinalIgnoreCase))
            {
                measurementgroup = node.Attributes["txt"].Value;
            }
            else if (node.Name.Equals("NUMERIC_PARAM", StringComparison.OrdinalIgnoreCase))
            {
                // The value is kept as the device's text, with only the decimal separator swapped
                // and no scaling. The unit is the symbols of the cm:Prefix and cm:Unit children
                // joined together, for example "k" and "V" giving "kV". If a child appears more
                // than once, the last one wins.
                string prefix = "";
                string unit = "";
                string value = "";
                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                {
                    value = node.Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator);
                }
                else
                {
                    value = node.Attributes["value"].Value;
                }
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Name.Equals("cm:Prefix", StringComparison.OrdinalIgnoreCase))
                    {
                        prefix = node.ChildNodes[i].Attributes["symbol"].Value;
                    }
                    else if (node.ChildNodes[i].Name.Equals("cm:Unit", StringComparison.OrdinalIgnoreCase))
                    {
                        unit = node.ChildNodes[i].Attributes["symbol"].Value;
                    }
                }
                measurementvalues.Add(new MeasurementValue(null,
                                                            GetTextForCode(language, node.Attributes["identifier"].Value, FirmwareVersion.Version_02_01_001),
                                                            value,
                                                            prefix + unit, null, null, measurementgroup));

                // The children have already been read above, so they are not visited again.
                processchild = false;
            }
            else if (node.Name.Equals("SELECTION_PARAM", StringComparison.OrdinalIgnoreCase))
            {
                // <SELECTION_PARAM status="okay" identifier="TRUME_STATUS" value="7" value_str="Success" />

                measurementvalues.Add(new MeasurementValue(null,
                                                            GetTextForCode(language, node.Attributes["identifier"].Value, FirmwareVersion.Version_02_01_001),
                                                            GetTextForCode(language, node.Attributes["value_str"].Value, FirmwareVersion.Version_02_01_001),
                                                            "", null, null, measurementgroup));
            }
            else if (node.Name.Equals("GROUP", StringComparison.OrdinalIgnoreCase))
            {

            }
            else if (node.Name.Equals("M_VALUE", StringComparison.OrdinalIgnoreCase))
            {
                // The value is kept as the device's text with only the separator swapped. Limits
                // are converted into the value's own prefix, so that limits and value share one
                // unit when they are compared.
                string prefix = "";
                string unit = "";
                string value = "";
                // Both stay 0, meaning the base unit, when there is no cm:Prefix child or its
                // factorAsPowerOfTen cannot be parsed.
                int prefix10power = 0, limitprefix10power = 0;
                double? lowerlimitvalue = null, upperlimitvalue = null;

                if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                {
                    value = node.Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator);
                }
                else
                {
                    value = node.Attributes["value"].Value;
                }
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (node.ChildNodes[i].Name.Equals("cm:Prefix", StringComparison.OrdinalIgnoreCase))
                    {
                        prefix = node.ChildNodes[i].Attributes["symbol"].Value;

                        try
                        {
                            prefix10power = Int32.Parse(node.ChildNodes[i].Attributes["factorAsPowerOfTen"].Value);
                        }
                        catch { }
                    }
                    else if (node.ChildNodes[i].Name.Equals("cm:Unit", StringComparison.OrdinalIgnoreCase))
                    {
                        unit = node.ChildNodes[i].Attributes["symbol"].Value;
                    }
                    else if (node.ChildNodes[i].Name.Equals("SIMPLE_LIMIT", StringComparison.OrdinalIgnoreCase))
                    {
                        // The limit's own prefix is read from the limit element's children before
                        // its value is converted.
                        int pow = 0;
                        double powvalue = 0;
                        for (pow = 0; pow < node.ChildNodes[i].ChildNodes.Count; pow++)
                        {
                            if (node.ChildNodes[i].ChildNodes[pow].Name.Equals("cm:Prefix", StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    limitprefix10power = Int32.Parse(node.ChildNodes[i].ChildNodes[pow].Attributes["factorAsPowerOfTen"].Value);
                                }
                                catch { }
                            }
                        }
                        // GreaterThanOrEqualTo gives the lower limit and LessThanOrEqualTo the
                        // upper limit. Any other tendency is ignored.
                        if (node.ChildNodes[i].Attributes["limitTendency"].Value.Equals("GreaterThanOrEqualTo", StringComparison.OrdinalIgnoreCase))
                        {
                            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                            {
                                lowerlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator));
                            }
                            else
                            {
                                lowerlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value);
                            }

                            // Converts the limit into the value's prefix with powval = limit
                            // exponent minus value exponent. For example, a value in milli (-3)
                            // and a limit with no prefix (0) give powval 3, so a limit of 1
                            // becomes 1000 milli-units. Limits of 0 or below are kept as parsed.
                            if (lowerlimitvalue > 0 && (prefix10power != limitprefix10power))
                            {
                                int powval = 0;

                                if (limitprefix10power > prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }
                                else if (limitprefix10power < prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }

                                powvalue = Math.Pow(10, powval);
                                lowerlimitvalue = lowerlimitvalue * powvalue;
                            }
                        }
                        else if (node.ChildNodes[i].Attributes["limitTendency"].Value.Equals("LessThanOrEqualTo", StringComparison.OrdinalIgnoreCase))
                        {
                            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                            {
                                upperlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator));
                            }
                            else
                            {
                                upperlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value);
                            }

                            // Same conversion as for the lower limit. For example, a value in kilo
                            // (3) and a limit in the base unit (0) give powval -3, so 500 becomes
                            // 0.5.
                            if (upperlimitvalue > 0 && (prefix10power != limitprefix10power))
                            {
                                int powval = 0;

                                if (limitprefix10power > prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }
                                else if (limitprefix10power < prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }

                                powvalue = Math.Pow(10, powval);
                                upperlimitvalue = upperlimitvalue * powvalue;
                            }
                        }
                    }
                    else if (node.ChildNodes[i].Name.Equals("CONDITIONAL_LIMIT", StringComparison.OrdinalIgnoreCase) ||
                             node.ChildNodes[i].Name.Equals("FORMULA_LIMIT", StringComparison.OrdinalIgnoreCase))
                    {
                        // Conditional and formula limits are read the same way as simple ones: the
                        // limit's own prefix first, then its value and tendency.
                        int pow = 0;
                        double powvalue = 0;
                        for (pow = 0; pow < node.ChildNodes[i].ChildNodes.Count; pow++)
                        {
                            if (node.ChildNodes[i].ChildNodes[pow].Name.Equals("cm:Prefix", StringComparison.OrdinalIgnoreCase))
                            {
                                try
                                {
                                    limitprefix10power = Int32.Parse(node.ChildNodes[i].ChildNodes[pow].Attributes["factorAsPowerOfTen"].Value);
                                }
                                catch { }
                            }
                        }
                        if (node.ChildNodes[i].Attributes["limitTendency"].Value.Equals("GreaterThanOrEqualTo", StringComparison.OrdinalIgnoreCase))
                        {
                            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                            {
                                lowerlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator));
                            }
                            else
                            {
                                lowerlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value);
                            }

                            if (lowerlimitvalue > 0 && (prefix10power != limitprefix10power))
                            {
                                int powval = 0;

                                if (limitprefix10power > prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }
                                else if (limitprefix10power < prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }

                                powvalue = Math.Pow(10, powval);
                                lowerlimitvalue = lowerlimitvalue * powvalue;
                            }
                        }
                        else if (node.ChildNodes[i].Attributes["limitTendency"].Value.Equals("LessThanOrEqualTo", StringComparison.OrdinalIgnoreCase))
                        {
                            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Equals(","))
                            {
                                upperlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value.Replace(".", StringParser.NumberDecimalSeparator));
                            }
                            else
                            {
                                upperlimitvalue = (double)StringParser.ParseFloat(node.ChildNodes[i].Attributes["value"].Value);
                            }

                            if (upperlimitvalue > 0 && (prefix10power != limitprefix10power))
                            {
                                int powval = 0;

                                if (limitprefix10power > prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }
                                else if (limitprefix10power < prefix10power)
                                {
                                    powval = limitprefix10power - prefix10power;
                                }

                                powvalue = Math.Pow(10, powval);
                                upperlimitvalue = upperlimitvalue * powvalue;
                            }
                        }
                    }
                }
                // OutOfRange_Over gives "> " and OutOfRange_Under gives "< " in front of the
                // value. Other results leave it unchanged.
                if (node.Attributes["rangerResult"].Value.Equals("OutOfRange_Over", StringComparison.OrdinalIgnoreCase))
                {
                    value = "> " + value;
                }
                else if (node.Attributes["rangerResult"].Value.Equals("OutOfRange_Under", StringComparison.OrdinalIgnoreCase))
                {
                    value = "< " + value;
                }
                // The value is added with both limits, which stay null when no matching limit
                // child was found.
                measurementvalues.Add(new MeasurementValue(null,
                                                            GetTextForCode(language, node.Attributes["identifier"].Value, FirmwareVersion.Version_02_01_001),
                                                            value,
                                                            prefix + unit,
                                                            lowerlimitvalue, upperlimitvalue,
                                                            measurementgroup));
                processchild = false;
            }
            else if (node.Name.Equals("TUPLE", StringComparison.OrdinalIgnoreCase))
            {
                // Only a TUPLE with worst="true" has its children visited, so the other rows of
                // the tuple add no values.
                if (node.Attributes["worst"].Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    processchild = true;
                }
                else
                {
                    processchild = false;
                }
            }
            #endregion

            if (processchild)
            {
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    ProcessNode_v0201001(childnode, testdevices, customers, _device);
                }
            }

            // When a TESTRESULT finishes, its values are stored. If it lies under a DEVICE, the
            // device's fields replace the test-equipment fields that setObject copied. The
            // customer whose id matches the device's customerref replaces the address fields. Here
            // Relation takes the customer's txt, while setObject puts the customer id there.
            if (node.Name.Equals("TESTRESULT", StringComparison.OrdinalIgnoreCase))
            {
                if (meas[measurementcount] != null)
                {
                    meas[measurementcount].Values = measurementvalues.ToArray();
                    meas[measurementcount].ValueCount = measurementvalues.Count;
                    if (_device != null)
                    {
                        XmlAttributeCollection atr = null;
                        try
                        {
                            // A customer without an id attribute makes the lookup throw. The catch
                            // leaves atr null, so only the device fields are applied.
                            atr = customers.Find(x => x.GetNamedItem("id").Value.Equals(_device.CustomerRef, StringComparison.OrdinalIgnoreCase));
                        }
                        catch { }
                        if (atr != null)
                        {
                            ((MeasurementObject02)meas[measurementcount].Object).Address = atr["street"].Value;
                            ((MeasurementObject02)meas[measurementcount].Object).Relation = atr["txt"].Value;
                            ((MeasurementObject02)meas[measurementcount].Object).Relation_Name = atr["txt"].Value;
                            ((MeasurementObject02)meas[measurementcount].Object).Zipcode = atr["zip"].Value;
                            ((MeasurementObject02)meas[measurementcount].Object).Place = atr["city"].Value;
                        }
                        ((MeasurementObject02)meas[measurementcount].Object).ObjectBrand = _device.Manufacturer;
                        ((MeasurementObject02)meas[measurementcount].Object).ObjectType = _device.Type;
                        ((MeasurementObject02)meas[measurementcount].Object).ObjectID = _device.ID;
                        ((MeasurementObject02)meas[measurementcount].Object).ObjectDescription = _device.Txt;
                        ((MeasurementObject02)meas[measurementcount].Object).ObjectSerialNo = _device.Serialno;
                        ((MeasurementObject02)meas[measurementcount].Object).Remarks = _device.Info;
                    }
                    measurementvalues = new List<MeasurementValue>();
                    measurementcount++;
                }
            }
        }

        /// <summary>
        /// Maps a power-of-ten exponent, in steps of three from -12 to 12, to its metric prefix
        /// letter. For example, -6 gives "µ" and 3 gives "k". Zero and any other exponent give an
        /// empty string.
        /// </summary>
        private string getSIPrefix(int value)
        {
            switch (value)
            {
                case -12:
                    return "p";
                case -9:
                    return "n";
                case -6:
                    return "µ";
                case -3:
                    return "m";
                case 3:
                    return "k";
                case 6:
                    return "M";
                case 9:
                    return "G";
                case 12:
                    return "T";
            }
            return "";
        }

        /// <summary>
        /// Copies the test-device attributes (id, manufacturer, type, txt, serialno, info) and the
        /// customer attributes (id, txt, street, city, zip) onto the measurement object. A missing
        /// attribute leaves its field untouched. Only FM_Device measurements are filled; other
        /// types are left as they are.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, XmlAttributeCollection values, XmlAttributeCollection customervalues)
        {
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                if (values != null)
                {
                    if (values["id"] != null)
                    {
                        ((MeasurementObject02)meas.Object).ObjectID = values["id"].Value;
                    }
                    if (values["manufacturer"] != null)
                    {
                        ((MeasurementObject02)meas.Object).ObjectBrand = values["manufacturer"].Value;
                    }
                    if (values["type"] != null)
                    {
                        ((MeasurementObject02)meas.Object).ObjectType = values["type"].Value;
                    }
                    if (values["txt"] != null)
                    {
                        ((MeasurementObject02)meas.Object).ObjectDescription = values["txt"].Value;
                    }
                    if (values["serialno"] != null)
                    {
                        ((MeasurementObject02)meas.Object).ObjectSerialNo = values["serialno"].Value;
                    }
                    if (values["info"] != null)
                    {
                        ((MeasurementObject02)meas.Object).Remarks = values["info"].Value;
                    }
                }
                if (customervalues != null)
                {
                    if (customervalues["id"] != null)
                    {
                        ((MeasurementObject02)meas.Object).Relation = customervalues["id"].Value;
                    }
                    if (customervalues["txt"] != null)
                    {
                        ((MeasurementObject02)meas.Object).Relation_Name = customervalues["txt"].Value;
                    }
                    if (customervalues["street"] != null)
                    {
                        ((MeasurementObject02)meas.Object).Address = customervalues["street"].Value;
                    }
                    if (customervalues["city"] != null)
                    {
                        ((MeasurementObject02)meas.Object).Place = customervalues["city"].Value;
                    }
                    if (customervalues["zip"] != null)
                    {
                        ((MeasurementObject02)meas.Object).Zipcode = customervalues["zip"].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Provides the device details of the instrument
        /// </summary>
        /// <returns>Instrument details in string</returns>
        public override string ToString()
        {
            // Builds a five-line text from DeviceInfo, which holds values only after a successful
            // Detect(string).
            return String.Format("Port: {0}" + Environment.NewLine +
                                "Brand: {1}" + Environment.NewLine +
                                "Type: {2}" + Environment.NewLine +
                                "Serial no: {3}" + Environment.NewLine +
                                "Date : {4}",
                                this.DeviceInfo.DevicePortNo,
                                this.DeviceInfo.DeviceBrand,
                                this.DeviceInfo.DeviceType,
                                this.DeviceInfo.DeviceSerialNo,
                                this.DeviceInfo.DeviceDateTime);
        }

        /// <summary>
        /// Case-insensitive mapping: passed and usersetpassed give 1, failed and usersetfailed give
        /// 2, skipped gives 3. Blank, unrated, cancelled and unknown texts give 0.
        /// </summary>
        private int GetMeasurementResult(string passed)
        {
            if (string.IsNullOrWhiteSpace(passed))
                return 0;

            if (passed.Equals("passed", StringComparison.OrdinalIgnoreCase))
                return 1;

            if (passed.Equals("unrated", StringComparison.OrdinalIgnoreCase))
                return 0;

            if (passed.Equals("cancelled", StringComparison.OrdinalIgnoreCase))
                return 0;

            if (passed.Equals("failed", StringComparison.OrdinalIgnoreCase))
                return 2;

            if (passed.Equals("skipped", StringComparison.OrdinalIgnoreCase))
                return 3;

            if (passed.Equals("usersetpassed", StringComparison.OrdinalIgnoreCase))
                return 1;

            if (passed.Equals("usersetfailed", StringComparison.OrdinalIgnoreCase))
                return 2;

            return 0;
        }

        /// <summary>
        /// Same mapping as GetMeasurementResult, but it returns localised result text; unknown
        /// input gives the unknown text.
        /// </summary>
        private string GetResultString(string passed)
        {
            if (string.IsNullOrWhiteSpace(passed))
                return Messages.Result_Unknown;

            if (passed.Equals("passed", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_Passed;

            if (passed.Equals("unrated", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_Unknown;

            if (passed.Equals("cancelled", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_Unknown;

            if (passed.Equals("failed", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_Failed;

            if (passed.Equals("skipped", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_NA;

            if (passed.Equals("usersetpassed", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_Passed;

            if (passed.Equals("usersetfailed", StringComparison.OrdinalIgnoreCase))
                return Messages.Result_Failed;

            return Messages.Result_Unknown;
        }

        /// <summary>
        /// Sets the static language field. It first takes the language node: for the older layout
        /// from the cached or embedded document, and for the newer layout from the export or the
        /// newer embedded resource. It then uses the UI culture name if the table lists it exactly,
        /// otherwise the first table culture whose two-letter code equals that name, otherwise the
        /// default culture. If no language node is found, the language stays unchanged.
        /// </summary>
        public static void SetCulture(FirmwareVersion version)
        {
            // Get language from TranslationList
            List<CultureInfo> cultures = new List<CultureInfo>();
            List<CultureInfo> listCultures = null;
            XmlNode node = null;
            if (version == FirmwareVersion.Version_1)
            {
                if (xmllanguagelist == null)
                {
                    xmllanguagelist = new XmlDocument();
                    xmllanguagelist.LoadXml(Properties.Resources.GossenMetraWatt_Base10_Translation);
                }
                node = xmllanguagelist.GetElementsByTagName("LANGUAGES")[0];
            }
            else if (version == FirmwareVersion.Version_02_01_001)
            {
                if (xmllanguagenode != null)
                {
                    node = xmllanguagenode;
                }
                else
                {
                    // Loads the newer resource into the shared cache, replacing whatever document
                    // was cached there before.
                    xmllanguagelist = new XmlDocument();
                    xmllanguagelist.LoadXml(Properties.Resources.GossenMetraWatt_Base10_0201001_Translation);
                    node = xmllanguagelist.GetElementsByTagName("sl:LANGUAGES")[0];
                }

            }

            if (node != null)
            {
                bool culturefound = false;
                // Compared as the full culture name, for example "de-DE", against each entry's
                // Culture attribute.
                language = Thread.CurrentThread.CurrentUICulture.Name;
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    // Each language entry needs a Culture attribute holding a valid culture name,
                    // or CultureInfo throws and the parse fails.
                    cultures.Add(new CultureInfo(childnode.Attributes["Culture"].Value));
                    if (childnode.Attributes["Culture"].Value.Equals(language, StringComparison.OrdinalIgnoreCase))
                    {
                        culturefound = true;
                    }
                }
                if (!culturefound)
                {
                    // Compares each entry's two-letter code with the full UI name. So a neutral UI
                    // culture such as "de" picks the first "de-..." entry, while an unlisted
                    // "de-AT" falls through to the default.
                    listCultures = cultures.Where(x => x.TwoLetterISOLanguageName == language).ToList();
                    if (listCultures == null || listCultures.Count == 0)
                    {
                        language = defaultlanguage;
                    }
                    else if (listCultures.Count == 1)
                    {
                        language = listCultures[0].Name;
                    }
                    else if (listCultures.Count > 1)
                    {
                        // With several matches, the first one in table order is taken.
                        language = listCultures[0].Name;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the text for a code. It finds the language entry whose Culture equals culture,
        /// then scans the children of that entry's first child for a Key equal to tscode, and
        /// returns that element's first child value. Both comparisons ignore case. An unknown
        /// culture or code gives an empty string, so an untranslated name shows up blank.
        /// </summary>
        public static string GetTextForCode(string culture, string tscode, FirmwareVersion version)
        {
            XmlNode node = null;
            if (version == FirmwareVersion.Version_1)
            {
                // The older layout loads its resource only while the cache is empty, so it reuses
                // any document already cached, including one downloaded from the device.
                if (xmllanguagelist == null)
                {
                    xmllanguagelist = new XmlDocument();
                    xmllanguagelist.LoadXml(Properties.Resources.GossenMetraWatt_Base10_Translation);
                }
                node = xmllanguagelist.GetElementsByTagName("LANGUAGES")[0];
            }
            else if (version == FirmwareVersion.Version_02_01_001)
            {
                if (xmllanguagenode != null)
                {
                    node = xmllanguagenode;
                }
                else
                {
                    // When the export has no language node, the newer resource is loaded again on
                    // every call.
                    xmllanguagelist = new XmlDocument();
                    xmllanguagelist.LoadXml(Properties.Resources.GossenMetraWatt_Base10_0201001_Translation);
                    node = xmllanguagelist.GetElementsByTagName("sl:LANGUAGES")[0];
                }

            }
            if (node != null)
            {
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    if (childnode.Attributes["Culture"].Value.Equals(culture, StringComparison.OrdinalIgnoreCase))
                    {
                        // Expects each language entry to wrap its text elements in a single first
                        // child. Each text element needs a Key attribute and a text child.
                        foreach (XmlNode tstextnode in childnode.ChildNodes[0].ChildNodes)
                        {
                            if (tstextnode.Attributes["Key"].Value.Equals(tscode, StringComparison.OrdinalIgnoreCase))
                            {
                                return tstextnode.ChildNodes[0].Value;
                            }
                        }
                    }
                }
            }
            return "";
        }
        #endregion // ProcessDownloadedData
        #endregion IDownloadMeasurements
    }
}
