using System.ComponentModel;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Provides support for the C3 variant of "Profitest-BC"
    /// </summary>
    [Description("Gossen Metrawatt - C3 Profitest-BC")]
    public class C3ProfitestBC : ProfitestBC
    {
        /// <summary>
        /// Class contructor
        /// </summary>
        public C3ProfitestBC()
        {
            // Only the device type differs; all protocol handling is inherited from ProfitestBC.
            DeviceType = "C3-PROFI-PSI-BC";
        }
    }
}
