/*
 * Tracks which of the instrument's test functions are active by toggling IsActive on entries
 * looked up by ID; activating one first deactivates all active ones.
 */
using System.Collections.Generic;
using System;

namespace Selvivo.Instruments
{
    public partial class MetrelSigmaGT : MetrelBetaGT
    {
        public override List<ITestFunction> GetActiveITestFunctions()
        {
            return _testfunctions.FindAll((itf) => itf.IsActive);
        }
        public override void SetITestFunctionWithSpecifiedIDToActive(string id)
        {
            // FindAll builds a separate list, so clearing IsActive inside the loop does not alter
            // the sequence being enumerated.
            foreach (var testFunction in _testfunctions.FindAll((value) => value.IsActive))
            {
                this.SetITestFunctionWithSpecifiedIDToInactive(testFunction.ID);
            }
            // IDs match ignoring case, so "x1" and "X1" select the same entry.
            this._testfunctions.Find((itf) => itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = true;
        }
        public override void SetITestFunctionWithSpecifiedIDToInactive(string id)
        {
            this._testfunctions.Find((itf) => itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = false;
        }
    }
}
