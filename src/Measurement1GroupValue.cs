/*
 * Holds one group's test readings and verdicts as a plain data bag. Each private field backs
 * exactly one public property whose getter and setter pass the value through unchanged, with no
 * validation, parsing or change notification. Readings and settings are kept as strings, so any
 * numeric conversion or unit handling happens wherever the values are read or written. Verdicts
 * and a few choices are nullable ints. A new instance starts with empty strings, 0 in every field
 * ending in _result, and null only in Group_NumberOfFases and Group_EarthLeak_TestButton.
 */
using System;

namespace Selvivo.Instruments
{
    public class Measurement1GroupValue
    {
        #region Measurement Group 1 Fields
        /// <summary>
        /// Starts as null rather than 0, unlike the result fields below, so a value that was never
        /// set can be told apart from any number.
        /// </summary>
        private System.Nullable<int> _group_numberoffases = null;
        /// <summary>
        /// Starts empty, like every string field here, so a new instance never returns null. The
        /// setter still accepts null, and a caller that assigns null gets null back.
        /// </summary>
        private string _group_security_inom = "";
        private string _group_security_type = "";
        private string _group_security_char = "";
        /// <summary>
        /// The four isolation readings are one string per pair named in the field name, stored
        /// exactly as supplied and never compared with each other here.
        /// </summary>
        private string _group_isolation_l1pe = "";
        private string _group_isolation_l2pe = "";
        private string _group_isolation_l3pe = "";
        private string _group_isolation_npe = "";
        /// <summary>
        /// Starts at 0, not null, so a new instance already reports 0 before any result is written.
        /// The same holds for every field ending in _result, so an unset verdict and an explicit 0
        /// look the same.
        /// </summary>
        private System.Nullable<int> _group_isolation_result = 0;
        /// <summary>
        /// Null by default, like _group_numberoffases. It is an int? while the earth-leak readings
        /// next to it are strings.
        /// </summary>
        private System.Nullable<int> _group_earthleak_testbutton = null;
        private string _group_earthleak_t = "";
        private string _group_earthleak_i = "";
        private System.Nullable<int> _group_earthleak_result = 0;
        /// <summary>
        /// Holds the reading as text, while its verdict sits separately in _group_diff_i_result.
        /// Neither is derived from the other.
        /// </summary>
        private string _group_diff_i = "";
        private System.Nullable<int> _group_diff_i_result = 0;
        private string _group_p = "";
        /// <summary>
        /// The cable type and the three cross-section strings are independent. Nothing here keeps
        /// them consistent with Group_NumberOfFases or with each other.
        /// </summary>
        private string _group_cable_type = "";
        private string _group_cable_l_crosssection = "";
        private string _group_cable_n_crosssection = "";
        private string _group_cable_pe_crosssection = "";
        /// <summary>
        /// Each impedance reading is paired with an _ik companion string. The class never computes
        /// one from the other, so both must be set by the caller.
        /// </summary>
        private string _group_circuit_zcirc = "";
        private string _group_circuit_zcirc_ik = "";
        private string _group_circuit_zinternal = "";
        private string _group_circuit_zinternal_ik = "";
        private System.Nullable<int> _group_polarity_result = 0;
        private System.Nullable<int> _group_pe_result = 0;
        /// <summary>
        /// The overall group verdict is stored on its own. It is not computed from the individual
        /// result fields, so whoever fills this object must set it explicitly.
        /// </summary>
        private System.Nullable<int> _group_result = 0;
        /// <summary>
        /// Free text that defaults to an empty string. Its length and content are not limited here.
        /// </summary>
        private string _group_remarks = "";
        #endregion
        #region Public properties
        /// <summary>
        /// Accepts any int or null with no range check.
        /// </summary>
        public System.Nullable<int> Group_NumberOfFases
        {
            get
            {
                return _group_numberoffases;
            }
            set
            {
                _group_numberoffases = value;
            }
        }
        public string Group_Security_INom
        {
            get
            {
                return _group_security_inom;
            }
            set
            {
                _group_security_inom = value;
            }
        }
        public string Group_Security_Type
        {
            get
            {
                return _group_security_type;
            }
            set
            {
                _group_security_type = value;
            }
        }
        public string Group_Security_Char
        {
            get
            {
                return _group_security_char;
            }
            set
            {
                _group_security_char = value;
            }
        }
        public string Group_Isolation_L1PE
        {
            get
            {
                return _group_isolation_l1pe;
            }
            set
            {
                _group_isolation_l1pe = value;
            }
        }
        public string Group_Isolation_L2PE
        {
            get
            {
                return _group_isolation_l2pe;
            }
            set
            {
                _group_isolation_l2pe = value;
            }
        }
        public string Group_Isolation_L3PE
        {
            get
            {
                return _group_isolation_l3pe;
            }
            set
            {
                _group_isolation_l3pe = value;
            }
        }
        public string Group_Isolation_NPE
        {
            get
            {
                return _group_isolation_npe;
            }
            set
            {
                _group_isolation_npe = value;
            }
        }
        /// <summary>
        /// Returns 0 on a new instance, as do the other result properties, until a value is
        /// assigned.
        /// </summary>
        public System.Nullable<int> Group_Isolation_Result
        {
            get
            {
                return _group_isolation_result;
            }
            set
            {
                _group_isolation_result = value;
            }
        }
        public string Group_EarthLeak_T
        {
            get
            {
                return _group_earthleak_t;
            }
            set
            {
                _group_earthleak_t = value;
            }
        }
        public System.Nullable<int> Group_EarthLeak_TestButton
        {
            get
            {
                return _group_earthleak_testbutton;
            }
            set
            {
                _group_earthleak_testbutton = value;
            }
        }
        public string Group_EarthLeak_I
        {
            get
            {
                return _group_earthleak_i;
            }
            set
            {
                _group_earthleak_i = value;
            }
        }
        public System.Nullable<int> Group_EarthLeak_Result
        {
            get
            {
                return _group_earthleak_result;
            }
            set
            {
                _group_earthleak_result = value;
            }
        }
        public string Group_Diff_I
        {
            get
            {
                return _group_diff_i;
            }
            set
            {
                _group_diff_i = value;
            }
        }
        /// <summary>
        /// Reads and writes _group_result directly. Changing any of the individual result
        /// properties does not update it.
        /// </summary>
        public System.Nullable<int> Group_Result
        {
            get
            {
                return _group_result;
            }
            set
            {
                _group_result = value;
            }
        }
        public string Group_Remarks
        {
            get
            {
                return _group_remarks;
            }
            set
            {
                _group_remarks = value;
            }
        }
        /// <summary>
        /// Declared after Group_Result and Group_Remarks, but property order has no effect on
        /// behaviour. This one only touches _group_diff_i_result.
        /// </summary>
        public System.Nullable<int> Group_Diff_I_Result
        {
            get
            {
                return _group_diff_i_result;
            }
            set
            {
                _group_diff_i_result = value;
            }
        }
        public string Group_P
        {
            get
            {
                return _group_p;
            }
            set
            {
                _group_p = value;
            }
        }
        public string Group_Cable_Type
        {
            get
            {
                return _group_cable_type;
            }
            set
            {
                _group_cable_type = value;
            }
        }
        public string Group_Cable_L_CrossSection
        {
            get
            {
                return _group_cable_l_crosssection;
            }
            set
            {
                _group_cable_l_crosssection = value;
            }
        }
        public string Group_Cable_N_CrossSection
        {
            get
            {
                return _group_cable_n_crosssection;
            }
            set
            {
                _group_cable_n_crosssection = value;
            }
        }
        public string Group_Cable_PE_CrossSection
        {
            get
            {
                return _group_cable_pe_crosssection;
            }
            set
            {
                _group_cable_pe_crosssection = value;
            }
        }
        public string Group_Circuit_Zcirc
        {
            get
            {
                return _group_circuit_zcirc;
            }
            set
            {
                _group_circuit_zcirc = value;
            }
        }
        public string Group_Circuit_Zcirc_Ik
        {
            get
            {
                return _group_circuit_zcirc_ik;
            }
            set
            {
                _group_circuit_zcirc_ik = value;
            }
        }
        public string Group_Circuit_Zinternal
        {
            get
            {
                return _group_circuit_zinternal;
            }
            set
            {
                _group_circuit_zinternal = value;
            }
        }
        public string Group_Circuit_Zinternal_Ik
        {
            get
            {
                return _group_circuit_zinternal_ik;
            }
            set
            {
                _group_circuit_zinternal_ik = value;
            }
        }
        /// <summary>
        /// Starts at 0 like the other verdicts. Null is only returned if a caller assigns it.
        /// </summary>
        public System.Nullable<int> Group_Polarity_Result
        {
            get
            {
                return _group_polarity_result;
            }
            set
            {
                _group_polarity_result = value;
            }
        }
        public System.Nullable<int> Group_PE_Result
        {
            get
            {
                return _group_pe_result;
            }
            set
            {
                _group_pe_result = value;
            }
        }
        #endregion
    }
}
