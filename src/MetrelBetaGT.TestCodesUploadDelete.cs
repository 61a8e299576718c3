/*
 * Drives serial-port exchanges with the instrument in three directions: reading stored test codes
 * off it, sending result records to it, and clearing its stored measurements. Each of the three
 * operations resets interrupt and status flags and opens the port through
 * InitialiseUploadDeleteDevice. It then trades short three-letter commands for replies framed by a
 * three-letter header and two length bytes. In its finally block it sends an exit command if the
 * port is still open, then closes it. Downloaded records are joined into ReceivedData and parsed
 * by TestCodesDownloadComplete into meas. Uploads build one checksummed SRE frame per record with
 * GetUploadCommand and report through the DeviceUploading events.
 */
namespace Selvivo.Instruments
{
    using System;
    using System.Text;
    using System.IO.Ports;
    using System.Threading;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Selvivo.Instruments.Resources;
    using Microsoft.VisualBasic;

    public partial class MetrelBetaGT : Instrument, ITestFunctions, IDownloadTestCode, IUploadResult, IDetectDevice, IDownloadMeasurements, IDeleteMeasurements, IDownloadMeasurementsRS232
    {
        #region Upload declarations

        /// <summary>
        /// Exposes _uploadfinished; UploadResults sets it to true in its catch block together with
        /// a false UploadSuccessFull.
        /// </summary>
        public bool UploadFinished
        {
            get
            {
                return _uploadfinished;
            }
            set
            {
                _uploadfinished = value;
            }
        }

        /// <summary>
        /// True only when every built upload command was acknowledged, that is when the accepted
        /// count _currentrecord equals _recordcount; UploadResults also uses it to leave its send
        /// loop and to choose the arguments of the finished event.
        /// </summary>
        public bool UploadSuccessFull
        {
            get
            {
                return _uploadsuccesfull;
            }
            set
            {
                _uploadsuccesfull = value;
            }
        }

        /// <summary>
        /// Filled by UploadResults with just the string[] items of the list it receives; items of
        /// any other type are dropped without a rejection entry. Arrays that pass validation are
        /// trimmed in place by GetUploadCommand, so afterwards they hold the text that was sent.
        /// </summary>
        public List<string[]> Results
        {
            get
            {
                return _results;
            }
            private set
            {
                _results = value;
            }
        }

        private enum UploadState
        {
            InitFail = -1,
            Init = 0,
            SetData = 1,
            Finish = 2
        }

        #endregion

        #region Download RS232 declarations

        /// <summary>
        /// Step of the event-driven identification exchange in DeleteMeasurement_DataReceived:
        /// Init, GetCount and GetData all mean the SWH reply is still being collected, and Finish
        /// means the identity was accepted and the next reply answers the clear command.
        /// </summary>
        private enum DownloadState
        {
            InitFail = -1,
            Init = 0,
            GetCount = 1,
            GetData = 2,
            Finish = 3
        }

        #endregion


