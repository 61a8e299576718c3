/*
 * Forms the third level of the test hierarchy: a mode function owns its selectable values and lets
 * one be switched active by ID. It uses the same clear-then-set order as TestMode and
 * TestFunction.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public class TestModeFunction : ITestModeFunction
    {
        private string _id;
        private string _descr;
        private List<ITestModeFunctionValue> _testmodefunctionvalues;
        private bool _isactive;

        public TestModeFunction(string id, string descr, bool isactive, List<ITestModeFunctionValue> testmodefunctionvalues)
        {
            _id = id;
            _descr = descr;
            _isactive = isactive;
            _testmodefunctionvalues = testmodefunctionvalues;
        }

        public string ID
        {
            get { return _id; }
        }

        public string Descr
        {
            get { return _descr; }
        }

        public List<ITestModeFunctionValue> TestModeFunctionValues
        {
            get { return _testmodefunctionvalues; }
            set { _testmodefunctionvalues = value; }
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

        /// <summary>
        /// FindAll returns a fresh list, which is empty when no value is active.
        /// </summary>
        public List<ITestModeFunctionValue> GetActiveITestModeFunctionValues()
        {
            return _testmodefunctionvalues.FindAll(itmfv => itmfv.IsActive);
        }

        /// <summary>
        /// Deactivates each active value by looking it up by ID, then activates the value with id.
        /// With values X (active) and Y, passing "y" leaves X off and Y on. An id that matches
        /// nothing throws NullReferenceException after the others are already cleared.
        /// </summary>
        public void SetITestModeFunctionValueWithSpecifiedIDToActive(string id)
        {
            foreach (ITestModeFunctionValue itmfv in _testmodefunctionvalues.FindAll(value => value.IsActive == true))
            {
                this.SetITestModeFunctionValueWithSpecifiedIDToInactive(itmfv.ID);
            }
            _testmodefunctionvalues.Find(itmfv => itmfv.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = true;
        }

        public void SetITestModeFunctionValueWithSpecifiedIDToInactive(string id)
        {
            _testmodefunctionvalues.Find(itmfv => itmfv.ID.Equals(id, StringComparison.OrdinalIgnoreCase)).IsActive = false;
        }
    }
}
