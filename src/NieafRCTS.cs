using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - RCTS")]
    public class NieafRCTS : NieafSmittInstrument
    {

        /// <summary>
        /// Sets up the RCT-S device type on the shared base instrument: records are split at
        /// "OBJECT:" and parsed by the RCTS protocol.
        /// </summary>
        public NieafRCTS()
            : base()
        {
            measurementSeperator = "OBJECT:";
            protocol = new InstrumentNieafRCTSProtocol();
            DeviceType = "RCT-S";
        }

    }
}
