/*
 * Describes one RCD record in a measurement tree and renders it as an RCD element. The private
 * constructor seeds four properties numbered 1 to 4. The public constructor chains to it and
 * stores the device, identifier, description, parent and raw text. GetXMLTag emits these fields
 * with the child markup between the tags.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    public class RCDMeasurementDataItem : MeasurementDataItem
    {

        #region constructors and inits
        /// <summary>
        /// The order fixes the index GetXMLTag uses: 0 nominalcurrent, 1 nominalfaultcurrent, 2
        /// type, 3 characteristic.
        /// </summary>
        private RCDMeasurementDataItem()
        {
            this._properties.Add(new Property("1", "nominalcurrent", null));
            this._properties.Add(new Property("2", "nominalfaultcurrent", null));
            this._properties.Add(new Property("3", "type", null));
            this._properties.Add(new Property("4", "characteristic", null));
        }

        /// <summary>
        /// this() runs first, so the property list is ready before the fields are stored.
        /// </summary>
        public RCDMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata) : this()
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
        /// Children are rendered on their own line between the opening and closing tags, and one
        /// line break follows the closing tag.
        /// </summary>
        public override string GetXMLTag()
        {
            // Values are escaped and wrapped in quotes; dbno is always written empty.
            return string.Format("<RCD dbno={0} id={1} txt={2} nominalcurrent={3} nominalfaultcurrent={4} type={5} characteristic={6}>{7}{8}</RCD>{9}", "\"\"",
                "\"" + SecurityElement.Escape(this.ID) + "\"",
                "\"" + SecurityElement.Escape(this.Descr) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[0].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[1].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[2].Value) + "\"",
                "\"" + SecurityElement.Escape(this.Properties[3].Value) + "\"",
                Environment.NewLine,
                this.Childs.GetXMLTag(),
                Environment.NewLine);
        }
        #endregion
    }
}
