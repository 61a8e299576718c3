/*
 * Configures one Secutest model on GMSecutestBase10, setting only the Gossen Metrawatt brand and
 * the device type text.
 */
namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Gossen Metrawatt - Secutest Pro")]
    public class GMSecutestPro : GMSecutestBase10
    {
        public GMSecutestPro() : base()
        {
            DeviceBrand = InstrumentBrands.GossenMetrawatt;
            DeviceType = "SECUTEST-PRO";
        }
        
    }
}
