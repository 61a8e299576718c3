/*
 * Holds one parameter read in for a measurement and decides which measurement-sheet field, if any,
 * its value feeds. The constructor stores the owning measurement, the description and the raw
 * text. SetProperties then reads an XML element, may replace the description with its
 * selectionlist attribute, and takes the value attribute. It matches the description against the
 * selection lists of the measurement's device. The matching list's ID, together with the
 * measurement's description, chooses the distribution and distribution-group targets.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Selvivo.Instruments
{
    public class ReadInMeasurementParameter : IReadInMeasurementParameter
    {
        /// <summary>
        /// The owning measurement; SetProperties reaches the device and the measurement description
        /// through it.
        /// </summary>
        private IReadInMeasurement _measurement;
        protected string _descr;
        protected string _value;
        protected string _rawdata;
        /// <summary>
        /// Both targets stay null until SetProperties assigns them, and their internal setters keep
        /// assignment inside the assembly.
        /// </summary>
        protected MeasurementSheet_MeasurementValues? _useasdistributionvalue;
        protected MeasurementSheetLine_MeasurementValues? _useasdistributiongroupvalue;

        /// <summary>
        /// The value is not taken here and stays null until SetProperties finds a value attribute.
        /// </summary>
        public ReadInMeasurementParameter(IReadInMeasurement measurement, string descr, string rawdata)
        {
            this._measurement = measurement;
            this._descr = descr;
            this._rawdata = rawdata;
        }

        #region public properties

        public IReadInMeasurement Measurement
        {
            get { return this._measurement; }
        }

        public string Descr
        {
            get { return this._descr; }
        }

        public string Value
        {
            get { return this._value; }
        }

        public string RawData
        {
            get { return this._rawdata; }
        }

        public MeasurementSheet_MeasurementValues? UseAsDistributionValue
        {
            get { return this._useasdistributionvalue; }
            internal set { this._useasdistributionvalue = value; }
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

        #endregion

        #region publics
        /// <summary>
        /// The node is expected to be an XmlElement, because the as casts yield null for any other
        /// kind of node.
        /// </summary>
        public void SetProperties(XmlNode node)
        {
            // This runs before the lookup below, which matches on the description as possibly
            // replaced here.
            if ((node as XmlElement).HasAttribute("selectionlist") == true)
            {
                this._descr = (node as XmlElement).GetAttribute("selectionlist");
            }
            if ((node as XmlElement).HasAttribute("value") == true)
            {
                this._value = (node as XmlElement).GetAttribute("value");
            }

            // The device must be a GMProfitestMBase for its selection lists to be reached, and
            // list names are compared ignoring case.
            List<ReadInSelectionList> temp = (this.Measurement.MeasurementDataItem.MeasuringDevice as GMProfitestMBase).ReadInSelectionLists.FindAll(delegate (ReadInSelectionList l)
            {
                return l.Descr.Equals(this.Descr, StringComparison.OrdinalIgnoreCase);
            });
            // Only a single match selects a target; with zero or several matches nothing is
            // assigned and any earlier targets are kept.
            if (temp.Count == 1)
            {
                // The list ID picks the target and the measurement description gates it. For
                // example, ID 10 with measurement ZLN sets both the cross-section distribution
                // value and the group cross-section value, while an ID not listed, such as 2, sets
                // nothing.
                switch (temp[0].ID)
                {
                    case "1":
                        if (this.Measurement.Descr == "IDN" || this.Measurement.Descr == "IDN-UIDN" || this.Measurement.Descr == "IF" || this.Measurement.Descr == "IF-UIDN")
                        {
                            UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Security_Char;
                        }
                        break;
                    case "8":
                        if (this.Measurement.Descr == "ZLPE" || this.Measurement.Descr == "ZLN" || this.Measurement.Descr == "ZLN-IK" || this.Measurement.Descr == "ZLN-dU")
                        {
                            UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Security_Char;
                        }
                        break;
                    case "9":
                        if (this.Measurement.Descr == "ZLPE" || this.Measurement.Descr == "ZLN" || this.Measurement.Descr == "ZLN-IK" || this.Measurement.Descr == "ZLN-dU")
                        {
                            UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Cable_Type;
                        }
                        break;
                    case "10":
                        if (this.Measurement.Descr == "ZLPE" || this.Measurement.Descr == "ZLN" || this.Measurement.Descr == "ZLN-IK" || this.Measurement.Descr == "ZLN-dU")
                        {
                            UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Cable_L_CrossSection;
                            UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Cable_L_CrossSection;
                        }
                        break;
                    case "3":
                        if (this.Measurement.Descr == "IDN" || this.Measurement.Descr == "IDN-UIDN" || this.Measurement.Descr == "IF" || this.Measurement.Descr == "IF-UIDN")
                        {
                            UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Security_Type;
                        }
                        break;
                }
            }
        }
        #endregion

    }
}
