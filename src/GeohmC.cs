/*
 * Reuses ProfitestC unchanged; the constructor only replaces the reported brand and device type.
 */
using System.ComponentModel;

namespace Selvivo.Instruments {
    [Description("Gossen Metrawatt - Geohm-C")]
    public class GeohmC : ProfitestC {
        public GeohmC()
            : base() {
            base.DeviceBrand = Instrument.InstrumentBrands.GossenMetrawatt;
            base.DeviceType = "GEOHM-C";
        }
    }
}
