
namespace Selvivo.Instruments
{
    [System.ComponentModel.Description("Gossen Metrawatt - Secutest NL + W")]
    public class SecutestNLW : Secutest
    {
        /// <summary>
        /// These subclasses differ from Secutest only in this DeviceType string, so the string
        /// alone distinguishes the two models.
        /// </summary>
        public SecutestNLW()
        {
            DeviceType = "SECUTESTNL+W";
        }
    }

    /// <summary>
    /// This Description text is the maker and model label, so it must match the DeviceType below.
    /// </summary>
    [System.ComponentModel.Description("Gossen Metrawatt - Secutest NL + 10")]
    public class SecutestNL10 : Secutest
    {
        public SecutestNL10()
        {
            DeviceType = "SECUTESTNL+10";
        }
    }
}
