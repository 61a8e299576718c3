/*
 * Holds the state shared by every measurement item kind: identity, raw XML text, a property list,
 * measurements, and a place in a parent/child tree. Subclasses fill the protected fields in their
 * constructors and supply GetXMLTag. Setting ParentItem is what links an item into its parent's
 * Childs, so the tree stays consistent from both sides.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Selvivo.Instruments
{
    public abstract class MeasurementDataItem : IMeasurementDataItem
    {
        protected IMeasurementDataItems _childs = new IMeasurementDataItems();
        protected List<Property> _properties = new List<Property>();
        protected List<IReadInMeasurement> _measurements = new List<IReadInMeasurement>();
        protected Instrument _measuringdevice;
        protected string _id;
        protected string _descr;
        protected IMeasurementDataItem _parentitem;
        protected string _rawdata;
        /// <summary>
        /// Set to true only by SystemRootMeasurementDataItem; upload and processing use it to find
        /// the top of a tree.
        /// </summary>
        protected bool _issystemroot;

        public abstract string GetXMLTag();

        public Instrument MeasuringDevice
        {
            get { return _measuringdevice; }
        }
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public string Descr
        {
            get
            {
                return _descr;
            }
            set
            {
                _descr = value;
            }
        }
        public IMeasurementDataItem ParentItem
        {
            get
            {
                return _parentitem;
            }
            // Moves the item between parents: it leaves the old parent's Childs and joins the new
            // one's. Assigning the current parent again does nothing, so the item is never added
            // twice, and assigning null detaches it.
            set
            {
                if (_parentitem != value)
                {
                    if (_parentitem != null)
                    {
                        _parentitem.Childs.Remove(this);
                    }
                    _parentitem = value;
                    if (_parentitem != null)
                    {
                        _parentitem.Childs.Add(this);
                    }
                }
            }
        }
        public IMeasurementDataItems Childs
        {
            get { return _childs; }
        }
        public List<Property> Properties
        {
            get { return _properties; }
        }
        public List<IReadInMeasurement> Measurements
        {
            get { return _measurements; }
        }
        public string RawData
        {
            get { return _rawdata; }
        }
        public bool IsSystemRoot
        {
            get { return _issystemroot; }
        }
        public override string ToString()
        {
            return String.Format("{0} : {1} ({2})", this.GetType().Name, this.ID, this.Descr);
        }

        /// <summary>
        /// Copies attribute values onto the properties already in the list whose Tag names an
        /// attribute of the node. Attributes without a matching property are ignored, and unmatched
        /// properties keep their values.
        /// </summary>
        public void SetProperties(XmlNode node)
        {
            foreach (Property prop in _properties)
            {
                if ((node as XmlElement).HasAttribute(prop.Tag))
                {
                    prop.Value = (node as XmlElement).GetAttribute(prop.Tag);
                }
            }
        }
    }
}
