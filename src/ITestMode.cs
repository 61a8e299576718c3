/*
 * Contract for a test mode that holds test mode functions. It switches them on or off by ID, lists
 * the active ones and flags whether it was the previous active mode.
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public interface ITestMode
    {
        string ID { get; }
        string Descr { get; }
        List<ITestModeFunction> TestModeFunctions { get; set; }
        bool IsActive { get; set; }
        bool PreviousActiveMode { get; set; }

        void SetITestModeFunctionWithSpecifiedIDToActive(string id);
        void SetITestModeFunctionWithSpecifiedIDToInactive(string id);
        List<ITestModeFunction> GetActiveITestModeFunctions();
    }
}
