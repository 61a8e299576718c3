/*
 * Defines the read-in measurement model. Data items form a tree through ParentItem and Childs, and
 * each item holds properties and a list of measurements. Each measurement points back to its data
 * item and holds parameters, values and verifications, which in turn point back to it, so code can
 * walk the model in both directions. Parameters, values and verifications can be tied, through
 * nullable enums, to a field of a distribution sheet or of a group line. Most levels also expose a
 * RawData string.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Selvivo.Instruments
{
    public interface IMeasurementDataItem
    {
        Instrument MeasuringDevice { get; }
        string ID { get; set; }
        string Descr { get; set; }
        IMeasurementDataItem ParentItem { get; }        
        IMeasurementDataItems Childs { get; }
        /// <summary>
        /// Properties uses the Property type, not the IReadInMeasurementDataItemProperty contract
        /// declared below.
        /// </summary>
        List<Property> Properties { get; }
        
        List<IReadInMeasurement> Measurements { get; }
        string RawData { get; }        
        bool IsSystemRoot { get; }
        string GetXMLTag();
    }
    public interface IReadInMeasurement
    {
        IMeasurementDataItem MeasurementDataItem { get; }
        string ID { get; }
        string Descr { get; }
        string Note { get; }
        DateTime Testdate { get; }
        string Inspector { get; }
        /// <summary>
        /// Completed is nullable, so a measurement can report unknown as well as true or false.
        /// </summary>
        bool? Completed { get; }
        /// <summary>
        /// Passed is an int rather than a bool, so it can hold more than two states.
        /// </summary>
        int Passed { get; }
        string RawData { get; }        
        List<IReadInMeasurementParameter> Parameters { get; }
        List<IReadInMeasurementValue> Values { get; }
        List<IReadInMeasurementVerification> Verifications { get; }
    }
    public interface IReadInMeasurementParameter
    {
        IReadInMeasurement Measurement { get; }
        string Descr { get; }
        string Value { get; }
        string RawData { get; }
        /// <summary>
        /// Both mappings are nullable; a null value means the parameter is not mapped to that sheet
        /// or group line field.
        /// </summary>
        MeasurementSheet_MeasurementValues? UseAsDistributionValue { get; }
        MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue { get; }
        /// <summary>
        /// SetProperties takes an XmlNode so implementers can fill their fields from XML; values
        /// have no such method in this contract.
        /// </summary>
        void SetProperties(XmlNode node);
    }
    public interface IReadInMeasurementValue
    {
        IReadInMeasurement Measurement { get; }
        string Descr { get; }
        string PrefixChar { get; }
        /// <summary>
        /// Value, the limits and the tolerances are all strings, so parsing and unit handling are
        /// left to the consumer.
        /// </summary>
        string Value { get; }
        string Unit { get; }
        string LowerLimit { get; }
        string LowerLimitPrefixChar { get; }
        string UpperLimit { get; }
        string UpperLimitPrefixChar { get; }
        string LowerTolerance { get; }
        string UpperTolerance { get; }
        string SetPoint {  get; }
        int Passed { get; }
        string RawData { get; }
        MeasurementSheet_MeasurementValues? UseAsDistributionValue { get; }
        MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue { get; }
        /// <summary>
        /// UseAsTestCode exists only on values, not on parameters or verifications.
        /// </summary>
        bool UseAsTestCode { get; }
    }
    public interface IReadInMeasurementVerification
    {
        IReadInMeasurement Measurement { get; }
        string Descr { get; }
        string Value { get; }
        string SetPoint { get; }
        int Passed { get; }
        string RawData { get; }
        MeasurementSheet_MeasurementValues? UseAsDistributionValue { get; }
        MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue { get; }
        void SetProperties(XmlNode node);
    }
    /// <summary>
    /// A read-only ID and value pair.
    /// </summary>
    public interface IReadInMeasurementDataItemProperty
    {
        string ID { get; }
        string Value { get; }
    }
    /// <summary>
    /// Enum members are numbered from zero in declaration order, so inserting a member shifts the
    /// numbers of all later ones.
    /// </summary>
    public enum MeasurementSheetLine_MeasurementValues
    {
        Group_NumberOfFases,
        Group_Security_Inom, Group_Security_Type, Group_Security_Char,
        Group_Isolation_L1PE, Group_Isolation_L2PE, Group_Isolation_L3PE, Group_Isolation_NPE,
        Group_Isolation_Result,
        Group_EarthLeak_T, Group_EarthLeak_I, Group_EarthLeak_Result,
        Group_EarthLeak_TestButton,
        Group_Diff_I, Group_Diff_I_Result,
        Group_P,
        Group_Cable_Type, Group_Cable_L_CrossSection, Group_Cable_N_CrossSection, Group_Cable_PE_CrossSection,
        Group_Circuit_Zcirc, Group_Circuit_Zcirc_Ik, Group_Circuit_Zinternal, Group_Circuit_Zinternal_Ik,
        Group_Polarity_Result, Group_PE_Result, Group_Result,
        Group_Remarks,
    };
    /// <summary>
    /// Sheet-level fields carry the Distr_ prefix and follow the same numbering rule as the
    /// group-line enum above.
    /// </summary>
    public enum MeasurementSheet_MeasurementValues
    {
        Distr_RE, 
        Distr_NetDiv_Inom, Distr_NetDiv_NPole, Distr_NetDiv_PreSecurity, Distr_NetDiv_PreSecurityType, Distr_NetDiv_PreSecurityChar,
        Distr_TurnField, 
        Distr_Circuit_Zcirc, Distr_Circuit_Zcirc_Ik, Distr_Circuit_Zinternal, Distr_Circuit_Zinternal_Ik,
        Distr_U_L1N, Distr_U_L2N, Distr_U_L3N, Distr_I_L1, Distr_I_L2, Distr_I_L3, Distr_I_N, Distr_I_PE,
        Distr_Cable_L_CrossSection, Distr_Cable_N_CrossSection, Distr_Cable_PE_CrossSection,        
    };    
}
