
/*
 * Holds one property as ID, tag and value strings for IReadInMeasurementDataItemProperty; ID and
 * tag are set only by the constructor, while Value stays publicly writable.
 */
namespace Selvivo.Instruments
{
    /// <summary>
    /// This class represents a property.
    /// </summary>
    public class Property : IReadInMeasurementDataItemProperty
    {
        private string _id;
        private string _tag;
        private string _value;

        public Property(string id, string tag, string value)
        {
            _id = id;
            _tag = tag;
            _value = value;
        }

        public string ID
        {
            get
            {
                return _id;
            }
            private set
            {
                _id = value;
            }
        }
        public string Tag
        {
            get
            {
                return _tag;
            }
            private set
            {
                _tag = value;
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            // Public setter, unlike ID and Tag: callers may replace the value text at any time,
            // and no check is applied to it.
            set
            {
                _value = value;
            }
        }
    }
}
