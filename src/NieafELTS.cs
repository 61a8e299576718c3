/*
 * Sets up the ELT-S device type on the shared base instrument: records are split at "OBJECT:" and
 * parsed by the ELTS protocol.
 */
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;


namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - ELTS")]
    public class NieafELTS : NieafSmittInstrument
    {

        public NieafELTS()
            : base()
        {
            measurementSeperator = "OBJECT:";
            protocol = new InstrumentNieafELTSProtocol();
            DeviceType = "ELT-S";
        }

    }
}
