/*
 * Selects the instrument's active test function by clearing IsActive on every active entry, then
 * setting it on the entry whose ID matches, ignoring case.
 */
using System.Collections.Generic;
using System;


namespace Selvivo.Instruments
{
    public partial class MetrelOmagePATPlus : MetrelSigmaGT
    {
        public override List<ITestFunction> GetActiveITestFunctions()
        {
            // FindAll builds a new list, so callers can't change which entries are held.
            return _testfunctions.FindAll(delegate (ITestFunction itf) { return itf.IsActive; });
        }

        public override void SetITestFunctionWithSpecifiedIDToActive(string id)
        {
            // Looping over a FindAll copy lets flags be cleared without changing the sequence
            // being walked.
            foreach (ITestFunction itf in _testfunctions.FindAll(delegate (ITestFunction value) { return value.IsActive; }))
            {
                this.SetITestFunctionWithSpecifiedIDToInactive(itf.ID);
            }
            // Runs after the clearing loop, so the matched entry ends active; the first
            // case-insensitive ID match wins.
            _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase); }).IsActive = true;
        }

        public override void SetITestFunctionWithSpecifiedIDToInactive(string id)
        {
            _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase); }).IsActive = false;
        }




    }//end of class MetrelOmagePATPlus
}//end of namespace
