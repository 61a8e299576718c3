/*
 * Drives the EAZYPAT on top of the PAT3140S implementation. The constructor swaps in the EAZYPAT
 * protocol and its measurement separator. DownloadMeasurements reads one raw text block over the
 * serial port and reports it through DownloadComplete. CreateMeasurementDeviceTypeFieldValues
 * rebuilds a measurement's device-type fields through the protocol's code mapping.
 */
using System.IO.Ports;

namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Nieaf Smitt - EAZYPAT")]
    public class NieafEazyPAT : NieafPAT3140S
    {
        public NieafEazyPAT() : base()
        {
            // Matches the first label in the protocol's descr array.
            this.measurementSeperator = "TEST NUMMER";
            this.protocol = new InstrumentNieafEazyPatProtocol();
            this.DeviceType = "EAZYPAT";
        }

        public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType)
        {
            this.FieldSpecs = fieldSpecs;
            this.ObjectType = objectType;
            this.DownloadType = downloadType;
            string val;
            string[] startDelimiters = { "" };
            DownloadFinished = false;
            DownloadSuccessFull = false;


            // The port is closed before initialisePort reopens it, and closed again once the read
            // returns.
            this.port.Close();

            initialisePort(PortName, "9600", Handshake.XOnXOff, Parity.None, 8, StopBits.One, 0);


            // Reads until the "EINDE GEGEVENS" terminator.
            val = this.getInstrumentValue(startDelimiters, "EINDE GEGEVENS", true, 60, 1, false);
            this.port.Close();

            // Any non-empty result counts as success. Null or empty sets state message "2100", but
            // only when no other message is already set.
            if (val != null && val != "")
            {
                ReceivedData = val;
                DownloadFinished = true;
                DownloadSuccessFull = true;
                DownloadComplete();
                return;
            }
            else
            {
                DownloadFinished = true;
                DownloadSuccessFull = false;
                if (_eventArgs.StateMessage == "")
                {
                    _eventArgs.StateMessage = "2100";
                }
                DownloadComplete();
                return;
            }

        }

        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Clear();
            // A fresh protocol is used on each call, after clearing so repeated calls do not
            // duplicate entries.
            InstrumentNieafPAT3140SProtocol protocol = new InstrumentNieafEazyPatProtocol();
            protocol.GetMeasurementDeviceTypeFieldValues(ref meas);
            return true;
        }

    }
}
