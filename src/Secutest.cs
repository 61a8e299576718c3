/*
 * Talks to a serial instrument: it finds the device with an identification query, downloads
 * measurement records with query commands, deletes its memory and splits downloaded text into
 * checksum-checked measurements. Detect and DownloadMeasurements both go through SearchDevice,
 * which opens the port via OpenPort and leaves speedcounter pointing at the baud and sleep entries
 * that later reads use. Device names containing "PSI" take their own path, both in detection,
 * which also reads date, memory use and count, and in download, which keeps the raw reply.
 * ProcessDownloadedData cuts text at each '$' and hands each record to ProcessDataRow, which picks
 * a protocol parser by field length.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;

namespace Selvivo.Instruments
{
    [Description(@"Gossen Metrawatt - Secutest 0701/0702")]
    public class Secutest : Instrument, IDeleteMeasurements, IDetectDevice, IDownloadMeasurementsRS232
    {
        /// <summary>
        /// Parsers used by ProcessDataRow; one instance of each is reused for every row, unlike
        /// CreateMeasurementDeviceTypeFieldValues, which creates new ones each call.
        /// </summary>
        InstrumentPRXProtocol prxProtocol = new InstrumentPRXProtocol();
        InstrumentPROProtocol proProtocol = new InstrumentPROProtocol();

        /// <summary>
        /// Parallel to threadsleeptime: both are indexed by speedcounter, so they must keep the
        /// same length. SearchDevice tries entries from the last index down; with the single entry
        /// here only 9600 baud is tried, with a 500 ms pause after each write.
        /// </summary>
        private string[] baud = new string[] { "9600" };
        private int[] threadsleeptime = new int[] { 500 };
        /// <summary>
        /// Both are passed only to getInstrumentValue in DeleteMeasurements, as its reaction and
        /// timeout values.
        /// </summary>
        private double reactiontime = 2.0;
        private double timeouttime = 3.0;
        /// <summary>
        /// Index into baud and threadsleeptime chosen by SearchDevice; Detect, the finished events
        /// and DownloadMeasurements read it afterwards, so SearchDevice must run before them. It
        /// ends at -1 when every baud entry fails to open.
        /// </summary>
        private int speedcounter;

        public Secutest()
        {
            // OpenPort sets name, baud and framing again before every open, so these constructor
            // values matter only until the first search.
            this.port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            this.port.DataReceived += new SerialDataReceivedEventHandler(this.DataReceived);
            this.port.ErrorReceived += new SerialErrorReceivedEventHandler(this.ErrorReceived);
            this.DeviceBrand = Instrument.InstrumentBrands.GossenMetrawatt;
            this.DeviceType = "SECUTEST-0701";
        }


        /// <summary>
        /// Finalizer closes the port if one is still held and drops the reference.
        /// </summary>
        ~Secutest()     // the destructor
        {
            if (this.port != null)
                this.port.Close();
            this.port = null;
        }

        #region Private methods
        
        /// <summary>
        /// Shared exit for an interrupted search or download: releases the port first, then raises
        /// the interruption event.
        /// </summary>
        private void HandleInterrupt()
        {
            this.CleanUpPort();
            this.onDetectionInterrupt();
        }


        #endregion

        #region Instrument Implementation

        /// <summary>
        /// Scans every port name from GetPortNames and stops at the first one where Detect(string)
        /// finds the device; that overload raises its own finished event per port. An interrupt
        /// seen between ports raises the interruption event and ends the scan. IsBusy is cleared in
        /// finally on every path, including the early return for a null list.
        /// </summary>
        public bool Detect()
        {
            bool retVal = true;
            try
            {
                this.ResetInterrupt();
                this.ResetDownloadStatusses();

                this.IsBusy = true;
                
                string[] AvailablePorts = Instrument.GetPortNames();

                if (AvailablePorts == null)
                    return false;

                foreach (string Port in AvailablePorts)
                {
                    if ( this.Detect(Port))
                        return true;
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        retVal = false;
                        break;
                    }
                }
                // With no ports at all no per-port event was raised, so a single failed finished
                // event is sent here.
                if (AvailablePorts.Length == 0)
                {
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
                }
                // Reached only when no port matched, so the result is false whatever the loop did.
                retVal = false; 
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                retVal = false;
            }
            finally
            {
                this.IsBusy = false;
            }
            return retVal;
        }

        /// <summary>
        /// Checks one port: clears the state message, last exception and status flags, runs
        /// SearchDevice with events on and always releases the port afterwards. The finished event
        /// carries the port and the baud at speedcounter only on success; on failure it carries
        /// empty strings and whatever exception SearchDevice stored.
        /// </summary>
        public bool Detect(string portname)
        {
            bool retVal = false;
            this._eventArgs.StateMessage = "";
            this.LastException = null;  // to prevent confusion with other exceptions 
            this.ResetInterrupt();
            this.ResetDownloadStatusses();
            
            try
            {
                this.IsBusy = true;
                if (this.SearchDevice(portname, true))
                {
                    retVal = true;
                }
                else
                {
                    retVal = false;   // Try all ports
                }
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                retVal = false;  // Try all ports
            }
            finally
            {
                this.IsBusy = false;
                this.CleanUpPort();
                if (retVal)
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(retVal, portname.ToString(), this.baud[speedcounter].ToString(), this.LastException));
                else
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(retVal, "", "", this.LastException));
            }
            return retVal;
        }



        /// <summary>
        /// Find out what the device is and set DIO structure.
        /// </summary>
        /// <param name="PortName">Port on which the device is attached. If <c>null</c>, all ports will be tested</param>
        /// <param name="enableevents">Enable firing of events</param>
        /// <returns><b>True</b> V device found.</returns>
        private bool SearchDevice(string PortName, bool enableevents)
        {
            // Attempt counts baud tries and is reported in each scanning event, starting at 1.
            int Attempt = 0;
            bool Found = false;
            this.LastException = null;  // to prevent confusion with other exceptions 

            try
            {
                // find serial port and set baudrate.
                this.speedcounter = this.baud.Length - 1;

                while (this.speedcounter >= 0)     // Try the configured baudrates until we find the right one
                {
                    // Pumps window messages so an interrupt requested from the UI can set
                    // IsInterrupted before the next attempt.
                    System.Windows.Forms.Application.DoEvents();
                    if (this.IsInterrupted)
                    {
                        this.HandleInterrupt();
                        return false;
                    }
                    Attempt++;
                    Found = false;
                    if (enableevents)
                        this.onScanningDevice(new ScanningDeviceEventArgs(PortName, this.baud[this.speedcounter].ToString(), Attempt));

                    // A failed open is not always fatal: OpenPort stores the exception, and only
                    // an ArgumentOutOfRangeException whose parameter name is Baudrate (any case)
                    // lets the loop move on to the next entry in baud. Any other open failure ends
                    // the search with state 2106.
                    if (!this.OpenPort(PortName, Int32.Parse(this.baud[this.speedcounter])))
                    {
                        if (this.LastException != null && this.LastException.GetType() == typeof(System.ArgumentOutOfRangeException) && (this.LastException as System.ArgumentOutOfRangeException).ParamName.Equals("Baudrate", System.StringComparison.OrdinalIgnoreCase))
                        {
                            this.LastException = null;
                        }
                        else
                        {
                            this._eventArgs.StateMessage = "2106";
                            throw new Exception(Resources.Messages.S2106);  // unknown baud
                        }
                    }
                    else
                    {
                        string data = "";
                        /*
                         Secutest needs a few seconds before it shows itself on a serial line
                         Anyway, we have to get it back in normal state
                        */
                        this.port.Write("IDN0?\r");
                        // The reply is read once after the fixed pause for this baud; whatever has
                        // arrived by then is all that gets parsed.
                        System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                        if (this.port.BytesToRead > 0)
                        {
                            data = this.port.ReadExisting();
                        }
                        // Drops the echoed command line, if present, so the reply can be tested
                        // from its first character.
                        data = data.Replace("IDN0?" + Environment.NewLine, "");
                        // Only a reply starting with this exact literal is parsed; anything else
                        // falls through to the 2104 failure below.
                        if (data.StartsWith("IDNx=x;GMN"))     // if line contains IDN and is not (DxF)
                        {
                            int[] beginThenEnd = new int[6];    // format: IDN0=2;GMN;PROFI PSI TF;GTM512403G0001;010.22.126/03.03.15;99-99-9999/25:01$
                            // Stores the positions of the first five ';' and of the '$' after
                            // them, so each field lies between two stored positions. For a reply
                            // A;B;C;D;E;F$ the device name is C, between the second and third ';',
                            // and the PSI date-time is F, between the fifth ';' and '$'.
                            beginThenEnd[0] = data.IndexOf(";", 1);     //Start=2
                            beginThenEnd[1] = data.IndexOf(";", beginThenEnd[0] + 1);   // GMN
                            beginThenEnd[2] = data.IndexOf(";", beginThenEnd[1] + 1);   // DeviceName
                            beginThenEnd[3] = data.IndexOf(";", beginThenEnd[2] + 1);   // SerialNumber
                            beginThenEnd[4] = data.IndexOf(";", beginThenEnd[3] + 1);   // Firmware
                            beginThenEnd[5] = data.IndexOf("$", beginThenEnd[4] + 1);   // Datetime
                            this.DeviceInfo.DeviceResponse = data;
                            this.DeviceInfo.DeviceName = data.Substring(beginThenEnd[1] + 1, beginThenEnd[2] - beginThenEnd[1] - 1);
                            this.DeviceInfo.DevicePortNo = this.port.PortName;
                            this.DeviceInfo.DeviceBrand = "GOSSEN METRAWATT";
                            this.DeviceInfo.DeviceType = this.DeviceType;
                            Found = true;

                            /*
                             * Aside from searching the instrument we also retrieve memory storage (taken/free) and the number 
                             * of measurements stored in memory. 
                             * We do this for all     (hardware) fixed devices only..
                            */

                            if (this.DeviceInfo.DeviceName.IndexOf("PSI") > -1)
                            {
                                // Only names containing PSI take the date-time field and get a
                                // second query for memory state.
                                this.DeviceInfo.DeviceDateTime = data.Substring(beginThenEnd[4] + 1, beginThenEnd[5] - beginThenEnd[4] - 1);
                                data = "";
                                this.port.Write("ESR0?\r");
                                System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                                if (this.port.BytesToRead > 0)
                                {
                                    data = this.port.ReadExisting();
                                }

								if(data.Contains("ESRx=;"))
								{
									// Fixed offsets assume the reply starts with the six-character
									// prefix: characters 6 to 9 become MemoryUse, character 10 is
									// skipped and characters 11 to 14 become MeasurementCount.
									// Without the prefix both values keep what they had.
									this.DeviceInfo.MemoryUse = data.Substring(6, 4);
									this.DeviceInfo.MeasurementCount = data.Substring(11, 4);
								}
                            }
                        }
                        // A port that opens but gives no recognised reply ends the search with
                        // state 2104 instead of trying another baud entry.
                        if (Found)
                            break;
                        this._eventArgs.StateMessage = "2104";
                        throw new Exception(Resources.Messages.S2104); // "(Nx)");
                    }
                    // Reached only after a baud-rate open failure; stepping the index down tries
                    // the previous entry in baud.
                    this.speedcounter--;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the thrown state messages, ends up in LastException,
                // which DownloadMeasurements rethrows when the search fails.
                this.LastException = ex;
                Found = false;
            }
            // On success speedcounter still holds the index from the break, so the finished event
            // names the baud that answered.
            if (enableevents)
            {
                if (Found)
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(Found, PortName, this.baud[this.speedcounter].ToString(), this.LastException));
                else
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(Found, "", "", this.LastException));
            }
            return Found;
        }



        /// <summary>
        /// Reopens the shared port with the given name and baud and fixed framing: 8 data bits, no
        /// parity, one stop bit, XOn/XOff. An already open port first has both buffers discarded,
        /// so stale bytes from an earlier query are not read as a reply. It returns false and keeps
        /// the exception in LastException instead of throwing, which SearchDevice relies on to tell
        /// a bad baud from other failures; a 100 ms pause follows every open.
        /// </summary>
        private bool OpenPort(string portname, int baudrate)
        {
            try
            {
                if (this.port.IsOpen)
                {
                    this.port.DiscardInBuffer();
                    this.port.DiscardOutBuffer();
                    this.port.Close();
                }
                this.port.PortName = portname;
                this.port.BaudRate = baudrate;
                this.port.DataBits = 8;
                this.port.Parity = Parity.None;
                this.port.StopBits = StopBits.One;
                this.port.Handshake = Handshake.XOnXOff;
                this.port.Encoding = Encoding.Default;
                this.port.Open();
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the parser by which field number the measurement holds; 19 is tested first, so a
        /// measurement with both uses the PRO parser. The value list is cleared only when a parser
        /// runs; with neither field the method returns false and leaves the list as it was.
        /// </summary>
        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            
            if (meas.Exists(19))     // PROTokoll
            {
                meas.MeasurementDeviceTypeFieldValues.Clear();
                InstrumentPROProtocol p = new InstrumentPROProtocol();
                p.GetMeasurementDeviceTypeFieldValues( ref meas);
                return true;
            }
            if (meas.Exists(87))   // PRXProtokoll 
            {
                meas.MeasurementDeviceTypeFieldValues.Clear();
                InstrumentPRXProtocol p = new InstrumentPRXProtocol();
                p.GetMeasurementDeviceTypeFieldValues(ref meas);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the device on the given port without events, then reads data by one of two paths.
        /// Every exit, including interrupts and thrown state messages, runs the finally block,
        /// which releases the port, sets DownloadFinished, sets DownloadSuccessFull from
        /// isDownloadSuccessfull and calls DownloadComplete, so flags set before an early return
        /// end up with the values finally assigns.
        /// </summary>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
        {
            this.ResetInterrupt();
            this.ResetDownloadStatusses();
            this.DeviceInfo.DevicePortNo = PortName;
            this.LastException = null;  // to prevent confusion with other exceptions 
            this.FieldSpecs = fieldSpecs;
            this.ObjectType = objectType;
            this.DownloadType = downloadType;
            bool isDownloadSuccessfull = false;
            try
            {
                bool Found = this.SearchDevice(PortName, false);
                this.IsBusy = true;

                if (!Found)
                {
                    // LastException holds the reason SearchDevice gave up; throwing it sends the
                    // download into catch and finally as a failure.
                    throw this.LastException;
                }
                this.ReceivedData = "";
                string ReceivedString = "";
                // Arms the receipt timer at 2000 ms and stamps LastReceipTime; each chunk read
                // below refreshes the stamp.
                this.ReceipTimer.Interval = 2000;
                this.ReceipTimer.Enabled = true;   // Enable the ready indicator as early as possible.
                this.LastReceipTime = System.DateTime.Now.Ticks;
                if (this.DeviceInfo.DeviceName.Contains("PSI"))     /// For Instruments with dynamic meassuring
                {
                    // PSI devices answer one query: chunks are appended to ReceivedData until a CR
                    // arrives, and that raw text is kept with no checksum added. DownloadFinished
                    // found set, or an interrupt, ends the wait as a failure.
                    this.port.Write("WER?\r");   // This is for the tests on measurement protocol   
                    System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);

                    while (true)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        if (this.IsInterrupted)
                        {
                            this.HandleInterrupt();
                            this.DownloadSuccessFull = false;
                            this.DownloadFinished = true;
                            return;
                        }
                        if (this.DownloadFinished)
                            break;
                        if (this.port.BytesToRead > 0)
                        {
                            this.ReceivedData = this.ReceivedData + this.port.ReadExisting();
                            this.LastReceipTime = System.DateTime.Now.Ticks;
                        }
                        if (this.ReceivedData.IndexOf('\r') > -1)
                        {
                            isDownloadSuccessfull = true;
                            break;
                        }
                        System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                    }
                }

                else   /// For Instruments with static measurements i.e. Secutest
                {
                    // Three row queries are sent in order and each accepted reply is added to
                    // data, so data[0], data[1] and data[2] line up with readData.
                    List< string> readData = new List<string> ();
                    List<string> data = new List<string> ();
                    readData.Add("prx?x$35");
                    readData.Add("prx?y$36");
                    readData.Add("prx?z$37");
                    // Stays true until some reply is accepted; while it is still true after the
                    // first query nothing more is sent and the later PROx? query is tried instead.
                    bool blnAbort = true;

                    foreach(string item in readData)
                    {
                        ReceivedString = "";
                        this.port.Write(item + "\r");        // get raw data row
                        System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                        // If no bytes arrived within the pause, no reply is stored for this query.
                        if (this.port.BytesToRead > 0)
                        {
                            bool blnStopped = false;
                            do 
                            { 
                            System.Windows.Forms.Application.DoEvents();
                            if (this.IsInterrupted)
                            {
                                this.HandleInterrupt();
                                this.DownloadSuccessFull = false;
                                this.DownloadFinished = true;
                                return;
                            }
                            if (this.DownloadFinished)
                            {
                                blnStopped = true;
                                break;
                            }
                            if (this.port.BytesToRead > 0)
                            {
                                ReceivedString = ReceivedString + this.port.ReadExisting();
                                this.LastReceipTime = System.DateTime.Now.Ticks;
                            }
                            // A reply is accepted once it contains a CR and no .Nx marker; the
                            // loop also ends when the text starts with .Nx, either alone or after
                            // the echoed first query.
                            if (ReceivedString.IndexOf('\r') > -1 && ReceivedString.IndexOf(".Nx") < 0)
                            {
                                blnAbort = false;
                                data.Add( ReceivedString );
                                blnStopped = true;
                                break;
                            }
                        }while(!ReceivedString.StartsWith(".Nx") && !ReceivedString.StartsWith("prx?x$35" + Environment.NewLine + ".Nx"));
                            // Reached when the loop ended on a .Nx start after an earlier reply
                            // was accepted; that is reported as state 2105.
                            if (!blnStopped && !blnAbort)
                            {
                                this._eventArgs.StateMessage = "2105";
                                throw new Exception(Resources.Messages.S2105); // "(Nx)");
                            }
                        }
                        if( blnAbort )
                            break;
                    }
                    // Nicht korrekt wir können nicht wissen ob es sich um eine Lesegeschwindigkeitsproblem handelt oder die Ubergabewerte schlichtweg falsch sind
                    if ( !DownloadFinished &&  !blnAbort)
                    {
                        // Each reply is cleaned the same way: echoed query text, CR and LF
                        // removed, then one trailing '>' prompt dropped.
                        ReceivedString = "";
                        string abortString = "";
                        data[0] = data[0].Replace(readData[0], "");
                        data[0] = data[0].Replace(Terminator.Cr.ToString(), "");
                        data[0] = data[0].Replace(Terminator.Lf.ToString(), "");
                        if (data[0].EndsWith(">"))  // prompt
                        {
                            data[0] = data[0].Substring(0, data[0].Length - 1);
                        }
                        // abortString is the text between the first '=' and the first ';' after
                        // index 0 of the first reply; for x=12;rest it is 12. Its first
                        // occurrence, wherever it is, is cut from the second and third replies
                        // before they are joined.
                        abortString = data[0].Substring(data[0].IndexOf("=", 0) + 1, data[0].IndexOf(";", 1) - data[0].IndexOf("=", 0) - 1);
                        data[1] = data[1].Replace(readData[1], "");
                        data[1] = data[1].Replace(Terminator.Cr.ToString(), "");
                        data[1] = data[1].Replace(Terminator.Lf.ToString(), "");
                        if (data[1].EndsWith(">"))  // prompt
                        {
                            data[1] = data[1].Substring(0, data[1].Length - 1);
                        }
                        int abortPos = data[1].IndexOf(abortString, StringComparison.Ordinal);
                        if (abortPos > -1)
                            data[1] = data[1].Remove(abortPos, abortString.Length);

                        data[2] = data[2].Replace(readData[2], "");
                        data[2] = data[2].Replace(Terminator.Cr.ToString(), "");
                        data[2] = data[2].Replace(Terminator.Lf.ToString(), "");
                        if (data[2].EndsWith(">"))  // prompt
                        {
                            data[2] = data[2].Substring(0, data[2].Length - 1);
                        }
                        abortPos = data[2].IndexOf(abortString, StringComparison.Ordinal);
                        if (abortPos > -1)
                            data[2] = data[2].Remove(abortPos, abortString.Length);
                        // Builds one record: the three cleaned replies, then the local date as
                        // day.month.year and the time as hour:minute with no zero padding (the
                        // fifth day gives 5, not 05), then empty fields and a closing '$'. The
                        // checksum appended after it gives the layout ProcessDataRow checks.
                        ReceivedString = data[0] + data[1] + data[2] + ";" + DateTime.Now.Day.ToString() + "." + DateTime.Now.Month.ToString() + "." + DateTime.Now.Year.ToString()
                            + ";" + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ";;;;;;;;;;;;;;;;;;;001$";
                        // Removed after the join, so every occurrence in all three parts goes, not
                        // only a leading one.
                        ReceivedString = ReceivedString.Replace("Protokollx=","");
                        this.ReceivedData = ReceivedString + this.createChecksum(ReceivedString);
                        isDownloadSuccessfull = true;

                    }
                    else if(DownloadFinished)   // Abborted by user
                    {
                        // DownloadFinished found set while reading counts as a user abort; the
                        // finally block reports it as a failed download.
                        return;
                    }
                    if(!isDownloadSuccessfull)  // try another syntax
                    {
                    ReceivedString = "";
                    // Single-query path, used when no row reply was accepted.
                    this.port.Write("PROx?\r");        // 2007.06.19
                    System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);

                    if (this.port.BytesToRead > 0)
                    {
                        ReceivedString = this.port.ReadExisting();
                        ReceivedString = ReceivedString.Replace("PROx?" + Environment.NewLine, "");

                        if (ReceivedString.StartsWith("Protokollx"))     // if line contains beginning of a row
                        {
                            ReceivedString = ReceivedString.Replace("PROx?", "");
                            ReceivedString = ReceivedString.Replace("Protokollx=", "");
                            ReceivedString = ReceivedString.Replace(Terminator.Cr.ToString(), "");
                            ReceivedString = ReceivedString.Replace(Terminator.Lf.ToString(), "");
                            if (ReceivedString.EndsWith(">"))  // prompt
                            {
                                ReceivedString = ReceivedString.Substring(0, ReceivedString.Length - 1);
                            }
                            // Everything from the last '$' on is dropped, so the record can take a
                            // new timestamp, empty fields, a closing '$' and a checksum; unlike
                            // the three-query record, no 001 comes before that '$'.
                            if (ReceivedString.LastIndexOf("$") > -1)
                                ReceivedString = ReceivedString.Substring(0, ReceivedString.LastIndexOf("$"));
                            ReceivedString = ReceivedString + ";" + DateTime.Now.Day.ToString() + "." + DateTime.Now.Month.ToString() + "." + DateTime.Now.Year.ToString()
                                + ";" + DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ";;;;;;;;;;;;;;;;;;;$";
                            this.ReceivedData = ReceivedString + this.createChecksum(ReceivedString);
                            isDownloadSuccessfull = true;
                        }
                        else
                        {
                            // The failure state depends on the reply: one starting with .Nx gives
                            // 2105, any other non-empty text 2103, and an empty remainder 2100.
                            if (ReceivedString.StartsWith(".Nx"))
                            {
                                this._eventArgs.StateMessage = "2105";
                                throw new Exception(Resources.Messages.S2105); // "(Nx)");
                            }
                            if (ReceivedString != "")
                            {
                                this._eventArgs.StateMessage = "2103";
                                throw new Exception(Resources.Messages.S2103);  // "(protocol format)");
                            }
                            this._eventArgs.StateMessage = "2100";
                            throw new Exception(Resources.Messages.S2100);   // "(busy)");
                        }
                    }
                    else
                    {
                        // No bytes at all for this query: state 2105 while blnAbort is still set,
                        // otherwise 2100.
                        if (blnAbort)
                        {
                            this._eventArgs.StateMessage = "2105";
                            throw new Exception(Resources.Messages.S2105); // "(Nx)");
                        }
                        this._eventArgs.StateMessage = "2100";
                        throw new Exception(Resources.Messages.S2100);   // "(busy)");

                    }
                }
            }            
                return;
            }
            catch (Exception ex)
            {
                // Exceptions are stored in LastException, not propagated; callers learn of failure
                // only through the flags and DownloadComplete.
                this.LastException = ex;
                isDownloadSuccessfull = false;
                return;
            }
            finally
            {
                this.IsBusy = false;
                this.CleanUpPort();
                if (isDownloadSuccessfull)
                {
                    this.DownloadFinished = true;
                    this.DownloadSuccessFull = true;
                }
                else
                {
                    this.DownloadFinished = true;
                    this.DownloadSuccessFull = false;
                }
                this.DownloadComplete();
            }
        }

        /// <summary>
        /// Deletes stored measurements by sending MEM! and judging the reply. When no device name
        /// is known yet, Detect runs first and a failure ends here; Detect releases the port, so it
        /// is opened again at 9600 baud.
        /// </summary>
        public bool DeleteMeasurements(string portname)
        {
            this.LastException = null;
            if (this.DeviceInfo.DeviceName == null)
            {
                if (!this.Detect(portname))
                {
                    this.port.Close();
                    return false;
                }
            }

            string[] writeData = { "MEM!\r" };
            if (this.initialisePort(portname, "9600", Handshake.XOnXOff, Parity.None, 8, StopBits.One, 0))
            {
                string data = this.getInstrumentValue(writeData, Terminator.Cr.ToString(), false, this.reactiontime, this.timeouttime, false);
                // .Nx must be tested before .N, because .N is also found inside .Nx. Only a reply
                // with .N but neither .Y nor .Nx returns false, and an empty reply counts as
                // success.
                if (data.IndexOf(".Y") > -1 || data.IndexOf(".Nx") > -1)
                {
                    this.port.Close();
                    return true;
                }

                if (data.IndexOf(".N") > -1)
                {
                    this.port.Close();
                    return false;
                }
                else
                {
                    this.port.Close();
                    return true;
                }

            }
            // Only a failed port initialisation reaches here.
            this.port.Close();
            return false;
        }

        /// <summary>
        /// Five CR-separated parts: port, name, then date-time, memory use and count. The last
        /// three are empty unless the name contains PSI, so the number of parts is the same for
        /// every device.
        /// </summary>
        public override string ToString()
        {

            return (this.DeviceInfo.DevicePortNo + "\r"
                + this.DeviceInfo.DeviceName + "\r"
                + (this.DeviceInfo.DeviceName.IndexOf("PSI") > -1 ? this.DeviceInfo.DeviceDateTime : "") + "\r"
                + (this.DeviceInfo.DeviceName.IndexOf("PSI") > -1 ? this.DeviceInfo.MemoryUse : "") + "\r"
                + (this.DeviceInfo.DeviceName.IndexOf("PSI") > -1 ? this.DeviceInfo.MeasurementCount : ""));
        }

        /// <summary>
        /// Splits downloaded text into records, each ending at a '$' followed by two checksum
        /// characters, and processes them in order. Input shorter than 18 characters gives state
        /// 2108, and text with no '$' after index 0 gives 2103; both return false. For RawData
        /// downloads the text is stored and accepted without parsing.
        /// </summary>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
         
            if (data == null || data == "" || data.Length < 18)
            {
                this._eventArgs.StateMessage = "2108";
                return false;
            }
            this.ReceivedData = data;
            int BeginPos = 0;
            int EndPos = 0;
            int MeasCount = 0;

            if (data.IndexOf("$", BeginPos + 1) <= -1)
            {
                this._eventArgs.StateMessage = "2103";
                this.LastException = new Exception(Resources.Messages.S2103);
                return false;
            }
            if (this.DownloadType == Instrument.DownloadTypes.RawData)
            {
                return true;
            }

            do
            {
                // The meas array grows by one slot whenever it is full, so its length ends at
                // least at the record count.
                if (this.meas.Length == MeasCount)
                {
                    Measurement[] tempMeasurement = new Measurement[this.meas.Length + 1];
                    this.meas.CopyTo(tempMeasurement, 0);
                    this.meas = new Measurement[tempMeasurement.Length];
                    tempMeasurement.CopyTo(this.meas, 0);
                }
                this.meas[MeasCount] = new Measurement(objectType);
                EndPos = data.IndexOf("$", BeginPos + 1);
                // A record runs up to its '$' plus the two checksum characters after it, and the
                // next one starts 4 characters past that '$', after the CR. With '$' at index 40,
                // the record is characters 0 to 42 and the next begins at 44.
                this.meas[MeasCount].Data = data.Substring(BeginPos == 0 ? 0 : BeginPos + 3, EndPos + 3 - (BeginPos == 0 ? 0 : BeginPos + 3));
                // Process every Measurementrow
                this.ProcessDataRow(MeasCount, fieldSpecs);
                // The next search starts after this '$', and the loop runs only while another '$'
                // follows, so trailing text without one is ignored.
                BeginPos = EndPos + 1;
                MeasCount++;
            }while(data.IndexOf("$", BeginPos + 1) > -1);

            try
            {
                // Replaces the count that ProcessDataRow raised per row with the number of records
                // cut here; exceptions from the completion event are ignored.
                this.MeasurementCount = MeasCount;
                this.onProcessingComplete(new InstrumentEventArgs(0,MeasCount));
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Checks one record held in meas[measCount].Data and raises the processing event before
        /// any check. The text after '$' must equal createChecksum of everything up to and
        /// including '$', otherwise Valid becomes -1. The text between the first and second ';'
        /// picks the parser: 40 characters selects PRX, 16 selects PRO, and any other length sets
        /// Valid to -3. Each rejection raises MeasurementReject; a record with no ';' returns
        /// before any counting.
        /// </summary>
        protected internal void ProcessDataRow(int measCount, string fieldSpecs)
        {
            string checksum = this.createChecksum(this.meas[measCount].Data.Substring(0, this.meas[measCount].Data.IndexOf("$") + 1));
            string recvTelegram = this.meas[measCount].Data.Substring(this.meas[measCount].Data.IndexOf("$") + 1);
            string commandOptions;
            int Beginpos = 0;
            this.onProcessingData(new InstrumentEventArgs(0,measCount,this.meas[measCount]));
            Beginpos = this.meas[measCount].Data.IndexOf(";", Beginpos);
            if (Beginpos > -1)
            {
                // For a record x;ABCD;rest, commandOptions is ABCD; only its length is used to
                // pick the protocol.
                commandOptions = this.meas[measCount].Data.Substring(Beginpos + 1, this.meas[measCount].Data.IndexOf(";", Beginpos + 1) - Beginpos - 1);
            }
            else
            {
                return;
            }

            this.MeasurementCount++;
            if (checksum != recvTelegram)
            {
                this.MeasurementReject++;
                this.meas[measCount].Valid = -1;
                return;
            }
            if (commandOptions.Length == 40)
            {
                // A parser that returns false counts as a rejection; Valid is not changed here.
                if ( !this.prxProtocol.Process(this.meas[measCount], fieldSpecs) )
                {
                    this.MeasurementReject++;
                    return;
                }
            }
            else if (commandOptions.Length == 16)
            {
                if (!this.proProtocol.Process(this.meas[measCount], fieldSpecs))
                {
                    this.MeasurementReject++;
                    return;
                }
            }
            else
            {
                this.MeasurementReject++;
                this.meas[measCount].Valid = -3; // unknown protocol
                return;
            }
            return;
        }
        #endregion
    }
}
