/*
 * Adds a serial instrument whose download reads all device output in one call and stores it as
 * ReceivedData, with field values filled by its own protocol class. DownloadMeasurements closes
 * the port, reopens it at 9600 baud with XOn/XOff, reads up to the end marker and closes the port
 * again. It calls DownloadComplete whether or not data arrived.
 */
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;


namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - PAT3140S")]
    public class NieafPAT3140S : NieafSmittInstrument
    {

        public NieafPAT3140S()
            : base()
        {
            measurementSeperator = "TEST NUMMER";
            protocol = new InstrumentNieafPAT3140SProtocol();
            DeviceType = "PAT3140S";
        }

        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType)
        {
            this.FieldSpecs = fieldSpecs;
            this.ObjectType = objectType;
            this.DownloadType = downloadType;

            string Data = "";
            string[] objectIDs = { "" };
            DownloadFinished = false;
            DownloadSuccessFull = false;
            port.Close();
            initialisePort(PortName, "9600", Handshake.XOnXOff, Parity.None, 8, StopBits.One, 0);


            // Reads until the end-marker text; a null or empty result is treated as a failed
            // download below.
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
                // Keeps a state message already set during the read; 2100 is used only when none
                // was set.
                if (_eventArgs.StateMessage == "") _eventArgs.StateMessage = "2100";
                DownloadComplete();
            }
        }

        #region "CreateMeasurementDeviceTypeFieldValues Method."
        /// <summary>
        /// Always returns true; a new protocol object fills the cleared list on each call.
        /// </summary>
        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Clear();
            InstrumentNieafPAT3140SProtocol prot = new InstrumentNieafPAT3140SProtocol();
            prot.GetMeasurementDeviceTypeFieldValues(ref meas);
            return true;
        }
        #endregion
    }

}
