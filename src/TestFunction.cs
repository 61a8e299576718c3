/*
 * Forms the top level of a hierarchy of test functions, modes, mode functions and values; each
 * level has an ID, a description returned by ToString and an active flag. A TestFunction holds its
 * modes, switches which one is active, and separately marks one mode as the previously active one.
 * IDs are compared ordinally ignoring case, and Find acts on the first match.
 */
using Selvivo.Instruments;
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public class TestFunction : ITestFunction
    {
        private string _id;
        private string _descr;
        private List<ITestMode> _testmodes;
        private bool _isactive;

        public TestFunction(string id, string descr, bool isactive, List<ITestMode> testmodes)
        {
            _id = id;
            _descr = descr;
            _isactive = isactive;
            _testmodes = testmodes;
        }

        public string ID
        {
            get { return _id; }
        }

        public string Descr
        {
            get { return _descr; }
        }

        public List<ITestMode> TestModes
        {
            get { return _testmodes; }
            set { _testmodes = value; }
        }

        public bool IsActive
        {
            get { return _isactive; }
            set { _isactive = value; }
        }

        public override string ToString()
        {
            return this.Descr;
        }

        public List<ITestMode> GetActiveITestModes()
        {
            return _testmodes.FindAll(itm => itm.IsActive);
        }

        /// <summary>
        /// Deactivates each active mode by looking it up again by its ID, then activates the
        /// requested mode. If no mode has that ID, all modes are left inactive. Example: with A
        /// active and id "b", A is cleared and B is set.
        /// </summary>
        public void SetITestModeWithSpecifiedIDToActive(string id)
        {
            foreach (ITestMode itm in _testmodes.FindAll(value => value.IsActive))
            {
                this.SetITestModeWithSpecifiedIDToInactive(itm.ID);
            }
            if (_testmodes.Find(itm => itm.ID.Equals(id, StringComparison.OrdinalIgnoreCase)) != null)
                _testmodes.Find(itm => itm.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = true;
        }

        /// <summary>
        /// The id must match a mode; otherwise Find returns null and the assignment throws
        /// NullReferenceException.
        /// </summary>
        public void SetITestModeWithSpecifiedIDToInactive(string id)
        {
            _testmodes.Find(itm => itm.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = false;
        }

        public ITestMode GetPreviousActiveITestMode()
        {
            return _testmodes.Find(itm => itm.PreviousActiveMode);
        }

        /// <summary>
        /// Moves the previous-active marker: the first marked mode is unmarked, then the mode with
        /// id is marked. An unknown id leaves no mode marked.
        /// </summary>
        public void SetPreviousActiveITestMode(string id)
        {
            if (_testmodes.Find(itm => itm.PreviousActiveMode) != null)
                _testmodes.Find(itm => itm.PreviousActiveMode).PreviousActiveMode = false;

            if (_testmodes.Find(itm => itm.ID.Equals(id, StringComparison.OrdinalIgnoreCase)) != null)
                _testmodes.Find(itm => itm.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).PreviousActiveMode = true;
        }
    }
}
