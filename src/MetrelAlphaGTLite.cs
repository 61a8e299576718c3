/*
 * Reuses its base instrument class except for the setup done here, which runs after the base
 * constructor: a new default port on "1" at 9600 8N1, new brand and type values, and its own
 * protocol object.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    // Metrel AlphaGT
    [Description("Metrel - AlphaGT Lite")]
    public class MetrelAlphaGTLite : MetrelAlphaGT
    {
        // Constructor
        public MetrelAlphaGTLite()
        {
            port = new PelsalioPort("1", 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
            // Set bid/sid
            this.DeviceBrand = InstrumentBrands.Metrel;
            this.DeviceType = "ALPHAGTLITE";

            // Set protocol
            this.protocol = new InstrumentMetrelAlphaGTLiteProtocol();
        }

    }
}
