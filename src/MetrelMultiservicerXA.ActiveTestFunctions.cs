/*
 * Keeps track of which entry in _testfunctions is active. Activating an entry by ID first clears
 * every currently active entry, then sets the entry whose ID matches, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selvivo;

namespace Selvivo.Instruments
{
    public partial class MetrelMultiservicerXA : MetrelBetaGT
    {
        public override List<ITestFunction> GetActiveITestFunctions()
        {
            return _testfunctions.FindAll(delegate (ITestFunction itf) { return itf.IsActive == true; });
        }

        public override void SetITestFunctionWithSpecifiedIDToActive(string id)
        {
            // FindAll returns a separate list, so clearing IsActive inside the loop does not
            // disturb the enumeration.
            foreach (ITestFunction itfActive in _testfunctions.FindAll(delegate (ITestFunction value) { return value.IsActive == true; }))
            {
                SetITestFunctionWithSpecifiedIDToInactive(itfActive.ID);
            }

            // If no ID matches, Find returns null and this line throws after the earlier entries
            // were already cleared.
            _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase); }).IsActive = true;
        }

        public override void SetITestFunctionWithSpecifiedIDToInactive(string id)
        {
            // An ID with no match also throws here, because Find returns null.
            _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase); }).IsActive = false;
        }
    }
}
