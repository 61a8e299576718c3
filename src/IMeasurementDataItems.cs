/*
 * A list of measurement data items that renders as the concatenation of each item's XML tag.
 */
using Selvivo.Instruments;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selvivo.Instruments
{
    public class IMeasurementDataItems : List<IMeasurementDataItem>
    {
        public virtual string GetXMLTag()
        {
            StringBuilder sb = new StringBuilder();

            // The output follows list order, and an empty list yields an empty string.
            foreach (IMeasurementDataItem imdi in this)
            {
                sb.Append(imdi.GetXMLTag());
            }

            return sb.ToString();
        }
    }
}
