using System.Collections.Generic;

namespace Selvivo.Instruments
{

    public interface ITestFunctions
    {
        List<ITestFunction> GetTestFunctions();
        string GetTestCode(List<ITestFunction> ITestFunctions);
        void SetValuesForTestCode(string testcode);
        void SetITestFunctionWithSpecifiedIDToActive(string id);
        void SetITestFunctionWithSpecifiedIDToInactive(string id);
        List<ITestFunction> GetActiveITestFunctions();
        void CreateFunctionsList();
    }
}