        /// <summary>
        /// Reads the instrument's test codes: TNU asks for the count, which comes back in an SNU
        /// reply, then each TRE asks for the next SRE record until the count is reached. Raw frames
        /// are kept in _measurements and joined into ReceivedData on success.
        /// TestCodesDownloadComplete is called from the finally block, so completion handling runs
        /// after an exception or an early return as well.
        /// </summary>
        public void DownloadTestCodes(string portname)
        {
            ResetInterrupt();
            ResetDownloadStatusses();
            DeviceInfo.DevicePortNo = portname;//set the comportno from the log
            LastException = null;
            // A fresh list each run, so no items from an earlier download remain.
            MeasuredDataItems = new List<IMeasurementDataItem>();

            // Set to true only once the last expected record has arrived; every early exit leaves
            // it false and the finally block reports failure.
            bool downloadsuccesfull = false;
            try
            {

                // Downloads the test codes from the device
                bool validinit = InitialiseUploadDeleteDevice(portname);
                IsBusy = true;
                // A failed open is turned into an exception so the catch records it and the
                // finally still runs the port clean-up.
                if (!validinit) { throw LastException; }

                // DoEvents lets queued UI messages run, so an interrupt requested from the UI can
                // be seen here before any command is sent.
                Application.DoEvents();
                if (IsInterrupted)
                {
                    // The return still passes through the finally block, which sets the two
                    // download flags from downloadsuccesfull and calls TestCodesDownloadComplete;
                    // if the interrupt flag is still set there, that method raises the interrupt
                    // event instead of parsing.
                    HandleInterrupt();
                    DownloadSuccessFull = false;
                    DownloadFinished = true;
                    return;
                }

                if (!DownloadFinished)
                {

                    // Per-run counters: _recordcount stays null until the SNU reply supplies the
                    // count.
                    _recordcount = null;
                    _currentrecord = 0;
                    _datareceived = "";

                    // Stale bytes from earlier traffic are dropped so the reply read below belongs
                    // to TNU.
                    port.DiscardInBuffer();
                    port.DiscardOutBuffer();

                    // Pause, send TNU, pause, and wait one more period if nothing has arrived yet;
                    // the reply is then drained as it stands, without a timeout loop.
                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                    port.Write("TNU");
                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                    if (port.BytesToRead == 0) { System.Threading.Thread.Sleep(threadsleeptime[speedcounter]); }

                    // MNU = SNU-command   Number of code in the series
                    while (port.BytesToRead > 0)
                    {
                        _datareceived += port.ReadExisting();
                    }

                    // The count is parsed only when the reply contains SNU; otherwise the try
                    // block ends with downloadsuccesfull still false.
                    if (_datareceived.Contains("SNU"))
                    {
                        // The count is the last two characters read as a big-endian 16-bit number:
                        // a reply ending in \x01\x2C gives 1 * 256 + 44 = 300 records.
                        _recordcount = Strings.Asc(_datareceived.Substring(_datareceived.Length - 2)) * 256 + Strings.Asc(_datareceived.Substring(_datareceived.Length - 1));
                        //*********************************************************************************
                        DeviceInfo.MeasurementCount = _recordcount.ToString();
                        _datareceived = "";
                        _downloadstate = DownloadState.GetData;
                        // One slot per announced record; the raw SRE frame of record n is stored
                        // at index n.
                        _measurements = new string[_recordcount.Value];
                        DateTime dlStartTime = DateTime.Now;
                        // Each pass requests one record with TRE; the loop normally ends through
                        // the break once _currentrecord reaches the count, or at the first reply
                        // without the SRE header.
                        for (int i = 0; i <= _recordcount; i++)
                        {
                            _datareceived = "";
                            // Clearing both buffers before every TRE keeps leftovers of the
                            // previous frame out of this one.
                            port.DiscardInBuffer();
                            port.DiscardOutBuffer();
                            port.Write("TRE");
                            System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            if (port.BytesToRead == 0) { System.Threading.Thread.Sleep(threadsleeptime[speedcounter]); }
                            dlStartTime = DateTime.Now;

                            // Reads until more than four characters are in hand, enough for the
                            // three-letter header and both length bytes, or until no new data has
                            // come for twice the sleep period; each arrival restarts that idle
                            // window.
                            do //do until all data is read from stream
                            {
                                if (port.BytesToRead == 0)
                                {
                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);    //wait for the instrument to send data
                                }
                                else
                                {
                                    _datareceived += port.ReadExisting();   //read the incomming data
                                    dlStartTime = DateTime.Now; //set the timout time again
                                }
                                if (_datareceived.Length > 4) { break; }
                            } while (DateTime.Now.Subtract(dlStartTime).TotalMilliseconds <= (threadsleeptime[speedcounter] * 2));

                            if (_datareceived.StartsWith("SRE")) //validate the start format
                            {
                                dlStartTime = DateTime.Now;
                                // char.Parse returns the character at index 4, and assigning it to
                                // an int takes its code, so the low length byte alone sets the
                                // payload size: a frame starting SRE\0\x0A needs 10 + 5 = 15
                                // characters in total.
                                int length = char.Parse(_datareceived.Substring(4, 1));
                                // Keeps reading until header, length bytes and payload are all
                                // present, with the same idle timeout; after a timeout a short
                                // frame is stored as it is.
                                while (_datareceived.Length < length + 5)
                                {
                                    if (port.BytesToRead == 0)
                                    {
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);    //wait for the instrument to send data
                                    }
                                    else
                                    {
                                        _datareceived += port.ReadExisting();   //read the incomming data
                                        dlStartTime = DateTime.Now; //set the timout time again
                                    }
                                    //Exit if timeout has peen passed
                                    if (DateTime.Now.Subtract(dlStartTime).TotalMilliseconds > (threadsleeptime[speedcounter] * 2)) { break; }
                                }

                                // The guard keeps the write inside the array, which has exactly
                                // _recordcount slots.
                                if (_currentrecord != _recordcount) //do not overwrite the _recordcount buffer (ACIS TOOLS puts the count also in a sre)
                                {
                                    _measurements[_currentrecord] = _datareceived;
                                }

                                _currentrecord += 1;

                                // All records received: TEX is sent twice, with a pause after
                                // each, before leaving the loop.
                                if (_currentrecord == _recordcount) //if received resultcount = expected resultcount: quit loop
                                {
                                    port.Write("TEX");
                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                    port.Write("TEX");
                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                    downloadsuccesfull = true;
                                    break;
                                }
                                else
                                {
                                    // The receipt time and the progress event carry the number of
                                    // records read so far, for example 3 after the third frame.
                                    LastReceipTime = DateTime.Now.Ticks;
                                    onReceivingData(new InstrumentEventArgs(_currentrecord));
                                }
                            }
                            else
                            {
                                // Any reply that does not start with SRE, including an empty one
                                // after a timeout, ends the transfer with downloadsuccesfull still
                                // false.
                                break;
                            }
                        }
                        //***********************************************************************************
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are kept in LastException rather than rethrown, so callers learn of
                // failure through DownloadSuccessFull and the completion events.
                LastException = ex;
                downloadsuccesfull = false;
            }
            finally
            {
                IsBusy = false;
                // TEX is sent again on every exit while the port is open, followed by a pause of
                // threadsleeptime[speedcounter], or 300 ms when speedcounter is 0, before closing.
                if (port.IsOpen)
                {
                    port.Write("TEX");
                    System.Threading.Thread.Sleep(speedcounter > 0 ? threadsleeptime[speedcounter] : 300);     //cool down time
                    port.Close();
                }

                CleanUpPort();
                // Records are joined with CRLF; a slot never filled is null and adds just an empty
                // line, which TestCodesDownloadComplete drops when it splits.
                if (downloadsuccesfull == true)
                {
                    ReceivedData = "";
                    foreach (string rc in _measurements)
                    {
                        ReceivedData = ReceivedData + rc + "\r\n";
                    }
                    DownloadFinished = true; DownloadSuccessFull = true;
                }
                else
                {
                    DownloadFinished = true; DownloadSuccessFull = false;
                }
                TestCodesDownloadComplete();//when done -> complete
            }
        }

