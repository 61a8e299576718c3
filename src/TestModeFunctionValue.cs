/*
 * Forms the leaf of the test hierarchy: a single selectable value with a fixed ID and description
 * and a changeable active flag, which the owning TestModeFunction switches.
 */
namespace Selvivo.Instruments
{
    public class TestModeFunctionValue : ITestModeFunctionValue
    {
        private string _id;
        private string _descr;
        private bool _isactive;

        public TestModeFunctionValue(string id, string descr, bool isactive)
        {
            _id = id;
            _descr = descr;
            _isactive = isactive;
        }

        public string ID
        {
            get { return _id; }
        }

        public string Descr
        {
            get { return _descr; }
        }

        public bool IsActive
        {
            get { return _isactive; }
            set { _isactive = value; }
        }

        /// <summary>
        /// Returns the description rather than the ID, as every level of the hierarchy does.
        /// </summary>
        public override string ToString()
        {
            return this.Descr;
        }
    }
}
