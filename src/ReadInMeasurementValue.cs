/*
 * Turns one XML measurement element into display strings. SetProperties reads the value, limit,
 * tolerance and set-point attributes and strips a zero exponent. It then runs each through
 * FormatValue in the element's own unit, which splits off leading characters and resolves k/M/m
 * suffixes and exponent notation, and rescales a few descriptions again into ms, mA or MOhm.
 * FormatValue shifts numbers by the power-of-ten exponents that DetermineExponent reads off each
 * unit's first letter. SetProperties finally tags the value with the sheet or sheet-line slot its
 * description can fill, and the slot overloads of FormatValue map such a slot to its target unit.
 */
using System;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Selvivo.Instruments
{
    /// <summary>
    /// This class represents a measurement value from a response XML. Raw date will be formatted
    /// into readable values.
    /// </summary>
    public class ReadInMeasurementValue : IReadInMeasurementValue
    {
        #region members

        /// <summary>
        /// Parent measurement given to the constructor; SetProperties reads its Descr to decide
        /// which slots an IK value fills, so it must not be null for that description.
        /// </summary>
        private IReadInMeasurement _measurement;
        protected string _id;
        protected string _descr;
        protected string _value;
        /// <summary>
        /// This field and the two limit prefix fields receive the leading non-digit character that
        /// the four-argument FormatValue strips off the value and limits; tolerances and set point
        /// have no such field, so their leading character is dropped.
        /// </summary>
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
        /// Stays null when no passed attribute has been read, which Passed reports as 0.
        /// </summary>
        protected bool? _passed;
        protected string _rawdata;
        /// <summary>
        /// Both slot fields stay null unless SetProperties finds a matching description or code in
        /// this assembly sets them through the internal setters.
        /// </summary>
        protected MeasurementSheet_MeasurementValues? _useasdistributionvalue;
        protected MeasurementSheetLine_MeasurementValues? _useasdistributiongroupvalue;
        /// <summary>
        /// Only written through the internal setter of UseAsTestCode; SetProperties never touches
        /// it, so it stays false until that setter is used.
        /// </summary>
        protected bool _useastestcode;

        #endregion members

        #region constructor

        /// <summary>
        /// Only stores the parent, description and raw text; Value, Unit, limits, tolerances, set
        /// point and the passed flag stay null until SetProperties reads an XML element.
        /// </summary>
        public ReadInMeasurementValue(IReadInMeasurement measurement, string descr, string rawdata)
        {
            _measurement = measurement;
            _descr = descr;
            _rawdata = rawdata;
        }

        #endregion constructor

        #region IReadInMeasurementValue Members

        /// <summary>
        /// Returns the measurement of this measurement value.
        /// </summary>
        public IReadInMeasurement Measurement
        {
            get
            {
                return _measurement;
            }
        }

        /// <summary>
        ///Returns the descriptive string.
        /// </summary>
        public string Descr
        {
            get
            {
                return _descr;
            }
        }

        /// <summary>
        /// Gets the prefixchar.
        /// </summary>
        public string PrefixChar
        {
            get
            {
                return _prefixchar;
            }
            private set
            {
                _prefixchar = value;
            }
        }
        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            private set
            {
                // Turns a "---" placeholder into an empty string; the setter also runs on each
                // formatted result, and FormatValue returns "" for empty input, so the value stays
                // empty through both passes.
                if (value == "---")
                    _value = "";
                else
                    _value = value;
            }
        }
        /// <summary>
        /// Gets the unit.
        /// </summary>
        public string Unit
        {
            get
            {
                return _unit;
            }
            // SetProperties first stores the unit attribute here, then overwrites it with ms, mA
            // or MOhm for the descriptions it rescales.
            private set
            {
                _unit = value;
            }
        }
        /// <summary>
        /// Gets the lower limit.
        /// </summary>
        public string LowerLimit
        {
            get
            {
                return _lowerlimit;
            }
            private set
            {
                // Clears an exact "0" to empty. The setter also receives the formatted result, so
                // a limit that FormatValue writes back as "0" is cleared too; "0E+00" loses its
                // exponent in SetProperties, arrives here as "0" and is stored as "".
                if (value == "0")
                    _lowerlimit = "";
                else
                    _lowerlimit = value;
            }
        }
        /// <summary>
        /// Gets the lower limit prefix char.
        /// </summary>
        public string LowerLimitPrefixChar
        {
            get
            {
                return _lowerlimitprefixchar;
            }
            private set
            {
                _lowerlimitprefixchar = value;
            }
        }
        /// <summary>
        /// Gets the upper limit.
        /// </summary>
        public string UpperLimit
        {
            get
            {
                return _upperlimit;
            }
            private set
            {
                // Same exact-"0" clearing as LowerLimit, on both the raw and the formatted text.
                if (value == "0")
                    _upperlimit = "";
                else
                    _upperlimit = value;
            }
        }
        /// <summary>
        /// Gets the upper limit prefix char.
        /// </summary>
        public string UpperLimitPrefixChar
        {
            get
            {
                return _upperlimitprefixchar;
            }
            private set
            {
                _upperlimitprefixchar = value;
            }
        }
        /// <summary>
        /// Gets the lower tolerance.
        /// </summary>
        public string LowerTolerance
        {
            get
            {
                return _lowertolerance;
            }
            private set
            {
                // Tolerances follow the same exact-"0" clearing as the limits, on both the raw and
                // the formatted text.
                if (value == "0")
                    _lowertolerance = "";
                else
                    _lowertolerance = value;
            }
        }
        /// <summary>
        /// Gets the upper tolerance.
        /// </summary>
        public string UpperTolerance
        {
            get
            {
                return _uppertolerance;
            }
            private set
            {
                if (value == "0")
                    _uppertolerance = "";
                else
                    _uppertolerance = value;
            }
        }
        /// <summary>
        /// Gets the set point.
        /// </summary>
        public string SetPoint
        {
            get
            {
                return _setpoint;
            }
            private set
            {
                _setpoint = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="IReadInMeasurementValue"/> is passed.
        /// </summary>
        /// <value>
        /// <c>0</c> if undefined;<para></para>
        /// <c>1</c> if passed;
        /// <c>2</c> if not passed.
        /// </value>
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
        /// <summary>
        /// Gets the raw data.
        /// </summary>
        public string RawData
        {
            // Returned exactly as passed to the constructor; SetProperties never changes it.
            get
            {
                return _rawdata;
            }
        }
        /// <summary>
        /// Gets the value of <see cref="MeasurementSheet_MeasurementValues"/>
        /// if this measurement value can be used as a distribution value.
        /// </summary>
        public MeasurementSheet_MeasurementValues? UseAsDistributionValue
        {
            get
            {
                return _useasdistributionvalue;
            }
            // Internal setter; SetProperties assigns it by description, and the slot enum it holds
            // is the one the sheet overload of FormatValue uses to choose a target unit.
            internal set
            {
                _useasdistributionvalue = value;
            }
        }
        /// <summary>
        /// Gets the value of <see cref="MeasurementSheetLine_MeasurementValues"/>
        /// if this measurement value can be used as a distribution group value.
        /// </summary>
        public MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue
        {
            get
            {
                return _useasdistributiongroupvalue;
            }
            // Internal setter, assigned by description in SetProperties; the sheet-line overload
            // of FormatValue takes the same enum to choose a unit.
            internal set
            {
                _useasdistributiongroupvalue = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this measurement value will be used as the testcode.
        /// </summary>
        /// <value>
        /// <c>true</c> if used as testcode; otherwise, false.
        /// </value>
        public bool UseAsTestCode
        {
            get
            {
                return _useastestcode;
            }
            internal set
            {
                _useastestcode = value;
            }
        }

        /// <summary>
        /// Reads the attributes of the given node and formats the values,
        /// depending on the description and the unit.
        /// <para>If a value could not be formatted, the value will stay
        /// as is.</para>
        /// </summary>
        /// <param name="node"></param>
        public void SetProperties(XmlNode node)
        {
            // The node must be an XmlElement: for any other node the as-cast gives null and the
            // first HasAttribute call throws. An absent attribute leaves its field as it was.
            if ((node as XmlElement).HasAttribute("value"))
                Value = (node as XmlElement).GetAttribute("value").Replace("E+00", "");

            if ((node as XmlElement).HasAttribute("unit"))
                Unit = (node as XmlElement).GetAttribute("unit");

            if ((node as XmlElement).HasAttribute("lowerlimit"))
                LowerLimit = (node as XmlElement).GetAttribute("lowerlimit").Replace("E+00", "");

            if ((node as XmlElement).HasAttribute("upperlimit"))
                UpperLimit = (node as XmlElement).GetAttribute("upperlimit").Replace("E+00", "");

            if ((node as XmlElement).HasAttribute("lowertolerance"))
                LowerTolerance = (node as XmlElement).GetAttribute("lowertolerance").Replace("E+00", "");

            if ((node as XmlElement).HasAttribute("uppertolerance"))
                UpperTolerance = (node as XmlElement).GetAttribute("uppertolerance").Replace("E+00", "");

            if ((node as XmlElement).HasAttribute("setpoint"))
                SetPoint = (node as XmlElement).GetAttribute("setpoint").Replace("E+00", "");

            if ((node as XmlElement).HasAttribute("passed"))
                _passed = Convert.ToBoolean((node as XmlElement).GetAttribute("passed"));

            // First pass: the element's own unit is both source and target, so the unit shift is
            // zero and only notation is resolved, e.g. "15m" becomes 0.015, "2.5K" 2500 and
            // "1.5E+03" 1500. With no unit attribute, Unit is null, DetermineExponent throws
            // inside FormatValue's try, and the text comes back with only its leading character
            // split off and dots replaced. Leading characters go straight into the prefix fields
            // through the out arguments.
            Value = FormatValue(_value, Unit, Unit, out _prefixchar);
            LowerLimit = FormatValue(_lowerlimit, Unit, Unit, out _lowerlimitprefixchar);
            UpperLimit = FormatValue(_upperlimit, Unit, Unit, out _upperlimitprefixchar);
            // Tolerances and set point use the three-argument form, which drops a leading
            // character other than a digit or minus without keeping it.
            LowerTolerance = FormatValue(_lowertolerance, Unit, Unit);
            UpperTolerance = FormatValue(_uppertolerance, Unit, Unit);
            SetPoint = FormatValue(_setpoint, Unit, Unit);

            // Second pass for descriptions whose numbers come in base units: Unit becomes the
            // display unit and each string, already resolved by the first pass, is rescaled from
            // the base unit named in the call, whatever the unit attribute said. For ta, "0.125" s
            // becomes 0.125 × 10^(0 − (−3)) = 125 ms.
            switch (Descr)
            {
                case "ta":
                    // Set before the rescale because the first pass needed the attribute unit;
                    // from here on Unit reports the display unit.
                    Unit = "ms";
                    Value = FormatValue(_value, "s", "ms");
                    LowerLimit = FormatValue(_lowerlimit, "s", "ms");
                    UpperLimit = FormatValue(_upperlimit, "s", "ms");
                    LowerTolerance = FormatValue(_lowertolerance, "s", "ms");
                    UpperTolerance = FormatValue(_uppertolerance, "s", "ms");
                    SetPoint = FormatValue(_setpoint, "s", "ms");
                    break;
                case "ID":
                    Unit = "mA";
                    // For ID, "0.5" A becomes 0.5 × 10^(0 − (−3)) = 500 mA.
                    Value = FormatValue(_value, "A", "mA");
                    LowerLimit = FormatValue(_lowerlimit, "A", "mA");
                    UpperLimit = FormatValue(_upperlimit, "A", "mA");
                    LowerTolerance = FormatValue(_lowertolerance, "A", "mA");
                    UpperTolerance = FormatValue(_uppertolerance, "A", "mA");
                    SetPoint = FormatValue(_setpoint, "A", "mA");
                    break;
                case "RISO":
                case "RISOL1PE":
                case "RISOL2PE":
                case "RISOL3PE":
                case "RISONPE":
                case "REISO":
                case "ZST":
                    Unit = "MOhm";
                    // For the insulation descriptions and ZST, "2500000" Ohm becomes 2500000 ×
                    // 10^(0 − 6) = 2.5 MOhm.
                    Value = FormatValue(_value, "Ohm", "MOhm");
                    LowerLimit = FormatValue(_lowerlimit, "Ohm", "MOhm");
                    UpperLimit = FormatValue(_upperlimit, "Ohm", "MOhm");
                    LowerTolerance = FormatValue(_lowertolerance, "Ohm", "MOhm");
                    UpperTolerance = FormatValue(_uppertolerance, "Ohm", "MOhm");
                    SetPoint = FormatValue(_setpoint, "Ohm", "MOhm");
                    break;
                default:
                    break;
            }

            // Tags the value with the sheet slot, the sheet-line slot or both that its description
            // can fill; descriptions not listed here get no tag, and a tag from an earlier call is
            // never cleared.
            switch (Descr)
            {
                case "RE":
                    UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_RE;
                    break;
                case "ta":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T;
                    break;
                case "ULN":
                    UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_U_L1N;
                    break;
                case "ID":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I;
                    break;
                case "ZLPE":
                    UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal;
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal;
                    break;
                case "IK":
                    // IK is classified through the parent measurement's description: one starting
                    // with ZLPE gives the internal-impedance short-circuit slots, one starting
                    // with ZLN the circuit-impedance ones, and any other leaves both unset. A null
                    // Measurement or Descr throws here.
                    if (this.Measurement.Descr.StartsWith("ZLPE"))
                    {
                        UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal_Ik;
                        UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik;
                    }
                    else if (this.Measurement.Descr.StartsWith("ZLN"))
                    {
                        UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik;
                        UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik;
                    }
                    break;
                case "ZLN":
                    UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc;
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc;
                    break;
                case "RISOL1PE":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE;
                    break;
                case "RISOL2PE":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_L2PE;
                    break;
                case "RISOL3PE":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_L3PE;
                    break;
                case "RISONPE":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE;
                    break;
                // Plain RISO shares the L1PE sheet-line slot with RISOL1PE.
                case "RISO":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE;
                    break;
                case "P":
                    UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_P;
                    break;
                default:
                    break;
            }
        }

        #endregion IReadInMeasurementValue members

        #region methods
        /// <summary>
        /// Converts a value meant for a sheet slot into the unit that slot shows and reports that
        /// unit through newunit; slots without a fixed unit, and any slot not listed, keep
        /// currentunit and only have their notation resolved. A leading symbol is dropped rather
        /// than returned. For Distr_RE, "1.5" in kOhm becomes 1.5 × 10^(3 − 0) = 1500 with newunit
        /// "Ohm".
        /// </summary>
        internal static string FormatValue(string value, string currentunit, MeasurementSheet_MeasurementValues useasdistributionvalue, out string newunit)
        {
            switch (useasdistributionvalue)
            {
                case MeasurementSheet_MeasurementValues.Distr_RE:
                    newunit = "Ohm";
                    return FormatValue(value, currentunit, "Ohm");
                case MeasurementSheet_MeasurementValues.Distr_NetDiv_Inom:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_NetDiv_NPole:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_NetDiv_PreSecurity:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_NetDiv_PreSecurityType:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_NetDiv_PreSecurityChar:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_TurnField:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc:
                    newunit = "Ohm";
                    return FormatValue(value, currentunit, "Ohm");
                case MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal:
                    newunit = "Ohm";
                    return FormatValue(value, currentunit, "Ohm");
                case MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal_Ik:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_U_L1N:
                    newunit = "Volt";
                    return FormatValue(value, currentunit, "Volt");
                case MeasurementSheet_MeasurementValues.Distr_U_L2N:
                    newunit = "Volt";
                    return FormatValue(value, currentunit, "Volt");
                case MeasurementSheet_MeasurementValues.Distr_U_L3N:
                    newunit = "Volt";
                    return FormatValue(value, currentunit, "Volt");
                case MeasurementSheet_MeasurementValues.Distr_I_L1:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_I_L2:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_I_L3:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_I_N:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_I_PE:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheet_MeasurementValues.Distr_Cable_L_CrossSection:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_Cable_N_CrossSection:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheet_MeasurementValues.Distr_Cable_PE_CrossSection:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                default:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);

            }
        }

        /// <summary>
        /// Same scheme for sheet-line slots: isolation slots go to MOhm, earth-leakage and
        /// differential currents to mA, trip time to ms, power to W and impedances to Ohm, while
        /// slots without a fixed unit keep currentunit. For Group_Diff_I, "0.5" in A becomes 0.5 ×
        /// 10^(0 − (−3)) = 500 with newunit "mA".
        /// </summary>
        internal static string FormatValue(string value, string currentunit, MeasurementSheetLine_MeasurementValues useasdistributiongroupvalue, out string newunit)
        {
            switch (useasdistributiongroupvalue)
            {
                case MeasurementSheetLine_MeasurementValues.Group_NumberOfFases:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Security_Inom:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheetLine_MeasurementValues.Group_Security_Type:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Security_Char:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE:
                    newunit = "MOhm";
                    return FormatValue(value, currentunit, "MOhm");
                case MeasurementSheetLine_MeasurementValues.Group_Isolation_L2PE:
                    newunit = "MOhm";
                    return FormatValue(value, currentunit, "MOhm");
                case MeasurementSheetLine_MeasurementValues.Group_Isolation_L3PE:
                    newunit = "MOhm";
                    return FormatValue(value, currentunit, "MOhm");
                case MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE:
                    newunit = "MOhm";
                    return FormatValue(value, currentunit, "MOhm");
                case MeasurementSheetLine_MeasurementValues.Group_Isolation_Result:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T:
                    newunit = "ms";
                    return FormatValue(value, currentunit, "ms");
                case MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I:
                    newunit = "mA";
                    return FormatValue(value, currentunit, "mA");
                case MeasurementSheetLine_MeasurementValues.Group_EarthLeak_Result:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_EarthLeak_TestButton:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Diff_I:
                    newunit = "mA";
                    return FormatValue(value, currentunit, "mA");
                case MeasurementSheetLine_MeasurementValues.Group_Diff_I_Result:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_P:
                    newunit = "W";
                    return FormatValue(value, currentunit, "W");
                case MeasurementSheetLine_MeasurementValues.Group_Cable_Type:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Cable_L_CrossSection:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Cable_N_CrossSection:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Cable_PE_CrossSection:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc:
                    newunit = "Ohm";
                    return FormatValue(value, currentunit, "Ohm");
                case MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal:
                    newunit = "Ohm";
                    return FormatValue(value, currentunit, "Ohm");
                case MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik:
                    newunit = "A";
                    return FormatValue(value, currentunit, "A");
                case MeasurementSheetLine_MeasurementValues.Group_Polarity_Result:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_PE_Result:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Result:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                case MeasurementSheetLine_MeasurementValues.Group_Remarks:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
                default:
                    newunit = currentunit;
                    return FormatValue(value, currentunit, currentunit);
            }
        }

        /// <summary>
        /// Splits a leading non-digit character into prefixchar before the three-argument
        /// FormatValue runs, so "&lt;0.5" yields prefix "&lt;" and value "0.5". A leading minus is
        /// split off the same way, leaving the number positive. Empty or null input skips the split
        /// and comes back as "".
        /// </summary>
        internal static string FormatValue(string value, string currentUnit, string requiredUnit, out string prefixchar)
        {
            prefixchar = "";

            if (value != "" && value != null)
                if (!char.IsNumber(value.Substring(0, 1).ToCharArray()[0]))
                {
                    prefixchar = value.Substring(0, 1);
                    value = value.Substring(1);
                }
            value = FormatValue(value, currentUnit, requiredUnit);

            return value;
        }

        /// <summary>
        /// Null is not numeric; anything else counts when its ToString() text parses as a double
        /// under the current culture.
        /// </summary>
        internal static bool IsNumeric(object couldbenumber)
        {
            if (couldbenumber == null)
                return false;

            double number;
            if (double.TryParse(couldbenumber.ToString(), out number))
                return true;

            return false;
        }


        /// <summary>
        /// Formats the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="currentUnit">The current unit.</param>
        /// <param name="requiredUnit">The required unit.</param>
        /// <returns>the formatted value</returns>
        internal static string FormatValue(string value, string currentUnit, string requiredUnit)
        {
            // Empty input returns at once; null continues, fails inside the try and returns ""
            // through the seeded newvalue.
            if (value == "")
                return "";

            string newvalue = "";
            double doublevalue = double.NaN;

            // Exceptions inside the try are swallowed, and the last text assigned to newvalue is
            // what the method returns.
            try
            {
                // Seeded before any step that can throw, so an early failure, such as
                // DetermineExponent on a null unit, returns the input text with only the final
                // separator replacement.
                newvalue = value ?? "";

                int currentunitexponent = DetermineExponent(currentUnit);
                int requiredunitexponent = DetermineExponent(requiredUnit);

                value = value.Replace(".", StringParser.NumberDecimalSeparator);

                // Drops a leading symbol other than minus without keeping it, so "-5" stays signed
                // but "+5" becomes "5".
                if (!char.IsNumber(value.Substring(0, 1).ToCharArray()[0]) && value.Substring(0, 1) != "-")
                {
                    value = value.Substring(1);
                }

                // Magnitude suffixes: a trailing m divides by 1000, K multiplies by 1000 and M by
                // 1000000, so "2.5K" becomes 2500 before any unit shift.
                if (value.EndsWith("m") || value.EndsWith("K") || value.EndsWith("M"))
                {
                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                    double unitvalue = StringParser.ParseDouble(value.Substring(0, value.Length - 1));
                    if (value.EndsWith("m"))
                        value = (unitvalue / 1000).ToString().Replace(".", StringParser.NumberDecimalSeparator);
                    else if (value.EndsWith("K"))
                        value = (unitvalue * 1000).ToString().Replace(".", StringParser.NumberDecimalSeparator);
                    else if (value.EndsWith("M"))
                        value = (unitvalue * 1000000).ToString().Replace(".", StringParser.NumberDecimalSeparator);
                }

                newvalue = value;

                // Exponent notation: the last three characters are read as the signed exponent and
                // the four before them, "E" plus exponent, are cut off to get the mantissa. Three
                // cases follow, chosen by unit and exponent.
                if (Regex.Match(value, @"\w[E][-+]\d{2}").Success)
                {
                    // int.Parse keeps the sign, so "+03" gives 3 and "-03" gives -3.
                    int currentexponent = int.Parse(value.Substring(value.Length - 3));

                    if (currentUnit == requiredUnit)
                    {
                        // Same unit: the mantissa is scaled by the exponent alone, "1.5E+03"
                        // giving 1500.
                        if (double.TryParse(value.Substring(0, value.Length - 4), out doublevalue))
                            newvalue = (doublevalue * Math.Pow(10, currentexponent)).ToString();
                    }
                    else if ((requiredunitexponent - currentunitexponent).Equals(currentexponent))
                    {
                        // The exponent exactly cancels the unit shift, so the bare mantissa is
                        // already in the required unit: "2.5E+06" Ohm to MOhm gives "2.5".
                        newvalue = value.Substring(0, value.Length - 4);
                    }
                    else if (double.TryParse(value.Substring(0, value.Length - 4), out doublevalue))
                    {
                        // Unlike the branch above, this uses currentunitexponent -
                        // requiredunitexponent plus currentexponent.
                        doublevalue = (doublevalue * Math.Pow(10, (currentunitexponent - requiredunitexponent + currentexponent)));
                        // E.g. "5E+06" Ohm to kOhm gives 5 × 10^(0 − 3 + 6) = 5000.
                        newvalue = doublevalue.ToString().Replace(".", StringParser.NumberDecimalSeparator);
                    }
                }
                else if (double.TryParse(value, out doublevalue))
                {
                    // Plain number: only the unit shift applies; text that does not parse as a
                    // double is returned as the suffix step left it.
                    doublevalue = (doublevalue * Math.Pow(10, (currentunitexponent - requiredunitexponent)));
                    newvalue = doublevalue.ToString().Replace(".", StringParser.NumberDecimalSeparator);
                }
            }
            catch
            {
            }

            // Every path, including the catch, returns through this dot-to-separator replacement.
            return newvalue.ToString().Replace(".", StringParser.NumberDecimalSeparator);
        }

        /// <summary>
        /// Reads a power of ten from the unit's first letter: μ −6, m −3, k or K 3, M 6, g or G 9,
        /// anything else 0. A single-character unit always gives 0, so "m" or "M" alone carries no
        /// prefix. Examples: "MOhm" 6, "mA" −3, "Ohm" and "Volt" 0. A null unit throws.
        /// </summary>
        private static int DetermineExponent(string unit)
        {
            int currentunitexponent = 0;

            if (unit.Length == 1)
                return currentunitexponent;

            if (unit.StartsWith("μ"))
            {
                currentunitexponent = -6;
            }
            else
                if (unit.StartsWith("m"))
                {
                    currentunitexponent = -3;
                }
                else
                    if (unit.StartsWith("K", StringComparison.OrdinalIgnoreCase))
                    {
                        currentunitexponent = 3;
                    }
                    else
                        if (unit.StartsWith("M"))
                        {
                            currentunitexponent = 6;
                        }
                        else
                            if (unit.StartsWith("G", StringComparison.OrdinalIgnoreCase))
                            {
                                currentunitexponent = 9;
                            }

            return currentunitexponent;
        }

        #endregion methods
    }
}
