/*
 * Sets up the IRT-S device type on the shared base instrument: records are split at "OBJECT:" and
 * parsed by the IRTS protocol.
 */
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - IRTS")]
    public class NieafIRTS : NieafSmittInstrument
    {

        public NieafIRTS()
            : base()
        {
            measurementSeperator = "OBJECT:";
            protocol = new InstrumentNieafIRTSProtocol();
            DeviceType = "IRT-S";
        }

    }
}
