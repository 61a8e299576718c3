/*
 * Describes one circuit record in a measurement tree and renders it as a CIRCUIT element. The
 * private constructor seeds five numbered properties with null values. The public constructor
 * chains to it and then stores the device, identifier, description, parent and raw text. GetXMLTag
 * writes those fields, the property values and the children's markup.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    public class CircuitMeasurementDataItem : MeasurementDataItem
    {
        #region constructors and inits
        /// <summary>
        /// The add order matters: GetXMLTag reads these back by position, so index 0 is
        /// nominalcurrent and index 4 is crosssection.
        /// </summary>
        private CircuitMeasurementDataItem()
        {
            this._properties.Add(new Property("5", "nominalcurrent", null));
            this._properties.Add(new Property("6", "characteristic", null));
            this._properties.Add(new Property("7", "typeofconduction", null));
            this._properties.Add(new Property("8", "numberofconduction", null));
            this._properties.Add(new Property("9", "crosssection", null));
        }

        /// <summary>
        /// Chaining to this() fills the property list before the fields are assigned; the property
        /// values stay null here.
        /// </summary>
        public CircuitMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : this()
        {
            this._measuringdevice = measuringdevice;
            this._id = id;
            this._descr = descr;
            this.ParentItem = parentitem;
            this._rawdata = rawdata;
        }
        #endregion

        #region publics
        /// <summary>
        /// Attributes 3 to 7 take Properties[0] to [4] by position, dbno is always an empty quoted
        /// pair, and one line break follows the closing tag.
        /// </summary>
        public override string GetXMLTag()
        {
            // Child tags sit between the opening and closing tag on their own line; the same
            // quoting rule as the other records applies, with embedded special characters escaped.
            return string.Format("<CIRCUIT dbno={0} id={1} txt={2} nominalcurrent={3} characteristic={4} typeofconduction={5} numberofconduction={6} crosssection={7}>{8}{9}</CIRCUIT>{10}", "\"\"",
                "\"" + SecurityElement.Escape(this.ID) + "\"",
                "\"" + SecurityElement.Escape(this.Descr) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[0].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[1].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[2].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[3].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[4].Value) + "\"",
                Environment.NewLine,
                this.Childs.GetXMLTag(),
                Environment.NewLine);
        }
        #endregion
    }
}
