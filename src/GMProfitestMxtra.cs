/*
 * Configures one Profitest model on GMProfitestMBase by setting the Gossen Metrawatt brand, the
 * device type text, and a single-entry DetectDeviceType list holding "MXTRA".
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Gossen Metrawatt - Profitest Mxtra")]
    public class GMProfitestMxtra : GMProfitestMBase
    {
        public GMProfitestMxtra() : base()
        {
            DeviceBrand = InstrumentBrands.GossenMetrawatt;
            DeviceType = "PROFI-MXTRA";

            this.DetectDeviceType = new List<string>(new string[] { "MXTRA" });
        }
        

    }
}
