/*
 * Contract for a test mode function that holds values with active flags. It switches them on or
 * off by ID and lists those currently active.
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public interface ITestModeFunction
    {
        string ID { get; }
        string Descr { get; }
        List<ITestModeFunctionValue> TestModeFunctionValues { get; set; }        
        bool IsActive { get; set; }

        List<ITestModeFunctionValue> GetActiveITestModeFunctionValues();

        void SetITestModeFunctionValueWithSpecifiedIDToActive(string id);
        void SetITestModeFunctionValueWithSpecifiedIDToInactive(string id);
    }
}
