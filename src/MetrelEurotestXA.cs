/*
 * Finds a serial-connected tester by trying each port and baud rate, downloads its location tree
 * and measurement records as one XML string, turns that XML into a tree of measurement data items,
 * and can replace the instrument's structure with one uploaded from such a tree. Detect(string) is
 * the gate for every transfer: it leaves speedcounter on the baud rate that answered, and
 * DownloadMeasurements and UploadResults then reopen the port at baud[speedcounter] through
 * OpenPort. Each exchange writes a command line, sleeps for the per-rate delay in threadsleeptime
 * and reads whatever has arrived, so timing rather than framing decides where a reply ends.
 * ProcessDownloadedData reads the XML layout that DownloadMeasurements builds. Progress,
 * completion and interruption go through base-class notifications and the shared _eventArgs
 * object.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    [Description("Metrel - Eurotest XA")]
    public partial class MetrelEurotestXA : Instrument, IUploadResult, IDownloadMeasurements, IDownloadMeasurementsRS232, IDetectDevice
    {
        #region Fields
        /// <summary>
        /// Raised by the two OnDeviceUploading overloads, with either a position and total or a
        /// status text.
        /// </summary>
        public event DeviceUploadingEventHandler DeviceUploading;
        /// <summary>
        /// Raised at the end of the private UploadResults through OnDeviceUploadingFinished, which
        /// holds it back after an interrupt.
        /// </summary>
        public event DeviceUploadingFinishedEventHandler DeviceUploadingFinished;

        /// <summary>
        /// Detect(string) tries these baud rates in this order and stops at the first one that
        /// answers.
        /// </summary>
        private int[] baud = new int[] { 256000, 115200 };
        /// <summary>
        /// Wait in milliseconds after each command, indexed in parallel with baud, so both arrays
        /// must keep the same length.
        /// </summary>
        private int[] threadsleeptime = new int[] { 300, 300 };

        /// <summary>
        /// This is a field, not a local, because after a successful Detect(string) it holds the
        /// index of the working rate, and later transfers reuse it for both baud and
        /// threadsleeptime.
        /// </summary>
        private int speedcounter;
        /// <summary>
        /// Set from the MNS reply and later replaced by the parsed MNU reply. It is the inclusive
        /// upper bound of both download loops.
        /// </summary>
        private int recordcount;
        #endregion
        #region Constructor
        /// <summary>
        /// The AutoID given to each type here is the key that GetInstanceOf switches on. This
        /// numbering differs from the character codes ProcessLocationNode reads from location
        /// parameters: for example, 2 is Floor here, but '2' there creates a Block.
        /// </summary>
        public MetrelEurotestXA()
        {
            DeviceBrand = InstrumentBrands.Metrel;
            DeviceType = "EUROTESTXA";

            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(1, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Object, typeof(MetrelEuroTestXAObjectMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(2, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Floor, typeof(MetrelEuroTestXAFloorMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(3, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Room, typeof(MetrelEuroTestXARoomMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(4, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Table, typeof(MetrelEuroTestXATableMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(5, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Block, typeof(MetrelEuroTestXABlockMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(6, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_RCD, typeof(MetrelEuroTestXARCDMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(7, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Fuse, typeof(MetrelEuroTestXAFuseMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(8, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_LightningRod, typeof(MetrelEuroTestXALightningRodMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(9, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_MPE, typeof(MetrelEuroTestXAMPEMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(10, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Electrode, typeof(MetrelEuroTestXAElectrodeMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(11, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Earthing, typeof(MetrelEuroTestXAEarthingMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(12, Selvivo.Instruments.Resources.Messages.Metrel_EurotestXA_Unknown, typeof(MetrelEuroTestXAUnknownMeasurementDataItem)));

            // Imported files are XML read as UTF-8, in the same shape that ProcessDownloadedData
            // parses.
            SupportedImportFileExtensions.Add(new SupportedImportFileExtension(Selvivo.Instruments.Resources.Messages.Instrument_TextFiles,"xml", Encoding.UTF8));
        }

        /// <summary>
        /// The finalizer closes the port if this instance still holds one.
        /// </summary>
        ~MetrelEurotestXA()
        {
            if (port != null)
            {
                port.Close();
                port = null;
            }
        }
        #endregion
        #region Methods

        protected void OnDeviceUploading(int current, int total)
        {
            if (DeviceUploading != null)
            {
                DeviceUploading(this, new DeviceUploadingEventArgs(current, total));
            }
        }

        protected void OnDeviceUploading(string message)
        {
            if (DeviceUploading != null)
            {
                DeviceUploading(this, new DeviceUploadingEventArgs(message));
            }
        }

        /// <summary>
        /// Nothing is reported while IsInterrupted is set, so an interrupted upload raises no
        /// finished event.
        /// </summary>
        protected void OnDeviceUploadingFinished(bool successful, int total, Exception ex)
        {
            if (DeviceUploadingFinished != null && !this.IsInterrupted)
            {
                DeviceUploadingFinished(this, new DeviceUploadingFinishedEventArgs(successful, total, ex));
            }
        }

        /// <summary>
        /// Reconfigures the port for one baud rate, closing it first if it is open because name and
        /// framing change before reopening. Only exceptions from Open are caught. They are stored
        /// in LastException and give false, which Detect(string) inspects to tell a rejected baud
        /// rate from other failures. port must already be assigned.
        /// </summary>
        private bool OpenPort(string portname, int baudrate)
        {
            if (port.IsOpen)
            {
                port.Close();
            }
            port.PortName = portname;
            port.RtsEnable = true;
            port.DtrEnable = true;
            port.ReceivedBytesThreshold = 1;
            // The large read buffer lets a whole reply pile up while the caller sleeps before
            // calling ReadExisting.
            port.ReadBufferSize = 600000;
            port.WriteBufferSize = 2048;
            port.BaudRate = baudrate;
            port.DataBits = 8;
            port.Parity = Parity.None;
            port.StopBits = StopBits.One;
            port.Handshake = Handshake.XOnXOff;
            port.Encoding = Encoding.Default;
            // Open
            try
            {
                port.Open();
            }
            catch (Exception ex)
            {
                LastException = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scans the names from Instrument.GetPortNames in order and returns true at the first port
        /// where Detect(string) succeeds. An interrupt noticed between ports raises the interrupt
        /// notification and ends the scan with false.
        /// </summary>
        public bool Detect()
        {
            bool result = true;
            try
            {
                this.ResetInterrupt();
                this.IsBusy = true;
                string[] portnames = Instrument.GetPortNames();
                // Any exception during scanning is swallowed and the method then returns false.
                if (portnames == null)
                {
                    return false;
                }
                for (int portcnt = 0; portcnt < portnames.Length; portcnt++)
                {
                    if (Detect(portnames[portcnt]))
                    {
                        return true;
                    }
                    if (IsInterrupted)
                    {
                        onDetectionInterrupt();
                        result = false;
                        break;
                    }
                }
                // Each port that fails already raised its own finished event inside
                // Detect(string), so this one is needed only when there was no port to try.
                if (portnames.Count() == 0)
                {
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
                }
                return false;
            }
            catch
            {
                result = false;
            }
            finally
            {
                this.IsBusy = false;
            }
            return result;
        }

        /// <summary>
        /// For each entry in baud, opens the port, probes it, and on a recognised answer fills
        /// DeviceInfo with identity and record count. The loop then breaks, leaving speedcounter on
        /// the working index. Every attempt raises ScanningDevice with a running try number, and an
        /// interrupt is checked before each rate.
        /// </summary>
        public bool Detect(string portname)
        {
            int baudtry = 0;
            bool detected = false;
            this.ResetInterrupt();
            try
            {
                this.IsBusy = true;
                for (speedcounter = 0; speedcounter < baud.Length; speedcounter++)
                {
                    Application.DoEvents();
                    if (IsInterrupted)
                    {
                        onDetectionInterrupt();
                        return false;
                    }
                    baudtry++;
                    detected = false;
                    onScanningDevice(new ScanningDeviceEventArgs(portname, baud[speedcounter].ToString(), baudtry));
                    if (this.OpenPort(portname, baud[speedcounter]) == false)
                    {
                        // An ArgumentOutOfRangeException for the Baudrate parameter means this
                        // rate was refused, so the next rate is tried. Any other open failure ends
                        // detection with state 2106.
                        if (LastException != null && LastException.GetType() == typeof(System.ArgumentOutOfRangeException) &&
                            (LastException as ArgumentOutOfRangeException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase))
                        {
                            LastException = null;
                            continue;
                        }
                        _eventArgs.StateMessage = "2106";
                        return false;
                    }

                    string data = "";
                    // Two probe rounds per rate. A round with no bytes after 750 ms is tried once
                    // more, and a reply containing SER sets detected, which skips the second
                    // round.
                    for (int sendcnt = 0; sendcnt < 2; sendcnt++)
                    {
                        if (detected == true)
                        {
                            break;
                        }
                        data = "";
                        port.Write("MRD" + Environment.NewLine + "MRD" + Environment.NewLine);
                        Thread.Sleep(750);
                        if (port.BytesToRead == 0)
                        {
                            continue;
                        }
                        else
                        {
                            int bytestoread = 0;
                            // Polls until BytesToRead stays the same across a 400 ms pause, so a
                            // reply that is still arriving is not cut short. For example, counts
                            // 12, 40, 40 stop at the third check. Since bytestoread starts at 0
                            // and bytes are waiting, at least one pause always happens.
                            while (true)
                            {
                                Application.DoEvents();
                                if (IsInterrupted)
                                {
                                    onDetectionInterrupt();
                                    return false;
                                }
                                if (bytestoread == port.BytesToRead)
                                {
                                    break;
                                }
                                bytestoread = port.BytesToRead;
                                //voorkomt dat te vroeg data wordt uitgelezen
                                Thread.Sleep(400);
                            }
                            data = port.ReadExisting();
                            if (data.Contains("SER"))
                            {
                                detected = true;
                            }
                        }
                    }
                    // info is behouden, want deze wordt bij het uploaden en downloaden weer wegegooid.
                    if (detected == true)
                    {
                        // If the identity request gets no reply, continue moves on to the next
                        // rate, and detected is reset at the top of the loop.
                        port.Write("MWH" + Environment.NewLine);
                        Thread.Sleep(threadsleeptime[speedcounter]);
                        if (port.BytesToRead == 0)
                        {
                            continue;
                        }
                        data = port.ReadExisting();

                        string[] sa = data.Split('\r');
                        this.DeviceInfo.DevicePortNo = portname;
                        this.DeviceInfo.DeviceBrand = this.DeviceBrand.ToString();
                        this.DeviceInfo.DeviceName = sa[1].Substring(3);
                        this.DeviceInfo.DeviceSerialNo = sa[6].Substring(3);
                        this.DeviceInfo.BaudRate = baud[speedcounter];
                        this.DeviceInfo.DeviceType = sa[2].Substring(3);
                        this.DeviceInfo.DeviceResponse = data;

                        port.Write("MNU" + Environment.NewLine);
                        Thread.Sleep(threadsleeptime[speedcounter]);
                        if (port.BytesToRead == 0)
                        {
                            continue;
                        }
                        data = port.ReadExisting();
                        sa = data.Split('\r');
                        // The first line of the MNU reply is stored as text. DownloadMeasurements
                        // treats "0" or null here as nothing to download.
                        this.DeviceInfo.MeasurementCount = sa[0];
                        if (detected == true)
                        {
                            break;
                        }
                    }
                }
                if (detected == false)
                {
                    _eventArgs.StateMessage = "2104";
                    // When every rate failed, the loop has run speedcounter up to baud.Length (2),
                    // one past the end. Math.Min clamps it to 1, so the reported rate is 115200.
                    string lastbaud = baud[Math.Min(speedcounter, baud.Length - 1)].ToString();
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, portname, lastbaud, new Exception(Selvivo.Instruments.Resources.Messages.S2104)));
                    return false;
                }
                // Reached only through the break, so speedcounter still indexes the rate that
                // answered.
                onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(true, portname, baud[speedcounter].ToString(), null));
                return true;
            }
            catch (Exception ex)
            {
                LastException = ex;
                detected = false;
            }
            finally
            {
                // Runs on every exit, success included. DownloadMeasurements and UploadResults
                // therefore reopen the port with OpenPort after detection.
                this.CleanUpPort();
            }
            this.IsBusy = false;
            return detected;
        }

        /// <summary>
        /// Object type, field specs and download type are ignored; only the port name is passed on.
        /// </summary>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType)
        {
            this.DownloadMeasurements(PortName);
        }

        /// <summary>
        /// Object type and field specs are ignored; only the data reaches the parser.
        /// </summary>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            return this.ProcessDownloadedData(data);
        }

        /// <summary>
        /// Built from DeviceInfo as last filled by Detect(string), so the fields are empty or stale
        /// before a detection succeeds.
        /// </summary>
        public override string ToString()
        {
            return string.Format(Selvivo.Instruments.Resources.Messages.MetrelEurotestXA_DeviceInfo,
                                                                           DeviceInfo.DevicePortNo, DeviceInfo.DeviceBrand, DeviceInfo.DeviceType,
                                                                           DeviceInfo.DeviceSerialNo, DeviceInfo.DeviceDateTime,
                                                                           DeviceInfo.MeasurementCount);
        }

        #region Download
        /// <summary>
        /// Resets the result state, runs Detect(portname), reopens at the detected rate and builds
        /// ReceivedData as an EUROTESTXA element holding a LOCATIONS section and a MEASUREMENTS
        /// section. Every exit passes through the finally block, which sets the download flags and
        /// raises DownloadComplete, so callers learn the outcome there.
        /// </summary>
        public void DownloadMeasurements(string portname)
        {
            string[] sa = null;
            string data = "";
            DownloadFinished = false;
            DownloadSuccessFull = false;
            LastException = null;
            _eventArgs.StateMessage = "";
            recordcount = 0;
            ReceivedData = string.Empty;

            this.ResetInterrupt();
            try
            {
                StringBuilder xmlbuilder = new StringBuilder();
                xmlbuilder.Append("<EUROTESTXA>"); //start main
                if (this.Detect(portname) == false)
                {
                    _eventArgs.StateMessage = "2104";
                    return;
                }
                // A count of "0", or no count at all, stops with state 2105 before the port is
                // reopened.
                if (this.DeviceInfo.MeasurementCount == "0" || this.DeviceInfo.MeasurementCount == null)
                {
                    _eventArgs.StateMessage = "2105";
                    return;
                }
                this.IsBusy = true;
                if (!this.OpenPort(portname, baud[speedcounter]))
                {
                    _eventArgs.StateMessage = "2106";
                    DownloadFinished = true;
                    DownloadSuccessFull = false;
                    return;
                }

                //rondzend stopnummer opgevragend
                port.Write("MNS" + Environment.NewLine);
                Thread.Sleep(threadsleeptime[speedcounter]);
                sa = port.ReadExisting().Split('\r');
                // int.Parse throws on a non-numeric first line. The catch stores the exception in
                // LastException, and the download then counts as failed.
                recordcount = int.Parse(sa[0].Trim());

                // locaties opvragen
                xmlbuilder.Append("<LOCATIONS>");
                // The bound is inclusive, so a recordcount of n sends n+1 requests: MST first,
                // then "+" for each next entry. With n = 2 the requests are MST, +, +, and
                // _eventArgs.Length reaches 3.
                for (int i = 0; i <= recordcount; i++)
                {
                    data = "";
                    //eerste keer MST daarna +
                    if (i == 0)
                    {
                        port.Write("MST" + Environment.NewLine);
                    }
                    else
                    {
                        port.Write("+" + Environment.NewLine);
                    }
                    Thread.Sleep(threadsleeptime[speedcounter]);
                    data = port.ReadExisting();
                    sa = data.Split('\r');
                    // Only replies with more than five carriage-return separated parts become a
                    // LOCATION. Shorter replies are skipped but still counted for progress. Parts
                    // 0 to 4 fill the child elements in the positional order that
                    // ProcessLocationNode reads.
                    if (sa.Length > 5)
                    {
                        xmlbuilder.Append("<LOCATION>" +
                                                "<LOCATIONID>" + sa[0].Trim() + "</LOCATIONID>" +
                                                "<PARENTLOCATION>" + sa[1].Trim() + "</PARENTLOCATION>" +
                                                "<BEFORELOCATION>" + sa[2].Trim() + "</BEFORELOCATION>" +
                                                "<LOCATIONNAME>" + sa[3].Trim() + "</LOCATIONNAME>" +
                                                "<PARAMETERS>" + sa[4].Trim() + "</PARAMETERS>" +
                                            "</LOCATION>");
                    }
                    _eventArgs.Length = i + 1;
                    onReceivingData(_eventArgs);
                }
                xmlbuilder.Append("</LOCATIONS>");
                //Aantal metingen opvragen
                port.Write("MNU" + Environment.NewLine);
                Thread.Sleep(threadsleeptime[speedcounter]);
                data = port.ReadExisting();
                sa = data.Split('\r');
                // int.TryParse sets recordcount to 0 when the reply is not a number, and the
                // measurement loop then makes a single request.
                if (int.TryParse(sa[0], out recordcount))
                {
                    this.DeviceInfo.MeasurementCount = recordcount.ToString();
                }

                port.Write("MPR" + Environment.NewLine);//geef rapportnummers terug
                Thread.Sleep(threadsleeptime[speedcounter]);
                port.Write("1" + Environment.NewLine);//rapportnummer 1
                Thread.Sleep(threadsleeptime[speedcounter]);
                // This reply is read only to empty the input buffer before the measurement loop
                // starts.
                data = port.ReadExisting();

                //rondzend metingen opvragen
                xmlbuilder.Append("<MEASUREMENTS>");
                // Uses the same inclusive bound as the location loop. Interrupts are checked once
                // per record, and the interrupt path sends MEX through HandleInterrupt before
                // returning.
                for (int i = 0; i <= recordcount; i++)
                {
                    Application.DoEvents();
                    if (IsInterrupted)
                    {
                        HandleInterrupt();
                        this.DownloadSuccessFull = false;
                        this.DownloadFinished = true;
                        return;
                    }
                    data = "";
                    //eerste keer MRA daarna +
                    if (i == 0)
                    {
                        port.Write("MRA" + Environment.NewLine);
                    }
                    else
                    {
                        port.Write("+" + Environment.NewLine);
                    }
                    Thread.Sleep(threadsleeptime[speedcounter]);
                    data = port.ReadExisting();
                    //ongeldig stopnummer
                    if (data.Contains("P---"))
                    {
                        // A P--- reply adds no MEASUREMENT, but the loop keeps going and sends "+"
                        // on its next pass.
                        port.Write("MEX" + Environment.NewLine);
                    }
                    else//alles in orde
                    {
                        xmlbuilder.Append("<MEASUREMENT>" +
                                                "<MEASUREMENTVALUES>");
                        // Empty lines are dropped and lines starting with "-" are left out. Every
                        // other line becomes one trimmed MEASUREMENTVALUE, whose first character
                        // ProcessDownloadedData later switches on.
                        sa = data.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string s in sa)
                        {
                            if (!s.StartsWith("-", StringComparison.OrdinalIgnoreCase))
                            {
                                xmlbuilder.Append("<MEASUREMENTVALUE>" + s.Trim() + "</MEASUREMENTVALUE>");
                            }
                        }
                        xmlbuilder.Append("</MEASUREMENTVALUES>" +
                                        "</MEASUREMENT>");
                    }
                    // Counts on from where the location loop stopped, so progress runs through
                    // both loops as one sequence.
                    _eventArgs.Length++;
                    onReceivingData(_eventArgs);
                }
                xmlbuilder.Append("</MEASUREMENTS></EUROTESTXA>");
                this.ReceivedData = xmlbuilder.ToString();
                // MEX is sent here only on the normal path; the finally block still calls
                // CleanUpPort afterwards.
                if (port.IsOpen)
                {
                    port.Write("MEX" + Environment.NewLine);
                    Thread.Sleep(threadsleeptime[speedcounter]);
                }
                return;
            }
            catch (Exception ex)
            {
                LastException = ex;
            }
            finally
            {
                CleanUpPort();
                // Success needs no state message, no exception and no interrupt; any early return
                // that set a state message counts as a failed download, and DownloadComplete is
                // always raised.
                if (_eventArgs.StateMessage == "" && LastException == null && !this.IsInterrupted)
                {
                    this.DownloadFinished = true;
                    this.DownloadSuccessFull = true;
                }
                else
                {
                    this.DownloadFinished = true;
                    this.DownloadSuccessFull = false;
                }
                this.IsBusy = false;
                this.DownloadComplete();
            }
        }
        #endregion
        #region ProcessData
        /// <summary>
        /// Rebuilds MeasuredDataItems from download XML. The result is a root item holding the
        /// whole text, one item per LOCATION placed under its parent, and measurements attached to
        /// locations. Processing-complete is raised on success and on failure, with Length and
        /// MeasurementCount both set to the item count including the root.
        /// </summary>
        public bool ProcessDownloadedData(string data)
        {
            XmlDocument xmldoc = new XmlDocument();
            // A null resolver keeps LoadXml from fetching external DTDs or entities.
            xmldoc.XmlResolver = null;
            bool result = false;
            this.MeasuredDataItems = new List<IMeasurementDataItem>();
            MetrelEuroTestXAReadInMeasurement measurement = null;

            // The root is created and added before the empty-data check, so even a failed call
            // leaves a list that holds the root.
            MetrelEurotestXE.MetrelSystemRootMeasurementDataItem root = new MetrelEurotestXE.MetrelSystemRootMeasurementDataItem(this, data);
            this.MeasuredDataItems.Add(root);
            DateTime testdate = DateTime.Now;
            string inspector = "";
            IMeasurementDataItem currentitem = null;
            try
            {
                if (data == null || data == "")
                {
                    _eventArgs.StateMessage = "2108";
                    throw new Exception(Selvivo.Instruments.Resources.Messages.S2108);
                }
                xmldoc.LoadXml(data);
                #region lokatie nodes + root
                // Locations are handled in document order, and each one looks for its parent among
                // items already added. A parent must therefore come before its children in the
                // XML.
                foreach (XmlNode xn in xmldoc.GetElementsByTagName("LOCATION"))
                {
                    ProcessLocationNode(xn, root);
                }
                #endregion
                #region gegevens + meetwaarden
                // Each MEASUREMENTVALUES element holds MEASUREMENTVALUE elements, and xnm is the
                // text node inside one, so its Value is a single trimmed line from the instrument.
                foreach (XmlNode xn in xmldoc.GetElementsByTagName("MEASUREMENTVALUES"))
                {
                    foreach (XmlNode xnin in xn.ChildNodes)
                    {
                        foreach (XmlNode xnm in xnin.ChildNodes)
                        {
                            // Lines are read in order as a small state machine. A P line selects
                            // the location, an X#PD line sets the date and inspector, and each F
                            // line becomes a measurement under the current location with the
                            // latest date and inspector. Date and inspector are not reset between
                            // records, so they carry forward. Other first characters are ignored.
                            switch (xnm.Value.Substring(0, 1))
                            {
                                case "P":
                                    string search = xnm.Value.Substring(1);
                                    // Leading zeros are stripped but the last digit is kept:
                                    // "P0012" searches for 12 and "P000" for 0. The result is
                                    // matched exactly against the LOCATIONID text stored in a
                                    // location item's raw data.
                                    while (search.StartsWith("0") && search.Length > 1)
                                    {
                                        search = search.Substring(1);
                                    }
                                    currentitem = this.MeasuredDataItems.Find(imdi => imdi.IsSystemRoot == false &&
                                                                                 imdi.RawData.Contains(string.Format("<LOCATIONID>{0}</LOCATIONID>", search)));
                                    break;
                                case "X":
                                    if (xnm.Value.StartsWith("X#PD", StringComparison.OrdinalIgnoreCase))
                                    {
                                        try
                                        {
                                            // Fixed positions: day at 4–5, month at 7–8, year at
                                            // 10–13, hour at 16–17 and minute at 19–20, with
                                            // seconds set to 0. Any parse or range error falls
                                            // back to the current time.
                                            testdate = new DateTime(
                                                int.Parse(xnm.Value.Substring(10, 4)),
                                                int.Parse(xnm.Value.Substring(7, 2)),
                                                int.Parse(xnm.Value.Substring(4, 2)),
                                                int.Parse(xnm.Value.Substring(16, 2)),
                                                int.Parse(xnm.Value.Substring(19, 2)),
                                                0);
                                        }
                                        catch
                                        {
                                            testdate = DateTime.Now;
                                        }
                                        // The inspector is the text between the first "(" and the
                                        // last ")" from index 21 onward. For example, a tail of "
                                        // (AB)" yields "AB".
                                        inspector = xnm.Value.Substring(21).Substring(xnm.Value.Substring(21).IndexOf("(") + 1, xnm.Value.Substring(21).LastIndexOf(")") - xnm.Value.Substring(21).IndexOf("(")-1);
                                    }
                                    break;
                                case "F":
                                    measurement = new MetrelEuroTestXAReadInMeasurement(null, "", "", "", xnm.Value);
                                    measurement.Testdate = testdate;
                                    measurement.Inspector = inspector;
                                    // currentitem comes from the most recent P line, so each F
                                    // line relies on a P line appearing before it.
                                    currentitem.Measurements.Add(measurement);
                                    break;
                            }
                        }
                    }
                }
                result = true;
                #endregion
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                result = false;
            }
            finally
            {
                _eventArgs.DownloadSuccessFull = result;
                _eventArgs.Length = this.MeasuredDataItems.Count;
                _eventArgs.MeasurementCount = this.MeasuredDataItems.Count;
                onProcessingComplete(_eventArgs);
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Used when a download is interrupted: sends MEX, waits two seconds, then closes the port.
        /// Does nothing if the port is already closed.
        /// </summary>
        private void HandleInterrupt()
        {
            if (port.IsOpen)
            {
                port.Write("MEX" + Environment.NewLine);
                Thread.Sleep(2 * 1000);
                port.Close();
            }
        }
        /// <summary>
        /// Turns one LOCATION node into an item, reading children by position: [1] is the parent
        /// id, [2] the preceding sibling id, [3] the name, and the last child holds the parameters.
        /// The value "FFFF" in the parent or predecessor field is treated as none.
        /// </summary>
        private void ProcessLocationNode(XmlNode n, IMeasurementDataItem systemrootitem)
        {
            IMeasurementDataItem item = null;
            //Parent item is niet "FFFF?"
            IMeasurementDataItem parentitem = null;
            if (n.ChildNodes[1].InnerText != "FFFF")
            {
                // A parent id that matches no item leaves parentitem null, so the location is
                // placed under the system root.
                parentitem = this.MeasuredDataItems.Find(di => di.IsSystemRoot == false &&
                                                                     di.RawData.Contains(string.Format("<LOCATIONID>{0}</LOCATIONID>", n.ChildNodes[1].InnerText)));
            }

            // Stays -1 when there is no predecessor or it cannot be found, because IndexOf on the
            // null returned by Find gives -1.
            int node_before_location = -1;
            if (n.ChildNodes[2].InnerText != "FFFF")
            {
                if (parentitem != null)
                {
                    node_before_location = parentitem.Childs.IndexOf(parentitem.Childs.Find(di => di.IsSystemRoot == false &&
                                                                    di.RawData.Contains(string.Format("<LOCATIONID>{0}</LOCATIONID>", n.ChildNodes[2].InnerText))));
                }
                else
                {
                    node_before_location = systemrootitem.Childs.IndexOf(systemrootitem.Childs.Find(di => di.IsSystemRoot == false &&
                                                                     di.RawData.Contains(string.Format("<LOCATIONID>{0}</LOCATIONID>", n.ChildNodes[2].InnerText))));
                }
            }
            string nodename = n.ChildNodes[3].InnerText;

            // The second character of the parameters text selects the class: '1' to '9' and 'A' to
            // 'D', with anything else giving Unknown. For example, parameters starting "06" create
            // an RCD item. The text must be at least two characters long.
            switch (n.LastChild.InnerText.ToCharArray()[1])
            {
                case '1':
                    item = new MetrelEuroTestXAObjectMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '2':
                    item = new MetrelEuroTestXABlockMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '3':
                    item = new MetrelEuroTestXALightningRodMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '4':
                    item = new MetrelEuroTestXAMPEMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '5':
                    item = new MetrelEuroTestXAFuseMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '6':
                    item = new MetrelEuroTestXARCDMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '7':
                    item = new MetrelEuroTestXAElectrodeMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '8':
                    item = new MetrelEuroTestXAConnectionMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case '9':
                    item = new MetrelEuroTestXAMPEConnectionMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case 'A':
                    item = new MetrelEuroTestXAEarthingMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case 'B':
                    item = new MetrelEuroTestXAFloorMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case 'C':
                    item = new MetrelEuroTestXARoomMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                case 'D':
                    item = new MetrelEuroTestXATableMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
                default:
                    item = new MetrelEuroTestXAUnknownMeasurementDataItem(this, nodename, nodename, parentitem != null ? parentitem : systemrootitem, n.OuterXml);
                    break;
            }
            this.MeasuredDataItems.Add(item);
            // The new item is moved to just after its predecessor in the container's Childs. For
            // example, a predecessor at index 0 puts it at index 1, and nothing changes if it is
            // already there.
            if (node_before_location != -1)
            {
                //check if it's already in position
                if (parentitem != null && parentitem.Childs.IndexOf(item) == (node_before_location + 1))
                {
                    return;
                }
                else if (parentitem == null && systemrootitem.Childs.IndexOf(item) == (node_before_location + 1))
                {
                    return;
                }
                if (parentitem != null)
                {
                    parentitem.Childs.Remove(item);
                    parentitem.Childs.Insert(node_before_location + 1, item);
                }
                else
                {
                    systemrootitem.Childs.Remove(item);
                    systemrootitem.Childs.Insert(node_before_location + 1, item);
                }
            }
        }
        /// <summary>
        /// Creates an empty item for one of the twelve AutoIDs registered in the constructor; any
        /// other id gives null. The parent is passed on only if it is a MeasurementDataItem,
        /// otherwise null.
        /// </summary>
        public override IMeasurementDataItem GetInstanceOf(MeasuredDataItemType measureddataitemtype, IMeasurementDataItem parent)
        {
            IMeasurementDataItem item = null;
            switch (measureddataitemtype.AutoID)
            {
                case 1:
                    item = new MetrelEuroTestXAObjectMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 2:
                    item = new MetrelEuroTestXAFloorMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 3:
                    item = new MetrelEuroTestXARoomMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 4:
                    item = new MetrelEuroTestXATableMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 5:
                    item = new MetrelEuroTestXABlockMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 6:
                    item = new MetrelEuroTestXARCDMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 7:
                    item = new MetrelEuroTestXAFuseMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 8:
                    item = new MetrelEuroTestXALightningRodMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 9:
                    item = new MetrelEuroTestXAMPEMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 10:
                    item = new MetrelEuroTestXAElectrodeMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 11:
                    item = new MetrelEuroTestXAEarthingMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                case 12:
                    item = new MetrelEuroTestXAUnknownMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
                    break;
                default:
                    item = null;
                    break;
            }
            return item;
        }

        #region TestResult Upload
        /// <summary>
        /// The list must be non-empty and start with an IMeasurementDataItem; otherwise a failed
        /// finish is reported with total 0. Only system-root items are taken. Their subtrees are
        /// renumbered with one shared counter, and their XML is concatenated and passed to the
        /// private overload.
        /// </summary>
        public void UploadResults(string portname, List<object> results)
        {
            if (results.Count == 0)
            {
                OnDeviceUploadingFinished(false, 0, new Exception(Selvivo.Instruments.Resources.Messages.S2108));
                return;
            }
            if (!(results[0] is IMeasurementDataItem))
            {
                OnDeviceUploadingFinished(false, 0, new Exception(Selvivo.Instruments.Resources.Messages.S2108));
                return;
            }

            string xmlcontent = "";
            
            //Fix IDS
            List<object> roots = results.FindAll(obj => (obj as IMeasurementDataItem).IsSystemRoot == true);
            int current = 0;
            foreach (object obj in roots)
            {
                CreateAutoNumber(obj as IMeasurementDataItem, ref current);
                xmlcontent += (obj as IMeasurementDataItem).GetXMLTag();
            }
            UploadResults(portname, xmlcontent);
        }

        /// <summary>
        /// Numbers items depth-first, parents before children, and skips roots. A root with
        /// children A (holding A1) and B gives A 0, A1 1, B 2, and a second root continues from 3.
        /// </summary>
        private void CreateAutoNumber(IMeasurementDataItem item, ref int current)
        {
            if (item.IsSystemRoot == false)
            {
                item.ID = current.ToString();
                current++;
            }
            foreach (IMeasurementDataItem childitem in item.Childs)
            {
                CreateAutoNumber(childitem, ref current);
            }
        }

        /// <summary>
        /// Detects the device, reopens the port at the detected rate, clears the instrument's
        /// structure when it reports entries, then sends each XML line after MAS. Error replies
        /// mark the upload as failed but do not stop it. The finally block reports total on
        /// success, and 0 with LastException otherwise.
        /// </summary>
        private void UploadResults(string PortName, string xml)
        {
            this.ResetInterrupt();
            LastException = null;
            bool successfull = false;
            int total = 0;

            try
            {
                this.IsBusy = true;
                if (Detect(PortName) == false)
                {
                    throw new Exception(Selvivo.Instruments.Resources.Messages.S2104);
                }

                this.ReceipTimer.Interval = 1000;
                this.ReceipTimer.Enabled = true;

                if (!this.OpenPort(PortName, baud[speedcounter]))
                {
                    throw new Exception(Selvivo.Instruments.Resources.Messages.S2106);
                }
                Application.DoEvents();
                if (IsInterrupted)
                {
                    onDetectionInterrupt();
                    return;
                }
                string data = "";
                port.Write("MRD" + Environment.NewLine);
                Thread.Sleep(threadsleeptime[speedcounter]);
                // This reply is read and discarded so the MNS reply that follows starts with an
                // empty buffer.
                data = port.ReadExisting();
                //wis huidige database
                int recordcount = 0;
                // This local hides the recordcount field. It stays 0 when MNS gets no reply, and
                // clearing is then skipped.
                port.Write("MNS" + Environment.NewLine);
                Thread.Sleep(threadsleeptime[speedcounter]);
                if (port.BytesToRead > 0)
                {
                    data = port.ReadExisting();
                    recordcount = int.Parse(data.Split('\r')[0].Trim());
                }

                if (recordcount > 0)
                {
                    port.Write("MCM" + Environment.NewLine);
                    Thread.Sleep(threadsleeptime[speedcounter]);
                    // Collects replies to MCM until "%100" appears, showing the number after the
                    // last "%" as progress; for example, "%45" followed by a carriage return shows
                    // 45. Until a "%" arrives, Substring receives -1 and throws, and the empty
                    // catch ignores that.
                    while (true)
                    {
                        Application.DoEvents();
                        if (IsInterrupted)
                        {
                            onDetectionInterrupt();
                            return;
                        }
                        if (port.BytesToRead > 0)
                        {
                            data += port.ReadExisting();
                            try
                            {
                                string temp = data.Substring(data.LastIndexOf("%"));
                                temp = temp.Replace("%", "").Replace('\r', ' ').Trim();
                                OnDeviceUploading(string.Format(Selvivo.Instruments.Resources.Messages.MetrelEuroTestXA_RemovingCurrentStructure,temp));
                            }
                            catch { }
                        }
                        if (data.Contains("%100"))
                        {
                            break;
                        }
                        Thread.Sleep(threadsleeptime[speedcounter]);
                    }
                }

                //uploading
                string[] uploadlines = xml.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                total = uploadlines.Length;
                int current = 1;
                bool foutsinds = false;
                foreach (string s in uploadlines)
                {
                    port.Write("MAS" + Environment.NewLine + s + Environment.NewLine);
                    Thread.Sleep(threadsleeptime[speedcounter]);
                    if (port.BytesToRead > 0)
                    {
                        data = port.ReadExisting();
                        // A reply containing SER10 to SER14 or SER99 sets the failure flag. Any
                        // other reply, or no reply at all, counts as accepted.
                        if (data.Contains("SER10"))
                        {
                            foutsinds = true;
                        }
                        else if (data.Contains("SER11"))
                        {
                            foutsinds = true;
                        }
                        else if (data.Contains("SER12") || data.Contains("SER13") || data.Contains("SER14"))
                        {
                            foutsinds = true;
                        }
                        else if (data.Contains("SER99"))
                        {
                            foutsinds = true;
                        }
                        // Only replies update LastReceipTime; lines that get no answer leave it
                        // unchanged.
                        LastReceipTime = DateTime.Now.Ticks;
                    }
                    OnDeviceUploading(current, total);
                    current++;
                }
                if (port.IsOpen)
                {
                    port.Write("MEX" + Environment.NewLine);
                    Thread.Sleep(threadsleeptime[speedcounter]);
                    port.Close();
                }
                successfull = !foutsinds;
            }
            catch (Exception ex)
            {
                LastException = ex;
                successfull = false;
            }
            finally
            {
                IsBusy = false;
                CleanUpPort();
                // A failure reported only by the device leaves LastException null, so the failed
                // event may carry no exception.
                if (successfull)
                {
                    OnDeviceUploadingFinished(successfull, total, null);
                }
                else
                {
                    OnDeviceUploadingFinished(successfull, 0, LastException);
                }
            }
        }
        #endregion
        #endregion
        #region DataItems

        public partial class MetrelEuroTestXAObjectMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Stores the instrument, id, description and raw data directly in fields. The parent
            /// goes through the ParentItem property.
            /// </summary>
            public MetrelEuroTestXAObjectMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }
        }
        #endregion
    }
}
