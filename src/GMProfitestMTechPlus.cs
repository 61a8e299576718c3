/*
 * Configures one Profitest model on GMProfitestMBase by setting the Gossen Metrawatt brand, the
 * device type text, and a single-entry DetectDeviceType list holding "MTECH+".
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Gossen Metrawatt - Profitest MTech+")]
    public class GMProfitestMTechPlus : GMProfitestMBase
    {
        public GMProfitestMTechPlus() : base()
        {
            DeviceBrand = InstrumentBrands.GossenMetrawatt;
            DeviceType = "PROFI-MTech+";

            this.DetectDeviceType = new List<string>(new string[] { "MTECH+" });
        }
        

    }
}
