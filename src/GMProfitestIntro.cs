/*
 * Configures one Profitest model on GMProfitestMBase by setting the Gossen Metrawatt brand, the
 * device type text, and a single-entry DetectDeviceType list holding "INTRO".
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Gossen Metrawatt - Profitest Intro")]
    public class GMProfitestIntro : GMProfitestMBase
    {
        public GMProfitestIntro() : base()
        {
            DeviceBrand = InstrumentBrands.GossenMetrawatt;
            DeviceType = "PROFI-INTRO";

            this.DetectDeviceType = new List<string>(new string[] { "INTRO" });
        }
    }
}
