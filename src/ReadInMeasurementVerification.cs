/*
 * Holds one verification result read from an XML element, plus a selection list and its entries.
 * ReadInMeasurementVerification keeps the value, set point and passed flag exactly as read, with
 * none of the unit formatting applied to measurement values, and exposes passed as the same 0/1/2
 * code. ReadInSelectionList owns a mutable list of ReadInSelectionListValue entries, and each
 * entry stores a list id given at construction.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Selvivo.Instruments
{
    public class ReadInMeasurementVerification : IReadInMeasurementVerification
    {
        private IReadInMeasurement _measurement;
        protected string _descr;
        protected string _value;
        protected string _setpoint;
        protected bool? _passed;
        protected string _rawdata;
        protected MeasurementSheet_MeasurementValues? _useasdistributionvalue;
        protected MeasurementSheetLine_MeasurementValues? _useasdistributiongroupvalue;

        /// <summary>
        /// Only stores the parent, description and raw text; Value, SetPoint and the passed flag
        /// stay null until SetProperties runs.
        /// </summary>
        public ReadInMeasurementVerification(IReadInMeasurement measurement, string descr, string rawdata)
        {
            _measurement = measurement;
            _descr = descr;
            _rawdata = rawdata;
        }

        public IReadInMeasurement Measurement
        {
            get
            {
                return _measurement;
            }
        }

        public string Descr
        {
            get
            {
                return _descr;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public string SetPoint
        {
            get
            {
                return _setpoint;
            }
        }

        /// <summary>
        /// 0 when no passed attribute was read, 2 for false, 1 for true.
        /// </summary>
        public int Passed
        {
            get
            {
                if (!_passed.HasValue)
                    return 0;
                else
                    if (_passed.Value == false)
                        return 2;
                    else
                        return 1;

            }
        }

        public string RawData
        {
            get
            {
                return _rawdata;
            }
        }

        /// <summary>
        /// Both slot properties are set only through their internal setters; SetProperties leaves
        /// them untouched.
        /// </summary>
        public MeasurementSheet_MeasurementValues? UseAsDistributionValue
        {
            get
            {
                return _useasdistributionvalue;
            }
            internal set
            {
                _useasdistributionvalue = value;
            }
        }

        public MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue
        {
            get
            {
                return _useasdistributiongroupvalue;
            }
            internal set
            {
                _useasdistributiongroupvalue = value;
            }
        }

        /// <summary>
        /// The node must be an XmlElement, or the first HasAttribute call fails on the null cast
        /// result. Attributes are copied verbatim, with no "E+00" stripping or unit conversion, and
        /// absent ones keep earlier values.
        /// </summary>
        public void SetProperties(XmlNode node)
        {
            if ((node as XmlElement).HasAttribute("value"))
                _value = (node as XmlElement).GetAttribute("value");

            if ((node as XmlElement).HasAttribute("setpoint"))
                _setpoint = (node as XmlElement).GetAttribute("setpoint");

            // Text other than true or false in any letter case makes Convert.ToBoolean throw
            // FormatException, which is not caught here.
            if ((node as XmlElement).HasAttribute("passed"))
                _passed = Convert.ToBoolean((node as XmlElement).GetAttribute("passed"));
        }
    }

    public class ReadInSelectionList
    {
        private string _id;
        private string _descr;
        /// <summary>
        /// Created empty with the list; Values hands out this same instance, so callers fill the
        /// list by adding to Values.
        /// </summary>
        private List<ReadInSelectionListValue> _values = new List<ReadInSelectionListValue>();

        public ReadInSelectionList(string id, string descr)
        {
            _id = id;
            _descr = descr;
        }

        public string ID
        {
            get
            {
                return _id;
            }
        }

        public string Descr
        {
            get
            {
                return _descr;
            }
        }

        public List<ReadInSelectionListValue> Values
        {
            get
            {
                return _values;
            }
        }
    }

    public class ReadInSelectionListValue
    {
        private string _listid;
        private string _id;
        private string _descr;

        /// <summary>
        /// ListID is stored as given; nothing checks that it matches the ID of the list the entry
        /// is added to.
        /// </summary>
        public ReadInSelectionListValue(string listid, string id, string descr)
        {
            _listid = listid;
            _id = id;
            _descr = descr;
        }

        public string ListID
        {
            get
            {
                return _listid;
            }
        }

        public string ID
        {
            get
            {
                return _id;
            }
        }

        public string Descr
        {
            get
            {
                return _descr;
            }
        }
    }
}
