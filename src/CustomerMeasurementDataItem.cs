/*
 * Represents the customer level of the item tree. It is written as a CUSTOMER element that
 * encloses the XML of its child items.
 */
namespace Selvivo.Instruments
{
    public class CustomerMeasurementDataItem : MeasurementDataItem
    {
        /// <summary>
        /// Setting ParentItem links the new customer into its parent's Childs. A null parent leaves
        /// it detached.
        /// </summary>
        public CustomerMeasurementDataItem(Instrument measuringdevice, string id, string descr, MeasurementDataItem parentitem, string rawdata)
        {
            this._measuringdevice = measuringdevice;
            this._id = id;
            this._descr = descr;
            this.ParentItem = parentitem;
            this._rawdata = rawdata;
        }
        /// <summary>
        /// The body comes from Childs.GetXMLTag, so the whole subtree under this customer is
        /// written out recursively.
        /// </summary>
        public override string GetXMLTag()
        {
            // dbno is always written empty; ID and Descr are escaped for use as attribute values.
            return string.Format("<CUSTOMER dbno={0} id={1} txt={2}>{3}{4}</CUSTOMER>{5}", "\"\"", "\"" + System.Security.SecurityElement.Escape(this.ID) + "\"", "\"" + System.Security.SecurityElement.Escape(this.Descr) + "\"", System.Environment.NewLine, this.Childs.GetXMLTag(), System.Environment.NewLine);
        }
    }
}
