/*
 * Downloads the measurements stored on the instrument over a serial port and turns them into
 * Measurement objects. DownloadMeasurements tries each baud rate from fastest to slowest, sends
 * "MRD" and pumps messages while port_DataReceived runs a state machine on the shared
 * _downloadstate and _datareceived. Init advances on a "SER" reply. GetCount reads identity and
 * record count. GetData stores one "SRE" record per "MRE" request, and Finish joins the records
 * into ReceivedData. A 20-second form timer marks InitFail if no rate gets an answer, and
 * ProcessDownloadedData later splits ReceivedData and hands each record to protocol.Process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Selvivo.Instruments
{
    [Description("Metrel - AlphaGT")]
    public class MetrelAlphaGT : Instrument, IDownloadMeasurementsRS232
    {
        #region Privates
        /// <summary>
        /// Accumulates characters across DataReceived events until a known three-letter reply
        /// prefix is seen; it is cleared after each handled reply so the next reply starts at index
        /// 0.
        /// </summary>
        private string _datareceived = "";
        /// <summary>
        /// InitFail is set only by inittimeout_Tick; the other states are advanced by
        /// port_DataReceived.
        /// </summary>
        private enum DownloadState { InitFail = -1, Init = 0, GetCount = 1, GetData = 2, Finish = 3 };
        private string[] _measurements;
        private DownloadState _downloadstate;
        /// <summary>
        /// Reset to null when a download starts and filled from the "SNU" reply before
        /// _measurements is sized from it.
        /// </summary>
        private int? _recordcount = 0;
        /// <summary>
        /// Index of the next free slot in _measurements; it is also reported as progress through
        /// _eventArgs.Length.
        /// </summary>
        private int _currentrecord = 0;
        private bool searchingforinstrument = true;

        int speedcounter = 0;
        /// <summary>
        /// baud and threadsleeptime are parallel arrays indexed by speedcounter, so index 1 means
        /// 9600 baud with a 400 ms wait after each command.
        /// </summary>
        string[] baud = new string[] { "4800", "9600", "19200", "38400", "115200" };
        int[] threadsleeptime = new int[] { 800, 400, 200, 200, 200 };
        #endregion

        /// <summary>
        /// Parser used by ProcessDownloadedData; derived instruments replace it in their
        /// constructors to change how device-type fields are filled.
        /// </summary>
        internal InstrumentMetrelAlphaGTProtocol protocol;

        #region Constructors & Destructor
        /// <summary>
        /// the default constructor
        /// </summary>  
        public MetrelAlphaGT()
        {
            // Only initial settings: OpenPort overwrites the name and baud rate before every
            // connection attempt.
            port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            DeviceBrand = InstrumentBrands.Metrel;
            DeviceType = "AlphaGT";
            protocol = new InstrumentMetrelAlphaGTProtocol();
        }
        /// <summary>
        /// Closes the port if the object is collected while it is still held.
        /// </summary>
        ~MetrelAlphaGT()
        {
            if (port != null)
            {
                port.Close();
            }
            port = null;

        }
        #endregion

        #region privates

        /// <summary>
        /// Runs on the serial port's event thread. Each recognised reply makes the handler write
        /// the next command and then sleep for the delay of the current speed, so the instrument is
        /// paced by threadsleeptime.
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
       
            try
            {
                searchingforinstrument = false;

                string tmpdata = "";
                if (e.EventType == SerialData.Chars)
                {
                    LastReceipTime = DateTime.Now.Ticks;
                    tmpdata = port.ReadExisting();
                    // A single leading NUL character is dropped before the chunk is appended.
                    if (tmpdata.StartsWith("\0", StringComparison.Ordinal))
                    {
                        tmpdata = tmpdata.Substring(1);
                    }
                    _datareceived += tmpdata;

                    //Optional code while waiting
                    #region Downloadstate

                    switch (_downloadstate)
                    {
                        // Init
                        case DownloadState.Init:
                            // "SER" is the answer to the "MRD" probe; the handler then asks for
                            // identity with "MWH".
                            if (_datareceived.StartsWith("SER"))
                            {
                                _downloadstate = DownloadState.GetCount;
                                port.Write("MWH");
                                // When the instrument answered at index 0, speedcounter becomes 1,
                                // so this and all later waits use 400 ms instead of 800 ms.
                                if (speedcounter == 0)
                                    speedcounter++;
                                Thread.Sleep(threadsleeptime[speedcounter]);
                                _datareceived = "";
                            }
                            break;

                        // Get Count
                        case DownloadState.GetCount:
                            if (_datareceived.StartsWith("SNU"))
                            {
                                // The last two characters form a big-endian 16-bit count: codes 1
                                // and 44 give 1*256+44 = 300 records.
                                _recordcount = (Strings.Asc(_datareceived.Substring(_datareceived.Length - 2)) * 256) + Strings.Asc(_datareceived.Substring(_datareceived.Length - 1));
                                DeviceInfo.MeasurementCount = _recordcount.ToString();
                                _datareceived = "";
                                _downloadstate = DownloadState.GetData;
                                // The array is sized to the count, and "MSS" starts the record
                                // transfer whose replies the GetData state handles.
                                _measurements = new string[(int)_recordcount];
                                port.Write("MSS");
                                Thread.Sleep(threadsleeptime[speedcounter]);
                            }

                            else if (_datareceived.StartsWith("SWH"))
                            {
                                // The identity reply is NUL-separated; field 2 is used as both
                                // type and name, and field 5 as the serial number. "MNU" then asks
                                // for the record count.
                                string[] values = _datareceived.Split(new string[] { "\0" }, StringSplitOptions.None);
                                this.DeviceInfo.DeviceBrand = "METREL";
                                this.DeviceInfo.DeviceType = values[2].ToString();
                                this.DeviceInfo.DeviceName = values[2].ToString();
                                this.DeviceInfo.DeviceSerialNo = values[5].ToString();

                                _datareceived = "";
                                port.Write("MNU");
                                Thread.Sleep(threadsleeptime[speedcounter]);
                            }

                            else
                            {
                                // Any other reply is discarded and the identity request is
                                // repeated.
                                _datareceived = "";
                                port.Write("MWH");
                                Thread.Sleep(threadsleeptime[speedcounter]);
                            }
                            break;

                        // Get Data
                        case DownloadState.GetData:
                            if (_datareceived.StartsWith("SRE"))
                            {
                                // Each "SRE" reply is stored whole, prefix included, because the
                                // protocol parser splits it itself.
                                _measurements[_currentrecord] = _datareceived;
                                _currentrecord++;
                                if (_currentrecord < _recordcount)
                                {
                                    _datareceived = "";
                                    port.Write("MRE");
                                    Thread.Sleep(threadsleeptime[speedcounter]);
                                }
                                else
                                {
                                    // After the last record the state becomes Finish, but "MRE" is
                                    // still sent so that the next reply decides whether the
                                    // download succeeded.
                                    _datareceived = "";
                                    _downloadstate = DownloadState.Finish;
                                    port.Write("MRE");
                                    Thread.Sleep(threadsleeptime[speedcounter]);
                                }
                            }
                            else if (_datareceived.StartsWith("SER"))
                            {
                                // A "SER" reply during the transfer repeats the current request
                                // without storing anything.
                                _datareceived = "";
                                port.Write("MRE");
                                Thread.Sleep(threadsleeptime[speedcounter]);
                            }
                            break;

                        // Finish
                        case DownloadState.Finish:
                            if (_datareceived.StartsWith("SRE"))
                            {
                                // Records are joined with CRLF, which ProcessDownloadedData splits
                                // on again.
                                ReceivedData = "";
                                foreach (string s in _measurements)
                                {
                                    ReceivedData += s + "\r\n";
                                }
                                DownloadSuccessFull = true;
                                DownloadFinished = true;
                            }
                            else
                            {
                                // Any reply other than "SRE" in this state ends the download as a
                                // failure.
                                DownloadSuccessFull = false;
                                DownloadFinished = true;
                            }
                            break;
                    #endregion

                    }
                    // Progress is the number of records stored so far.
                    _eventArgs.Length = _currentrecord;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reconfigures the port as 8 data bits, no parity, one stop bit and no handshake at the
        /// given rate. An open failure is kept in LastException and reported as false so the caller
        /// can inspect it.
        /// </summary>
        private bool OpenPort(string portname, int baudrate)
        {
            if (port.IsOpen) port.Close();
            port.PortName = portname;
            port.BaudRate = baudrate;
            port.DataBits = 8;
            port.Parity = Parity.None;
            port.StopBits = StopBits.One;
            port.Handshake = Handshake.None;
            port.Encoding = Encoding.Default;
            try
            {
                port.Open();

            }
            catch (Exception e)
            {
                LastException = e;
                return false;
            }
            return true;
        }
        #endregion

        #region interface IDownloadMeasurementsRS232

        /// <summary>
        /// Connect to the instrument and start dowloading the measurements
        /// </summary>
        /// <param name="objectType">Type of object to be dowloaded</param>
        /// <param name="PortName">the portname e.g. COM1, COM2 etc.</param>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
        {
            // Per-download settings are stored for later use.
            LastException = null;
            FieldSpecs = fieldSpecs;
            ObjectType = objectType;
            DownloadType = downloadType;

            DeviceInfo.DevicePortNo = PortName;

            try
            {
                // Init

                GC.SuppressFinalize(port);
                // Removing before adding keeps exactly one handler attached when
                // DownloadMeasurements is called more than once on the same object.
                port.DataReceived -= new SerialDataReceivedEventHandler(port_DataReceived);
                port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);
                _downloadstate = DownloadState.Init;
                _recordcount = null;
                _currentrecord = 0;
                // A Windows Forms timer only ticks while messages are pumped, which the
                // Application.DoEvents calls below provide; after 20 s it sets InitFail.
                System.Windows.Forms.Timer inittimeout = new System.Windows.Forms.Timer();
                inittimeout.Interval = 20000;
                inittimeout.Tick += new EventHandler(inittimeout_Tick);
                inittimeout.Enabled = true;


                // The outer loop repeats the whole baud sweep while the state is still Init.
                // counterattempt tells listeners which sweep is running.
                int counterattempt = 0;
                do
                {
                    counterattempt++;
                    if (_downloadstate == DownloadState.InitFail)
                        goto label;

                    // Each sweep starts at the fastest rate (115200) and steps down to 4800.
                    speedcounter = baud.Length - 1;

                    while (speedcounter >= 0)
                    {
                        onScanningDevice(new ScanningDeviceEventArgs(PortName, baud[speedcounter], counterattempt));

                        searchingforinstrument = true;
                        if (!searchingforinstrument) break;

                        if (!OpenPort(PortName, Convert.ToInt32(baud[speedcounter])))
                        {
                            // A rate rejected with an ArgumentOutOfRangeException for parameter
                            // "Baudrate" is skipped in favour of the next slower one. Any other
                            // open failure ends the download at once with message 2106.
                            if (LastException != null && LastException.GetType() == typeof(ArgumentOutOfRangeException) && ((ArgumentOutOfRangeException)LastException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase))
                            {
                                LastException = null;
                                speedcounter--;
                                continue;
                            }
                            _eventArgs.StateMessage = "2106";
                            DownloadFinished = true;
                            DownloadSuccessFull = false;
                            return;
                        }

                        // A reply may already have advanced the state while the port was reopened,
                        // so the sweep stops here.
                        if (_downloadstate != DownloadState.Init)
                            break;

                        // The probe; port_DataReceived moves the state to GetCount if the
                        // instrument answers "SER" within the wait.
                        port.Write("MRD");
                        Thread.Sleep(threadsleeptime[speedcounter]);
                        Application.DoEvents();

                        // Leaving Init means the instrument answered at this rate, so the timeout
                        // is disabled and speedcounter keeps the working index.
                        if ((_downloadstate != DownloadState.InitFail) && (_downloadstate != DownloadState.Init))
                        {
                            // hos the init function do the timer
                            inittimeout.Enabled = false;
                            break;
                        }

                        speedcounter--;

                    }
                }
                while ((_downloadstate == DownloadState.InitFail) || (_downloadstate == DownloadState.Init));
                // hos the init function do the timer
                inittimeout.Enabled = false;

            // Reached by the goto on timeout or after the sweep ends. Failure reports message
            // 2104, and Math.Max keeps the baud index in range when speedcounter has gone below
            // zero.
            label:
                if (speedcounter < 0 || _downloadstate == DownloadState.InitFail)
                {
                    _eventArgs.StateMessage = "2104";
                    DownloadFinished = true;
                    DownloadSuccessFull = false;
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, PortName, baud[Math.Max(speedcounter, 0)], new Exception(Selvivo.Instruments.Resources.Messages.S2104)));
                    return;
                }
                else
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(true, PortName, baud[speedcounter], null));



                // Base-class timers are started with 20 s and 50 s intervals, followed by a 4 s
                // pause before waiting for the transfer.
                ReactionTimer.Interval = 20000;
                ReceipTimer.Interval = 50000;
                ReactionTimer.Enabled = true;
                ReceipTimer.Enabled = true;
                RefreshTimer.Enabled = true;
                Thread.Sleep(4000);
                // end of Init mode

                while (!DownloadFinished)
                {
                    // Pumps messages until the handler sets DownloadFinished, the port is closed,
                    // or the state has returned to Init.
                    if (!port.IsOpen || _downloadstate == DownloadState.Init)
                        break;

                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();
                }
                if (port.IsOpen)
                {
                    // "MEX" is sent to the instrument before the port is closed.
                    port.Write("MEX");
                    Thread.Sleep(100);
                    port.Close();
                }
                return;
            }
            catch (Exception e)
            {
                LastException = e;
                DownloadFinished = true;
                DownloadSuccessFull = false;
            }
            finally
            {
                // Runs on every exit, including the early returns for open failures and scan
                // failures.
                DownloadComplete();
            }
        }

        private void inittimeout_Tick(object sender, EventArgs e)
        {
            // Makes the scan loop give up, and disables the timer so it fires only once.
            _downloadstate = DownloadState.InitFail;
            ((System.Windows.Forms.Timer)sender).Enabled = false;
        }

        /// <summary>
        /// An empty or null string fails with message 2108. Otherwise ReceivedData is split on
        /// CRLF, so empty lines are dropped, and one Measurement is built per record.
        /// </summary>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            int number_of_meas = 0;

            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";
                return false;
            }

            _measurements = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            meas = new Measurement[_measurements.Length];

            for (int i = 0; i < _measurements.Length; i++)
            {
                // meas was created with the same length as _measurements, so this is true only on
                // the first pass and doubles the array once: 3 records give 6 slots, with the last
                // 3 left null. MeasurementCount holds the real number.
                if (meas.Length == _measurements.Length)
                {
                    Measurement[] _meas = new Measurement[meas.Length * 2];
                    meas.CopyTo(_meas, 0);
                    meas = new Measurement[_meas.Length];
                    _meas.CopyTo(meas, 0);
                }

                meas[i] = new Measurement(objectType);
                meas[i].Data = _measurements[i];
                // A record the parser rejects is counted but stays in meas.
                if ((protocol.Process(meas[i], fieldSpecs)) == false)
                    MeasurementReject++;

                number_of_meas = i + 1;
            }

            MeasurementCount = number_of_meas;

            onProcessingComplete(new InstrumentEventArgs(0, number_of_meas));

            return true;
        }

        public override string ToString()
        {
            // Fields are separated by a bare carriage return.
            return DeviceInfo.DevicePortNo + "\r" + DeviceInfo.DeviceBrand + "\r" + DeviceInfo.DeviceType + "\r" + DeviceInfo.MeasurementCount;
        }
        #endregion
    }
}
