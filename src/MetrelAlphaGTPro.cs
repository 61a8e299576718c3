/*
 * Same download as the base instrument, but reports type ALPHAGTPRO and parses with the Pro
 * protocol, which adds three device-type field values.
 */
using System.ComponentModel;
using System.IO.Ports;

namespace Selvivo.Instruments
{
    [Description("Metrel - AlphaGT Pro")]
    public class MetrelAlphaGTPro : MetrelAlphaGT
    {
        public MetrelAlphaGTPro()
        {
            this.port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
            this.DeviceBrand = InstrumentBrands.Metrel;
            this.DeviceType = "ALPHAGTPRO";
            this.protocol = new InstrumentMetrelAlphaGTProProtocol();


        }
    }
}
