/*
 * Top of a downloaded item tree. It uses the device type as both id and description, keeps the
 * whole document as raw data, and has no parent.
 */
namespace Selvivo.Instruments
{
    public class SystemRootMeasurementDataItem : MeasurementDataItem
    {
        public SystemRootMeasurementDataItem(Instrument measuringdevice, string rawdata)
        {
            this._measuringdevice = measuringdevice;
            this._id = measuringdevice.DeviceType;
            this._descr = measuringdevice.DeviceType;
            this._rawdata = rawdata;
            this._issystemroot = true;
        }

        /// <summary>
        /// Emits only its children's tags, so it adds no element of its own to the XML.
        /// </summary>
        public override string GetXMLTag()
        {
            string result = "";
            foreach (IMeasurementDataItem mdi in this.Childs)
            {
                result += mdi.GetXMLTag();
            }
            return result;
        }
    }
}
