using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    [Description("Nieaf Smitt - CMBS")]
    public class NieafCMBS : NieafSmittInstrument
    {

        public NieafCMBS()
            : base()
        {
            // Records in the download are split on this marker.
            measurementSeperator = "OBJECT:";
            protocol = new InstrumentNieafCMBSProtocol();
            DeviceType = "CMB-S";
        }

    }
}
