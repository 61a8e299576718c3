/*
 * Adds electric-installation distribution data to a Measurement as string properties, plus a list
 * of Measurement1GroupValue entries. Each property reads and writes its backing field directly,
 * with no parsing, conversion or checks, so values stay in whatever text form the caller supplies.
 * The object type still comes from the base class, and this class adds no behaviour to the value
 * lookups it inherits.
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Extension of the Measurement class incl electric installation data for
    /// separe transport of objekt and measurment data e.g. in MDB
    /// </summary>
    public class Measurement1 : Measurement
    {
        // Distribution
        private string _distr_re = "";
        /// <summary>
        /// Every backing field starts as an empty string, so a getter returns "" rather than null
        /// until something is assigned. Assigning null is still accepted.
        /// </summary>
        private string _distr_netdiv_inom = "";
        private string _distr_netdiv_npole = "";
        private string _distr_netdiv_presecurity = "";
        private string _distr_netdiv_presecuritytype = "";
        private string _distr_netdiv_presecuritychar = "";
        private string _distr_turnfield = "";
        /// <summary>
        /// The circuit values come in pairs, each with an _ik counterpart. The two are stored
        /// independently, and neither is computed from the other.
        /// </summary>
        private string _distr_circuit_zcirc = "";
        private string _distr_circuit_zcirc_ik = "";
        private string _distr_circuit_zinternal = "";
        private string _distr_circuit_zinternal_ik = "";
        /// <summary>
        /// Per-conductor fields for L1 to L3, N and PE follow the same empty-string default and are
        /// set one by one.
        /// </summary>
        private string _distr_u_l1n = "";
        private string _distr_u_l2n = "";
        private string _distr_u_l3n = "";
        private string _distr_i_l1 = "";
        private string _distr_i_l2 = "";
        private string _distr_i_l3 = "";
        private string _distr_i_n = "";
        private string _distr_i_pe = "";
        /// <summary>
        /// Cross-section values are text as well, so any unit or number format is whatever the
        /// caller stored.
        /// </summary>
        private string _distr_cable_l_crosssection = "";
        private string _distr_cable_n_crosssection = "";
        private string _distr_cable_pe_crosssection = "";

        /// <summary>
        /// Created along with the instance, so GroupValues starts as an empty, non-null list.
        /// </summary>
        List<Measurement1GroupValue> _groupvalues = new List<Measurement1GroupValue>();
        /// <summary>
        /// There is no parameterless constructor, so every instance gets an object type. The base
        /// constructor then creates the matching MeasurementObject01, 02 or 03.
        /// </summary>
        public Measurement1(Measurement.ObjectTypes type) : base(type) { }
        /// <summary>
        /// Like every property below, this one stores the given text as is; nothing in this class
        /// reads or interprets it.
        /// </summary>
        public string Distr_RE
        {
            get { return _distr_re; }
            set { _distr_re = value; }
        }
        public string Distr_NetDiv_INom
        {
            get { return _distr_netdiv_inom; }
            set { _distr_netdiv_inom = value; }
        }
        public string Distr_NetDiv_NPole
        {
            get { return _distr_netdiv_npole; }
            set { _distr_netdiv_npole = value; }
        }
        public string Distr_NetDiv_PreSecurity
        {
            get { return _distr_netdiv_presecurity; }
            set { _distr_netdiv_presecurity = value; }
        }
        public string Distr_NetDiv_PreSecurityType
        {
            get { return _distr_netdiv_presecuritytype; }
            set { _distr_netdiv_presecuritytype = value; }
        }
        public string Distr_NetDiv_PreSecurityChar
        {
            get { return _distr_netdiv_presecuritychar; }
            set { _distr_netdiv_presecuritychar = value; }
        }
        public string Distr_TurnField
        {
            get { return _distr_turnfield; }
            set { _distr_turnfield = value; }
        }
        /// <summary>
        /// Setting one member of a pair such as Distr_Circuit_Zcirc and Distr_Circuit_Zcirc_Ik
        /// leaves the other unchanged.
        /// </summary>
        public string Distr_Circuit_Zcirc
        {
            get { return _distr_circuit_zcirc; }
            set { _distr_circuit_zcirc = value; }
        }
        public string Distr_Circuit_Zcirc_Ik
        {
            get { return _distr_circuit_zcirc_ik; }
            set { _distr_circuit_zcirc_ik = value; }
        }
        public string Distr_Circuit_Zinternal
        {
            get { return _distr_circuit_zinternal; }
            set { _distr_circuit_zinternal = value; }
        }
        public string Distr_Circuit_Zinternal_Ik
        {
            get { return _distr_circuit_zinternal_ik; }
            set { _distr_circuit_zinternal_ik = value; }
        }
        public string Distr_U_L1N
        {
            get { return _distr_u_l1n; }
            set { _distr_u_l1n = value; }
        }
        public string Distr_U_L2N
        {
            get { return _distr_u_l2n; }
            set { _distr_u_l2n = value; }
        }
        public string Distr_U_L3N
        {
            get { return _distr_u_l3n; }
            set { _distr_u_l3n = value; }
        }
        public string Distr_I_L1
        {
            get { return _distr_i_l1; }
            set { _distr_i_l1 = value; }
        }
        public string Distr_I_L2
        {
            get { return _distr_i_l2; }
            set { _distr_i_l2 = value; }
        }
        public string Distr_I_L3
        {
            get { return _distr_i_l3; }
            set { _distr_i_l3 = value; }
        }
        public string Distr_I_N
        {
            get { return _distr_i_n; }
            set { _distr_i_n = value; }
        }
        public string Distr_I_PE
        {
            get { return _distr_i_pe; }
            set { _distr_i_pe = value; }
        }
        public string Distr_Cable_L_CrossSection
        {
            get { return _distr_cable_l_crosssection; }
            set { _distr_cable_l_crosssection = value; }
        }
        public string Distr_Cable_N_CrossSection
        {
            get { return _distr_cable_n_crosssection; }
            set { _distr_cable_n_crosssection = value; }
        }
        public string Distr_Cable_PE_CrossSection
        {
            get { return _distr_cable_pe_crosssection; }
            set { _distr_cable_pe_crosssection = value; }
        }
        /// <summary>
        /// Callers outside the assembly can add, remove or clear entries, but only code in this
        /// assembly can replace the list itself, because the setter is internal.
        /// </summary>
        public List<Measurement1GroupValue> GroupValues
        {
            get { return _groupvalues; }
            internal set { _groupvalues = value; }
        }

    }
}