        /// <summary>
        /// Finishes a test-code download: stops the three timers, cleans up the port, then either
        /// raises the interrupt event or parses ReceivedData into meas and raises the completion
        /// events. It depends only on ReceivedData and the two download flags set before the call.
        /// </summary>
        public void TestCodesDownloadComplete()
        {
            RefreshTimer.Enabled = false;
            ReceipTimer.Enabled = false;
            ReactionTimer.Enabled = false;
            CleanUpPort();

            // An interrupt takes precedence over any result: nothing is parsed and only
            // onDownloadInterrupt is raised.
            if (IsInterrupted)
            {
                onDownloadInterrupt();
                return;
            }

            if (DownloadFinished && DownloadSuccessFull)
            {
                try
                {
                    StringBuilder strbuild = new StringBuilder();
                    int count = 0;
                    // Splitting with RemoveEmptyEntries drops the empty lines left by unfilled
                    // slots, so _measurements now holds only received frames.
                    _measurements = ReceivedData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < _measurements.Length; i++)
                    {
                        // meas is grown whenever it is shorter than the record count, to at least
                        // double its length, so every index i always fits. For example, length 4 becomes 8.
                        if (meas.Length < _measurements.Length)
                        {
                            Measurement[] tempmeas = new Measurement[Math.Max(meas.Length * 2, _measurements.Length)];
                            meas.CopyTo(tempmeas, 0);
                            meas = new Measurement[tempmeas.Length];
                            tempmeas.CopyTo(meas, 0);
                        }
                        // Each frame is SRE plus two length bytes followed by the payload, so the
                        // first five characters are skipped to reach the payload.
                        char[] chararr = _measurements[i].ToCharArray();
                        string valString = "";
                        for (int idx = 5; idx < chararr.Length; idx++)
                        {
                            valString += chararr[idx];
                        }
                        // The payload is NUL-separated: for a frame SRE\0\x08ABC\0123\0, valString
                        // is ABC\0123\0 and the split gives ABC, 123 and an empty string. The
                        // first part becomes the description value (code 0) and the second the
                        // test-code value (code 1). A payload with no NUL has no second part, so
                        // the index throws and the catch reports failure.
                        string[] pair = valString.Split(new string[] { "\0" }, StringSplitOptions.None);
                        meas[i] = new Measurement();
                        meas[i].Data = _measurements[i];
                        meas[i].Values[0] = new MeasurementValue();
                        meas[i].Values[0].Code = 0;
                        meas[i].Values[0].Value = pair[0].Trim().ToString();
                        meas[i].Values[0].UseAsTestCodeDescr = true;
                        meas[i].Values[1] = new MeasurementValue();
                        meas[i].Values[1].Code = 1;
                        meas[i].Values[1].Value = pair[1].Trim().ToString();
                        meas[i].Values[1].UseAsTestCodeValue = true;
                        meas[i].ValueCount = 2;
                        // count tracks the parsed frames and becomes MeasurementCount once all of
                        // them have been parsed.
                        count = i + 1;
                    }
                    MeasurementCount = count;
                    onProcessingComplete(new InstrumentEventArgs(0, count));
                    _eventArgs.DownloadSuccessFull = true;
                }
                catch
                {
                    _eventArgs.DownloadSuccessFull = false;
                }
                // onDownloadMeasurementsComplete is raised on both the parsed and the failed path,
                // with the flag in _eventArgs telling them apart.
                onDownloadMeasurementsComplete(_eventArgs);

            }
            else
            {
                _eventArgs.DownloadSuccessFull = false;
                onDownloadMeasurementsComplete(_eventArgs);
            }
        }

        /// <summary>
        /// Raises DeviceUploading with the 1-based number of the frame being sent, the number of
        /// commands built, and how many records have been rejected so far; nothing happens when
        /// there are no subscribers.
        /// </summary>
        protected void OnDeviceUploading(int current, int total, int skipped)
        {
            if (DeviceUploading != null) DeviceUploading(this, new DeviceUploadingEventArgs(current, total, skipped));
        }

        /// <summary>
        /// Raises DeviceUploadingFinished unless the upload was interrupted, so an interrupted
        /// upload ends without this event. With a rejected list the event carries it; UploadResults
        /// always passes a non-null list, so it reaches the four-argument form.
        /// </summary>
        protected void OnDeviceUploadingFinished(bool successful, int total, Exception ex, List<RejectedUpload> rejected)
        {
            if (DeviceUploadingFinished != null && !IsInterrupted)
            {
                if (rejected == null)
                {
                    DeviceUploadingFinished(this, new DeviceUploadingFinishedEventArgs(successful, total, ex));
                }
                else
                {
                    DeviceUploadingFinished(this, new DeviceUploadingFinishedEventArgs(successful, total, ex, rejected));
                }

            }
        }



