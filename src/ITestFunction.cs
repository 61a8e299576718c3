/*
 * Contract for a test function that holds test modes. It switches modes active or inactive by ID,
 * lists the active ones and records a previously active mode.
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public interface ITestFunction
    {
        string ID { get; }
        string Descr { get; }
        List<ITestMode> TestModes { get; set; }        
        bool IsActive { get; set; }

        void SetITestModeWithSpecifiedIDToActive(string id);
        void SetITestModeWithSpecifiedIDToInactive(string id);
        List<ITestMode> GetActiveITestModes();
        ITestMode GetPreviousActiveITestMode();
        void SetPreviousActiveITestMode(string id);
    }
}
