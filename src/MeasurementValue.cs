/*
 * Holds one measured value with its test code, optional question, unit, limits and group name.
 * Each shorter constructor forwards to a longer one, ending in the nine-argument constructor that
 * sets every field. So MeasurementValue(5) ends with Value "", Question "", Unit "", both limits
 * null, Group "" and both flags false. The Is…Filled properties treat null, empty and
 * whitespace-only text alike as not filled. Nothing checks that the value lies between the limits.
 */
using System;

namespace Selvivo.Instruments
{
    public class MeasurementValue
    {
        // Default constructor
        public MeasurementValue() { }

        // Constructors
        public MeasurementValue(int code) : this(code, "") { }
        public MeasurementValue(int code, string value) : this(code, value, false, false) { }

        /// <summary>
        /// Fills question, unit and group with empty strings and leaves both limits null. Only the
        /// code, the value and the two flags come from the caller.
        /// </summary>
        public MeasurementValue(int code, string value, bool useastestcodevalue, bool useastestcodedescr)
            : this(code, "", value, "", null, null, "", useastestcodevalue, useastestcodedescr) { }

        /// <summary>
        /// Same as the full constructor with both use-as-test-code flags set to false.
        /// </summary>
        public MeasurementValue(int? code, string question, string value, string unit, double? lowerlimitvalue, double? upperlimitvalue, string measurementgroup)
            : this(code, question, value, unit, lowerlimitvalue, upperlimitvalue, measurementgroup, false, false) { }

        /// <summary>
        /// Stores each argument unchanged. A null string stays null, so Value can be null even
        /// though its field initialiser is String.Empty.
        /// </summary>
        public MeasurementValue(int? code, string question, string value, string unit, double? lowerlimitvalue, double? upperlimitvalue, string measurementgroup, bool useastestcodevalue, bool useastestcodedescr)
        {
            _code = code;
            _value = value;
            _question = question;
            _unit = unit;
            _lowerlimitvalue = lowerlimitvalue;
            _upperlimitvalue = upperlimitvalue;
            _useastestcodevalue = useastestcodevalue;
            _useastestcodedescr = useastestcodedescr;
            _group = measurementgroup;
        }

        // Testcode
        private int? _code = null;
        public int? Code
        {
            set { _code = value; }
            get { return _code;}
        }

        // Testresult Value
        private string _value = System.String.Empty;
        public string Value
        {
            set { _value = value; }
            get { return _value; }
        }

        // Use test result value as testcode value
        private bool _useastestcodevalue = false;
        public bool UseAsTestCodeValue
        {
            set { _useastestcodevalue = value; }
            get { return _useastestcodevalue; }
        }

        // Use test result value as testcode description
        private bool _useastestcodedescr = false;
        public bool UseAsTestCodeDescr
        {
            set { _useastestcodedescr = value; }
            get { return _useastestcodedescr; }
        }

        // Question
        private string _question = "";
        public string Question
        {
            set { _question = value; }
            get { return _question; }
        }
        /// <summary>
        /// Whitespace-only text counts as not filled, so a Question of "  " gives false.
        /// </summary>
        public bool IsQuestionFilled
        {
            get { return !System.String.IsNullOrWhiteSpace(Question); }
        }

        // Units (as adviced by the device, otherwise blank)
        private string _unit = "";
        public string Unit
        {
            set { _unit = value; }
            get { return _unit; }
        }
        public bool IsUnitFilled
        {
            get { return !System.String.IsNullOrWhiteSpace(Unit); }
        }

        // Lower limit value
        private Nullable<Double> _lowerlimitvalue = null;
        /// <summary>
        /// Null means no limit was supplied. The lower and upper limits are set separately, so
        /// either may be given alone.
        /// </summary>
        public Nullable<Double> LowerLimitValue
        {
            set { _lowerlimitvalue = value; }
            get { return _lowerlimitvalue; }
        }

        // Upper limit value
        private Nullable<Double> _upperlimitvalue = null;
        public Nullable<Double> UpperLimitValue
        {
            set { _upperlimitvalue = value; }
            get { return _upperlimitvalue; }
        }

        // Measurement group name
        private string _group = "";

        public string Group
        {
            set { _group = value; }
            get { return _group; }
        }

        public bool IsGroupFilled
        {
            get { return !System.String.IsNullOrWhiteSpace(Group); }
        }

    }
}
