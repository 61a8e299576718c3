/*
 * Reuses its base instrument unchanged, setting only the instrument's and the device info's type
 * string.
 */
namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Metrel - MI 3309 BT (Delta GT)")]
    public class MetrelDeltaGT : MetrelOmegaGTXA
    {
        public MetrelDeltaGT()
            : base()
        {
            DeviceType = "MI 3309 BT";
            DeviceInfo.DeviceType = "MI 3309 BT";
        }
    }
}
