using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO.Ports;
using Selvivo.Instruments.Resources;
using SelvivoDbTypes = Selvivo.Instruments;


namespace Selvivo.Instruments
{
    /// <summary>
    /// Provides properties and methods for devices from Fluke.
    /// </summary>
    [ComVisible(true)]
    public abstract class FlukeInstrument : Instrument, IDownloadMeasurementsRS232
    {
        //---------------------- Variables ---------------------------

        internal InstrumentProtocol protocol;
        internal string measurementSeperator;

        //---------------------- Methods -----------------------------

        public FlukeInstrument()
            : base()
        {
            DeviceBrand = InstrumentBrands.Fluke;
            // Defaults are replaced when a download opens the port with the requested name and
            // XOnXOff handshake.
            port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            port.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
            port.ErrorReceived += new SerialErrorReceivedEventHandler(ErrorReceived);
        }

        /// <summary>Destructor.
        /// Close serial port (if Instrument is a RS-232 device) and release resourced
        /// </summary>
        ~FlukeInstrument()
        {
            // Finalizers run on their own thread in no set order, so the port may already be
            // finalised; closing here is best effort.
            if (port != null)
            {
                port.Close();
            }

            port = null;
        }
        /// <summary>
        /// Trigger instrument and download measured data 
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="PortName"></param>
        /// <param name="fieldSpecs"></param>
        /// <param name="downloadType"></param>
        public override void DownloadMeasurements(SelvivoDbTypes.Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
        {
            //Reset all varibles of prior measurement
            string state;
            string[] devResponse = { "" };

            FieldSpecs = fieldSpecs;
            ObjectType = objectType;
            DownloadType = downloadType;

            DownloadFinished = false;
            DownloadSuccessFull = false;

            // Closed first so initialisePort can reopen the port even if a prior download left it
            // open.
            port.Close();
            // Open serial port
            initialisePort(PortName, "9600", System.IO.Ports.Handshake.XOnXOff, Parity.None, 8, StopBits.One, 0);

            //	Download Measureddata
            state = getInstrumentValue(
                devResponse,	//Response excpected from device
                "",	//Command that starts measurement & download
                false,		//If command returns an ack(selvivo 9001) or nak(9002)
                60,	//Timeout of response in seconds
                1,	//Retries
                false		//True if transaction log should be created
                );
            port.Close();
            // A null or empty reply counts as failure; any non-empty reply is stored and counted
            // as a successful download before parsing.
            if (state != null && state != "")
            {
                ReceivedData = state;
                DownloadFinished = true;
                DownloadSuccessFull = true;
                DownloadComplete();
            }
            else
            {
                DownloadFinished = true;
                DownloadSuccessFull = false;
                // A more specific state set during the transfer is kept; "2100" is used only when
                // none was set.
                if (_eventArgs.StateMessage == "")
                {
                    _eventArgs.StateMessage = "2100"; //No data received
                }
                DownloadComplete();
            }
        }
        /// <summary>
        /// Downloads measurement results from Data buffer Data
        /// Fills array of measurement records with data received from device
        /// </summary>
        public override bool ProcessDownloadedData(SelvivoDbTypes.Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";
                return false; //No data received.
            }

            ReceivedData = data;
            
            int MNo = 0;
            int NextSepPos, LastSepPos = 0;
            
            //Test for seperator
            if (!(data.Contains(measurementSeperator)))
            {
                _eventArgs.StateMessage = "2103";
                LastException = new Exception(Messages.S2103);
                return false;				//No seperator found
            }
            if (DownloadType == DownloadTypes.RawData)
                return true;

				System.Collections.Generic.List<Measurement> measurements = new List<Measurement>();
            
            // Text before the first separator is discarded; each record starts at a separator and
            // runs to the next one or to the end.
            LastSepPos = data.IndexOf(measurementSeperator, LastSepPos);

            do
            {
					Measurement meas = new Measurement(objectType);
					measurements.Add(meas);
					// Searching from LastSepPos + 1 skips the separator at the current record
					// start, so each record includes its own leading separator.
					NextSepPos = data.IndexOf(measurementSeperator, LastSepPos + 1);
                if (NextSepPos <= -1)
                    NextSepPos = data.Length;
					meas.Data = data.Substring(LastSepPos, NextSepPos - LastSepPos).Trim();

					onProcessingData(new InstrumentEventArgs(0, MNo, meas));
					protocol.Process(meas, fieldSpecs);
					LastSepPos = NextSepPos;
					MNo++;
            } while (NextSepPos != data.Length);
            meas = measurements.ToArray();
            MeasurementCount = MNo;
            onProcessingComplete(new InstrumentEventArgs(0, MNo));
            return true;
        }
        #region "Eq properties"
        public override string ToString()
        {
           // Fields are joined with "\r" so each appears on its own line when shown.
           return this.DeviceInfo.DevicePortNo + "\r" + DeviceInfo.DeviceName + "\r" + this.DeviceInfo.DeviceSerialNo;
        }
        #endregion
   }
}
