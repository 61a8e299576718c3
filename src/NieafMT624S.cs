/*
 * Sets up the MT624S device type on the PAT3140S class, splitting records at "TESTNUMMER" and
 * parsing them with the MT624S protocol.
 */
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - MT624S")]
    public class NieafMT624S : NieafPAT3140S
    {

        public NieafMT624S()
            : base()
        {
            measurementSeperator = "TESTNUMMER";
            protocol = new InstrumentNieafMT624SProtocol();
            DeviceType = "MT624S";
        }

        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Clear();
            // Field values come from a new protocol object, not the protocol field; clearing first
            // keeps repeat calls from stacking entries.
            InstrumentNieafMT624SProtocol prot = new InstrumentNieafMT624SProtocol();
            prot.GetMeasurementDeviceTypeFieldValues(ref meas);
            return true;
        }

    }
}
