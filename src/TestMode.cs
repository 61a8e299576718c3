/*
 * Forms the middle level of the test hierarchy: a mode owns its mode functions and switches which
 * one is active. It also carries a previous-active flag that TestFunction sets and queries, and
 * the constructor always starts that flag as false.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public class TestMode : ITestMode
    {
        private string _id;
        private string _descr;
        private List<ITestModeFunction> _testmodefunctions;
        private bool _isactive;
        private bool _previousactivemode;

        public TestMode(string id, string descr, bool isactive, List<ITestModeFunction> testmodefunctions)
        {
            _id = id;
            _descr = descr;
            _isactive = isactive;
            _testmodefunctions = testmodefunctions;
            _previousactivemode = false;
        }

        public string ID
        {
            get { return _id; }
        }

        public string Descr
        {
            get { return _descr; }
        }

        public List<ITestModeFunction> TestModeFunctions
        {
            get { return _testmodefunctions; }
            set { _testmodefunctions = value; }
        }

        public bool IsActive
        {
            get { return _isactive; }
            set { _isactive = value; }
        }

        public  bool PreviousActiveMode
        {
            get { return _previousactivemode; }
            set { _previousactivemode = value; }
        }

        public override string ToString()
        {
            return this.Descr;
        }

        /// <summary>
        /// Returns a new list of the functions whose flag is set, in list order, so changes to that
        /// list do not alter the stored one.
        /// </summary>
        public List<ITestModeFunction> GetActiveITestModeFunctions()
        {
            return _testmodefunctions.FindAll(itmf => itmf.IsActive);
        }

        /// <summary>
        /// Clears every active function through an ID lookup, then activates the requested one. The
        /// id must exist: otherwise Find returns null and NullReferenceException is thrown, and by
        /// then every function has already been made inactive.
        /// </summary>
        public void SetITestModeFunctionWithSpecifiedIDToActive(string id)
        {
            foreach (ITestModeFunction itmf in _testmodefunctions.FindAll(value => value.IsActive))
            {
                this.SetITestModeFunctionWithSpecifiedIDToInactive(itmf.ID);
            }
            _testmodefunctions.Find(itmf => itmf.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = true;
        }

        public void SetITestModeFunctionWithSpecifiedIDToInactive(string id)
        {
            _testmodefunctions.Find(itmf => itmf.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = false;
        }
    }
}