        /// <summary>
        /// Sends result records to the instrument. Each string[] must have exactly 20 fields, an
        /// object ID (field 4) no longer than OBJECTIDLENGTH, and only ASCII text; failures go to
        /// rejectedList and the rest become SRE frames. The port is then opened and Mnu announces
        /// the count. After an SER reply each frame is sent and must be acknowledged with SER\x1\0.
        /// Outcome, progress and rejections are reported through the DeviceUploading events, not a
        /// return value.
        /// </summary>
        public void UploadResults(string portname, List<object> results)
        {
            ResetInterrupt();
            ResetDownloadStatusses();
            DeviceInfo.DevicePortNo = portname;//set the comportno from the log
            LastException = null;
            _eventArgs.StateMessage = "";
            Results = new List<string[]>();
            List<string> uploadcommands = new List<string>();
            List<string[]> uploadedresults = new List<string[]>();
            foreach (object item in results)
            {
                if (item is string[])
                {
                    Results.Add((string[])item);
                }
            }
            List<RejectedUpload> rejectedList = new List<RejectedUpload>();

            try
            {
                foreach (string[] result in Results)
                {                    
                    // A record with any other field count is rejected, with the expected count of
                    // 20 in the message.
                    if (result.Length.Equals(20))
                    {
                        if (result[4].Length > OBJECTIDLENGTH)
                        {
                            rejectedList.Add(new RejectedUpload(result, string.Format(Resources.Messages.MetrelBetaGT_UploadResults_ContainsInvalidObjectID, OBJECTIDLENGTH)));
                            continue;
                        }
                        else
                        {
                            bool valid = true;
                            // ConvertToASCII removes every non-ASCII character, so a field equals
                            // its conversion only when it is pure ASCII: Größe becomes Gre and the
                            // record is rejected, with its object ID in the message. Null fields
                            // are compared as empty text.
                            for (int i = 0; i < 20; i++)
                            {
                                if ((result[i] ?? "").Equals(ConvertToASCII(result[i] ?? ""), StringComparison.OrdinalIgnoreCase))
                                {
                                    valid = true;
                                }
                                else
                                {
                                    rejectedList.Add(new RejectedUpload(result, string.Format(Resources.Messages.MetrelBetaGT_UploadResults_ContainsNonASCIIChars, result[4])));
                                    valid = false;
                                    break;
                                }
                            }
                            if (valid)
                            {
                                // Commands and their source records are added in step, so an index
                                // in uploadcommands finds the matching record in uploadedresults.
                                uploadcommands.Add(GetUploadCommand(result));
                                uploadedresults.Add(result);
                            }
                        }
                    }
                    else
                    {
                        rejectedList.Add(new RejectedUpload(result, string.Format(Resources.Messages.MetrelBetaGT_UploadResults_InvalidNumberOfFields, 20)));
                        continue;
                    };
                        
                }
                // Validation is finished before the port is opened; the port is opened even when
                // no command was built.
                bool validinit = InitialiseUploadDeleteDevice(portname);
                IsBusy = true;
                if (!validinit) { throw LastException; }

                // _recordcount is the number of frames to send and _currentrecord counts frames
                // the instrument accepted.
                _recordcount = uploadcommands.Count;
                _currentrecord = 0;

                Application.DoEvents();
                if (IsInterrupted)
                {
                    HandleInterrupt();
                    return;
                }

                //MNU-Command   Number of result transferred from the PC to the instrument
                //The resultnr is zero (00H) -> result is accepted
                //SER= Start Exchange result

                //Use a timer and separate thread and flag for completion
                //because by BetaGT EDU15/11/661 tool version 1.01 a
                //hang is observed on Result upload. During the hang
                //the read buffer has no complete data but never gets more,
                //so no timeout or exception is raised.
                UploadTimer = new System.Windows.Forms.Timer();
                // The Windows Forms timer ticks only when messages are pumped, which the
                // Application.DoEvents call at the top of each loop pass does; its tick sets
                // UploadCompleted once no reply has arrived for the interval.
                UploadTimer.Tick += UploadTimer_Tick;
                // The 5000 ms interval is also the silence limit that UploadTimer_Tick checks
                // against LastReceipTime.
                UploadTimer.Interval = 5000; // 5 seconds
                UploadTimer.Enabled = true;
                bool firstloop = true;

                while (true)//loop till succesfull or HANG
                {
                    Application.DoEvents();
                    if (IsInterrupted)
                    {
                        HandleInterrupt();
                        return;
                    }
                    // UploadCompleted set by the tick means five seconds without a reply; the
                    // upload ends as a failure with state 2102.
                    if (UploadCompleted)
                    {
                        _eventArgs.StateMessage = "2102";
                        throw new Exception(Resources.Messages.S2102);
                    }

                    _datareceived = "";

                    if (firstloop) //do not repeat on repeat loops because the instrument doesnt understand it
                    {
                        // Mnu carries the number of frames to follow; later passes skip it and
                        // only read what the instrument sends.
                        port.Write(GetSendResultCommand(uploadcommands.Count));
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                        firstloop = false;
                    }

                    // One extra sleep period when nothing is waiting yet, before deciding whether
                    // the instrument answered.
                    if (port.BytesToRead == 0) { System.Threading.Thread.Sleep(threadsleeptime[speedcounter]); }
                    DateTime uploadStartTime = DateTime.Now;

                    // Send and receive first SER
                    if (port.BytesToRead > 0)//is there a response
                    { 
                        uploadStartTime = DateTime.Now;
                        // Same read pattern as the download: stop after five characters, or after
                        // twice the sleep period without new bytes.
                        do //do until all data is read from stream
                        {
                            if (port.BytesToRead == 0)
                            {
                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);    //wait for the instrument to send data
                            }
                            else
                            {
                                _datareceived += port.ReadExisting();   //read the incomming data
                                uploadStartTime = DateTime.Now; //set the timout time again
                            }
                            if (_datareceived.Length > 4) { break; }
                        } while (DateTime.Now.Subtract(uploadStartTime).TotalMilliseconds <= (threadsleeptime[speedcounter] * 2));

                        // The SER reply to Mnu opens the transfer; a reply with any other header
                        // skips the frame loop and the outer loop goes round again.
                        if (_datareceived.StartsWith("SER")) //validate the start format
                        {
                            // Every command is offered in order; the check against _recordcount
                            // stops sending once the accepted count has reached it.
                            foreach (string cmd in uploadcommands)
                            {
                                if (_currentrecord != _recordcount)
                                {
                                    // Each frame gets one retry: timesretried lets a second
                                    // attempt follow a wrong or empty reply.
                                    int timesretried = 0;
                                    while (true)
                                    {

                                        _datareceived = "";
                                        port.DiscardInBuffer();
                                        port.DiscardOutBuffer();
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                        port.Write(cmd);
                                        // The progress event goes out right after the write,
                                        // numbering this frame as accepted-so-far plus one.
                                        OnDeviceUploading(_currentrecord + 1, _recordcount.HasValue?_recordcount.Value:0, rejectedList.Count);
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                        // One longer wait of twice the sleep period when nothing
                                        // has come yet, before the usual read loop.
                                        if (port.BytesToRead == 0) { System.Threading.Thread.Sleep(threadsleeptime[speedcounter] * 2); }

                                        uploadStartTime = DateTime.Now;
                                        do //do until all data is read from stream
                                        {
                                            if (port.BytesToRead == 0)
                                            {
                                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);    //wait for the instrument to send data
                                            }
                                            else
                                            {
                                                _datareceived += port.ReadExisting();   //read the incomming data
                                                uploadStartTime = DateTime.Now; //set the timout time again
                                            }
                                            if (_datareceived.Length > 4) { break; }
                                        } while (DateTime.Now.Subtract(uploadStartTime).TotalMilliseconds <= (threadsleeptime[speedcounter] * 2));

                                        if (_datareceived.StartsWith("SER")) //validate the start format
                                        {
                                            // A reply restarts the silence clock that
                                            // UploadTimer_Tick measures.
                                            LastReceipTime = DateTime.Now.Ticks;
                                            uploadStartTime = DateTime.Now;
                                            // As in the download, the character at index 4 gives
                                            // the payload length; the acknowledgement SER\x1\0 has
                                            // a NUL there, so five characters are enough.
                                            int length = char.Parse(_datareceived.Substring(4, 1));
                                            while (_datareceived.Length < length + 5)
                                            {
                                                if (port.BytesToRead == 0)
                                                {
                                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);    //wait for the instrument to send data
                                                }
                                                else
                                                {
                                                    _datareceived += port.ReadExisting();   //read the incomming data
                                                    uploadStartTime = DateTime.Now; //set the timout time again
                                                }
                                                //Exit if timeout has peen passed
                                                if (DateTime.Now.Subtract(uploadStartTime).TotalMilliseconds > (threadsleeptime[speedcounter] * 2)) { break; }
                                            }

                                            // Only the exact five-character acknowledgement counts
                                            // as accepted. If the retry still does not give it,
                                            // the record is reported as refused and the next
                                            // command follows without this one being counted.
                                            if (_datareceived != "SER\x1\0")//if read is incorrect -> continue
                                            {
                                                if (timesretried == 0)
                                                {
                                                    timesretried += 1;
                                                    //retry 1 time
                                                    continue;
                                                }
                                                else
                                                {
                                                    // IndexOf returns the first matching command, so
                                                    // with two identical frames the earlier record is
                                                    // named in the rejection.
                                                    rejectedList.Add(new RejectedUpload(uploadedresults[uploadcommands.IndexOf(cmd)], Resources.Messages.Generic_RejectedUpload_Device_Refused_Upload));
                                                    break;
                                                }
                                            }
                                            _currentrecord += 1;//increment when correct
                                            break;
                                        }
                                        else if (_datareceived == "")
                                        {
                                            // No reply at all: one retry, then the record is
                                            // rejected and the whole upload stops with state 2110.
                                            if (timesretried == 0)
                                            {
                                                timesretried += 1;
                                                //retry 1 time
                                                continue;
                                            }
                                            else
                                            {
                                                rejectedList.Add(new RejectedUpload(uploadedresults[uploadcommands.IndexOf(cmd)], Resources.Messages.Generic_RejectedUpload_Device_Refused_Upload));
                                                _eventArgs.StateMessage = "2110";
                                                throw new Exception(Resources.Messages.S2110);
                                            }
                                        }


                                        // Reached only for a non-empty reply with another header;
                                        // it aborts the upload with state 2119 and the received
                                        // text in the message.
                                        if (!_datareceived.StartsWith("SER"))
                                        {
                                            _eventArgs.StateMessage = "2119";
                                            throw new Exception(String.Format(Resources.Messages.S2119, _datareceived));
                                        }                                        
                                        
                                    }//validate the start format

                                }
                            }
                            // True only when every frame was accepted; one refused frame keeps
                            // _currentrecord below _recordcount.
                            UploadSuccessFull = (_currentrecord == _recordcount);
                        }//validate the start format

                        // A complete upload leaves the loop; otherwise the receipt time is
                        // refreshed and the loop goes round again, now without resending Mnu.
                        if (UploadSuccessFull) { break; }
                        else
                        {
                            LastReceipTime = DateTime.Now.Ticks;
                        }
                    }//is there a response
                    else
                    {
                        // No bytes waiting after the wait means the instrument did not answer;
                        // state 2117 ends the upload.
                        _eventArgs.StateMessage = "2117";
                        throw new Exception(Resources.Messages.S2117);
                    }
                    
                }//loop till succesfull or HANG
            }
            catch (Exception ex)
            {
                // Every failure, including the timeout and the coded states, lands here;
                // StateMessage keeps the code set before the throw.
                UploadFinished = true;
                UploadSuccessFull = false;
                LastException = ex;
            }
            finally
            {
                // MEX is sent if the port is still open, with the same cool-down as the download,
                // before closing.
                if (port.IsOpen)
                {
                    port.Write("MEX");
                    System.Threading.Thread.Sleep(speedcounter > 0 ? threadsleeptime[speedcounter] : 300);     //cool down time
                    port.Close();
                }
                IsBusy = false;
                CleanUpPort();
                // On success the event reports the number of commands; on failure the total is 0
                // and LastException is passed, while rejectedList goes out in both cases.
                if (UploadSuccessFull)
                {
                    OnDeviceUploadingFinished(UploadSuccessFull, _recordcount.HasValue?_recordcount.Value:0, null, rejectedList);
                }
                else
                {
                    OnDeviceUploadingFinished(UploadSuccessFull, 0, LastException, rejectedList);
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread when DoEvents pumps messages. With the 5000 ms interval, Interval
        /// / 1000 is 5 in integer division, so the limit is 50,000,000 ticks, five seconds without
        /// a new LastReceipTime; then it sets UploadCompleted and disables itself. An interval of
        /// 1500 would truncate to one second.
        /// </summary>
        private void UploadTimer_Tick(object sender, EventArgs e)
        {
            //INTERVAL is in milliseconds, 10000000 ticks is a second
            if (DateTime.Now.Ticks - LastReceipTime > (10000000L * (UploadTimer.Interval / 1000)))
            {
                UploadCompleted = true;
                UploadTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the Mnu announcement: the letters, a byte 2, then the count as two bytes, high
        /// byte first. GetHighAndLowCountForLength fills its second out argument with the quotient
        /// by 256, so lowcount here holds the high byte: 300 gives 2, 1, 44 after the letters, and
        /// 5 gives 2, 0, 5.
        /// </summary>
        public string GetSendResultCommand(int uploadcount)
        {
            int lowcount = 0;
            int highcount = 0;

            //Get 2 byte format for total upload length
            GetHighAndLowCountForLength(uploadcount, out lowcount, out highcount);

            //PLACE IN BYTE-Codes
            return "Mnu" + GetNumberToCharToString(2) + GetNumberToCharToString(lowcount) + GetNumberToCharToString(highcount);
        }

        /// <summary>
        /// Turns one record into an SRE frame. Each field is trimmed, its newlines become spaces,
        /// and it is appended with a NUL terminator, some fields cut to a maximum length. The
        /// checksum is 65535 minus the byte sum of the data. The frame is SRE, the data length plus
        /// 2 as two bytes high first, the data, and the checksum as two bytes high first.
        /// </summary>
        public string GetUploadCommand(string[] result)
        {
            int lowcount = 0;
            int highcount = 0;

            int lowsum = 0;
            int highsum = 0;
            int value = 0;

            int lowlength;
            int highlength;

            string data = "";

            for (int i = 0; i < result.Length; i++)
            {
                // Trimming runs before the per-field rules, and the cleaned value is written back
                // into the caller's array.
                result[i] = (result[i] ?? "").Trim().Replace(System.Environment.NewLine, " ");
                if (i == 0)
                {
                    //Evaluate the instruction to 1 or 0
                    //0 = (OVERWRITE EXISTING RECORD)
                    //1 = (JUST ADD NEW RECORD)
                    //2 = (ADD NEW RECORD AND KEEP ALL TEST NUMBERS CONSECUTIVE After an overwrite the record numbers are adjusted to ensure there are no gaps)
                    //3 = ( After an overwrite, one or more test results may have the same test number. See NOTE 1 below for more detail on this option.)
                    //result[i] since V2R00

                    if (result[i].Equals("",StringComparison.OrdinalIgnoreCase) || (result[i].ToLower()).Equals("0",StringComparison.OrdinalIgnoreCase))
                    {
                        data = data + GetNumberToCharToString(0);
                    }
                    else if ((result[i].ToLower()).Equals("1", StringComparison.OrdinalIgnoreCase))
                    {
                        data = data + GetNumberToCharToString(1);
                    }
                    else if ((result[i].ToLower()).Equals("2", StringComparison.OrdinalIgnoreCase))
                    {
                        data = data + GetNumberToCharToString(2);
                    }
                    else if ((result[i].ToLower()).Equals("3", StringComparison.OrdinalIgnoreCase))
                    {
                        data = data + GetNumberToCharToString(3);
                    }
                }
                else if (i == 1) //BYTE 27
                {
                    //Instrument Part number:
                    //Can be any character but must be less than 15 characters long
                    data = data + GetNumberToCharToString(0); // ZERO-length: Instrument will auto add the correct one.
                }
                else if (i == 2)
                {
                    // Field 2 is cut to its first 15 characters; a 20-character value keeps
                    // characters 0 to 14, then the NUL terminator.
                    if (result[i].Length > 15)
                    {
                        data = data + result[i].Substring(0, 15) + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 3)
                {
                    //Instrument soft Ver:
                    //Can be any character but must be less than 15 characters long
                    if (result[i].Length > 15)
                    {
                        data = data + result[i].Substring(0, 15) + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 4)//Object ID
                {
                    //Can be any character but must be less than 13 characters long
                    if (result[i].Length > 13)
                    {
                        // The object ID keeps at most 13 characters; UploadResults has already
                        // rejected IDs longer than OBJECTIDLENGTH.
                        data = data + result[i].Substring(0, 13) + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 5)
                {
                    //CONTRACTOR:
                    //Can be any character but must be less than 15 characters long
                    if (result[i].Length > 15)
                    {
                        // The cut part is trimmed again, since the cut can leave a trailing space
                        // inside the 15 characters kept.
                        data = data + result[i].Substring(0, 15).Trim() + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 8)
                {
                    data = data + result[i].Trim() + GetNumberToCharToString(0);
                }
                else if (i == 9)
                {
                    // Field 9 never goes out empty: without a value the placeholder 00-00-0000 is
                    // sent.
                    if (result[i].Equals("", StringComparison.OrdinalIgnoreCase))
                    {
                        data = data + "00-00-0000" + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 11)
                {
                    //MEASUREMENT LOCATION:
                    //Can be any character but must be less than 25 characters long
                    if (result[i].Length > 25)
                    {
                        data = data + result[i].Substring(0, 25).Trim() + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 16)
                {
                    //OPERATOR:
                    //Can be any character but must be less than 15 characters long
                    //result[i] since V2R00
                    if (result[i].Length > 15)
                    {
                        data = data + result[i].Substring(0, 15).Trim() + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 17)
                {
                    //VERIFIER:
                    //Can be any character but must be less than 15 characters long
                    if (result[i].Length > 15)
                    {
                        data = data + result[i].Substring(0, 15).Trim() + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else if (i == 18)
                {
                    //EQUIPMENT:
                    //Can be any character but must be less than 15 characters long
                    if (result[i].Length > 15)
                    {
                        data = data + result[i].Substring(0, 15).Trim() + GetNumberToCharToString(0);
                    }
                    else
                    {
                        data = data + result[i] + GetNumberToCharToString(0);
                    }
                }
                else
                {
                    // Fields 6, 7, 10, 12 to 15 and 19 go out unchanged apart from the trim, each
                    // followed by NUL.
                    data = data + result[i] + GetNumberToCharToString(0);
                }
                // Trim on the growing buffer strips spaces at its ends; NUL and the control bytes
                // 0 to 3 are not whitespace, so the separators survive.
                data = data.Trim();
            }

            // Encoding.ASCII gives one byte per character, so the sum covers exactly the data part
            // of the frame; for data bytes summing to 1000 the checksum is 64535, sent as 252 then
            // 23.
            byte[] b_val = Encoding.ASCII.GetBytes(data);

            value = 0;
            for (int i = 0; i < b_val.Length; i++)
            {
                value += b_val[i];
            }

            //calculate checksum
            value = 65535 - value;

            // The length field counts the data plus the two checksum bytes: 100 characters of data
            // give 102, sent as 0 then 102.
            GetHighAndLowCountForLength((data.Length + 2), out lowlength, out highlength);
            //Get 2 byte format for total sum length
            GetHighAndLowCountForLength(value, out lowsum, out highsum);

            //PLACE IN BYTE-CODES
            return "SRE" + GetNumberToCharToString(lowlength) + GetNumberToCharToString(highlength) + data + GetNumberToCharToString(lowsum) + GetNumberToCharToString(highsum);
        }

        /// <summary>
        /// Splits a value into its remainder and quotient by 256; values up to 255 give quotient 0.
        /// The first out argument receives the quotient and the second the remainder, whatever the
        /// caller names them: 300 gives 1 and 44.
        /// </summary>
        private void GetHighAndLowCountForLength(int length, out int highcount, out int lowcount)
        {
            if (length > 255)
            {
                lowcount = length % 256;
                highcount = (length - lowcount) / 256;
            }
            else
            {
                lowcount = length;
                highcount = 0;
            }
        }

        /// <summary>
        /// Wraps a number as a one-character string via Strings.Chr; 0 gives the NUL used as field
        /// terminator.
        /// </summary>
        private string GetNumberToCharToString(int number)
        {
            return Strings.Chr(number).ToString();
        }

        /// <summary>
        /// Round-trips the text through an ASCII encoding whose encoder replaces each unencodable
        /// character with nothing, so the result is the input with all non-ASCII characters
        /// removed; UploadResults compares it with the input to detect such characters.
        /// </summary>
        private string ConvertToASCII(string input)
        {
            return Encoding.ASCII.GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding(Encoding.ASCII.EncodingName, new EncoderReplacementFallback(string.Empty), new DecoderExceptionFallback()), Encoding.UTF8.GetBytes(input)));
        }

        /// <summary>
        /// Clears the instrument's stored measurements: after opening the port it sends Mcl and
        /// treats a reply starting with SER as success. If the first reply is anything else, a
        /// second Mcl is sent only when requesteddevicetype is BetaGT, and more data is read into
        /// the same buffer. Returns the outcome; an exception along the way is also kept in
        /// LastException.
        /// </summary>
        public bool DeleteMeasurements(string portname)
        {
            ResetInterrupt();
            ResetDownloadStatusses();
            DeviceInfo.DevicePortNo = portname;//set the comportno from the log
            LastException = null;

            bool success = false;
            try
            {

                bool validinit = InitialiseUploadDeleteDevice(portname);
                IsBusy = true;
                if (!validinit) { throw LastException; }

                Application.DoEvents();
                if (IsInterrupted)
                {
                    HandleInterrupt();
                    return false;
                }
                _datareceived = "";

                port.DiscardInBuffer();
                port.DiscardOutBuffer();
                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                port.Write("Mcl");
                // Waits two sleep periods after Mcl, and two more if nothing has arrived, then
                // drains whatever is waiting.
                System.Threading.Thread.Sleep(threadsleeptime[speedcounter] * 2);
                if (port.BytesToRead == 0) { System.Threading.Thread.Sleep(threadsleeptime[speedcounter] * 2); }

                 // MNU = SNU-command   Number of code in the series
                while ( port.BytesToRead > 0)
                {
                    _datareceived += port.ReadExisting();
                }

                if (_datareceived.StartsWith("SER"))
                {
                    success = true;
                }
                else  
                {                                    
                        // The second Mcl goes only to a BetaGT; for other types the code just
                        // waits and reads again.
                        if(requesteddevicetype.Equals("BetaGT"))
                        {
                                port.Write("Mcl");
                        }

                        
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter] * 2);
                        if (port.BytesToRead == 0) { System.Threading.Thread.Sleep(threadsleeptime[speedcounter] * 2); }

                         // MNU = SNU-command   Number of code in the series
                        while ( port.BytesToRead > 0)
                        {
                            // New data is appended after the first reply, and the check below
                            // looks at the start of the combined buffer.
                            _datareceived += port.ReadExisting();
                        }

                        if (_datareceived.StartsWith("SER"))
                        {
                            success = true;
                        }
                        else  
                        {
                            success = false;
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
                IsBusy = false;
                // MEX ends the session when the port is still open, followed by the same cool-down
                // as the other operations.
                if (port.IsOpen)
                {
                    port.Write("MEX");
                    System.Threading.Thread.Sleep(speedcounter > 0 ? threadsleeptime[speedcounter] : 300);     //cool down time
                    port.Close();
                }

                CleanUpPort();
            }

            return success;
        }

        /// <summary>
        /// Serial DataReceived handler for the identification step before clearing: it collects the
        /// SWH reply and checks that the reported type begins with requesteddevicetype. It then
        /// sends Mcl three times to a BetaGT; in Finish state it sends MEX three times and judges
        /// the reply by its SER header. Incomplete data is handled by sleeping 100 ms and calling
        /// itself again while bytes are waiting. Any exception ends the step with DownloadFinished
        /// true and DownloadSuccessFull false.
        /// </summary>
        public void DeleteMeasurement_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
               searchingforinstrument = false;
                string piece = "";
                // Only character events are handled; end-of-file events fall through without
                // reading.
                if (e.EventType == SerialData.Chars)
                {
                    LastReceipTime = System.DateTime.Now.Ticks;
                    piece = port.ReadExisting();
                    // A leading NUL in a piece is dropped before it is appended.
                    if (piece.StartsWith("\x0"))
                        piece = piece.Substring(1);
                    _datareceived = _datareceived + piece;
                    // Init, GetCount and GetData all mean the SWH reply is still being collected,
                    // so they are folded into GetData.
                    if (_downloadstate == DownloadState.Init || _downloadstate == DownloadState.GetCount || _downloadstate == DownloadState.GetData)
                    {
                        _downloadstate = DownloadState.GetData;
                        if (_datareceived.StartsWith("SWH"))  //validate the start format
                        {
                            //******
                            char[] instrres = _datareceived.ToCharArray();
                            if (instrres.Length > 4) // at least 5 bytes of the datastring has been received
                            {
                                // The payload length is bytes 3 and 4 as a big-endian number: \0
                                // then \x40 gives 64, and the reply is complete at 64 + 5 = 69
                                // characters.
                                int attempt = Strings.Asc(instrres[3]) * 256 + Strings.Asc(instrres[4]);//get the expected data string length from the total received buffer                                
                                // Completion needs an exact length match; a buffer that has grown
                                // past the expected length takes the wait branch below instead.
                                if (_datareceived.Length == attempt + 5) // complete stirng received
                                {
                                    // NUL-separated fields: part 2 is the device type, also used
                                    // as its name, and part 5 the serial number.
                                    string[] pair = _datareceived.Split(new string[] { "\0" }, StringSplitOptions.None);
                                    DeviceInfo.DeviceBrand = "METREL";
                                    DeviceInfo.DeviceType = pair[2].ToString();
                                    DeviceInfo.DeviceName = pair[2].ToString();
                                    DeviceInfo.DeviceSerialNo = pair[5].ToString();
                                    // The reported type must start with requesteddevicetype, and
                                    // an empty type is rejected with WrongDeviceTypeConnected; a
                                    // type shorter than the requested one makes Substring throw,
                                    // which the catch handles the same way.
                                    if(DeviceInfo.DeviceType.Trim().Equals("") || !DeviceInfo.DeviceType.Trim().Substring(0,requesteddevicetype.Length).Equals( requesteddevicetype))
                                    {
                                        throw new Exception(string.Format(Resources.Messages.WrongDeviceTypeConnected, requesteddevicetype, DeviceInfo.DeviceType));
                                    }
                                    // Finish marks the identity as accepted; the next data event
                                    // is read as the reply to the clear command.
                                    _downloadstate = DownloadState.Finish;
                                    _datareceived = "";
                                    // Only an exact BetaGT type gets the three Mcl lines;
                                    // WriteLine appends the port's NewLine to each.
                                    if(DeviceInfo.DeviceType.Equals("BetaGT"))
                                    {
                                        for(int w = 0;w<3;w++)
                                        {
                                                port.WriteLine("Mcl");
                                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                        }
                                    }
                                }
                                else
                                {
                                    // Partial reply: wait 100 ms and, if more bytes have arrived,
                                    // process them through a recursive call; otherwise wait one
                                    // sleep period and return.
                                    System.Threading.Thread.Sleep(100);//to receive second piece of data
                                    if (port.BytesToRead > 0)
                                    {
                                        DeleteMeasurement_DataReceived(sender, e);
                                    }
                                    else
                                    {
                                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                    }
                                }
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(100);//to receive second piece of data
                                if (port.BytesToRead > 0)
                                {
                                    DeleteMeasurement_DataReceived(sender, e);
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                                }
                            }
                            //********
                        }//validate the start format
                        else
                        {
                            // Data that does not yet start with SWH is kept, and the same
                            // wait-and-recurse step is taken.
                            System.Threading.Thread.Sleep(100);//to receive other pieces of data
                            if (port.BytesToRead > 0)
                            {
                                DeleteMeasurement_DataReceived(sender, e);
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            }

                        }
                    }
                    else if (_downloadstate == DownloadState.Finish)  //download ready
                    {
                        // MEX is written up to three times while the port stays open, then the
                        // buffered reply decides the outcome: any text beginning with SER counts
                        // as success.
                        for(int q = 0;q<3;q++)
                        {                        
                            if(port.IsOpen)
                            {
                                port.WriteLine("MEX");
                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            }
                        }
                        if (_datareceived.StartsWith("SER"))
                        {
                            DownloadSuccessFull = true;
                            DownloadFinished = true;
                        }
                        else if (!_datareceived.StartsWith("SER"))
                        {
                            DownloadSuccessFull = false;
                            DownloadFinished = true;
                        }
                    }
                    // _eventArgs.Length mirrors _currentrecord, which this handler does not
                    // change.
                    _eventArgs.Length = _currentrecord;
                }
            }
            catch (Exception ex)
            {
                // The device-type check, a reply with fewer than six NUL-separated parts, and port
                // errors all end here as a finished, failed step.
                DownloadSuccessFull = false;
                DownloadFinished = true;
                LastException = ex;
            }
        }
    }
}
