/*
 * Behaves exactly like ProfitestC. The constructor only overwrites DeviceBrand and DeviceType
 * after the base constructor has run.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    // Gossen Metrawatt - Metriso-C
    [Description("Gossen Metrawatt - Metriso-C")]
    public class MetrisoC : ProfitestC
    {
        // Constructor
        public MetrisoC()
        {
            // Set bid/sid
            this.DeviceBrand = InstrumentBrands.GossenMetrawatt;
            this.DeviceType = "METRISO-C";
        }
    }
}
