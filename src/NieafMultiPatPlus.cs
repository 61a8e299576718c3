/*
 * Moves data both ways between the program and a MULTI PAT device over a 9600 baud, 8N1 serial
 * link. Upload sends each measurement object's ID and test code through a prompt, send and
 * echo-check exchange, then reports counts and status through the shared _eventArgs and
 * onProcessingComplete. Download reads instrument text through inherited port helpers into
 * ReceivedData and calls DownloadComplete. ProcessDownloadedData then cuts that text into
 * length-prefixed records, fills the inherited meas array and hands each record to the protocol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - Multi Pat")]
    public class NieafMultiPatPlus : NieafPAT3140S
    {

        /// <summary>
        /// base() runs first, so the separator, device type and protocol set here replace whatever
        /// the base constructor assigned.
        /// </summary>
        public NieafMultiPatPlus()
            : base()
        {
            measurementSeperator = "TEST NUMMER";
            DeviceType = "MULTI PAT";
            protocol = new InstrumentNieafMultiPatPlusProtocolSSS();
        }
        /// <summary>
        /// Reports UTF-16 text for this device, while the upload port below sets Encoding.Default
        /// on itself.
        /// </summary>
        public override Encoding TextEncoding
        {
            get
            {
                return Encoding.Unicode;
            }
        }

        #region "UploadMeasurements Method for SSS on ELT-C and MULTI PAT"

        /// <summary>
        /// Returns false only when there is nothing to send; every other outcome, failures
        /// included, returns true, and callers tell them apart by DownloadSuccessFull and
        /// StateMessage on _eventArgs.
        /// </summary>
        public override bool UploadMeasurements(object objects, string portname)
        {
            // A null or empty list records status 2108 but still raises onProcessingComplete, so
            // listeners learn the upload ended.
            if (objects == null)
            {
                _eventArgs.StateMessage = "2108";
                _eventArgs.DownloadSuccessFull = false;
                onProcessingComplete(_eventArgs);
                return false;
            }

            MeasurementObject[] objectList = MeasurementObject.LoadComObjectIntoMeasurementObjectArray(objects);

            if (objectList.Length == 0)
            {
                _eventArgs.StateMessage = "2108";
                _eventArgs.DownloadSuccessFull = false;
                onProcessingComplete(_eventArgs);
                return false;
            }

            DeviceInfo.DevicePortNo = portname;
            int Result = 0;

            try
            {
                string portData = "";
                port = null;
                port = new PelsalioPort(portname, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
                port.ReceivedBytesThreshold = 1;
                port.Handshake = Handshake.None;
                port.WriteBufferSize = 1024;
                port.ReadBufferSize = 2048;
                port.Encoding = Encoding.Default;
                port.WriteTimeout = 500;
                // Stops the runtime from running the port's finalizer; the port is closed
                // explicitly at the end or in the catch.
                GC.SuppressFinalize(port);
                port.Open();
                Thread.Sleep(10);

                #region "Check If Software Upload is Possible"
                // Four prompts go out with fixed pauses, and each reply is read and dropped; only
                // the answer to the last prompt is checked.
                port.Write("Y");
                Thread.Sleep(250);
                portData = port.ReadExisting();

                port.Write("Y");
                Thread.Sleep(250);
                portData = port.ReadExisting();

                port.Write("1");
                Thread.Sleep(250);
                portData = port.ReadExisting();

                // Emptying the input buffer before the last prompt leaves only that prompt's reply
                // for the exact comparison below.
                port.DiscardInBuffer();
                port.Write("Y");
                Thread.Sleep(100);
                portData = port.ReadExisting();
                #endregion

                // Replies are compared whole after fixed pauses, so a reply that is only half
                // received does not match; anything but "70\r\n" records 2117 and sends nothing.
                if (portData == "70\r\n")
                {
                    foreach (MeasurementObject obj in objectList)
                    {
                        // Result counts objects attempted, not accepted, and becomes both the
                        // progress value and the final MeasurementCount.
                        MeasurementCount++;
                        Result++;
                        onProcessingData(new InstrumentEventArgs(0, Result));

                        port.Write("Y");
                        Thread.Sleep(100);
                        portData = port.ReadExisting();
                        if (portData == "71\r\n")
                        {
                            port.Write(obj.UploadObjectID + "\r");
                        }
                        Thread.Sleep(100);

                        portData = port.ReadExisting();
                        // "Y" confirms the ID only when the reply ends with "72\r\n" and echoes
                        // the ID; a failed ID step adds no reject.
                        if (portData.EndsWith("72\r\n") && portData.Contains(obj.UploadObjectID))
                        {
                            port.Write("Y");
                        }

                        Thread.Sleep(100);

                        // Upload Testcode
                        portData = port.ReadExisting();
                        // The test code follows the same prompt, send and echo sequence, and a
                        // missing prompt or echo here adds one to MeasurementReject.
                        if (portData == "70\r\n")
                        {
                            port.Write("Y");
                            Thread.Sleep(100);

                            portData = port.ReadExisting();
                            if (portData == "71\r\n")
                            {
                                port.Write(obj.UploadTestcode + "\r");
                            }
                            Thread.Sleep(100);

                            // Do we have Acknowledge?
                            portData = port.ReadExisting();
                            if (portData.EndsWith("72\r\n") && portData.Contains(obj.UploadTestcode))
                            {
                                port.Write("Y");
                            }
                            else
                            {
                                MeasurementReject++;
                            }
                        }
                        else
                        {
                            MeasurementReject++;
                        }
                        Thread.Sleep(100);
                        // Drains what is left after the exchange so it is not read as the next
                        // object's reply.
                        portData = port.ReadExisting();
                    }


                    // Two "A" characters end the session; success is set however many objects were
                    // rejected.
                    port.Write("A");
                    port.Write("A");
                    _eventArgs.DownloadSuccessFull = true;
                    DownloadFinished = true;
                }
                else
                {
                    _eventArgs.StateMessage = "2117";
                    _eventArgs.DownloadSuccessFull = false;
                }
                port.Close();
            }
            catch
            {
                // Any exception, including one from opening the port, records 2107 and closes the
                // port if it was created.
                _eventArgs.DownloadSuccessFull = false;
                _eventArgs.StateMessage = "2107";
                if (port != null) port.Close();
            }
            // Example: three objects, one with an unechoed test code, give a count of 3 here and
            // one more MeasurementReject.
            _eventArgs.MeasurementCount = Result;
            onProcessingComplete(_eventArgs);
            return true;
        }

        #endregion

        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType)
        {
            this.FieldSpecs = fieldSpecs;
            this.ObjectType = objectType;
            this.DownloadType = downloadType;

            string Data = "";
            string[] objectIDs = { "" };
            DownloadFinished = false;
            DownloadSuccessFull = false;

            // port must already be assigned, since it is closed without a null check before
            // initialisePort is called with 9600, no parity, 8 bits and one stop bit.
            port.Close();
            GC.KeepAlive(port);
            initialisePort(PortName, "9600", Handshake.None, Parity.None, 8, StopBits.One, 0);

            // Whatever getInstrumentValue returns, called with the text "EINDE GEGEVENS", is the
            // whole download; null or empty counts as failure.
            Data = getInstrumentValue(objectIDs, "EINDE GEGEVENS", true, 60, 1, false);
            port.Close();

            if (Data != null && Data != "")
            {
                ReceivedData = Data;
                DownloadFinished = true;
                DownloadSuccessFull = true;
                DownloadComplete();
            }
            else
            {
                DownloadFinished = true;
                DownloadSuccessFull = false;
                // 2100 is used only when no earlier step set a status, so a more specific code is
                // kept; DownloadComplete runs on both paths.
                if (_eventArgs.StateMessage == "") _eventArgs.StateMessage = "2100";
                DownloadComplete();
            }
        }

        #region "CreateMeasurementDeviceTypeFieldValues Method."
        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Clear();
            InstrumentNieafMultiPatPlusProtocolSSS prot = new InstrumentNieafMultiPatPlusProtocolSSS();
            prot.GetMeasurementDeviceTypeFieldValues(ref meas);
            return true;
        }
        #endregion

        #region "Process Downloaded Data"

        /// <summary>
        /// Empty input and text starting with the separator return false with a status; RawData
        /// downloads keep the text in ReceivedData and return true unparsed.
        /// </summary>
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            bool Result = false;
            string[] measurementData;

            if (data == null || data == "")
            {
                _eventArgs.StateMessage = "2108";
                return Result;
            }
            if (data.Trim().StartsWith(measurementSeperator))
            {
                _eventArgs.StateMessage = "2116";
                return Result;
            }

            ReceivedData = data;

            int progressionCount = 0;
            int measurementCount = 0;

            if (this.DownloadType == Instrument.DownloadTypes.RawData) return true;
            try
            {
                measurementData = data.Split(new char[] { (char)255 });

                // Each record starts with two length characters; the loop runs at least once,
                // which the empty-data check above allows.
                do
                {

                    // meas grows by one slot when the index reaches its end, keeping the records
                    // already placed.
                    if (meas.Length == measurementCount) { increaseMeasurement(); }
                    meas[measurementCount] = new Measurement(objectType);
                    byte[] BufferIndex = new byte[2];
                    // Casting the char to byte keeps only its low 8 bits.
                    BufferIndex[0] = (byte)Convert.ToChar(data.Substring(progressionCount, 1).ToString());
                    BufferIndex[1] = (byte)Convert.ToChar(data.Substring(progressionCount + 1, 1).ToString());

                    int L = BasicMethods.MAKEWORD(BufferIndex[1], BufferIndex[0]);
                    // Six is added to the value from the two length characters: a value of 20
                    // gives a 26-character record, and the next record starts 26 characters later.
                    L += 6;
                    // A length past the end of data makes Substring throw, and the catch records
                    // 2116 and returns false, leaving parsed records in meas.
                    meas[measurementCount].Data = data.Substring(progressionCount, L);
                    progressionCount += L;

                    #region "Event Triggering"
                    onProcessingData(new InstrumentEventArgs(0, measurementCount, meas[measurementCount]));
                    #endregion

                    // A record the protocol rejects is still kept and counted, and adds one to
                    // MeasurementReject.
                    if (!(this.protocol.Process(meas[measurementCount], fieldSpecs)))
                    {
                        MeasurementReject = MeasurementReject + 1;
                    }
                    measurementCount++;
                }
                while (progressionCount < data.Length);


                MeasurementCount = measurementCount;
                onProcessingComplete(new InstrumentEventArgs(0, measurementCount));
                Result = true;
            }
            catch { _eventArgs.StateMessage = "2116"; }
            return Result;
        }

        #endregion

        /// <summary>
        /// Copies into a buffer one slot larger and back into a new array of that size; the new
        /// last slot stays null until filled.
        /// </summary>
        private void increaseMeasurement()
        {
            Measurement[] buffer = new Measurement[meas.Length + 1];
            meas.CopyTo(buffer, 0);
            meas = new Measurement[buffer.Length];
            buffer.CopyTo(meas, 0);
        }
    }
}
