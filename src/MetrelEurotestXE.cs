/*
 * Drives a serial-port instrument that answers three-letter text commands: it finds the working
 * baud rate, downloads the stored records and turns them into a tree of data items with parsed
 * values. SearchDevice tries each rate in baud from the fastest down, sending MRD and then MWH. It
 * leaves speedcounter on the rate that answered, and Detect and DownloadMeasurements both read
 * that index afterwards. DownloadMeasurements reopens the port at that rate, reads a two-byte
 * record count after MNU, pulls one record per MRE and joins the records into ReceivedData with CR
 * LF separators. ProcessDownloadedData splits that text back into records and files each one under
 * location, distribution and group nodes keyed by two-byte header numbers, wrapping it in a
 * MetrelReadInMeasurement. That measurement cuts out R, P and M fields and builds one
 * MetrelReadInMeasurementValue per field, and each value maps its function code to a layout code,
 * a unit and the distribution or group sheet value it feeds.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Data;
using System.Linq;
using Microsoft.VisualBasic;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Implements properties specific to Metrel - Eurotestxe
    /// </summary>
    [Description("Metrel - Eurotest XE")]
    public class MetrelEurotestXE : Instrument, IDownloadMeasurements, IDetectDevice, IDownloadMeasurementsRS232
    {
        /// <summary>
        /// Phases of a download. GetData is assigned once the record count has been read, and
        /// InitFail is assigned by the init timeout handler.
        /// </summary>
        private enum DownloadState { InitFail = -1, Init = 0, GetCount = 1, GetData = 2, Finish = 3 }

        /// <summary>
        /// Holds the records of the current download, one raw reply per slot, sized from the count
        /// the instrument reports. ProcessDownloadedData reassigns it to the pieces it splits from
        /// its input, so it holds whatever the last of the two left in it.
        /// </summary>
        private string[] _measurements;

        private bool detecting;
        private DownloadState _downloadstate;
        /// <summary>
        /// Index into baud and threadsleeptime. SearchDevice counts it down from the last entry and
        /// stops on the rate that answered, leaving it there for the reopen in DownloadMeasurements
        /// and for the finished events. After a walk in which no rate answered it ends at -1, and
        /// every reader uses it only on success.
        /// </summary>
        private int speedcounter = 0;
        /// <summary>
        /// Zero-based slot for the next record. It is increased after each accepted reply and then
        /// passed to onReceivingData as the number of records received so far.
        /// </summary>
        private int _currentrecord = 0;
        /// <summary>
        /// Collects ReadExisting output for the command being answered. It is cleared before each
        /// new command so that replies to different commands are never joined.
        /// </summary>
        private string _datareceived = "";

        private bool searchingforinstrument = true;

        /// <summary>
        /// Candidate rates, tried from the last entry (115200) down to the first (4800).
        /// </summary>
        private int[] baud = { 4800, 9600, 19200, 38400, 115200 };
        /// <summary>
        /// Milliseconds to wait for a reply at the baud rate with the same index: 1000 for 4800 and
        /// 9600, and 300 for the three faster rates. The first MRD probe in SearchDevice waits
        /// twice this value.
        /// </summary>
        private int[] threadsleeptime = { 1000, 1000, 300, 300, 300 };

        /// <summary>
        /// Record count decoded from the MNU reply. It is null from the start of the record
        /// exchange until the count has been read.
        /// </summary>
        private int? _recordcount = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public MetrelEurotestXE()
        {
            // The system root item later takes DeviceType as its ID and description, so this value
            // names the top of every imported tree.
            this.DeviceBrand = Instrument.InstrumentBrands.Metrel;
            this.DeviceType = "EUROTESTXE";

            // Registers the four levels of the tree that ProcessDownloadedData builds, with type
            // ids 1 to 4, from customer down to group.
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(1, Messages.MetrelEurotestXE_Customer, typeof(MetrelCustomerMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(2, Messages.MetrelEurotestXE_Location, typeof(MetrelLocationMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(3, Messages.MetrelEurotestXE_Distribution, typeof(MetrelDistributionMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(4, Messages.MetrelEurotestXE_Group, typeof(MetrelGroupMeasurementDataItem)));

            // Plain text files are accepted for import and read as UTF-8.
            this.SupportedImportFileExtensions.Add(new SupportedImportFileExtension(Messages.Instrument_TextFiles, "txt", System.Text.Encoding.UTF8));
        }
        /// <summary>
        /// Destructor
        /// </summary>
        ~MetrelEurotestXE()
        {
            // Closes the port when this instance is finalized. Every MetrelReadInMeasurement
            // creates its own MetrelEurotestXE, so this finalizer also runs for those instances
            // when they are collected.
            if (port != null)
            {
                port.Close();
            }
            port = null;
        }


        /// <summary>
        /// Search the port speed for the specified port name
        /// </summary>
        /// <param name="PortName"></param>
        /// <returns></returns>
        private bool SearchDevice(string PortName)
        {
            // Searches without raising scanning events. DownloadMeasurements uses this form, and
            // Detect(string) calls the two-argument form with events on.
            return SearchDevice(PortName, false);
        }
        /// <summary>
        /// Search the port speed for the specified port name
        /// </summary>
        /// <param name="PortName"></param>
        /// <returns></returns>
        private bool SearchDevice(string PortName, bool enableevents)
        {
            // counter numbers the attempts from 1 for the scanning events, so attempt 1 is 115200
            // baud and attempt 5 is 4800.
            int counter = 0;
            bool success = false;

            // Cleared so that the baud-rate test below only sees exceptions raised during this
            // search.
            LastException = null;
            try
            {
                // Starts at the fastest rate and walks down to the slowest, one index per attempt.
                speedcounter = baud.Length - 1;
                while (speedcounter >= 0)
                {
                    // Pumps the Windows Forms message queue so that an interrupt requested from
                    // the UI can be seen between attempts.
                    Application.DoEvents();

                    // An interrupt ends the search at once. The finally block below still runs
                    // after this return, so CleanUpPort is called a second time after
                    // HandleInterrupt has already called it.
                    if (IsInterrupted)
                    {
                        HandleInterrupt();
                        return false;
                    }

                    counter++;

                    // Reset on every attempt, so only a complete MWH answer at the current rate
                    // counts as success.
                    success = false;
                    if (enableevents)
                        this.onScanningDevice(new ScanningDeviceEventArgs(PortName, baud[speedcounter].ToString(), counter));

                    // OpenPort stores any open failure in LastException and returns false instead
                    // of throwing.
                    if (!OpenPort(PortName, baud[speedcounter]))
                    {
                        // A rejected baud rate (an ArgumentOutOfRangeException whose ParamName is
                        // Baudrate, in any case) only skips this rate. Any other open failure
                        // throws S2106, which the catch below stores in place of the original
                        // exception, and this ends the whole search.
                        if (LastException != null && LastException.GetType() == typeof(ArgumentOutOfRangeException) && ((ArgumentOutOfRangeException)LastException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase))
                        {
                            LastException = null;
                            //Continue with next speed
                        }
                        else
                        {
                            throw new Exception(Messages.S2106);
                        }
                    }
                    else
                    {
                        // Stays empty when nothing arrives, so the SER tests below fail without
                        // reading a null.
                        string responsedata = "";
                        //Port opened, start testing communication
                        //Check MRD command (Eurotest XA/XC, Eurotest XE)
                        port.Write("MRD" + Environment.NewLine);
                        // The first probe waits twice the rate's delay: 2000 ms at 4800 baud, 600
                        // ms at 115200.
                        Thread.Sleep(threadsleeptime[speedcounter] * 2);
                        // ReadExisting takes only what has arrived by now; a slower answer can
                        // still be caught by the retry below.
                        if (port.BytesToRead > 0)
                            responsedata = port.ReadExisting();


                        //If failed, try again
                        if (!responsedata.Contains("SER"))
                        {
                            // A second MRD with the normal delay. Its reply replaces the first
                            // only when bytes have arrived.
                            port.Write("MRD" + Environment.NewLine);
                            Thread.Sleep(threadsleeptime[speedcounter]);
                            if (port.BytesToRead > 0)
                                responsedata = port.ReadExisting();
                        }

                        // A reply containing SER shows that the instrument answered MRD at this
                        // rate; only then is MWH sent.
                        if (responsedata.Contains("SER"))
                        {
                            //Check MWH command
                            port.Write("MWH" + Environment.NewLine);
                            Thread.Sleep(threadsleeptime[speedcounter]);
                            if (port.BytesToRead > 0)
                            {
                                responsedata = port.ReadExisting();
                                // The MWH reply is a list of NUL-separated fields: field 2 is used
                                // as both type and name and field 5 as serial number. With fewer
                                // than six fields the indexing throws, the catch stores the
                                // exception and the search stops without trying the slower rates.
                                string[] data = responsedata.Split(new string[] { "\0" }, StringSplitOptions.None);
                                DeviceInfo.DeviceBrand = "METREL";
                                DeviceInfo.DeviceType = data[2].ToString();
                                DeviceInfo.DeviceName = data[2].ToString();
                                DeviceInfo.DeviceSerialNo = data[5].ToString();

                                // Success needs bytes after MWH. An MWH that gets no reply leaves
                                // success false, and the next slower rate is tried.
                                success = true;
                            }
                        }
                        // Breaking here skips the decrement below, which leaves speedcounter on
                        // the rate that worked.
                        if (success)
                            break;
                    }
                    speedcounter--;
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the while loop, so the remaining slower rates are not
                // tried.
                LastException = ex;
                success = false;
            }
            finally
            {
                // An open port always gets MEX and a 400 ms pause before CleanUpPort, on success,
                // failure and exception alike. HandleInterrupt, DownloadMeasurements and Detect
                // end their exchanges the same way.
                if (port.IsOpen)
                {
                    port.Write("MEX" + Environment.NewLine);
                    Thread.Sleep(400);
                }
                CleanUpPort();
            }

            // Finished events report the working port and rate on success, and an empty port and
            // rate otherwise. speedcounter is read only on success because it is -1 after a walk
            // in which no rate answered.
            if (enableevents)
                if (success)
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(success, PortName, baud[speedcounter].ToString(), LastException));
                else
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(success, "", "", LastException));

            return success;
        }
        /// <summary>
        /// Sets up the shared port for 8 data bits, no parity, one stop bit, XOn/XOff flow control
        /// and raised RTS and DTR, then opens it. On failure it returns false and leaves the
        /// exception in LastException, which SearchDevice inspects to tell a rejected baud rate
        /// from a port that cannot be opened.
        /// </summary>
        private bool OpenPort(string portname, int baudrate)
        {
            // Runs before any setting is changed, because SerialPort refuses a PortName change
            // while the port is open.
            CleanUpPort();
            port.PortName = portname;
            port.RtsEnable = true;
            port.DtrEnable = true;
            port.ReceivedBytesThreshold = 1;
            port.ReadBufferSize = 2048;
            port.WriteBufferSize = 2048;
            port.BaudRate = baudrate;
            port.DataBits = 8;
            port.Parity = Parity.None;
            port.StopBits = StopBits.One;
            port.Handshake = Handshake.XOnXOff;
            // Encoding.Default turns each received byte into a character. ProcessDownloadedData
            // and MetrelReadInMeasurement.SetValues convert the characters back to bytes with the
            // same encoding, which is how the binary header bytes are recovered.
            port.Encoding = Encoding.Default;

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
        /// Start downloading measurements event for a specified port name and baud rate.
        /// </summary>
        /// <param name="portname">The name of the port on which the downloading must be started (e.g. COM1)</param>
        public void DownloadMeasurements(string portname)
        {
            // Interrupt and download flags are reset here, before DownloadFinished is tested
            // further down.
            ResetInterrupt();
            ResetDownloadStatusses();

            DeviceInfo.DevicePortNo = portname;
            LastException = null;
            _eventArgs.StateMessage = "";
            // A fresh item list; ProcessDownloadedData fills it later from ReceivedData.
            MeasuredDataItems = new List<IMeasurementDataItem>();

            bool success = false;
            try
            {
                // The search finds the rate and then cleans up the port again. On failure its
                // stored exception is rethrown, or S2104 when it stored none, as after an
                // interrupt or when no rate answered.
                if (!SearchDevice(portname))
                {
                    throw LastException != null ? LastException : new Exception(Messages.S2104);
                }

                // Reopens the port at the rate the search left in speedcounter.
                if (!OpenPort(portname, baud[speedcounter]))
                {
                    // This return, like the interrupt return below, still passes through finally,
                    // which sets the flags again from success (false) and calls DownloadComplete.
                    _eventArgs.StateMessage = "2106";
                    DownloadFinished = true;
                    DownloadSuccessFull = false;
                    return;
                }

                // Lets queued UI messages run once before the record exchange, so an interrupt
                // requested meanwhile is seen by the test below.
                Application.DoEvents();

                if (IsInterrupted)
                {
                    onDownloadInterrupt();
                    DownloadSuccessFull = false;
                    DownloadFinished = true;
                    return;
                }

                // The record exchange is skipped when the flags already report a finished
                // download.
                if (!DownloadFinished)
                {
                    // Null marks the count as unknown until the MNU reply has been decoded.
                    _recordcount = null;
                    _currentrecord = 0;
                    _datareceived = "";
                    // MRD opens the exchange. When nothing has arrived after one delay, one more
                    // delay is allowed before reading.
                    port.Write("MRD" + Environment.NewLine);
                    Thread.Sleep(threadsleeptime[speedcounter]);
                    if (port.BytesToRead == 0)
                        Thread.Sleep(threadsleeptime[speedcounter]);

                    // Reads until the buffer is empty at this moment; bytes that arrive later are
                    // not waited for.
                    while (port.BytesToRead > 0)
                    {
                        _datareceived += port.ReadExisting();
                    }

                    // Unlike the search, the reply must start with SER here. Otherwise no record
                    // is requested and the run ends unsuccessful.
                    if (_datareceived.StartsWith("SER"))
                    {
                        _datareceived = "";
                        // Both buffers are discarded so that leftovers from MRD cannot be taken as
                        // the MNU reply.
                        port.DiscardInBuffer();
                        port.DiscardOutBuffer();
                        // A pause after discarding and another after MNU; if the buffer is still
                        // empty, a third pause is allowed.
                        Thread.Sleep(threadsleeptime[speedcounter]);
                        port.Write("MNU" + Environment.NewLine);
                        Thread.Sleep(threadsleeptime[speedcounter]);
                        if (port.BytesToRead == 0)
                            Thread.Sleep(threadsleeptime[speedcounter]);

                        while (port.BytesToRead > 0)
                        {
                            _datareceived += port.ReadExisting();
                        }

                        // Only a reply containing SNU carries the count. Without it success stays
                        // false and nothing is downloaded.
                        if (_datareceived.Contains("SNU"))
                        {
                            // The last two characters form a big-endian 16-bit count. Strings.Asc
                            // uses the first character of its argument, so the first term is the
                            // second-to-last character. Example: last two codes 1 and 44 give 1 *
                            // 256 + 44 = 300 records; with byte-range codes the largest count is
                            // 65535.
                            _recordcount = Strings.Asc(_datareceived.Substring(_datareceived.Length - 2)) * 256 + Strings.Asc(_datareceived.Substring(_datareceived.Length - 1));
                            // MeasurementCount keeps the reported count even if the record loop
                            // fails afterwards.
                            DeviceInfo.MeasurementCount = _recordcount.Value.ToString();
                            _datareceived = "";
                            _downloadstate = DownloadState.GetData;

                            // One slot per reported record; a count of 0 gives an empty array.
                            _measurements = new string[(int)_recordcount];
                            // The bound is inclusive, so up to count + 1 MRE requests are made.
                            // Replies 0 to count - 1 are stored, and the reply that arrives when
                            // _currentrecord equals the count is not stored but marks the download
                            // successful. With a count of 0, the first SRE reply alone gives
                            // success with no records.
                            for (int i = 0; i <= _recordcount; i++)
                            {
                                // Interrupts are checked before every record. The return still
                                // runs finally, which reports failure and calls DownloadComplete.
                                Application.DoEvents();
                                if (IsInterrupted)
                                {
                                    onDownloadInterrupt();
                                    DownloadSuccessFull = false;
                                    DownloadFinished = true;
                                    return;
                                }
                                
                                _datareceived = "";
                                // Discarding both buffers before each MRE keeps exactly one reply
                                // per request in _datareceived.
                                port.DiscardInBuffer();
                                port.DiscardOutBuffer();
                                port.Write("MRE" + Environment.NewLine);
                                Thread.Sleep(threadsleeptime[speedcounter]);

                                if (port.BytesToRead == 0)
                                    Thread.Sleep(threadsleeptime[speedcounter]);

                                while (port.BytesToRead > 0)
                                {
                                    _datareceived += port.ReadExisting();
                                }
                                // A reply that does not start with SRE ends the loop with success
                                // false, and the records already stored are dropped from
                                // ReceivedData.
                                if (_datareceived.StartsWith("SRE"))
                                {
                                    // The slot test keeps the extra reply at index count out of
                                    // the array, whose last slot is count - 1.
                                    if (_currentrecord != _recordcount)
                                        _measurements[_currentrecord] = _datareceived;

                                    if (_currentrecord == _recordcount)
                                    {
                                        success = true;
                                        break;
                                    }

                                    _currentrecord++;
                                    // Progress is reported as the 1-based number of records
                                    // received, together with the receipt time in ticks.
                                    LastReceipTime = DateTime.Now.Ticks;
                                    onReceivingData(new InstrumentEventArgs(_currentrecord));
                                }
                                else
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The return is still followed by finally, which sends MEX, cleans up and reports
                // failure.
                LastException = ex;
                success = false;
                return;
            }
            finally
            {
                IsBusy = false;
                //try to close the communication
                if (port.IsOpen)
                {
                    // Every exit of the download ends the exchange with MEX and a 400 ms pause, as
                    // the search does.
                    port.Write("MEX" + Environment.NewLine);
                    Thread.Sleep(400);
                }

                CleanUpPort();

                //Combine all measurements
                ReceivedData = "";
                // ReceivedData is rebuilt from nothing. On success it holds each stored record
                // followed by CR LF, in record order; on failure it stays empty even when some
                // records were read.
                if (success)
                {
                    // ProcessDownloadedData splits on these CR LF pairs, so a record that holds a
                    // CR LF pair of its own comes back as two pieces.
                    foreach (string measurement in _measurements)
                    {
                        ReceivedData += measurement + "\r\n";
                    }
                    DownloadFinished = true;
                    DownloadSuccessFull = true;
                }
                else
                {
                    DownloadFinished = true;
                    DownloadSuccessFull = false;
                }

                //Fire finish event
                DownloadComplete();
            }
        }


        /// <summary>
        /// process the data downloaded from the device
        /// </summary>
        /// <param name="data">A string with all the measured data, created by the DownloadMeasurements method</param>
        /// <returns>true if the data processing was successfull, false otherwise</returns>
        public bool ProcessDownloadedData(string data)
        {
            // These locals hold the current node of each level while the records are filed. The
            // root and customer nodes are made once per call.
            MetrelGroupMeasurementDataItem currentMetrelGroupMeasurementDataItem = null;
            MetrelSystemRootMeasurementDataItem MetrelSystemRootMeasurementDataItem = null;
            MetrelReadInMeasurement MetrelReadInMeasurement = null;
            MetrelCustomerMeasurementDataItem MetrelCustomerMeasurementDataItem = null;

            bool success = false;
            try
            {
                // Null or empty input sets state 2108 and throws S2108. The catch stores it, so
                // the method returns false after the finally block has reported.
                if (data == null || data == "")
                {
                    _eventArgs.StateMessage = "2108";
                    throw new Exception(Messages.S2108);
                }

                // Items are rebuilt from nothing on every call that gets this far.
                MeasuredDataItems = new List<IMeasurementDataItem>();

                //Split measurements
                _measurements = data.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                //Process measurements
                MetrelSystemRootMeasurementDataItem = new MetrelSystemRootMeasurementDataItem(this, data);
                // The customer node gets an empty ID and hangs under the root. The ParentItem
                // setter called by its constructor adds it to the root's Childs.
                MetrelCustomerMeasurementDataItem = new MetrelCustomerMeasurementDataItem(this, "", "", MetrelSystemRootMeasurementDataItem, "");
                // Root and customer are listed first, so the list starts with them, followed by
                // each new location, distribution and group in the order first seen.
                MeasuredDataItems.Add(MetrelSystemRootMeasurementDataItem);
                MeasuredDataItems.Add(MetrelCustomerMeasurementDataItem);

                // Each record needs at least 11 bytes, since SetValues reads byte 10. A shorter
                // one throws, the catch stores the exception, and the items added before it stay
                // in MeasuredDataItems.
                for (int mi = 0; mi < _measurements.Length; mi++)
                {

                    // One leading line feed is dropped before the bytes are read, so the header
                    // offsets below line up.
                    if (_measurements[mi].Substring(0, 1) == "\n")
                    {
                        _measurements[mi] = _measurements[mi].Substring(1, _measurements[mi].Length - 1);
                    }
                    // The characters are turned back into the bytes the port received, so the
                    // two-byte numbers below hold for header bytes in the 0 to 255 range.
                    char[] chars = Encoding.Default.GetBytes(_measurements[mi]).Select(b => (char)b).ToArray();

                    //Get Location DataItem or create it
                    string currentlocation = "";
                    // The location number is bytes 4 and 5 read big-endian and written as decimal
                    // text: bytes 0 and 3 give "3", and bytes 1 and 2 give "258".
                    currentlocation += ( ((chars[4] * 256)) + (chars[5])).ToString();
                    // Locations are matched by ID alone, because all of them share the one
                    // customer parent.
                    MetrelLocationMeasurementDataItem MetrelLocationMeasurementDataItem = (MetrelLocationMeasurementDataItem)MeasuredDataItems.Find(imdi =>
                    {
                        return imdi is MetrelLocationMeasurementDataItem && imdi.ID.Equals(currentlocation, StringComparison.OrdinalIgnoreCase);
                    });

                    if (MetrelLocationMeasurementDataItem == null)
                    {
                        // A new location hangs under the customer node with the number as both ID
                        // and description.
                        MetrelLocationMeasurementDataItem = new MetrelLocationMeasurementDataItem(this, currentlocation, currentlocation, MetrelCustomerMeasurementDataItem, "");
                        MeasuredDataItems.Add(MetrelLocationMeasurementDataItem);
                    }

                    //Get distribution measurement dataitem or create it
                    string currentdistribution = "";
                    // The distribution number comes from bytes 8 and 9, although the distribution
                    // sits above the group in the tree.
                    currentdistribution += (((chars[8] * 256)) + (chars[9])).ToString();
                    // Distributions match on ID and on the location found above, so equal numbers
                    // under different locations remain separate nodes.
                    MetrelDistributionMeasurementDataItem MetrelDistributionMeasurementDataItem = (MetrelDistributionMeasurementDataItem)MeasuredDataItems.Find(imdi =>
                    {
                        return imdi is MetrelDistributionMeasurementDataItem && imdi.ID.Equals(currentdistribution, StringComparison.OrdinalIgnoreCase) && imdi.ParentItem == MetrelLocationMeasurementDataItem;
                    });

                    if (MetrelDistributionMeasurementDataItem == null)
                    {
                        MetrelDistributionMeasurementDataItem = new MetrelDistributionMeasurementDataItem(this, currentdistribution, currentdistribution, MetrelLocationMeasurementDataItem, "");
                        MeasuredDataItems.Add(MetrelDistributionMeasurementDataItem);
                    }

                    //Get group measurement dataitem or create it
                    string currentdistributiongroup = "";
                    // The group number is bytes 6 and 7. Groups match on ID and on the
                    // distribution found above, so one group number can appear under several
                    // distributions.
                    currentdistributiongroup += (((chars[6] * 256)) + (chars[7])).ToString();
                    currentMetrelGroupMeasurementDataItem = (MetrelGroupMeasurementDataItem)MeasuredDataItems.Find(imdi =>
                    {
                        return imdi is MetrelGroupMeasurementDataItem && imdi.ID.Equals(currentdistributiongroup, StringComparison.OrdinalIgnoreCase) && imdi.ParentItem == MetrelDistributionMeasurementDataItem;
                    });

                    if (currentMetrelGroupMeasurementDataItem == null)
                    {
                        currentMetrelGroupMeasurementDataItem = new MetrelGroupMeasurementDataItem(this, currentdistributiongroup, currentdistributiongroup, MetrelDistributionMeasurementDataItem, "");
                        MeasuredDataItems.Add(currentMetrelGroupMeasurementDataItem);
                    }


                    // The whole record, header included, goes to the measurement, which parses its
                    // own ID, description and values in its constructor.
                    MetrelReadInMeasurement = new MetrelReadInMeasurement(currentMetrelGroupMeasurementDataItem, "", "", "", _measurements[mi]);
                    currentMetrelGroupMeasurementDataItem.Measurements.Add(MetrelReadInMeasurement);
                }

                success = true;
            }
            catch (Exception ex)
            {
                LastException = ex;
                success = false;
            }
            finally
            {
                // The processing event fires on every path. Length is set to zero, and
                // MeasurementCount is the number of split records; on the empty-input path that is
                // the array left by an earlier download or call, or 0 if there was none.
                _eventArgs.DownloadSuccessFull = success;
                _eventArgs.Length = 0;
                _eventArgs.MeasurementCount = _measurements == null ? 0 : _measurements.Length;
                onProcessingComplete(_eventArgs);
            }
            return success;
        }

        /// <summary>
        /// Timer handler: records a failed initialisation and stops the timer. The sender must be a
        /// Windows Forms Timer, or the cast throws.
        /// </summary>
        private void inittimeout_Tick(object sender, EventArgs e)
        {
            _downloadstate = DownloadState.InitFail;
            ((System.Windows.Forms.Timer)sender).Enabled = false;
        }

        /// <summary>
        /// Converts a function code sent by the instrument to the layout code of the tester
        /// </summary>
        /// <param name="measuredfunction">function code sent by the instrument</param>
        /// <returns>the layout code, 0 if the function code is unknown</returns>
        public static int GetTesterLayoutCode(int measuredfunction)
        {
            // Maps instrument function codes onto one continuous range of layout codes: 1 to 93
            // become 672 to 764, 95 becomes 765, 214 to 225 become 766 to 777, and 230 to 249
            // become 778 to 797. For example, 6 gives 677 and 237 gives 785. Codes 0, 94, 96 to
            // 213, 226 to 229 and 250 and above give 0.
            if (measuredfunction > 0 && measuredfunction < 94)
                return measuredfunction + 671;
            if (measuredfunction == 95)
                return 765;
            if (measuredfunction > 213 && measuredfunction < 226)
                return measuredfunction + 552;
            if (measuredfunction > 229 && measuredfunction < 250)
                return measuredfunction + 548;
            return 0;
        }



        #region MetrelMeasurementDataItem Class
        /// <summary>
        /// Class for use as a measured item by Metrel Instruments
        /// </summary>
        public abstract class MetrelMeasurementDataItem : IMeasurementDataItem
        {
            /// <summary>
            /// Instrument
            /// </summary>
            protected Instrument _measuringdevice;
            /// <summary>
            /// Identifier
            /// </summary>
            protected string _id;
            /// <summary>
            /// Description
            /// </summary>
            protected string _descr;
            /// <summary>
            /// ParentItem
            /// </summary>
            protected IMeasurementDataItem _parentitem;
            /// <summary>
            /// Childs
            /// </summary>
            protected IMeasurementDataItems _childs = new IMeasurementDataItems();
            /// <summary>
            /// Propeties
            /// </summary>
            protected List<Property> _properties = new List<Property>();
            /// <summary>
            /// Measurements
            /// </summary>
            protected List<IReadInMeasurement> _measurements = new List<IReadInMeasurement>();

            /// <summary>
            /// Parsed characters after tex-parsing the download content
            /// </summary>
            protected string _rawdata;

            /// <summary>
            /// Indicates if this is the system root MeasuredDateItem
            /// </summary>
            protected bool _issystemroot = false;

            /// <summary>
            /// Returns the device by wich this instance is created
            /// </summary>
            public Instrument MeasuringDevice { get { return _measuringdevice; } }
            /// <summary>
            /// Gets the identifier of this component
            /// </summary>
            public string ID { get { return _id; } set { _id = value; } }

            /// <summary>
            /// Gets the description of this component
            /// </summary>
            public string Descr { get { return _descr; } set { _descr = value; } }

            /// <summary>
            /// Gets the parent of this item (e.g. the field of the Dial Item, the Dial item of the Meter item, the meter item of the
            /// group item, the group item of the system item, the system item of the device item is the parent of this item)
            /// </summary>
            public IMeasurementDataItem ParentItem
            {
                get { return _parentitem; }
                // Keeps parent and child lists in step: the item leaves its old parent's Childs
                // before it joins the new parent's. Assigning the same parent again does nothing,
                // so repeating the assignment adds no duplicate, and assigning null only detaches
                // the item.
                set
                {
                    if (_parentitem != value)
                    {
                        if (_parentitem != null)
                        {
                            _parentitem.Childs.Remove(this);
                        }
                        _parentitem = value;
                        if (_parentitem != null)
                        {
                            _parentitem.Childs.Add(this);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the childs item of this component
            /// </summary>
            public IMeasurementDataItems Childs { get { return _childs; } }

            /// <summary>
            /// Gets a list of properties that are linked to the item
            /// </summary>
            public List<Property> Properties { get { return _properties; } }

            /// <summary>
            /// Gets a list of IReadInmeasurements set on this measurement data item
            /// </summary>
            /// <remarks>iF count greater then zero, a measurement was linked to it.</remarks>
            public List<IReadInMeasurement> Measurements { get { return _measurements; } }

            /// <summary>
            /// Gets the raw data send from the device
            /// </summary>
            public string RawData { get { return _rawdata; } }

            /// <summary>
            /// Indicates if this dataitem is the systemroot dataitem of the imported system tree
            /// </summary>
            public bool IsSystemRoot { get { return _issystemroot; } }

            #region Abstract method
            /// <summary>
            /// Gets the XML MeasuredDataItem representation of this Measurement
            /// </summary>
            /// <returns>xml snippet</returns>
            public abstract string GetXMLTag();
            #endregion

            /// <summary>
            /// Returns a string representation of this ImportItem
            /// </summary>
            /// <returns>a string</returns>
            public override string ToString()
            {
                // Formats as type name, ID and description, for example
                // "MetrelGroupMeasurementDataItem : 3 (3)" for a group numbered 3.
                return string.Format("{0} : {1} ({2})", GetType().Name, ID, Descr);
            }
        }
        #endregion

        #region MetrelSystemItem Class
        /// <summary>
        /// Class for use as the systemroot measureddata item by Metrel Instruments
        /// </summary>
        public class MetrelSystemRootMeasurementDataItem : MetrelMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice"></param>
            public MetrelSystemRootMeasurementDataItem(Instrument measuringdevice, string rawdata)
            {
                // The root takes the instrument's DeviceType as ID and description and keeps the
                // whole downloaded text as raw data. It has no parent, and IsSystemRoot is true
                // only for this class.
                _measuringdevice = measuringdevice;

                _id = measuringdevice.DeviceType;
                _descr = measuringdevice.DeviceType;
                _rawdata = rawdata;

                _issystemroot = true;
            }

            /// <summary>
            /// Gets the XML MeasuredDataItem representation of this Measurement
            /// </summary>
            /// <returns>xml snippet</returns>
            public override string GetXMLTag()
            {
                // Only the root produces XML, by delegating to its child collection; the customer,
                // location, distribution and group levels return an empty tag.
                return Childs.GetXMLTag();
            }
        }
        #endregion

        #region MetrelCustomerItem Class
        /// <summary>
        /// Class for use as the customer measuredataitem, by Metrel Instruments
        /// </summary>
        public class MetrelCustomerMeasurementDataItem : MetrelMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice"></param>
            public MetrelCustomerMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                _measuringdevice = measuringdevice;

                _id = id;
                _descr = descr;
                // Assigned through the property rather than the field, so the new item registers
                // itself in the parent's Childs. The location, distribution and group constructors
                // do the same.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// Gets the XML MeasuredDataItem representation of this Measurement
            /// </summary>
            /// <returns>xml snippet</returns>
            public override string GetXMLTag()
            {
                return "";
            }
        }
        #endregion

        #region MetrelLocationMeasurementDataItem Class
        /// <summary>
        /// Class for use as the location measureddataitem, by Metrel Instruments
        /// </summary>
        public class MetrelLocationMeasurementDataItem : MetrelMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice"></param>
            public MetrelLocationMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                _measuringdevice = measuringdevice;
                
                _id = id;
                _descr = descr;
                // Locations are created with the customer node as parent.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// Gets the XML MeasuredDataItem representation of this Measurement
            /// </summary>
            /// <returns>xml snippet</returns>
            public override string GetXMLTag()
            {
                return "";
            }
        }
        #endregion

        #region MetrelDistributionMeasurementDataItem Class
        /// <summary>
        /// Class for use as the distribution measureddataitem, by Metrel Instruments
        /// </summary>
        public class MetrelDistributionMeasurementDataItem : MetrelMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice"></param>
            public MetrelDistributionMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                _measuringdevice = measuringdevice;

                _id = id;
                _descr = descr;
                // Distributions are created with their location as parent, which is also what the
                // lookup in ProcessDownloadedData matches on.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// Gets the XML MeasuredDataItem representation of this Measurement
            /// </summary>
            /// <returns>xml snippet</returns>
            public override string GetXMLTag()
            {
                return "";
            }
        }
        #endregion

        #region MetrelGroupMeasurementDataItem Class
        /// <summary>
        /// Class for use as the group measureddataitem, by Metrel Instruments
        /// </summary>
        public class MetrelGroupMeasurementDataItem : MetrelMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice"></param>
            public MetrelGroupMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                _measuringdevice = measuringdevice;

                _id = id;
                _descr = descr;
                // Groups are created with their distribution as parent, and ProcessDownloadedData
                // adds each record's measurement to this item's Measurements.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// Gets the XML MeasuredDataItem representation of this Measurement
            /// </summary>
            /// <returns>xml snippet</returns>
            public override string GetXMLTag()
            {
                return "";
            }
        }
        #endregion


        #region MetrelReadInMeasurement

        /// <summary>
        /// Metrel ReadInMeasurement
        /// </summary>
        public class MetrelReadInMeasurement : IReadInMeasurement
        {
            protected IMeasurementDataItem _measurementdataitem;
            protected string _id;
            protected string _descr;
            protected string _note;
            /// <summary>
            /// Set in SetValues to the time of parsing, not read from the record.
            /// </summary>
            protected DateTime _testdate;
            protected string _inspector;
            protected bool? _completed;

            protected bool? _passed;

            protected string _rawdata;
            private Instrument _instr;

            protected List<IReadInMeasurementParameter> _parameters = new List<IReadInMeasurementParameter>();
            protected List<IReadInMeasurementValue> _values = new List<IReadInMeasurementValue>();
            protected List<IReadInMeasurementVerification> _verifications = new List<IReadInMeasurementVerification>();

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measurementdataitem">measurementdataitem containing this ReadInMeasurement</param>
            /// <param name="id">identifier of this ReadInMeasurement</param>
            /// <param name="descr">description of this readinmeasurement</param>
            /// <param name="note">note</param>
            /// <param name="rawdata">raw imported data</param>
            public MetrelReadInMeasurement(IMeasurementDataItem measurementdataitem, string id, string descr, string note, string rawdata)
            {
                _measurementdataitem = measurementdataitem;

                _id = id;
                _descr = descr;
                _note = note;
                _rawdata = rawdata;
                // Each measurement builds a new MetrelEurotestXE, whose constructor fills its
                // item-type and file-extension lists.
                _instr = new MetrelEurotestXE();

                // Parsing runs inside the constructor, so ID, Descr and Values are already set
                // when the caller adds the measurement to its group.
                SetValues(rawdata);
            }

            /// <summary>
            /// Gets the measurementdataitem that holds this Measurement
            /// </summary>
            public IMeasurementDataItem MeasurementDataItem { get { return _measurementdataitem; } }

            /// <summary>
            /// Gets the identifier of the measurement
            /// </summary>
            public string ID { get { return _id; } internal set { _id = value; } }
            public string Descr { get { return _descr; } internal set { _descr = value; } }
            public string Note { get { return _note; } }
            public DateTime Testdate { get { return _testdate; } set { _testdate = value; } }
            public string Inspector { get { return _inspector; } }
            public bool? Completed { get { return _completed; } }

            /// <summary>
            /// Last Passed state for this measurement.
            /// 0=NULL
            /// 1=True
            /// 2=False
            /// </summary>
            public int Passed
            {
                get
                {
                    if (_passed == null) return 0;
                    if (_passed == false) return 2; else return 1;
                }
            }

            /// <summary>
            /// The downloaded raw data of this measurement
            /// </summary>
            public string RawData { get { return _rawdata; } }
            public List<IReadInMeasurementParameter> Parameters { get { return _parameters; } }
            public List<IReadInMeasurementValue> Values { get { return _values; } }
            public List<IReadInMeasurementVerification> Verifications { get { return _verifications; } }


            /// <summary>
            /// Set the measurement values for the specified datastring
            /// </summary>
            /// <param name="data"></param>
            public void SetValues(string data)
            {
                // Bytes are recovered the same way as in ProcessDownloadedData, so the indexes
                // here match the header offsets used there.
                char[] chars = Encoding.Default.GetBytes(data).Select(b => (char)b).ToArray();
                Instrument meter = null;

                // Layout names come from the owning item's instrument when there is one; otherwise
                // a new MetrelEurotestXE is made for the lookups.
                if (MeasurementDataItem != null && MeasurementDataItem.MeasuringDevice != null)
                    meter=MeasurementDataItem.MeasuringDevice;
                else
                    meter = new MetrelEurotestXE();

                this.Testdate=DateTime.Now;
                
                // Byte 10 is the measurement type. Known types set ID and Descr from resources,
                // and any other type keeps what the constructor was given, which
                // ProcessDownloadedData passes as empty. This switch must run before the field
                // loop, because each value's constructor compares Measurement.ID with these
                // resource IDs.
                switch ((int)chars[10])
                {
                    case 2:
                        ID = Messages.Metrel_EurotestXE_Measurements_2_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_2_Descr;
                        break;
                    case 6:
                        ID = Messages.Metrel_EurotestXE_Measurements_6_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_6_Descr;
                        break;
                    case 7:
                        ID = Messages.Metrel_EurotestXE_Measurements_7_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_7_Descr;
                        break;
                    case 8:
                        ID = Messages.Metrel_EurotestXE_Measurements_8_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_8_Descr;
                        break;
                    case 9:
                        ID = Messages.Metrel_EurotestXE_Measurements_9_ID; ;
                        Descr = Messages.Metrel_EurotestXE_Measurements_9_Descr; ;
                        break;
                    case 11:
                        ID = Messages.Metrel_EurotestXE_Measurements_11_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_11_Descr;
                        break;
                    case 15:
                        ID = Messages.Metrel_EurotestXE_Measurements_15_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_15_Descr;
                        break;
                    case 21:
                        ID = Messages.Metrel_EurotestXE_Measurements_21_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_21_Descr;
                        break;
                    case 28:
                        ID = Messages.Metrel_EurotestXE_Measurements_28_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_28_Descr;
                        break;
                    case 30:
                        ID = Messages.Metrel_EurotestXE_Measurements_30_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_30_Descr;
                        break;
                    case 33:
                        ID = Messages.Metrel_EurotestXE_Measurements_33_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_33_Descr;
                        break;
                    case 34:
                        ID = Messages.Metrel_EurotestXE_Measurements_34_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_34_Descr;
                        break;
                    case 56:
                        ID = Messages.Metrel_EurotestXE_Measurements_56_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_56_Descr;
                        break;
                    case 57:
                        ID = Messages.Metrel_EurotestXE_Measurements_57_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_57_Descr;
                        break;
                    case 61:
                        ID = Messages.Metrel_EurotestXE_Measurements_61_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_61_Descr;
                        break;
                    case 62:
                        ID = Messages.Metrel_EurotestXE_Measurements_62_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_62_Descr;
                        break;
                    case 63:
                        ID = Messages.Metrel_EurotestXE_Measurements_63_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_63_Descr;
                        break;
                    case 64:
                        ID = Messages.Metrel_EurotestXE_Measurements_64_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_64_Descr;
                        break;
                    case 65:
                        ID = Messages.Metrel_EurotestXE_Measurements_65_ID;
                        Descr = Messages.Metrel_EurotestXE_Measurements_65_Descr;
                        break;
                }

                MetrelReadInMeasurementValue mv;
                // Fields start at byte 11. A field is a marker R, P or M in either case, a
                // function code byte, a second byte, and then text ending at the next 0 byte. A
                // marker followed by 0 is skipped, and scanning goes on from the next byte.
                for (int ci = 11; ci < chars.Length; ci++)
                {
                    // Any byte outside a field that has the code of one of these letters counts as
                    // a marker.
                    if (chars[ci].ToString().Equals("R", StringComparison.OrdinalIgnoreCase))
                    {
                        if (chars[ci + 1] != 0)
                        {
                            string value="";
                            // The terminator search starts two bytes after the marker's code byte,
                            // so the byte right after the function code may be 0 without ending
                            // the field. A field with no 0 after it runs past the end of the
                            // array; the exception is stored by ProcessDownloadedData's catch.
                            int startindex = ci + 3;
                            while (chars[startindex] != 0)
                            {//Find index of ending 0
                                startindex++;
                            }
                            //Combine all characters to a string
                            for (int di = ci + 1; di < startindex; di++)
                            {
                                // The value string keeps the function code and the byte after it
                                // at its start, and the value's SetValues reads them back as type
                                // and unit. Example: R, 24, 5, then "0.42" and a 0 byte give those
                                // two codes plus "0.42", layout code 695 and unit Ohm.
                                value+=chars[di].ToString();
                            }
                            // The parsed string is passed as raw data and the value itself starts
                            // empty. The description is the meter's layout item for the mapped
                            // code; an unknown function code maps to 0 and takes its description
                            // from GetLayOutItem(0).
                            mv = new MetrelReadInMeasurementValue(this, GetTesterLayoutCode(chars[ci + 1]), meter.GetLayOutItem(GetTesterLayoutCode(chars[ci + 1])), "", value);
                            // Jumping to the terminator lets the loop's increment resume right
                            // after it.
                            ci = startindex;
                            Values.Add(mv);
                        }
                    }
                    else if (chars[ci].ToString().Equals("P", StringComparison.OrdinalIgnoreCase))
                    {
                        // P fields are cut out exactly as R fields are.
                        if (chars[ci + 1] != 0)
                        {
                            string value="";
                            int startindex = ci + 3;
                            while (chars[startindex] != 0)
                            {//Find index of ending 0
                                startindex++;
                            }
                            //Combine all characters to a string
                            for (int di = ci + 1; di < startindex; di++)
                            {
                                value+=chars[di].ToString();
                            }

                            mv = new MetrelReadInMeasurementValue(this, GetTesterLayoutCode(chars[ci + 1]), meter.GetLayOutItem(GetTesterLayoutCode(chars[ci + 1])), "", value);
                            ci = startindex;
                            Values.Add(mv);
                        }
                    }
                    else if (chars[ci].ToString().Equals("M", StringComparison.OrdinalIgnoreCase))
                    {
                        if (chars[ci + 1] != 0)
                        {
                            string value="";
                            int startindex = ci + 3;
                            while (chars[startindex] != 0)
                            {//Find index of ending 0
                                startindex++;
                            }
                            //Combine all characters to a string
                            for (int di = ci + 1; di < startindex; di++)
                            {
                                value+=chars[di].ToString();
                            }

                            // M fields get the layout name followed by the localized limit word.
                            // The layout text is part of the format string here, so any brace in
                            // it is read as a format item.
                            mv = new MetrelReadInMeasurementValue(this, GetTesterLayoutCode(chars[ci + 1]), string.Format(meter.GetLayOutItem(GetTesterLayoutCode(chars[ci + 1])) + " {0}", Messages.Generic_Limit), "", value);
                            ci = startindex;
                            Values.Add(mv);
                        }
                    }
                }
                // The record carries no measurement-level pass state, so it is left unknown and
                // Passed reports 0 for records built this way.
                _passed = null;
            }

            /// <summary>
            /// True when a value with this positive layout code exists.
            /// </summary>
            private bool ItemExists(int id)
            {
                return GetItem(id) != null;
            }
            public IReadInMeasurementValue GetItem(int id)
            {
                // Only values with a positive ID match, so an id of 0 or less, including the 0
                // that an unknown function code maps to, finds nothing.
                return Values.Find(mv => { return mv is MetrelReadInMeasurementValue && ((MetrelReadInMeasurementValue)mv).ID > 0 && ((MetrelReadInMeasurementValue)mv).ID == id; });
            }

            internal static string GetUnit(int? id)
            {
                // Maps a unit byte to its symbol. Null and codes without a case give an empty
                // string, and codes 4 and 9 both give mA.
                if (id == null)
                    return "";
                switch ((int)id)
                {
                    case 1:
                        return "V";
                    case 3:
                        return "A";
                    case 4:
                        return "mA";
                    case 5:
                        return "Ohm";
                    case 6:
                        return "mOhm";
                    case 7:
                        return "MOhm";
                    case 8:
                        return "s";
                    case 9:
                        return "mA";
                    case 10:
                        return "ms";
                    case 11:
                        return "Ohmm";
                    case 12:
                        return "m";
                    case 13:
                        return "%";
                    case 14:
                        return "W";
                    case 15:
                        return "kW";
                    case 16:
                        return "VA";
                    case 17:
                        return "kVA";
                    case 18:
                        return "VAR";
                    case 19:
                        return "kVAR";
                    case 20:
                        return "PF";
                    case 21:
                        return "kOhm";
                    case 22:
                        return "kOhmm";
                    case 23:
                        return "Hz";
                    case 24:
                        return "kA";
                    case 25:
                        return "mWh";
                    case 26:
                        return "Wh";
                    case 27:
                        return "kWh";
                    case 28:
                        return "h";
                    case 29:
                        return "min";
                    case 32:
                        return "0°";
                    case 33:
                        return "180°";
                    case 34:
                        return "General";
                    case 35:
                        return "Selective";
                    case 36:
                        return "lux";
                    case 37:
                        return "klux";
                    case 60:
                        return "General Pulse";
                    case 61:
                        return "Selective Pulse";
                    case 62:
                        return "TN/TT";
                    case 63:
                        return "IT";
                    case 64:
                        return "Reduced 55V";
                    case 65:
                        return "Reduced 63V";
                }
                return "";
            }
        }

        #endregion



        #region MetrelReadInMeasurementValue


        /// <summary>
        /// Metrel ReadInMeasurementValue
        /// </summary>
        public class MetrelReadInMeasurementValue : IReadInMeasurementValue
        {
            private IReadInMeasurement _measurement;
            protected int _id;
            protected string _descr;
            protected string _value;
            protected string _prefixchar;
            protected string _unit;
            protected string _lowerlimit;
            protected string _lowerlimitprefixchar;
            protected string _upperlimit;
            protected string _upperlimitprefixchar;
            protected string _lowertolerance;
            protected string _uppertolerance;
            protected string _setpoint;

            protected bool? _passed;

            protected string _rawdata;
            /// <summary>
            /// Which distribution sheet value and which distribution group sheet value this value
            /// feeds. They are set in SetValues and stay null when no rule applies.
            /// </summary>
            protected MeasurementSheet_MeasurementValues? _useasdistributionvalue;
            protected MeasurementSheetLine_MeasurementValues? _useasdistributiongroupvalue;
            protected bool _useastestcode;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measurement">the measurement that contains this ReadInMeasurementValue</param>
            /// <param name="id">identifier of this ReadInMeasurementValue</param>
            /// <param name="descr">description of this ReadInMeasurementValue</param>
            /// <param name="value">value of this ReadInMeasurementValue</param>
            /// <param name="rawdata">downloaded raw data</param>
            public MetrelReadInMeasurementValue(IReadInMeasurement measurement, int id, string descr, string value, string rawdata)
            {
                _measurement = measurement;
                // id is the layout code from GetTesterLayoutCode; the switch at the end of
                // SetValues keys on it.
                _id = id;
                _descr=descr;
                _value = value;

                _rawdata = rawdata;

                // Parsing happens in the constructor and needs a non-null measurement whose ID is
                // already set.
                SetValues(rawdata);
            }

            /// <summary>
            /// Gets the Measurement method holding this value
            /// </summary>
            public IReadInMeasurement Measurement { get { return _measurement; } }
            public string Descr { get { return _descr; } set { _descr = value; } }
            public string PrefixChar { get { return _prefixchar; } private set { _prefixchar = value; } }
            public string Value
            {
                get { return _value; }
                set
                {
                    // Three dashes are stored as empty. SetValues builds the text one character at
                    // a time through this setter, so a text of exactly "---" ends empty after its
                    // third dash.
                    if (value == "---")
                        _value = "";
                    else
                        _value = value;
                }
            }
            public string Unit { get { return _unit; } internal set { _unit = value; } }
            /// <summary>
            /// A limit or tolerance of "0" is stored as empty, as are the three setters below.
            /// </summary>
            public string LowerLimit { get { return _lowerlimit; } private set {if (value=="0") _lowerlimit = ""; else _lowerlimit = value; } }
            public string LowerLimitPrefixChar { get { return _lowerlimitprefixchar; } private set { _lowerlimitprefixchar = value; } }
            public string UpperLimit { get { return _upperlimit; } private set { if (value == "0") _upperlimit = ""; else _upperlimit = value; } }
            public string UpperLimitPrefixChar { get { return _upperlimitprefixchar; } private set { _upperlimitprefixchar = value; } }
            public string LowerTolerance { get { return _lowertolerance; } private set { if (value == "0") _lowertolerance = ""; else _lowertolerance = value; } }
            public string UpperTolerance { get { return _uppertolerance; } private set { if (value == "0") _uppertolerance = ""; else _uppertolerance = value; } }
            public string SetPoint { get { return _setpoint; } private set { _setpoint = value; } }

            /// <summary>
            /// Last Passed state for this measurement.
            /// 0=NULL
            /// 1=True
            /// 2=False
            /// </summary>
            public int Passed
            {
                get
                {
                    if (_passed == null) return 0;
                    if (_passed == false) return 2; else return 1;
                }
            }

            /// <summary>
            /// Gets the raw data send from the device
            /// </summary>
            public string RawData { get { return _rawdata; } }

            /// <summary>
            /// Gets / Sets the identifier
            /// </summary>
            public int ID { get { return _id; } set { _id = value; } }

            /// <summary>
            /// Get or set the measurement value to use in the distribution as measurement value
            /// </summary>
            public MeasurementSheet_MeasurementValues? UseAsDistributionValue { get { return _useasdistributionvalue; } set { _useasdistributionvalue = value; } }
            /// <summary>
            /// Get or set the measurement value to use in the distribution group as measurement value
            /// </summary>
            public MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue { get { return _useasdistributiongroupvalue; } set { _useasdistributiongroupvalue = value; } }

            /// <summary>
            /// indicates if the value is set ffor use as testcode
            /// </summary>
            public bool UseAsTestCode { get { return _useastestcode; } internal set { _useastestcode = value; } }

            #region Methods

            /// <summary>
            /// Set the values of this method using the specified data string.
            /// </summary>
            /// <param name="data">RAW data contianing these values</param>
            public void SetValues(string data)
            {
                // The ASCII round trip turns every character above 127 into '?' (63), so type or
                // unit bytes above 127 read as 63 here, and GetUnit(63) gives an empty unit.
                char[] chars = Encoding.ASCII.GetChars(Encoding.ASCII.GetBytes(data));

                // Byte 1 is the unit code; the char converts implicitly to the int? that GetUnit
                // takes.
                Unit = MetrelEurotestXE.MetrelReadInMeasurement.GetUnit(chars[1]);

                //begin at position 2. Skip 0 byte
                for (int ci = 2; ci < chars.Length; ci++)
                {//merge all values together until end-of-string
                    // Appends to whatever _value already holds, which the constructor set to its
                    // value argument; values made by MetrelReadInMeasurement pass it empty.
                    Value += chars[ci].ToString();
                }

                //Format value to standard
                Value = ReadInMeasurementValue.FormatValue(_value, Unit, Unit, out _prefixchar);

                //Map measurement types to standard outputs
                int measurementtype = chars[0];

                // Branches on the parent measurement's type, found by comparing its ID with the
                // resource IDs, and then on byte 0, the function code. A matching branch names the
                // sheet value this field feeds and reformats the text for it, overwriting _unit
                // through the out argument. Several types have no mapping here.
                if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_2_ID)
                {//Earth impedance RE with trip current (type 2)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_6_ID)
                {
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_7_ID)
                {//Earth leakage current and trip time RCD/FI (type 7))
                    // Function 33 (layout 704) in type 7 feeds the group earth-leak time.
                    if (measurementtype == 33)
                    {
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T;
                        Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T, out _unit);
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_8_ID)
                {//Earth leak cur R/IFI (type 8)
                    // Function 36 (layout 707) feeds the group earth-leak current; the layout
                    // switch below sets the same value for 707.
                    if (measurementtype == 36)
                    {
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I;
                        Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I, out _unit);
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_9_ID)
                {//Tripping time R/IFI (type 9)
                    // Function 42 (layout 713) in type 9 also feeds the group earth-leak time.
                    if (measurementtype == 42)
                    {
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T;
                        Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T, out _unit);
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_11_ID)
                {//Loop impedance and prospective fault current (type 11)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_15_ID)
                {//Insulation resistance (type 15)
                    // Function 4 (layout 675) feeds the L1-PE insulation group value.
                    if (measurementtype == 4)
                    {
                        Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, out _unit);
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE;
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_21_ID)
                {//Line impedance (type 21)
                    if (measurementtype == 8)
                    {
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_28_ID)
                {//Short circuit impedance (type 28)
                    // Functions 24 and 25 (layouts 695 and 696) feed the circuit impedance and its
                    // fault current. The layout switch below runs afterwards and sets the group
                    // value for 695 and 696 to the internal-impedance entries, so for this type
                    // only the distribution value and the formatting chosen here remain.
                    switch (measurementtype)
                    {
                        case 24:
                            _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc;
                            _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc;
                            Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc, out _unit);
                            break;
                        case 25:
                            _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik;
                            _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik;
                            Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik, out _unit);
                            break;
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_30_ID)
                {//Zrs impedance phase sequence (type 30)
                    // Functions 24 and 25 feed the internal impedance and its fault current; the
                    // layout switch below sets the same group values for 695 and 696.
                    switch (measurementtype)
                    {
                        case 24:
                            _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal;
                            _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal;
                            Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal, out _unit);
                            break;
                        case 25:
                            _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal_Ik;
                            _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik;
                            Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik, out _unit);
                            break;
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_33_ID)
                {//Z Line-Neutral impedance max. current (type 33)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_34_ID)
                {
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_56_ID)
                {//Fault current (type 56)
                    // Same mapping as type 28, and the layout switch below overrides its group
                    // value in the same way.
                    switch (measurementtype)
                    {
                        case 24:
                            _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc;
                            _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc;
                            Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc, out _unit);
                            break;
                        case 25:
                            _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik;
                            _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik;
                            Value = ReadInMeasurementValue.FormatValue(_value, Unit, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik, out _unit);
                            break;
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_57_ID)
                {//Quick Stef (type 57)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_61_ID)
                {//Conformity & illumination (type 61)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_62_ID)
                {//Partial discharge (type 62)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_63_ID)
                {//Hipot (type 63)
                    // Functions 12, 17 and 19 are recognised but set nothing.
                    switch (measurementtype)
                    {
                        case 12:
                            break;
                        case 17:
                            break;
                        case 19:
                            break;
                    }
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_64_ID)
                {//SRCD (type 64)
                }
                else if (this.Measurement.ID == Messages.Metrel_EurotestXE_Measurements_65_ID)
                {//Security and Commands (type 65)
                }

                // This layout-code mapping applies to every measurement type and runs last, so
                // where a branch above set the same field, this one wins. For example, function 6
                // gives layout 677 and marks the L1-N voltage distribution value, as does 792
                // (function 244); 720 (function 49) and 725 (function 54) both mark RE.
                switch (ID)
                {
                    case 677:
                        _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_U_L1N;
                        break;
                    case 679:
                        _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_I_L1;
                        break;
                    case 680:
                        _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_I_L1;
                        break;
                    case 691:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc;
                        break;
                    case 692:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik;
                        break;
                    case 695:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal;
                        break;
                    case 696:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik;
                        break;
                    case 707:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I;
                        break;
                    case 710:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T;
                        break;
                    case 720:
                        _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_RE;
                        break;
                    case 725:
                        _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_RE;
                        break;
                    case 788:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Security_Type;
                        break;
                    case 789:
                        _useasdistributiongroupvalue = MeasurementSheetLine_MeasurementValues.Group_Security_Inom;
                        break;
                    case 792:
                        _useasdistributionvalue = MeasurementSheet_MeasurementValues.Distr_U_L1N;
                        break;
                }

            }
            #endregion
        }



        #endregion
        /// <summary>
        /// See <see cref="IDetectDevice.Detect()"/>.
        /// </summary>
        public bool Detect()
        {
            string[] ports;


            bool success = true;
            try
            {
                // Detect(string) repeats these resets for every port, so an interrupt counts only
                // when it arrives during that port's search.
                ResetInterrupt();
                ResetDownloadStatusses();

                // IsBusy is set for the whole scan, though each Detect(string) call clears it in
                // its own finally.
                IsBusy = true;
                ports = GetPortNames();
                // Without a port list there is nothing to scan, and no finished event is raised;
                // the finally block still clears IsBusy.
                if (ports == null) return false;

                for (int i = 0; i < ports.Length; i++)
                {
                    // The first port that answers ends the scan with true.
                    if (Detect(ports[i])) return true;
                    // Tested after each port, so an interrupt stops the scan before the next port
                    // is tried.
                    if (IsInterrupted)
                    {
                        HandleInterrupt();
                        success = false;
                        break;
                    }
                }
                // With no ports, the finished event is raised here, because no Detect(string) call
                // has raised one.
                if (ports.Length == 0)
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));

                // Reaching this line means that no port answered or that the scan was interrupted.
                success = false;
            }
            catch
            {
                //No actions required. Failure trapping by Instrument class
                
            }
            finally
            {
                IsBusy = false;
            }
            return success;
        }
        /// <summary>
        /// See <see cref="IDetectDevice.Detect(string)"/>.
        /// </summary>
        public bool Detect(string portname)
        {
            bool success = false;
            _eventArgs.StateMessage = "";

            LastException = null;

            ResetInterrupt();
            ResetDownloadStatusses();

            try
            {
                IsBusy = true;
                // Events are on, so the search raises scanning events and its own finished event;
                // the finally block below then raises another finished event with the same
                // outcome.
                if (SearchDevice(portname, enableevents: true))
                    success = true;
                else
                    success = false;
            }
            catch (Exception ex)
            {
                LastException = ex;
                success = false;
            }
            finally
            {
                IsBusy = false;
                if (port.IsOpen)
                {
                    port.Write("MEX" + Environment.NewLine);
                    Thread.Sleep(400);
                }
                CleanUpPort();
                // speedcounter is read only on success, when it indexes the rate that answered.
                if (success)
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(success, portname, baud[speedcounter].ToString(), LastException));
                else
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(success, "", "", LastException));
            }
            return success;
        }

        /// <summary>
        /// Ends the exchange with MEX when the port is open, cleans the port up and raises the
        /// detection interrupt event. DownloadMeasurements reaches this through SearchDevice as
        /// well, so an interrupt during the search part of a download is reported as a detection
        /// interrupt.
        /// </summary>
        private void HandleInterrupt()
        {
            if (port.IsOpen)
            {
                port.Write("MEX" + Environment.NewLine);
                Thread.Sleep(400);
            }
            CleanUpPort();

            onDetectionInterrupt();
        }
        /// <summary>
        /// See <see cref="IDownloadMeasurements.DownloadMeasurements"/>.
        /// </summary>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType)
        {
            // Object type, field specs and download type are ignored; every download goes through
            // the same port routine.
            DownloadMeasurements(PortName);
        }

        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            // Object type and field specs are ignored, and the text is parsed as produced by
            // DownloadMeasurements.
            return ProcessDownloadedData(data);
        }
        /// <summary>
        /// Returns a datastring of this instance.
        /// </summary>
        public override string ToString()
        {
            // Port, brand, type and measurement count joined with carriage returns.
            // MeasurementCount is filled only by a download that got as far as reading the record
            // count.
            return DeviceInfo.DevicePortNo + "\r" + DeviceInfo.DeviceBrand + "\r" + DeviceInfo.DeviceType + "\r" + DeviceInfo.MeasurementCount;
        }
    }
}
