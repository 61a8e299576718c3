/*
 * Keeps track of which of the instrument's test functions is active, with IDs matched
 * case-insensitively. Activating an ID first deactivates every currently active entry, then flags
 * the match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    public partial class MetrelBetaGT : Instrument,
        ITestFunctions,
        IDownloadTestCode,
        IUploadResult,
        IDetectDevice,
        IDownloadMeasurements,
        IDeleteMeasurements,
        IDownloadMeasurementsRS232
    {
        public virtual List<ITestFunction> GetActiveITestFunctions()
        {
            // FindAll returns a new list, which is empty when nothing is active.
            return _testfunctions.FindAll(itf => itf.IsActive);
        }


        public virtual void SetITestFunctionWithSpecifiedIDToActive(String id)
        {
            // Set all other TestFunctions to inactive
            foreach (ITestFunction value in _testfunctions.FindAll(value => value.IsActive))
            {
                SetITestFunctionWithSpecifiedIDToInactive(value.ID);
            }

            // If no ID matches, Find returns null and this line throws, after the other entries
            // have already been deactivated.
            _testfunctions.Find(itf => itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = true;
        }

        public virtual void SetITestFunctionWithSpecifiedIDToInactive(String id)
        {
            // Only the first matching entry changes, and an unknown id throws here.
            _testfunctions.Find(itf => itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = false;
        }
    }
}
