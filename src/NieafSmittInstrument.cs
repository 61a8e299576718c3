/*
 * Finds a serial instrument and reads its data. Detection scans port names and reads an
 * identification reply; a download stores one raw reply as received data. ProcessDownloadedData
 * then splits that text into measurements. Detect and DownloadMeasurements share one port: each
 * closes it, reopens it at 4800 baud with XOn/XOff, reads one reply through getInstrumentValue and
 * closes it again. Subclasses must set protocol and measurementSeperator before data is processed.
 */
using Selvivo.Instruments.Resources;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;

namespace Selvivo.Instruments
{
    [ComVisible(true)]
    public abstract class NieafSmittInstrument : Instrument, IDownloadMeasurementsRS232, IDetectDevice
    {

        /// <summary>
        /// Parses each Measurement cut from downloaded data; it is needed only when the download
        /// type is not RawData.
        /// </summary>
        internal InstrumentProtocol protocol;
        /// <summary>
        /// Text that starts each measurement in a download. A download without it is rejected with
        /// state 2103.
        /// </summary>
        internal string measurementSeperator;


        public NieafSmittInstrument() : base() {
            DeviceBrand = InstrumentBrands.NieafSmitt;
            // The port is created once here with port "1" at 9600 baud; Detect and
            // DownloadMeasurements reconfigure it through initialisePort before any read.
            port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            port.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
            port.ErrorReceived += new SerialErrorReceivedEventHandler(ErrorReceived);
        }

        /// <summary>
        /// Closes the shared port when the object is collected.
        /// </summary>
        ~NieafSmittInstrument()
        {
            if (port != null)
            {
                port.Close();
            }
            port = null;
        }

        /// <summary>
        /// Detect a Nieaf Smitt
        /// </summary>
        public bool Detect()
        {
            // Closing first means each per-port Detect starts from a closed port.
            port.Close();
            string[] portNames = GetPortNames();
            if (portNames == null)
            {
                return false;
            }

            // The scan stops at the first port that answers, so DeviceInfo describes that port.
            foreach (var portName in portNames)
            {
                if (Detect(portName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Detect a Nieaf Smitt on a specific port
        /// </summary>
        public bool Detect(string portName)
        {
            string response;
            string[] specs = new string[] { "" };

            port.Close();
            initialisePort(portName, "4800", Handshake.XOnXOff, Parity.None, 8, StopBits.One, 0);

            response = getInstrumentValue(specs, "", true, 10, 1, false);
         
            if (response != null && response != "")
            {
                // Newlines become spaces so that only carriage returns split lines.
                response = response.Replace('\n', ' ').Trim();
                // Example: "A\r\nB\r\nSerial Nr. 12" becomes "A\r B\r Serial Nr. 12" and splits
                // into "A", " B" and " Serial Nr. 12", giving name "A B" and serial "12".
                var tmp = response.Split('\r');
                this.DeviceInfo.DeviceResponse = response;
                // The identification reply normally holds three carriage-return separated lines;
                // missing lines leave the matching fields empty.
                this.DeviceInfo.DeviceName = tmp[0];
                this.DeviceInfo.DeviceName += tmp.Length > 1 ? tmp[1] : "";
                this.DeviceInfo.DeviceSerialNo = tmp.Length > 2 ? tmp[2].Replace("Serial Nr.", "").Trim() : "";
                this.DeviceInfo.DevicePortNo = port.PortName;
                this.DeviceInfo.DeviceBrand = "NIEAF SMITT";
                this.DeviceInfo.DeviceType = DeviceType;

                // The port is closed whether or not the instrument answered.
                port.Close();
                return true;
            }

            port.Close();
            return false;
        }

      
        /// <summary>
        /// Download measurements from a Nieaf Smitt
        /// 1. Initialise a port to the instrument
        /// 2. Get Measurements from the Nieaf Smitt
        /// 3. Fire OnDownloadComplete
        /// </summary>
        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
        {
            FieldSpecs = fieldSpecs;
            ObjectType = objectType;
            DownloadType = downloadType;
            string response;
            string[] specs = new string[] { "" };
     
            DownloadFinished = false;
            DownloadSuccessFull = false;
            port.Close();
            initialisePort(PortName, "4800", Handshake.XOnXOff, Parity.None, 8, StopBits.One, 0);
            response = getInstrumentValue(specs, "", false, 60, 1, false);
            // The port is closed before DownloadComplete runs, so handlers find it free.
            port.Close();
            if (response != null && response != "")
            {
                this.ReceivedData = response;
				DownloadFinished = true;
                DownloadSuccessFull = true;
                DownloadComplete();
            }
            else
            {
                DownloadFinished = true;
                DownloadSuccessFull = false;
                // An earlier state message is kept; "2100" is set only when none was recorded.
                if (_eventArgs.StateMessage == "") { _eventArgs.StateMessage = "2100"; };
                DownloadComplete();
            }
        }

        /// <summary>
        /// Each instrument type has to process downloaded data in its own way
        /// - Using temp variables to store the raw data
        /// - Update the measurements using the protocol
        /// </summary>
        /// <returns>Returns true if successful</returns>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";
                return false;
            }
            ReceivedData = data;
       
            // Data without a separator cannot hold any measurement.
            if (data.Contains(measurementSeperator)==false)
            {
                _eventArgs.StateMessage = "2103";
                this.LastException = new Exception(Resources.Messages.S2103 );
                return false;
            }

            // In raw mode the data is only checked, and meas is left unchanged.
            if (DownloadType == DownloadTypes.RawData)
            {
                return true;
            }

            int startIndex = 0, endIndex;
            int measIndex = 0;
            // Text before the first separator is dropped.
            startIndex = data.IndexOf(measurementSeperator, startIndex);
       
            while (true)
            {
                // When the array is full it grows by one slot, and the existing measurements are
                // copied across.
                if ((meas.Length == measIndex))
                {
                    Measurement[] tmpmeas = new Measurement[meas.Length + 1];
                    meas.CopyTo(tmpmeas,0);
                    meas=new Measurement[tmpmeas.Length];
                    tmpmeas.CopyTo(meas,0);
                
                }
                meas[measIndex] = new Measurement(objectType);
                // The search starts past startIndex so the current separator is not found again.
                // Each piece therefore keeps its leading separator.
                endIndex = data.IndexOf(measurementSeperator, (int)(startIndex + 1));
                
                if (endIndex <= -1)
                {
                    // With no further separator, the last piece runs to the end of the data.
                    endIndex = data.Length;
                }
                meas[measIndex].Data = data.Substring(startIndex, endIndex - startIndex).Trim();

                onProcessingData(new InstrumentEventArgs(0, measIndex, meas[measIndex]));
                
                protocol.Process(meas[measIndex], fieldSpecs);

                startIndex = (int)endIndex;
                measIndex++;
                // Example with separator "#" and data "#a#b": the pieces are "#a" (0 to 2) and
                // "#b" (2 to 4), and the loop then ends with a count of 2.
                if (endIndex == data.Length) { break; }
            }
            MeasurementCount = measIndex;
            onProcessingComplete(new InstrumentEventArgs(0, measIndex));
            return true;
        }

        public override string ToString()
        {
                // Port, name and serial number, joined by carriage returns.
                return DeviceInfo.DevicePortNo + "\r" + DeviceInfo.DeviceName + "\r" + DeviceInfo.DeviceSerialNo;
        }
    }
}
