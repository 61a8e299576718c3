/*
 * Downloads test results from the instrument over a serial port and turns the received text into
 * Measurement records. DownloadMeasurements opens the port at 9600 8N1 and keeps sending "S" plus
 * a carriage return until the first bytes arrive. From then on, DataReceived appends each chunk to
 * a shared buffer and answers it with a carriage return. On seeing "~", it stores the whole text
 * in ReceivedData, closes the port and marks the download finished and successful.
 * ProcessDownloadedData then sorts lines by first letter, links each A line to its D, S, G and C
 * header lines by key, and passes each joined record to the protocol object, raising one event per
 * record and one at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    // Megger PAT4E
    [Description("Megger - PAT4E")]
    public class MeggerPAT4E : Instrument, IDownloadMeasurementsRS232
    {
        // Protocol
        internal InstrumentProtocol protocol;
        // Receive variables
        private System.Text.StringBuilder _received;
        /// <summary>
        /// _inBuff holds only the latest chunk read in DataReceived, while _received accumulates
        /// the whole transfer.
        /// </summary>
        private string _inBuff;

        // Constructor
        public MeggerPAT4E() {
            // Initialse communication port
            port = new PelsalioPort("1",9600,System.IO.Ports.Parity.None,8,System.IO.Ports.StopBits.One);
            // Handlers are attached to this default port. DownloadMeasurements creates a new port
            // for the requested name and attaches the handlers again to that one.
            port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceived);
            // Add event handler - error received
            port.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(ErrorReceived);
            
            // Set instrument protocol
            protocol = new InstrumentMeggerPAT4EProtocol();

            // Set bid/sid
            this.DeviceBrand = InstrumentBrands.Megger;
            this.DeviceType = "PAT4E";
        }

        // Destructor
        ~MeggerPAT4E() {
            // Close port
            if (this.port != null)
            {
                // Runs from the finalizer, so the close happens when the garbage collector
                // collects the instance, not at a predictable time.
                port.Close();
            }
            port = null;
        }
        
        // Initialise variables
        private void Initialise()
        {
            // Clears both buffers so text from an earlier download is not carried into this one.
            // _received must be non-null before the send loop below calls ToString on it.
            this._inBuff = "";
            this._received = new System.Text.StringBuilder();
        }
        
        
        // Download measurements
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
        {
            // Stores the call's settings on the instance, where ProcessDownloadedData reads them
            // later. DownloadType decides whether parsing is skipped.
            this.FieldSpecs = fieldSpecs;
            this.ObjectType = objectType;
            this.DownloadType = downloadType;
            this.DeviceInfo.DevicePortNo = PortName;
            try
            {
                port = null;
                port = new PelsalioPort(this.DeviceInfo.DevicePortNo, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                // Add event handler - data received
                port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(DataReceived);
                // Add event handler - error received
                port.ErrorReceived += new System.IO.Ports.SerialErrorReceivedEventHandler(ErrorReceived);
                // Add event handler - pin changed
                port.PinChanged += new System.IO.Ports.SerialPinChangedEventHandler(port_PinChanged);

                // Set optimized values
                port.ReceivedBytesThreshold = 1;
                // Flow control is XON/XOFF. With the threshold of 1 set above, DataReceived is
                // raised as soon as any byte is waiting.
                port.Handshake = System.IO.Ports.Handshake.XOnXOff;
                port.WriteBufferSize = 1024;
                port.ReadBufferSize = 2048;
                // A write in this method that cannot finish within 500 ms throws, and the catch
                // below handles it.
                port.WriteTimeout = 500;
                // Stops the runtime from running the port object's own finalizer.
                System.GC.SuppressFinalize(port);

                // Open port
                port.Open();
                // Initialise
                Initialise();

                // Download parameters
                // Timeout when no data received for reaction time
                this.DownloadFinished = false;
                // Both flags start false. DataReceived sets them true when it sees the end marker,
                // and the catch below sets DownloadFinished without success.
                this.DownloadSuccessFull = false;
                this.LastReceipTime = 0;
                this.ReactionTime = System.DateTime.Now.Ticks;
                // Intervals are in milliseconds: 60 s for ReactionTimer and 30 s for ReceipTimer.
                // LastReceipTime starts at 0 and is refreshed on every received chunk.
                this.ReactionTimer.Interval = 60000;
                this.ReceipTimer.Interval = 30000;
                this.ReactionTimer.Enabled = true;
                this.ReceipTimer.Enabled = true;
                this.RefreshTimer.Enabled = true;
                
                // Send command to instrument
                while (_received.ToString() == "" && !this.DownloadFinished)
                {
                    // Repeats the request every 100 ms until any character arrives or the download
                    // is finished, pumping Windows messages in between so timers and the UI keep
                    // running. The method then returns while the rest of the transfer continues
                    // through DataReceived.
                    port.Write("S" + System.Convert.ToChar(13));
                    System.Threading.Thread.Sleep(100);
                    Application.DoEvents();
                }

            }
            catch
            {
                // Any exception from building, opening or writing to the port ends the download as
                // finished but not successful, with state message 2107.
                DownloadSuccessFull = false;
                DownloadFinished = true;
                _eventArgs.StateMessage = "2107";
            }
        }

        // Event handler - port pin changed
        void port_PinChanged(object sender, System.IO.Ports.SerialPinChangedEventArgs e)
        {
        }
    

        // Acknowledge data received from the device
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            // If empty, return false
            if (data == null || data == "")
            {
                // Null or empty data returns false with state message 2108 before anything else is
                // touched.
                _eventArgs.StateMessage = "2108";
                return false;
            }
            // If raw data is to be stored then data can be stored without any acknowledgement/evaluation
            // Return true
            if (DownloadType == DownloadTypes.RawData)
            {
                // Raw downloads are accepted unparsed: no records are built and no processing
                // events are raised.
                return true;
            }

            // Process received data
            ReceivedData = data;
            // Removes the end marker and splits the text on CR and LF separately. A CRLF pair
            // therefore leaves an empty item that matches none of the prefixes below.
            string[] items = data.Replace("~", "").Split(new char[] { '\r', '\n' });

            string[] measLines = null;
            string[] arr01 = null;
            string[] arr02 = null;
            string[] arr03 = null;
            string[] arr04 = null;
            string[] arrtmp;


            // p counts the records actually built and is also the next free slot in meas.
            int p=0;
            // Store measurements in string array
            for (int k = 0; k < items.Length - 1; k++)
            {
                // The last split item is never examined, so a line only counts when a CR or LF
                // follows it. C, S, D and G lines go into their own header lists, and lines with
                // any other first character except A are ignored.
                if (items[k].StartsWith("C"))
                {
                    storeArrayValue(ref arr01,items[k]);
                }
                else if (items[k].StartsWith("S"))
                {
                    storeArrayValue(ref arr02,items[k]);
                }
                else if (items[k].StartsWith("D"))
                {
                    storeArrayValue(ref arr03,items[k]);
                }                
                else if (items[k].StartsWith("G"))
                {
                    storeArrayValue(ref arr04,items[k]);
                }
                else if (items[k].StartsWith("A"))
                {
                    if (measLines == null)
                    {
                        measLines = new string[1];
                        measLines[measLines.Length - 1] = items[k];
                    }
                    else
                    {
                        // An A line is dropped when its key equals the key of the previously kept
                        // A line. The key is the text from index 2 up to the first comma at or
                        // after index 3, so "A,12,5" has key "12". Only adjacent repeats are
                        // dropped, and a line without such a comma makes Substring throw.
                        if (measLines[(measLines.Length - 1)].Substring(2, measLines[(measLines.Length - 1)].IndexOf(",", 3) - 2) == items[k].Substring(2, items[k].IndexOf(",", 3) - 2))
                        {
                            continue;
                        }
                        else
                        {
                            // Grows the list by one and places the new A line in the last slot.
                            arrtmp = new string[measLines.Length + 1];
                            measLines.CopyTo(arrtmp, 0);
                            measLines = new string[arrtmp.Length];
                            arrtmp.CopyTo(measLines, 0);
                            measLines[measLines.Length - 1] = items[k];
                        }
                    }
                }
            }

            // Acknowledge each measurement
            int mainloc = -1;
            int header1loc = -1;
            int header2loc = -1;
            int header3loc = -1;

            // If no A line was received, measLines is still null and no measurement is built.
            for (int k = 0; measLines != null && k < measLines.Length; k++)
            {
                // Add new instrument measurement item
                if (this.meas.Length == p)
                {
                    // meas grows by one slot only when p has reached its end. A rejected line does
                    // not advance p, so the next line reuses its slot.
                    Measurement[] arrtmp1 = new Measurement[meas.Length + 1];
                    meas.CopyTo(arrtmp1, 0);
                    meas = new Measurement[arrtmp1.Length];
                    arrtmp1.CopyTo(meas, 0);
                }
                meas[p] = new Measurement(objectType);

                // Headers
                header2loc = locateArrayValue(ref arr03, measLines[k].Split(new char[] { ',' })[1]);
                // Links follow comma fields. The A line's field 1 names a D key, and the D line's
                // field 2 names an S key and its field 4 a G key. The S line's field 2 then names
                // a C key. For example, "A,7,x" finds "D,7,9,x,4", which leads to "S,9,2" and
                // "G,4,x", and then to "C,2,x".
                if (header2loc > -1)
                {
                    header1loc = locateArrayValue(ref arr02, arr03[header2loc].Split(new char[] { ',' })[2]);
                }
                if (header2loc > -1)
                {
                    header3loc = locateArrayValue(ref arr04, arr03[header2loc].Split(new char[] { ',' })[4]);
                }
                if (header1loc > -1)
                {
                    mainloc = locateArrayValue(ref arr01, arr02[header1loc].Split(new char[] { ',' })[2]);
                }

                // If either of the headers are not present return an reject error
                if (header2loc == -1 || header1loc == -1 || header3loc == -1 || mainloc == -1)
                {
                    // A record missing any of its four headers is counted in MeasurementReject and
                    // skipped without building a Measurement.
                    MeasurementReject++;
                    continue;
                }

                string meas_tmp = "";
                // The joined record is C;S;G;D;A in that order, with G before D. protocol.Process
                // reads it from Data, so changing the order changes what the protocol parses.
                meas_tmp = arr01[mainloc] + ";";
                meas_tmp += arr02[header1loc] + ";";
                meas_tmp += arr04[header3loc] + ";";
                meas_tmp += arr03[header2loc] + ";";
                meas_tmp += measLines[k];
                // Called before onProcessingData so all in-processing data is handled
                meas[p].Data = meas_tmp;
                protocol.Process(meas[p], fieldSpecs);
                // Raise state changed
                onProcessingData(new InstrumentEventArgs(0, p, meas[p]));
                p = p + 1;
            }
            // Only records that passed the header check are counted. Rejected lines are reflected
            // in MeasurementReject instead.
            this.MeasurementCount = p;
            onProcessingComplete(new InstrumentEventArgs(0, p));
            return true;
        }

        /// <summary>
        /// Appends data to arr, creating a one-element array when arr is null. Each call copies the
        /// whole existing array.
        /// </summary>
        private void storeArrayValue(ref string[] arr,string data)
        {
            if (arr == null)
            {
                arr = new string[1];
                arr[arr.Length - 1] = data;
            }
            else
            {
                string[] tmp = new string[arr.Length + 1];
                arr.CopyTo(tmp, 0);
                arr = new string[tmp.Length];
                tmp.CopyTo(arr, 0);
                arr[arr.Length - 1] = data;
            }
        }

        private int locateArrayValue(ref string[] arr, string value)
        {
            // Returns the index of the first line whose key matches value, or -1. The key is the
            // text from index 2 up to the first comma at or after index 3. arr must be non-null,
            // or arr.Length throws NullReferenceException.
            for (int k1 = 0; k1 < arr.Length; k1++)
            {
                if (arr[k1].Substring(2, arr[k1].IndexOf(",", 3) - 2) == value)
                {
                    return k1;
                }
            }
            return -1;
        }

        // Event handler - error received
        // Overridden (stubbed)
        protected override void ErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e) { }

        protected override void DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Reads whatever is buffered. The end marker is searched for only in this chunk, not
            // in the accumulated text.
            _inBuff = ((PelsalioPort)sender).ReadExisting();
            _received.Append(_inBuff);

            // Abort timer update - Important!
            this.LastReceipTime = DateTime.Now.Ticks;

            // If stop character detected then stop transmission
            if (_inBuff.IndexOf("~", 0) > -1)
            {
                // Once the marker is seen, the port is closed from inside its own DataReceived
                // handler, so no further chunks are read.
                ReceivedData = _received.ToString();
                ((PelsalioPort)sender).Close();
                this.DownloadSuccessFull = true;
                this.DownloadFinished = true;
            }
            else
            {
                ((PelsalioPort)sender).Write(System.Convert.ToChar(13).ToString());
            }
            // Every chunk without the marker has just been answered with a single carriage return.
            // Length reports the running total of characters received.
            _eventArgs.Length = _received.Length;
        }

        public override string ToString()
        {
           // Joins the port, device name and serial number with carriage returns.
           return this.DeviceInfo.DevicePortNo + "\r" +
                   this.DeviceInfo.DeviceName + "\r" +
                   this.DeviceInfo.DeviceSerialNo;
        }

    }
}
