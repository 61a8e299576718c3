/*
 * Turns Metrel Eurotest XA instrument data into display values: one nested class maps the device's
 * numeric or S-prefixed codes for voltage system, RCD type and fuse type to localized message
 * text, and the other holds one read-in measurement value. The value class stores a description, a
 * formatted value, its unit and prefix character, optional limits, a pass state and the raw source
 * text. Its constructors chain into one another, so richer overloads first run the simpler
 * formatting and then overwrite the value, unit and limits where distribution settings apply. All
 * numeric and unit formatting is handed to ReadInMeasurementValue.FormatValue.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    /// <summary>
	/// Metrel - Eurotest XA
	/// </summary>
    public partial class MetrelEurotestXA : Instrument,
        IUploadResult, 
        IDownloadMeasurements,
        IDownloadMeasurementsRS232,
        IDetectDevice
    {
        public partial class MetrelEuroTestXAReadInMeasurement : IReadInMeasurement
        {
            /// <summary>
            /// Matches the code string exactly, so "03" or " 3" finds no case; for example "3"
            /// gives the ReducedLow55 text and "255" gives the error text. Unlisted codes, and null
            /// (a switch on a null string matches no case), fall through to the empty string.
            /// </summary>
            private string GetVoltSystem(string id)
            {
                switch (id)
                {
                    case "0":
                        return Resources.Messages.MetrelEurotestXA_VoltSystem_None;

                    case "1":
                        return Resources.Messages.MetrelEurotestXA_VoltSystem_TNTT;

                    case "2":
                        return Resources.Messages.MetrelEurotestXA_VoltSystem_IT;

                    case "3":
                        return Resources.Messages.MetrelEurotestXA_VoltSystem_ReducedLow55;

                    case "4":
                        return Resources.Messages.MetrelEurotestXA_VoltSystem_ReducedLow63;

                    case "255":
                        return Resources.Messages.MetrelEurotestXA_VoltSystem_ERR;
                }

                return "";

            }

            /// <summary>
            /// Codes are matched exactly and are case-sensitive, so "s319" and gaps such as "S320"
            /// or "S324" through "S329" return the empty string rather than an RCD type text.
            /// </summary>
            private string GetEarthLeakSwitchType(string id)
            {
                switch (id)
                {
                    case "S316":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_G_UC;

                    case "S317":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_S;

                    case "S318":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_AC;

                    case "S319":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_A;

                    case "S321":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_Bmin;

                    case "S322":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_Bplus;

                    case "S323":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_B;

                    case "S330":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_AC0;

                    case "S331":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_AC180;

                    case "S332":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_A0;

                    case "S333":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_A180;

                    case "S346":
                        return Resources.Messages.MetrelEurotestXA_Measurement_RCD_Type_g_LC;                        
                }

                return "";
            }

            /// <summary>
            /// Unlike the two switches above, any unmatched code falls back to the NONE text, so
            /// "0" and an unknown code such as "7" give the same result and a caller cannot tell
            /// them apart. Because Equals is called on id itself, a null id throws
            /// NullReferenceException instead of falling back.
            /// </summary>
            private string GetFuseTypeInd(string id)
            {
                if (id.Equals("0", StringComparison.OrdinalIgnoreCase))
                {
                    return Resources.Messages.MetrelEurotestXA_FuseTypeInd_NONE;
                }
                else if (id.Equals("1", StringComparison.OrdinalIgnoreCase))
                {
                    return Resources.Messages.MetrelEurotestXA_FuseTypeInd_B;
                }
                else if (id.Equals("2", StringComparison.OrdinalIgnoreCase))
                {
                    return Resources.Messages.MetrelEurotestXA_FuseTypeInd_C;
                }
                else if (id.Equals("3", StringComparison.OrdinalIgnoreCase))
                {
                    return Resources.Messages.MetrelEurotestXA_FuseTypeInd_D;
                }
                else if (id.Equals("4", StringComparison.OrdinalIgnoreCase))
                {
                    return Resources.Messages.MetrelEurotestXA_FuseTypeInd_FUSE;
                }
                else 
                {
                    return Resources.Messages.MetrelEurotestXA_FuseTypeInd_NONE;
                }
            }
        }

        /// <summary>
        /// Holds one value read from the instrument along with its unit, prefix, limits and pass
        /// state; which constructor is used decides which of these fields get filled and in which
        /// unit.
        /// </summary>
        public class MetrelEuroTestXAReadInMeasurementValue : IReadInMeasurementValue
        {
			private IReadInMeasurement _measurement;
            protected string _descr;
			protected string _value;
            protected string _prefixchar;
            protected string _unit;
            protected string _lowerlimit;
            protected string _lowerlimitprefixchar;
            protected string _upperlimit;
            protected string _upperlimitprefixchar;
            protected string _lowertolerance;
            protected string _uppertolerance;
            protected string _setpoint;
			/// <summary>
			/// Pass state as an int: 0 when unknown, 1 when passed, 2 when failed, as set through
			/// PassedTest; the public Passed setter can store any other number.
			/// </summary>
			protected int _passed;
            protected string _rawdata;
            /// <summary>
            /// When either of these is set at construction, the unit of the value and limits comes
            /// from FormatValue's overload for that sheet value instead of from the unit or newunit
            /// arguments.
            /// </summary>
            protected MeasurementSheet_MeasurementValues? _useasdistributionvalue;
            protected MeasurementSheetLine_MeasurementValues? _useasdistributiongroupvalue;
            protected bool _useastestcode;

            /// <summary>
            /// Stores the value exactly as given, with no formatting; unit, prefix character and
            /// limits stay null.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string rawdata)
			{
                _measurement = measurement;
				_descr = descr;
				_value = value;
                _rawdata = rawdata;
			}

            /// <summary>
            /// Formats the value with the same unit as source and target, and FormatValue writes
            /// the prefix character directly into _prefixchar through the out argument.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string rawdata)
            {
                _measurement = measurement;
                _descr = descr;
                _value = ReadInMeasurementValue.FormatValue(value, unit, unit, out _prefixchar);
                _unit = unit;
                _rawdata = rawdata;
            }

            /// <summary>
            /// Formats from unit into newunit and keeps newunit as the stored unit; limits are not
            /// set by this overload.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string newunit, string rawdata)
            {
                _measurement = measurement;
                _descr = descr;
                _value = ReadInMeasurementValue.FormatValue(value, unit, newunit, out _prefixchar);
                _unit = newunit;
                _rawdata = rawdata;
            }

            /// <summary>
            /// Each limit goes through the same unit pair as the value and gets its own prefix
            /// character, so value and limits can carry different prefixes.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string rawdata, string lowerlimit, string upperlimit)
                : this(measurement, descr, value, unit, rawdata)
            {
                _lowerlimit = ReadInMeasurementValue.FormatValue(lowerlimit, unit, unit, out _lowerlimitprefixchar);
                _upperlimit = ReadInMeasurementValue.FormatValue(upperlimit, unit, unit, out _upperlimitprefixchar);
            }

            /// <summary>
            /// Limits are converted from unit to newunit, matching the conversion the chained
            /// constructor applied to the value.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string newunit, string rawdata, string lowerlimit, string upperlimit)
                : this(measurement, descr, value, unit, newunit, rawdata)
            {
                _lowerlimit = ReadInMeasurementValue.FormatValue(lowerlimit, unit, newunit, out _lowerlimitprefixchar);
                _upperlimit = ReadInMeasurementValue.FormatValue(upperlimit, unit, newunit, out _upperlimitprefixchar);
            }

            /// <summary>
            /// The chained constructors first format value and limits with unit; this body may then
            /// replace them. If both distribution settings are given, the group value runs second,
            /// so its formatted value and unit win. The limits are then formatted again from unit
            /// into the final _unit, overwriting the earlier pass, so value and limits end up in
            /// the same unit.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string rawdata, MeasurementSheet_MeasurementValues? useasdistributionvalue, MeasurementSheetLine_MeasurementValues? useasdistributiongroupvalue, bool useastestcode, string lowerlimit, string upperlimit)
                : this(measurement, descr, value, unit, rawdata, lowerlimit, upperlimit)
            {
                _useasdistributionvalue = useasdistributionvalue;
                _useasdistributiongroupvalue = useasdistributiongroupvalue;
                _useastestcode = useastestcode;
                if (_useasdistributionvalue.HasValue)
                {
                    // This FormatValue overload outputs the unit rather than a prefix character,
                    // so _unit is replaced while _prefixchar keeps what the chained constructor
                    // wrote.
                    _value = ReadInMeasurementValue.FormatValue(value, unit, _useasdistributionvalue.Value, out _unit);
                }
                if (_useasdistributiongroupvalue.HasValue)
                {
                    _value = ReadInMeasurementValue.FormatValue(value, unit, _useasdistributiongroupvalue.Value, out _unit);
                }
                _lowerlimit = ReadInMeasurementValue.FormatValue(lowerlimit, unit, _unit, out _lowerlimitprefixchar);
                _upperlimit = ReadInMeasurementValue.FormatValue(upperlimit, unit, _unit, out _upperlimitprefixchar);
            }

            /// <summary>
            /// Passes empty strings as limits, so the limit formatting in the full constructor
            /// still runs, on empty input.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string rawdata, MeasurementSheet_MeasurementValues? useasdistributionvalue, MeasurementSheetLine_MeasurementValues? useasdistributiongroupvalue, bool useastestcode)
                : this(measurement, descr, value, unit, rawdata, useasdistributionvalue, useasdistributiongroupvalue, useastestcode, "", "")
            {
            }

            /// <summary>
            /// Single-sheet-value form: no group value, and the value is not marked as a test code.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurementValue(IReadInMeasurement measurement, string descr, string value, string unit, string rawdata, MeasurementSheet_MeasurementValues? useasdistributionvalue)
                : this(measurement, descr, value, unit, rawdata, useasdistributionvalue, null, false)
            {
            }

            public IReadInMeasurement Measurement
			{
				get { return _measurement; }
			}

			public string Descr
			{
				get { return _descr; }
				set { _descr = value; }
			}

			public string PrefixChar
			{
				get { return _prefixchar; }
				private set { _prefixchar = value; }
			}

			public string Value
			{
				get { return _value; }
                set
                {
                    // The dash placeholder is stored as an empty value; this rule applies only to
                    // assignments through this setter, not to values set by the constructors.
                    if (value == "---")
                    {
                        _value = "";
                    }
                    else
                    {
					    _value = value;
                    }
                }
			}

            public string Unit
            {
                get { return _unit; }
                private set { _unit = value; }
            }

			public string LowerLimit
			{
				get { return _lowerlimit; }
				// Blanks a limit of "0" so that zero is treated as no limit; the constructors
				// write _lowerlimit directly, so their results are not passed through this check.
				private set 
                {
                    if (value == "0")
                    {
                        _lowerlimit = "";
                    }
                    else
                    {
                        _lowerlimit = value;
                    }
                }
			}

			public string LowerLimitPrefixChar
			{
				get { return _lowerlimitprefixchar; }
				private set { _lowerlimitprefixchar = value; }
			}

			public string UpperLimit
			{
				get { return _upperlimit; }
				private set 
                {
                    if (value == "0")
                    {
                        _upperlimit = "";
                    }
                    else
                    {
                        _upperlimit = value;
                    }
                }
			}

			public string UpperLimitPrefixChar
			{
				get { return _upperlimitprefixchar; }
				private set { _upperlimitprefixchar = value; }
			}

            public string LowerTolerance
            {
                get { return _lowertolerance; }
                private set 
                {
                    if (value == "0")
                    {
                        _lowertolerance = "";
                    }
                    else
                    {
                        _lowertolerance = value;
                    }
                }
            }

            public string UpperTolerance
            {
                get { return _uppertolerance; }
                private set 
                {
                    if (value == "0")
                    {
                        _uppertolerance = "";
                    }
                    else
                    {
                        _uppertolerance = value;
                    }
                }
            }

            public string SetPoint
            {
                get { return _setpoint; }
                private set { _setpoint = value; }
            }

			public int Passed
			{
				get { return _passed; }
				set { _passed = value; }
			}
            /// <summary>
            /// Write-only bridge from a nullable pass result to the int codes in _passed: null
            /// gives 0, true gives 1 and false gives 2.
            /// </summary>
            public bool? PassedTest
            {
                set
                {
                    if (!value.HasValue)
                    {
                        _passed = 0;
                    }
                    else if (value.Value)
                    {
                        _passed = 1;
                    }
                    else
                    {
                        _passed = 2;
                    }
                }
            }

			public string RawData
			{
				get { return _rawdata; }
			}

			public MeasurementSheet_MeasurementValues? UseAsDistributionValue
			{
				get { return _useasdistributionvalue; }
				set { _useasdistributionvalue = value; }
			}

			public MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue
			{
				get { return _useasdistributiongroupvalue; }
				set { _useasdistributiongroupvalue = value; }
			}

			public bool UseAsTestCode
			{
				get { return _useastestcode; }
				// Readable everywhere but writable only within this assembly, whereas the
				// distribution settings above have public setters.
				internal set { _useastestcode = value; }
			}

			public void SetValues()
			{

			}
        }
    }
}
