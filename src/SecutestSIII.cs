/*
 * Registers the Secutest SIII type, which differs from Secutest only in its device type.
 */
namespace Selvivo.Instruments
{
    [System.ComponentModel.Description(@"Gossen Metrawatt - Secutest SIII")]
    public class SecutestSIII : Secutest
    {
        public SecutestSIII()
            : base()
        {
            this.DeviceType = "SECUTEST-SIII";
        }
    }
}
