using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Text;

namespace Selvivo.Instruments
{
    [Description(@"Gossen Metrawatt - Profitest-PSI")]
    public class Profitest : Instrument, IDetectDevice, IDownloadMeasurementsRS232
    {
        /// <summary>
        /// baud and threadsleeptime are parallel arrays indexed by speedcounter, so they must keep
        /// the same length.
        /// </summary>
        protected string[] baud = new string[] { "9600" };
        private int[] threadsleeptime = new int[] { 500 };
        protected int speedcounter;

        public Profitest()
        {
            this.port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            this.DeviceBrand = Instrument.InstrumentBrands.GossenMetrawatt;
            this.DeviceType = "PROFI-PSI";
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Customer, Resources.Messages.ProfiTest_Customer, typeof(PSICustomerMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Location, Resources.Messages.ProfiTest_Location, typeof(PSILocationMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Distribution, Resources.Messages.ProfiTest_Distribution, typeof(PSIDistributionMeasurementDataItem)));
            this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Group, Resources.Messages.ProfiTest_Group, typeof(PSIGroupMeasurementDataItem)));
        }

        ~Profitest()
        {
            if (this.port != null)
                this.port.Close();
            this.port = null;
        }

        #region Measured data items
        /// <summary>
        /// A level of the PSI tester's memory tree (customer, location, distribution, RCD, group).
        /// </summary>
        public abstract class PSIMeasurementDataItem : MeasurementDataItem
        {
            protected PSIMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }
            public override string GetXMLTag()
            {
                return "";
            }
        }
        public class PSICustomerMeasurementDataItem : PSIMeasurementDataItem
        {
            public PSICustomerMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : base(measuringdevice, id, descr, parentitem, rawdata) { }
        }
        public class PSILocationMeasurementDataItem : PSIMeasurementDataItem
        {
            public PSILocationMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : base(measuringdevice, id, descr, parentitem, rawdata) { }
        }
        public class PSIDistributionMeasurementDataItem : PSIMeasurementDataItem
        {
            public PSIDistributionMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : base(measuringdevice, id, descr, parentitem, rawdata) { }
        }
        public class PSIRCDMeasurementDataItem : PSIMeasurementDataItem
        {
            public PSIRCDMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : base(measuringdevice, id, descr, parentitem, rawdata) { }
        }
        public class PSIGroupMeasurementDataItem : PSIMeasurementDataItem
        {
            public PSIGroupMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : base(measuringdevice, id, descr, parentitem, rawdata) { }
        }
        #endregion

        #region Instrument Implementation

        /// <summary>
        /// Scans every port and stops at the first tester found.
        /// </summary>
        public virtual bool Detect()
        {
            bool retVal = true;
            try
            {
                this.ResetInterrupt();
                this.IsBusy = true;

                string[] AvailablePorts = Instrument.GetPortNames();

                if (AvailablePorts == null)
                    return false;

                foreach (string Port in AvailablePorts)
                {
                    if (this.Detect(Port))
                        return true;
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        retVal = false;
                        break;
                    }
                }
                if (AvailablePorts.Length == 0)
                {
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
                }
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
        /// Tries each configured baud rate on one port, from the last list entry down to the first.
        /// Each query is preceded by two "*" to wake the tester; a PSI tester is also asked for its
        /// memory use and measurement count.
        /// </summary>
        public virtual bool Detect(string portname)
        {
            int Attempt = 0;
            bool Found = false;
            this.LastException = null;  // to prevent confusion with other exceptions 
            this.ResetInterrupt();
            try
            {
                this.IsBusy = true;
                string data = null;
                string[] writeData = new string[] { "*\r", "*\r", "IDN0?$6E\r" };
                this.speedcounter = this.baud.Length - 1;
                while (this.speedcounter >= 0)
                {
                    System.Windows.Forms.Application.DoEvents();
                    if (this.IsInterrupted)
                    {
                        this.onDetectionInterrupt();
                        break;
                    }
                    Attempt++;
                    this.onScanningDevice(new ScanningDeviceEventArgs(portname, this.baud[this.speedcounter], Attempt));
                    if (!this.OpenPort(portname, Int32.Parse(this.baud[this.speedcounter])))
                    {
                        if (this.LastException != null && this.LastException.GetType() == typeof(System.ArgumentOutOfRangeException) && (this.LastException as System.ArgumentOutOfRangeException).ParamName.Equals("Baudrate", System.StringComparison.OrdinalIgnoreCase))
                        {
                            this.LastException = null;
                        }
                        else
                        {
                            throw new Exception(Resources.Messages.S2106);  // unknown baud
                        }
                    }
                    else
                    {
                        data = this.getInstrumentValue(writeData, "IDN0=0;GMN;", false);
                        if (data != null && data != "")
                        {
                            int[] beginThenEnd = new int[6];    // format: IDN0=2;GMN;PROFI PSI TF;GTM512403G0001;010.22.126/03.03.15;99-99-9999/25:01$
                            beginThenEnd[0] = data.IndexOf(";", 1);     //Start=2
                            beginThenEnd[1] = data.IndexOf(";", beginThenEnd[0] + 1);   // GMN
                            beginThenEnd[2] = data.IndexOf(";", beginThenEnd[1] + 1);   // DeviceName
                            beginThenEnd[3] = data.IndexOf(";", beginThenEnd[2] + 1);   // SerialNumber
                            beginThenEnd[4] = data.IndexOf(";", beginThenEnd[3] + 1);   // Firmware
                            beginThenEnd[5] = data.IndexOf("$", beginThenEnd[4] + 1);   // Datetime
                            if (data.Substring(beginThenEnd[2] + 1, beginThenEnd[3] - beginThenEnd[2] - 1) == "GTM5021000R0001")      // SRM is competitor-device
                                break;
                            this.DeviceInfo.DeviceResponse = data;
                            this.DeviceInfo.DeviceName = data.Substring(beginThenEnd[1] + 1, beginThenEnd[2] - beginThenEnd[1] - 1);
                            this.DeviceInfo.DevicePortNo = this.port.PortName;
                            this.DeviceInfo.DeviceBrand = "GOSSEN METRAWATT";
                            this.DeviceInfo.DeviceType = this.DeviceType;
                            if (this.DeviceInfo.DeviceName.IndexOf("PSI") > -1)
                            {
                                this.DeviceInfo.DeviceDateTime = data.Substring(beginThenEnd[4] + 1, beginThenEnd[5] - beginThenEnd[4] - 1);
                                writeData[2] = "ESR0?$7D\r";
                                data = this.getInstrumentValue(writeData, "ESR0=", false);
                                if (data != null && data != "")
                                {
                                    // format: ESR0=0;0123;045$
                                    this.DeviceInfo.MemoryUse = data.Substring(data.IndexOf(";", 0) + 1, 4);
                                    this.DeviceInfo.MeasurementCount = data.Substring(data.IndexOf("$", 0) - 3, 3);
                                }
                            }
                            Found = true;
                            break;
                        }
                    }
                    this.speedcounter--;
                }
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                Found = false;
            }
            finally
            {
                this.IsBusy = false;
                this.CleanUpPort();
                if (Found)
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(Found, portname, this.baud[this.speedcounter], this.LastException));
                else
                    this.onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(Found, "", "", this.LastException));
            }
            return Found;
        }

        /// <summary>
        /// Reopens the port with fixed 8N1 framing and XOn/XOff flow control, then waits 100 ms
        /// before first use. On failure it stores the error and returns false, which is what lets
        /// the baud loop tell a rejected rate apart.
        /// </summary>
        protected bool OpenPort(string portname, int baudrate)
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
        /// Sends one WER? query and reads until the first carriage return. DownloadFinished is
        /// always true on exit, and DownloadComplete runs once: from the receipt timer after 2 s of
        /// silence, otherwise from the finally block.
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
                this.speedcounter = this.baud.Length - 1;
                if (!this.OpenPort(PortName, Int32.Parse(this.baud[this.speedcounter])))
                    throw this.LastException;
                this.IsBusy = true;
                this.ReceivedData = "";
                this.ReceipTimer.Interval = 2000;
                this.ReceipTimer.Enabled = true;   // Enable the ready indicator as early as possible.
                this.LastReceipTime = System.DateTime.Now.Ticks;
                this.port.Write("WER?\r");
                System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);

                while (true)
                {
                    System.Windows.Forms.Application.DoEvents();
                    // An interrupt is reported by DownloadComplete in the finally block.
                    if (this.IsInterrupted || this.DownloadFinished)
                        break;
                    if (this.port.BytesToRead > 0)
                    {
                        this.ReceivedData = this.ReceivedData + this.port.ReadExisting();
                        this.LastReceipTime = System.DateTime.Now.Ticks;
                    }
                    // Any text arriving after the first CR is not read.
                    if (this.ReceivedData.IndexOf('\r') > -1)
                    {
                        isDownloadSuccessfull = true;
                        break;
                    }
                    System.Threading.Thread.Sleep(this.threadsleeptime[this.speedcounter]);
                }
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                isDownloadSuccessfull = false;
            }
            finally
            {
                this.IsBusy = false;
                this.CleanUpPort();
                // A finished download here was already completed by the receipt timer.
                if (!this.DownloadFinished)
                {
                    this.DownloadFinished = true;
                    this.DownloadSuccessFull = isDownloadSuccessfull;
                    this.DownloadComplete();
                }
            }
        }

        /// <summary>
        /// Splits the download into records that end in '$' plus a two-character checksum, with one
        /// separator character between records.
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
            // Raw downloads stop here, after only the format checks.
            if (this.DownloadType == Instrument.DownloadTypes.RawData)
            {
                return true;
            }

            do
            {
                if (this.meas.Length == MeasCount)
                {
                    Measurement[] tempMeasurement = new Measurement[this.meas.Length + 1];
                    this.meas.CopyTo(tempMeasurement, 0);
                    this.meas = tempMeasurement;
                }
                this.meas[MeasCount] = new Measurement(objectType);
                EndPos = data.IndexOf("$", BeginPos + 1);
                this.meas[MeasCount].Data = data.Substring(BeginPos == 0 ? 0 : BeginPos + 3, EndPos + 3 - (BeginPos == 0 ? 0 : BeginPos + 3));
                this.ProcessDataRow(MeasCount, fieldSpecs);
                BeginPos = EndPos + 1;
                MeasCount++;
            } while (data.IndexOf("$", BeginPos + 1) > -1);

            try
            {
                this.MeasurementCount = MeasCount;
                this.onProcessingComplete(new InstrumentEventArgs(0, MeasCount));
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Checks one record's checksum and passes it to the PSI parser; the ProfitestTE family
        /// uses the BC layout.
        /// </summary>
        protected internal void ProcessDataRow(int measCount, string fieldSpecs)
        {
            string checksum = this.createChecksum(this.meas[measCount].Data.Substring(0, this.meas[measCount].Data.IndexOf("$") + 1));
            string recvTelegram = this.meas[measCount].Data.Substring(this.meas[measCount].Data.IndexOf("$") + 1);
            this.onProcessingData(new InstrumentEventArgs(0, measCount, this.meas[measCount]));
            if (checksum != recvTelegram)
            {
                this.MeasurementReject++;
                this.meas[measCount].Valid = -1;
                return;
            }
            InstrumentProfitestProtocol protocol = this is ProfitestTE ? new InstrumentProfitestBCProtocol() : new InstrumentProfitestProtocol();
            if (!protocol.Process(this.meas[measCount], fieldSpecs))
                this.MeasurementReject++;
        }
        #endregion
    }
}
