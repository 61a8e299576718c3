/*
 * Talks to a Metrel BetaGT instrument over a serial port using three-letter ASCII commands. It
 * finds the baud rate the instrument answers on, checks the instrument's identity and downloads
 * its stored measurement records. SearchDevice is the shared step: detection, download setup and
 * upload/delete setup all call it with different flags. It leaves speedcounter pointing at the
 * baud rate that worked, and that index then selects every wait time used afterwards.
 * DownloadMeasurements collects one record per request into _measurements and joins them into
 * ReceivedData; ProcessDownloadedData later splits that text and hands each record to the protocol
 * parser. A session is ended by sending MEX before the port is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Resources;
using System.ComponentModel;
using Selvivo.Instruments.Resources;
namespace Selvivo.Instruments
{
    /// <summary>
    /// This class handles the Metrel BetaGT.
    /// </summary>
    [Description("Metrel - BetaGT")]
    public partial class MetrelBetaGT : Instrument, ITestFunctions, IDownloadTestCode, IUploadResult, IDetectDevice, IDownloadMeasurements, IDeleteMeasurements, IDownloadMeasurementsRS232
    {

        /// <summary>
        /// Candidate baud rates, tried from the last entry (115200) down to the first (1200); the
        /// index of the rate that answered is kept in speedcounter.
        /// </summary>
        internal string[] baud = { "1200", "2400", "4800", "9600", "19200", "38400", "115200" };
        /// <summary>
        /// Wait times in milliseconds, matched by index to baud, so slower rates get longer pauses;
        /// for example 9600 is index 3 and waits 1000 ms, while 115200 is index 6 and waits 300 ms.
        /// </summary>
        internal int[] threadsleeptime = { 1000, 1000, 1000, 1000, 600, 300, 300 };

        /// <summary>
        /// One raw record string per entry; filled by the download loop and later overwritten by
        /// the split of the downloaded text in ProcessDownloadedData.
        /// </summary>
        internal string[] _measurements;

        /// <summary>
        /// Parser that turns one raw record, stored in a Measurement's Data, into measurement
        /// values; ProcessDownloadedData calls it once per record.
        /// </summary>
        internal InstrumentMetrelBetaGTProtocol protocol;

        /// <summary>
        /// This object will contain all the available test functions
        /// </summary>
        internal List<ITestFunction> _testfunctions;

        /// <summary>
        /// Accumulates the characters of the current reply; it is cleared before each command so
        /// that prefix checks such as StartsWith("SRE") look at only one answer.
        /// </summary>
        private String _datareceived = "";

        /// <summary>
        /// The device type reported by the instrument must begin with this text, or SearchDevice
        /// rejects the instrument with a wrong-device error.
        /// </summary>
        internal String requesteddevicetype = "BetaGT";

        private const int OBJECTIDLENGTH = 13;

        /// <summary>
        /// Set to GetData when the record transfer starts and to InitFail by the init timeout
        /// handler.
        /// </summary>
        private DownloadState _downloadstate;

        private UploadState _uploadstate;

        private bool _uploadfinished = false;
        private bool _uploadsuccesfull = false;

        private Int32 _currentrecord = 0;

        bool UploadCompleted;

        /// <summary>
        /// Used to support Table Import
        /// </summary>
        private List<String[]> _results;


        /// <summary>
        /// Use this timer to implement timout functionality for download/upload/delete/initialisation
        /// </summary>
        private System.Windows.Forms.Timer UploadTimer;
        /// <summary>
        /// Index into baud and threadsleeptime; after SearchDevice succeeds it holds the working
        /// rate, and after a full unsuccessful scan it ends at -1.
        /// </summary>
        private Int32 speedcounter = 0;
        /// <summary>
        /// Set to null at the start of each download and filled from the two count bytes of the SNU
        /// reply.
        /// </summary>
        private Int32? _recordcount = 0;
        private Boolean searchingforinstrument = true;

        public event DeviceUploadingEventHandler DeviceUploading;

        public event DeviceUploadingFinishedEventHandler DeviceUploadingFinished;

        #region Constructors/Destructors
        /// <summary> Constructor Metrel BetaGT </summary>
        public MetrelBetaGT()
        {
            // Placeholder settings only; OpenPort replaces the port name and baud rate on each
            // attempt and sets 8 data bits, no parity and one stop bit again.
            port = new PelsalioPort("1",
                9600,
                Parity.None,
                    8,
                    StopBits.One);
            DeviceBrand = Instrument.InstrumentBrands.Metrel;
            protocol = new InstrumentMetrelBetaGTProtocol();
            DeviceType = "BETAGT";
            CreateFunctionsList();
            _results = new List<string[]>();
        }
        /// <summary>
        /// Closes the port if the object is finalized while a session is still open.
        /// </summary>
        ~MetrelBetaGT()
        {
            if (port != null)
            { port.Close(); }
            port = null;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Initialises the port with the given parameters and opens it
        /// </summary>
        private bool OpenPort(String portname, int baudrate)
        {
            // Clears both buffers and closes an already open port so that the new name and rate
            // take effect on a fresh open.
            if (port.IsOpen)
            {
                port.DiscardInBuffer();
                port.DiscardOutBuffer();
                port.Close();
            }
            port.PortName = portname;
            port.BaudRate = baudrate;
            port.DataBits = 8;
            port.Parity = Parity.None;
            port.StopBits = StopBits.One;
            port.Handshake = Handshake.None;
            port.Encoding = System.Text.Encoding.Default;
            try
            {
                port.Open();
                //In some circumstances the instrument can hold up the return from the open statement 
                //until a signal is received, this is not in all circumstancecs so ensure a 100msec passes by adding a sleep
                System.Threading.Thread.Sleep(100);
                // The port is closed and opened a second time, with 100 ms pauses, before the
                // caller sends its first command.
                port.Close();
                System.Threading.Thread.Sleep(100);
                port.Open();
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                // Any open failure is stored rather than thrown; SearchDevice inspects this
                // exception to decide whether to try the next lower rate or give up.
                LastException = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Timeout handler: marks initialisation as failed and disables the timer so that it fires
        /// only once.
        /// </summary>
        private void inittimeout_Tick(object sender, EventArgs e)
        {
            _downloadstate = DownloadState.InitFail;
            (sender as System.Windows.Forms.Timer).Enabled = false;
        }
        #endregion

        #region IDownloadMeasurements Members

        /// <summary>
        /// Ignores the object type, field specification and download type and downloads everything
        /// from the given port.
        /// </summary>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, String PortName, String fieldSpecs, DownloadTypes downloadType)
        {
            DownloadMeasurements(PortName);
        }

        public void DownloadMeasurements(String portname)
        {
            // The interrupt flag and download status flags are reset first, because the checks
            // below read them to decide whether to continue.
            ResetInterrupt();
            ResetDownloadStatusses();
            DeviceInfo.DevicePortNo = portname;
            LastException = null;
            MeasuredDataItems = new List<IMeasurementDataItem>();
            bool success = false;
            try
            {
                // Opens the port at the first rate that answers and leaves the session open (no
                // MEX), so the MRD that follows reaches a waiting instrument.
                bool rc = InitialiseDevice(portname);
                IsBusy = true;
                if (!rc)
                {
                    // Rethrows the error that SearchDevice recorded; the catch below stores it
                    // again and the finally block reports a failed download.
                    throw LastException;
                }
                // Lets pending UI messages run so that a user interrupt can be seen before the
                // transfer starts.
                Application.DoEvents();
                if (IsInterrupted)
                {
                    HandleInterrupt();
                    DownloadSuccessFull = false;
                    DownloadFinished = true;
                    return;
                }
                if (!DownloadFinished)
                {
                    _recordcount = null;
                    _currentrecord = 0;
                    _datareceived = "";

                    // MRD asks whether the instrument is ready; a reply starting with SER is
                    // required before any records are requested.
                    port.Write("MRD");
                    // Waits one interval and, if nothing has arrived yet, one more before reading
                    // what is buffered.
                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                    if (port.BytesToRead == 0)
                    {
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                    }

                    while (port.BytesToRead > 0)
                    {
                        _datareceived += port.ReadExisting();
                    }
                    if (_datareceived.StartsWith("SER"))
                    {
                        _datareceived = "";
                        port.DiscardInBuffer();
                        port.DiscardOutBuffer();

                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                        // MNU requests the number of stored records; the reply must contain SNU
                        // and ends with the count in two characters.
                        port.Write("MNU");
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                        if (port.BytesToRead == 0)
                        {
                            System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                        }

                        while (port.BytesToRead > 0)
                        {
                            _datareceived += port.ReadExisting();
                        }

                        if (_datareceived.Contains("SNU"))
                        {
                            // The count is the second-to-last character code times 256 plus the
                            // last character code; for example, codes 1 and 44 give 1 * 256 + 44 =
                            // 300 records.
                            _recordcount = Microsoft.VisualBasic.Strings.Asc(_datareceived.Substring(_datareceived.Length - 2)) * 256 + Microsoft.VisualBasic.Strings.Asc(_datareceived.Substring(_datareceived.Length - 1));
                            this.DeviceInfo.MeasurementCount = _recordcount.ToString();
                            _datareceived = "";
                            
                            _downloadstate = DownloadState.GetData;
                            // Sized to the record count, so valid indexes are 0 to count - 1.
                            _measurements = new String[(int)_recordcount];
                            DateTime _start = DateTime.Now;
                            // The loop runs count + 1 times: the first count SRE replies are
                            // stored, and the reply at index count triggers the MEX exit and marks
                            // success. With a count of 0, one MRE is sent and an SRE reply ends
                            // the session with an empty result.
                            for (int _index = 0; _index <= _recordcount; _index++)
                            {
                                _datareceived = "";
                                port.DiscardInBuffer();
                                port.DiscardOutBuffer();
                                // Buffers are discarded first so that leftovers from the previous
                                // reply cannot be taken as the start of this one.
                                port.Write("MRE");// will send 1 measurement
                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                if (port.BytesToRead == 0)
                                {
                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                }
                                _start = DateTime.Now;
                                // Reads until more than 4 characters have arrived (enough for the
                                // header and length character) or until no data has come for twice
                                // the wait time; at 115200 baud that is 600 ms of silence.
                                do
                                {
                                    if (port.BytesToRead > 0)
                                    {
                                        _datareceived += port.ReadExisting();
                                        _start = DateTime.Now;
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                    }
                                    if (_datareceived.Length > 4)
                                    {
                                        break;
                                    }
                                }
                                while (DateTime.Now.Subtract(_start).TotalMilliseconds <= threadsleeptime[speedcounter] * 2);
                                // Any reply that does not start with SRE ends the transfer with
                                // success still false, so the whole download is reported as
                                // failed.
                                if (_datareceived.StartsWith("SRE"))
                                {
                                    // The character at index 4 gives the payload length, and the
                                    // full record is that length plus 5 header characters; a
                                    // length code of 40 means reading stops at 45 characters.
                                    int _lengthincode = ((int)(_datareceived.Substring(4, 1)[0]));
                                    _start = DateTime.Now;
                                    // Keeps reading until the record is complete; the timer
                                    // restarts whenever data arrives, so only a gap of twice the
                                    // wait time aborts, leaving a shorter record stored.
                                    while (_datareceived.Length < _lengthincode + 5)
                                    {
                                        if (port.BytesToRead > 0)
                                        {
                                            _datareceived += port.ReadExisting();
                                            _start = DateTime.Now;
                                        }
                                        else
                                        {
                                            System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                        }
                                        if (DateTime.Now.Subtract(_start).TotalMilliseconds > threadsleeptime[speedcounter] * 2)
                                        {
                                            break;
                                        }
                                    }
                                    if (_currentrecord != _recordcount)
                                    {
                                        _measurements[_currentrecord] = _datareceived;
                                    }
                                    if (_currentrecord == _recordcount)
                                    {
                                        // MEX is sent twice, with a wait after each, to end the
                                        // transfer session.
                                        port.Write("MEX");
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                        port.Write("MEX");
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                        success = true;
                                        break;
                                    }
                                    // Progress is reported after each stored record with the count
                                    // stored so far, and the receipt time is updated for other
                                    // code.
                                    _currentrecord++;
                                    LastReceipTime = System.DateTime.Now.Ticks;
                                    onReceivingData(new InstrumentEventArgs(_currentrecord));
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
                success = false;
            }
            finally
            {
                // Runs after success, failure or an exception: ends the session if the port is
                // still open, releases the port, and then sets the final status flags.
                IsBusy = false;
                if (port.IsOpen)
                {
                    port.Write("MEX");
                    // Uses the current wait time, except at index 0 (1200 baud), where 300 ms is
                    // used instead of 1000 ms.
                    System.Threading.Thread.Sleep(speedcounter > 0 ? threadsleeptime[speedcounter] : 300);
                    port.Close();
                }
                CleanUpPort();
                if (success)
                {
                    ReceivedData = "";
                    // Records are joined with CRLF, which ProcessDownloadedData splits on again;
                    // ReceivedData is only replaced when the transfer succeeded.
                    foreach (String _drecord in _measurements)
                    {
                        ReceivedData += _drecord + "\r\n";
                    }
                    DownloadFinished = true;
                    DownloadSuccessFull = true;
                }
                else
                {
                    DownloadFinished = true;
                    DownloadSuccessFull = false;
                }
                // Called on every path through the finally block, so listeners are notified
                // whether the download failed or succeeded.
                DownloadComplete();
            }
        }

        /// <summary>
        /// Ignores the object type and field specification and parses the text as BetaGT records.
        /// </summary>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, String data, String fieldSpecs)
        {
            return ProcessDownloadedData(data);
        }

        public virtual bool ProcessDownloadedData(String data)
        {
            Int32 curmeas = 0;
            // Empty or null input sets state message 2108 and returns false without raising the
            // processing-complete event.
            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";
                return false;
            }
            // Blank lines are dropped, so a trailing CRLF does not create an empty record.
            _measurements = data.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            meas = new Measurement[_measurements.Length];
            try
            {
                for (int _index = 0; _index < _measurements.Length; _index++)
                {
                    // The lengths match before the first record, so the array is doubled once at
                    // that point and has spare slots after the parsed records.
                    if (meas.Length == _measurements.Length)
                    {
                        Measurement[] tempmeas = new Measurement[meas.Length * 2];
                        meas.CopyTo(tempmeas, 0);
                        meas = new Measurement[tempmeas.Length];
                        tempmeas.CopyTo(meas, 0);
                    }
                    meas[_index] = new Measurement(Measurement.ObjectTypes.FM_Device);
                    meas[_index].Data = _measurements[_index];
                    // A record the parser rejects is still kept in meas; only the reject counter
                    // is increased.
                    if (!protocol.Process(meas[_index], ""))
                    {
                        MeasurementReject++;
                    }
                    // Counts the records handled so far, so the totals reported in the finally
                    // block stay correct even if a later record throws.
                    curmeas = _index + 1;
                }
                MeasurementCount = curmeas;
            }
            catch
            {
                //It should never get here no catch is performed
            }
            finally
            {
                // The completion event always reports success, and its length and count equal the
                // number of records handled before any exception.
                _eventArgs.DownloadSuccessFull = true;
                _eventArgs.Length = curmeas;
                _eventArgs.MeasurementCount = curmeas;
                onProcessingComplete(_eventArgs);
            }
            return true;
        }

        #region Added methods to be stored as results and completely localized
        /// <summary>
        /// Device port, brand, type and measurement count, separated by carriage returns.
        /// </summary>
        public override string ToString()
        {
            return this.DeviceInfo.DevicePortNo + "\r" +
                this.DeviceInfo.DeviceBrand + "\r" +
                this.DeviceInfo.DeviceType + "\r" +
                this.DeviceInfo.MeasurementCount;
        }
        #endregion
        #endregion

        #region IDetectDevice Members

        /// <summary>
        /// Scans every port name in turn and stops at the first port where the instrument is
        /// identified.
        /// </summary>
        public bool Detect()
        {
            bool rc = true;
            try
            {
                ResetInterrupt();
                ResetDownloadStatusses();

                IsBusy = true;
                // A null list returns false without raising any event; an empty list raises the
                // finished event below with no port.
                string[] _ports = GetPortNames();
                if (_ports == null)
                {
                    return false;
                }

                foreach (String portname in _ports)
                {
                    // Detect(portname) resets the interrupt flag when it starts, so an interrupt
                    // is checked after each port, before moving on to the next.
                    if (Detect(portname))
                    {
                        return true; //Device was found
                    }
                    if (IsInterrupted)
                    {
                        onDetectionInterrupt();
                        rc = false;
                        break; //Scanning for devices was interrupted
                    }
                }
                if (_ports.Length == 0)
                {
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false,"","",null));//didn't find any communications port
                }
                return false; //Device was not found
            }
            catch (Exception ex)
            {
                LastException = ex;
                rc = false;
            }
            finally
            {
                IsBusy = false;
            }
            return rc;
        }

        /// <summary>
        /// Probes one port with events enabled and MEX sent after identification, so the instrument
        /// is left outside its transfer session.
        /// </summary>
        public bool Detect(String portname)
        {
            bool rc = false;
            _eventArgs.StateMessage = "";
            LastException = null;
            ResetInterrupt();
            ResetDownloadStatusses();
            try
            {
                IsBusy = true;
                if (SearchDevice(portname, true, true, false))
                {
                    rc = true;
                }
                else
                {
                    rc = false;
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
                rc = false;
            }
            finally
            {
                IsBusy = false;
                // If the port is still open after the probe, a final MEX and a 500 ms wait end any
                // session before the port is closed and released.
                if (port.IsOpen)
                {
                    port.Write("MEX");
                    System.Threading.Thread.Sleep(500);
                    port.Close();
                }
                CleanUpPort();
                // SearchDevice already raised the finished event unless it stopped on an interrupt.
                if (IsInterrupted)
                {
                    if (rc)
                    {
                        onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(rc, portname, baud[speedcounter].ToString(), LastException));
                    }
                    else
                    {
                        onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(rc, "", "", LastException));
                    }
                }

            }
            return rc;
        }

        /// <summary>
        /// Ends any open session, waits 2 seconds before closing the port, and then raises the
        /// interrupt event.
        /// </summary>
        private void HandleInterrupt()
        {
            if (port.IsOpen)
            {
                port.Write("MEX");
                System.Threading.Thread.Sleep(2000);
                port.Close();
            }
            onDetectionInterrupt();
        }

        /// <summary>
        /// Probes a port without scan events and sends MEX after identification.
        /// </summary>
        private bool SearchDevice(String PortName)
        {
            return SearchDevice(PortName, false, true, false);
        }

        /// <summary>
        /// Keeps the session open after identification so that the download can continue on the
        /// same connection.
        /// </summary>
        private bool InitialiseDevice(String PortName)
        {
            return SearchDevice(PortName, false, false, false);
        }

        /// <summary>
        /// Skips the MRD ready check, treats the instrument as ready, and goes straight to
        /// identification.
        /// </summary>
        private bool InitialiseUploadDeleteDevice(String PortName)
        {
            return SearchDevice(PortName, false, false, true);
        }

        /// <summary>
        /// Tries each baud rate from fastest to slowest. At each rate it opens the port, optionally
        /// waits for an SER ready reply (sending MRD up to twice), and then sends MWH for
        /// identification. Success stops the loop with speedcounter on the working rate. Any
        /// exception, including one for a wrong device type, ends the whole scan and returns false
        /// with LastException set.
        /// </summary>
        private bool SearchDevice(String PortName, bool enableevents, bool exitfromcommunication, bool skipdeviceready)
        {
            Int32 _trial = 0;
            bool rc = false;
            LastException = null;
            try
            {
                speedcounter = baud.Length - 1;
                while (speedcounter >= 0)
                {
                    Application.DoEvents();
                    if (IsInterrupted)
                    {
                        HandleInterrupt();
                        return false;
                    }
                    _trial++;
                    rc = false;
                    if (enableevents)
                    {
                        onScanningDevice(new ScanningDeviceEventArgs(PortName, baud[speedcounter].ToString(), _trial));
                    }
                    if (!OpenPort(PortName, int.Parse(baud[speedcounter].ToString())))
                    {
                        if (LastException != null)
                        {
                            // Only an ArgumentOutOfRangeException for the parameter named Baudrate
                            // is treated as a rate the port cannot use; LastException is cleared
                            // and the next lower rate is tried.
                            if (LastException.GetType() == typeof(System.ArgumentOutOfRangeException))
                            {
                                //this is normal posible the baudrate is to ggod for this computer!
                                if ((LastException as System.ArgumentOutOfRangeException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase))
                                {
                                    LastException = null;
                                }
                                else
                                {
                                    // Any other open failure stops the scan with message 2106
                                    // instead of trying lower rates.
                                    _eventArgs.StateMessage = "2106";
                                    throw new Exception(Resources.Messages.S2106);
                                }
                            }
                            else
                            {
                                _eventArgs.StateMessage = "2106";
                                throw new Exception(Resources.Messages.S2106);
                            }
                        }
                        else
                        {
                            _eventArgs.StateMessage = "2106";
                            throw new Exception(Resources.Messages.S2106);
                        }


                    }
                    else
                    {
                        // Get device info!
                        String _answer = "";
                        if (!skipdeviceready)
                        {
                            port.Write("MRD");
                            System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            if (port.BytesToRead > 0)
                            {
                                _answer = port.ReadExisting();
                            }
                            if (!_answer.Contains("SER"))
                            {
                                port.Write("MRD");
                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                if (port.BytesToRead > 0)
                                {
                                    _answer = port.ReadExisting();
                                }
                            }
                        }
                        else
                        {
                            _answer = "SER";
                        }
                        if (_answer.Contains("SER"))
                        {
                            port.Write("MWH");
                            System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            if (port.BytesToRead > 0)
                            {
                                _answer = port.ReadExisting();
                                // The MWH reply is split on NUL characters; field 2 holds the
                                // device type and name and field 5 the serial number, so a reply
                                // with fewer fields throws and the scan ends.
                                String[] tempstring = _answer.Split(new string[] { "\0" }, StringSplitOptions.None);
                                DeviceInfo.DevicePortNo = PortName;
                                DeviceInfo.DeviceBrand = "METREL";
                                DeviceInfo.DeviceType = tempstring[2].ToString();
                                DeviceInfo.DeviceName = tempstring[2].ToString();
                                DeviceInfo.DeviceSerialNo = tempstring[5].ToString();
                                // A type shorter than the requested name makes Substring throw,
                                // and the catch turns that into a false result, just as a mismatch
                                // does.
                                if (DeviceInfo.DeviceType.Trim().Equals("") || ! DeviceInfo.DeviceType.Trim().Substring(0, requesteddevicetype.Length).Equals(requesteddevicetype))
                                {
                                    throw new Exception(string.Format(Resources.Messages.WrongDeviceTypeConnected, requesteddevicetype, DeviceInfo.DeviceType));
                                }
                                rc = true;
                                // Detection callers leave the transfer session here; download
                                // setup keeps it open.
                                if (exitfromcommunication)
                                {
                                    port.Write("MEX");
                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                }
                            }
                        }
                        if (rc)
                        {
                            break; //Found!
                        }
                    }
                    // Reached when the instrument did not answer at this rate; the loop retries at
                    // the next slower rate.
                    speedcounter--;
                }

                if (!rc)
                {//Device could not be detected...
                    // All rates were tried without identification, so message 2104 is set and the
                    // catch below records the exception.
                    _eventArgs.StateMessage = "2104";
                    throw new Exception(Resources.Messages.S2104);
                }
            }
            catch (Exception ex)
            {
                LastException = ex;
                rc = false;
            }
            // Detect(portname) passes enableevents as true and raises ScanningDeviceFinished in its
            // own finally block only when the search stopped on an interrupt.
            if (enableevents)
            {
                if (rc)
                {
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(rc, PortName, baud[speedcounter].ToString(), LastException));
                }
                else
                {
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(rc, "", "", LastException));
                }
            }
            return rc;
        }
        #endregion

        #region ITestFunctions Members

        /// <summary>
        /// Returns the stored list itself rather than a copy, so changes made by callers affect
        /// this instrument's list.
        /// </summary>
        public virtual List<ITestFunction> GetTestFunctions()
        {
            return _testfunctions;
        }

        #endregion
    }
}
