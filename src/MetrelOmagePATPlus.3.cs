using System.Collections.Generic;
using Ion.Sdk.Idi;
using Ion.Util.Settings;
using System;
using Ion.Sdk.Ddr.MeasurementProcess;
using Ion.Sdk.Ddr.Pat.Active;
using Ion.Sdk.Ici;
using Ion.Sdk.Ddr;
using Ion.Sdk.Ddr.Earth;
using Ion.Sdk.Ddr.InsulationResistance;
using Ion.Sdk.Ddr.Pat.Passive;
using Ion.Sdk.Ddr.PowerFactor;
using Ion.Sdk.Ddr.RcdSettings;
using Ion.Sdk.Ddr.RcdTimeAndCurrent;
using Selvivo.Infrastructure.Models;
using Selvivo.Infrastructure.Constants;
using Ion.Sdk.Ddr.Visual;
using Ion.Sdk.Ici.Results;


namespace Selvivo.Instruments
{
    public partial class MetrelOmagePATPlus : MetrelSigmaGT
    {
        /// <summary>
        /// Returns a new list; on this instrument it holds at most one entry.
        /// </summary>
        public override List<ITestFunction> GetActiveITestFunctions()
        {
            return _testfunctions.FindAll(delegate (ITestFunction itf) { return itf.IsActive; });
        }

        public override void SetITestFunctionWithSpecifiedIDToActive(string id)
        {
            // Every active function is switched off before the target is switched on, so at most
            // one stays active. The loop runs over the list FindAll returned, not _testfunctions
            // itself, so nothing is enumerated while it changes.
            foreach (ITestFunction itf in _testfunctions.FindAll(delegate (ITestFunction value) { return value.IsActive; }))
            {
                this.SetITestFunctionWithSpecifiedIDToInactive(itf.ID);
            }
            // IDs match ignoring case. Find returns null when no ID matches, which throws here,
            // after the others have already been deactivated.
            _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase); }).IsActive = true;
        }

        public override void SetITestFunctionWithSpecifiedIDToInactive(string id)
        {
            _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase); }).IsActive = false;
        }




    }//end of class MetrelOmagePATPlus
}//end of namespace
