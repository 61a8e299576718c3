using System.ComponentModel;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Provides support for "Profitest-BC"
    /// </summary>
    [Description("Gossen Metrawatt - Profitest-BC")]
    public class ProfitestBC : ProfitestTE
    {
        /// <summary>
        /// Class contructor
        /// </summary>
        public ProfitestBC()
        {
            // Only the device type differs; all protocol handling is inherited from ProfitestTE.
            DeviceType = "PROFI-PSI-BC";
        }
    }
}
