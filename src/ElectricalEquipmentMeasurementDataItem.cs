/*
 * Describes one electrical equipment record in a measurement tree and renders it as an
 * ELECTRICALEQUIPMENT element. The private constructor seeds five properties numbered 10 to 14
 * with null values. The public constructor chains to it before storing the device, identifier,
 * description, parent and raw text. GetXMLTag writes these with the children's markup nested
 * inside.
 */
using System;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    public class ElectricalEquipmentMeasurementDataItem : MeasurementDataItem
    {
        #region constructors and inits
        /// <summary>
        /// GetXMLTag reads these by index, so count must stay first and crosssection fifth.
        /// </summary>
        private ElectricalEquipmentMeasurementDataItem()
        {
            this._properties.Add(new Property("10", "count", null));
            this._properties.Add(new Property("11", "type", null));
            this._properties.Add(new Property("12", "typeofconduction", null));
            this._properties.Add(new Property("13", "numberofconduction", null));
            this._properties.Add(new Property("14", "crosssection", null));
        }

        /// <summary>
        /// Chaining to this() ensures the five properties exist before any field is set.
        /// </summary>
        public ElectricalEquipmentMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : this()
        {
            this._measuringdevice = measuringdevice;
            this._id = id;
            this._descr = descr;
            this.ParentItem = parentitem;
            this._rawdata = rawdata;
        }

        #endregion

        #region publics
        public override string GetXMLTag()
        {
            // Values are XML-escaped and quoted, and dbno is an empty quoted pair. The format
            // string ends with {10} and a further line break is appended, so two line breaks
            // follow the closing tag.
            return string.Format("<ELECTRICALEQUIPMENT dbno={0} id={1} txt={2} count={3} type={4} typeofconduction={5} numberofconduction={6} crosssection={7}>{8}{9}</ELECTRICALEQUIPMENT>{10}" + Environment.NewLine, "\"\"",
                "\"" + System.Security.SecurityElement.Escape(this.ID) + "\"",
                "\"" + System.Security.SecurityElement.Escape(this.Descr) + "\"",
                "\"" + System.Security.SecurityElement.Escape(this.Properties[0].Value) + "\"",
                "\"" + System.Security.SecurityElement.Escape(this.Properties[1].Value) + "\"",
                "\"" + System.Security.SecurityElement.Escape(this.Properties[2].Value) + "\"",
                "\"" + System.Security.SecurityElement.Escape(this.Properties[3].Value) + "\"",
                "\"" + System.Security.SecurityElement.Escape(this.Properties[4].Value) + "\"",
                Environment.NewLine,
                this.Childs.GetXMLTag(),
                Environment.NewLine);
        }
        #endregion
    }
}
