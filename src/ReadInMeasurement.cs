using System;
using System.Collections.Generic;
using System.Xml;

namespace Selvivo.Instruments
{
	public class ReadInMeasurement : IReadInMeasurement
	{
		protected IMeasurementDataItem _measurementdataitem;
		protected string _id;
		protected string _descr;
		protected string _note;
		/// <summary>
		/// Stays DateTime.MinValue until SetProperties finds a "testdate" attribute.
		/// </summary>
		protected DateTime _testdate;
		protected string _inspector;
		/// <summary>
		/// Null means the "completed" attribute was never read.
		/// </summary>
		protected bool? _completed;
		protected bool? _passed;
		protected string _rawdata;
		/// <summary>
		/// The three lists start empty and are handed out by reference through their properties, so
		/// callers fill them in place and never see null.
		/// </summary>
		protected List<IReadInMeasurementParameter> _parameters = new List<IReadInMeasurementParameter>();
		protected List<IReadInMeasurementValue> _values = new List<IReadInMeasurementValue>();
		protected List<IReadInMeasurementVerification> _verifications = new List<IReadInMeasurementVerification>();

		/// <summary>
		/// Sets only the identity and text fields; test date, inspector, completed and passed stay
		/// at their defaults until SetProperties runs.
		/// </summary>
		public ReadInMeasurement(IMeasurementDataItem measurementdataitem, string id, string descr, string note, string rawdata)
		{
			_measurementdataitem = measurementdataitem;
			_id = id;
			_descr = descr;
			_note = note;
			_rawdata = rawdata;
		}

		public IMeasurementDataItem MeasurementDataItem
		{
			get { return _measurementdataitem; }
		}

		public string ID
		{
			get { return _id;  }
		}

		public string Descr
		{
			get { return _descr;  }
		}

		public string Note
		{
			get { return _note;  }
		}

		public DateTime Testdate
		{
			get { return _testdate;  }
		}

		public string Inspector
		{
			get { return _inspector;  }
		}

		public bool? Completed
		{
			get { return _completed; }
		}

		/// <summary>
		/// Turns the three-state _passed into a code: no value gives 0, true gives 1, false gives
		/// 2.
		/// </summary>
		public int Passed
		{
			get 
			{
				if (!_passed.HasValue)
				{
					return 0;
				}
				else if (_passed.Value == false)
				{
					return 2;
				}
				else
				{
					return 1;
				}
			}
		}

		public string RawData
		{
			get { return _rawdata;}
		}

		public List<IReadInMeasurementParameter> Parameters
		{
			get { return _parameters; }
		}

		public List<IReadInMeasurementValue> Values
		{
			get { return _values; }
		}

		public List<IReadInMeasurementVerification> Verifications
		{
			get { return _verifications; }
		}

		/// <summary>
		/// The node must be an XmlElement, since every check casts it. A missing attribute leaves
		/// its field as it was. Convert.ToDateTime parses with the current culture, and a bad value
		/// throws FormatException.
		/// </summary>
		public void SetProperties(XmlNode node)
		{
			if (((node as XmlElement)).HasAttribute("testdate"))
			{
				_testdate = Convert.ToDateTime(((node as XmlElement)).GetAttribute("testdate"));
			}

			if (((node as XmlElement)).HasAttribute("tester"))
			{
				// The "tester" attribute feeds Inspector.
				_inspector = ((node as XmlElement)).GetAttribute("tester");
			}

			if (((node as XmlElement)).HasAttribute("completed"))
			{
				// Convert.ToBoolean accepts only "true" or "false", in any case; "1" throws
				// FormatException.
				_completed = Convert.ToBoolean(((node as XmlElement)).GetAttribute("completed"));
			}

			if (((node as XmlElement)).HasAttribute("passed"))
			{
				_passed = Convert.ToBoolean(((node as XmlElement)).GetAttribute("passed"));
			}
		}
	}
}
