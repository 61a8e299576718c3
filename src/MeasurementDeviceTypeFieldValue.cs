/*
 * Mutable id/value string pair. The only constructor requires both, and either can be replaced
 * later through its property.
 */
namespace Selvivo.Instruments
{
    public class MeasurementDeviceTypeFieldValue
    {
        private string _id;
        private string _value;     

        public MeasurementDeviceTypeFieldValue(string id, string value)
        {
            _id = id;
            _value = value;
        }

        public string ID
        {
            set { _id = value; }
            get { return _id; }
        }

        public string Value
        {
            set { _value = value; }
            get { return _value; }
        }

    }
}
