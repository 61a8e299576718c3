/*
 * Drives a serial-port test instrument and turns its stored records into a tree of measurement
 * items. Detect opens each candidate port, writes a command and treats a reply containing F0 as
 * the instrument answering. DownloadMeasurements opens the port and then polls, while
 * port_DataReceived, raised on the serial port's event thread, steps _downloadstate through Init,
 * GetCount, GetData and Finish and fills _measurements with one raw line per record.
 * ProcessDownloadedData splits a data string into lines, hangs them under a fixed root, customer,
 * location and distribution chain, and has CAReadInMeasurement decode each line as two-character
 * hex cells. The port, speedcounter and _measurements are shared across these steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.ComponentModel;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Class: Product 'Chauvin Arnoux CA 6115N' (Device for testing electrical installations RCD's fault loops resistance and more)
    /// <para>Not fully documented, support is not finished</para>
    /// </summary>
    [Description("Chauvin Arnoux - CA6115N")]
    public class CA6115N : Instrument, IDownloadMeasurements, IDetectDevice, IDownloadMeasurementsRS232
    {
        /// <summary>
        /// One raw record string per stored measurement. port_DataReceived fills it slot by slot
        /// during a download, and ProcessDownloadedData overwrites it with the lines it splits from
        /// its input, so it holds whichever of the two ran last.
        /// </summary>
        private string[] _measurements = null;
        /// <summary>
        /// Candidate baud rates, tried from the last entry down to the first. With a single entry,
        /// every scan makes exactly one attempt, at 9600.
        /// </summary>
        private string[] baud = { "9600" };
        /// <summary>
        /// Wait in milliseconds after each command, parallel to baud. speedcounter indexes both
        /// arrays, so they must keep the same length.
        /// </summary>
        private int[] threadsleeptime = { 300 };
        /// <summary>
        /// Accumulates the text of successive DataReceived events until the current state finds the
        /// reply it waits for. Each state clears it once it has used a reply, so leftovers from one
        /// state do not match in the next.
        /// </summary>
        private string _datareceived = "";
        /// <summary>
        /// Null from the start of a download until the count reply is parsed. While it is null, the
        /// lifted comparison _currentrecord == _recordcount is false.
        /// </summary>
        private int? _recordcount = 0;
        /// <summary>
        /// Index of the next free slot in _measurements during GetData. It is also reported as
        /// progress through _eventArgs.Length after every received chunk.
        /// </summary>
        private int _currentrecord = 0;
        /// <summary>
        /// Index into baud and threadsleeptime that counts down during a scan. Detect leaves it on
        /// the working rate when the instrument answers and at -1 when every rate fails, and
        /// DownloadMeasurements reads it before resetting it.
        /// </summary>
        private int speedcounter = 0;
        private bool searchingforinstrument = true;
        /// <summary>
        /// Handshake between threads: DownloadMeasurements sets Init, port_DataReceived advances it
        /// on the serial event thread, the timeout tick sets InitFail, and the polling loops read
        /// it to decide whether to keep waiting.
        /// </summary>
        private CA6115N.DownloadState _downloadstate;
        /// <summary>
        /// The normal order is Init, GetCount, GetData (skipped when the count is zero), then
        /// Finish. InitFail is set only by inittimeout_Tick.
        /// </summary>
        private enum DownloadState { Init = 0, GetCount = 1, GetData = 2, Finish = 3, InitFail = -1 };

        /// <summary>
        /// Constructor
        /// </summary>
        public CA6115N()
        {
            // DeviceType also becomes the ID and description of the system root item and is copied
            // into DeviceInfo when Detect succeeds.
            DeviceBrand = InstrumentBrands.ChauvinArnoux;
            DeviceType = "CA6115N";

            // Registers the four item levels in the same order as the chain that
            // ProcessDownloadedData builds: customer, location, distribution, then one group per
            // record.
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Customer, Resources.Messages.CA6115N_Customer, typeof(CACustomerMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Location, Resources.Messages.CA6115N_Location, typeof(CALocationMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Distribution, Resources.Messages.CA6115N_Distribution, typeof(CADistributionMeasurementDataItem)));
            SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(MeasuredDataItemTypes.Group, Resources.Messages.CA6115N_Group, typeof(CAGroupMeasurementDataItem)));

            // Plain text files are offered for import and read as UTF-8.
            SupportedImportFileExtensions.Add(new SupportedImportFileExtension(Messages.Instrument_TextFiles, "txt", Encoding.UTF8));
        }

        /// <summary>
        /// Destructor, closes the COM port
        /// </summary>
        ~CA6115N()
        {
            // The finalizer runs on the garbage collector's finalizer thread, so it only closes
            // the port that is still referenced, if any.
            if (port != null)
            {
                port.Close();
            }
            // Dropping the reference after closing lets a second pass through this code find null
            // and skip the Close call.
            port = null;
        }

        #region class CASystemRootMeasurementDataItem : MeasurementDataItem
        /// <summary>
        /// CASystemRootMeasurementDataItem, extends MeasurementDataItem
        /// </summary>
        public class CASystemRootMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice">Measurement instrument</param>
            /// <param name="rawdata">rawdata</param>
            public CASystemRootMeasurementDataItem(Instrument measuringdevice, string rawdata)
            {
                // The root takes its identity from the instrument: ID and Descr are both
                // DeviceType. In ProcessDownloadedData the raw data is the whole downloaded text.
                _measuringdevice = measuringdevice;
                _id = measuringdevice.DeviceType;
                _descr = measuringdevice.DeviceType;
                _rawdata = rawdata;
                // Only the root item sets this flag; the other item classes keep their default of
                // false.
                _issystemroot = true;
            }

            /// <summary>
            /// GetXMLTag
            /// </summary>
            /// <returns>Empty string</returns>
            public override string GetXMLTag()
            {
                // The root writes no XML element of its own.
                return "";
            }
        }
        #endregion

        #region class CACustomerMeasurementDataItem : IMeasurementDataItem
        /// <summary>
        /// Class: CACumstomerDataItem, implementing CA6115N IMeasurementDataItem
        /// </summary>
        public class CACustomerMeasurementDataItem : IMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice">Measurement instrument</param>
            /// <param name="id">ID</param>
            /// <param name="descr">Description</param>
            /// <param name="parentitem">Parent item</param>
            /// <param name="rawdata">rawdata</param>
            public CACustomerMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                // The customer item is the first level below the root. ProcessDownloadedData
                // creates it with empty ID and description, so it acts as a placeholder level.
                _measuringdevice = measuringdevice;
                _id = id;
                _descr = descr;
                // Assigned through the property, not the field, so the setter also adds this item
                // to the parent's Childs list during construction.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// MeasuringDevice, measurement device used
            /// </summary>
            public Instrument MeasuringDevice
            {
                get { return _measuringdevice; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public string ID
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// Description
            /// </summary>
            public string Descr
            {
                get { return _descr; }
                set { _descr = value; }
            }

            /// <summary>
            /// Parent item
            /// </summary>
            public IMeasurementDataItem ParentItem
            {
                get { return _parentitem; }
                set
                {
                    // Reassigning the current parent does nothing, which keeps a child from being
                    // added twice to the same Childs list.
                    if (_parentitem != value)
                    {
                        // The item is detached from its old parent first, so it never appears in
                        // two parents' Childs at once.
                        if (_parentitem != null) { _parentitem.Childs.Remove(this); }
                        _parentitem = value;
                        // A null parent leaves the item detached; otherwise the parent's Childs
                        // gains this item, keeping both sides of the link in step.
                        if (_parentitem != null) { _parentitem.Childs.Add(this); }
                    }
                }
            }

            /// <summary>
            /// Child items
            /// </summary>
            public IMeasurementDataItems Childs
            {
                get { return _childs; }
            }

            /// <summary>
            /// Properties
            /// </summary>
            public List<Property> Properties
            {
                get { return _properties; }
            }

            /// <summary>
            /// Measurements
            /// </summary>
            public List<IReadInMeasurement> Measurements
            {
                get { return _measurements; }
            }

            /// <summary>
            /// rawdata
            /// </summary>
            public string RawData
            {
                get { return _rawdata; }
            }

            /// <summary>
            /// Whether it is a system root item
            /// </summary>
            public bool IsSystemRoot
            {
                get { return _issystemroot; }
            }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns>Type and ID and Descr</returns>
            public override string ToString()
            {
                // GetType is not virtual and returns the runtime type, so the text shows the
                // concrete class name, followed by ID and description in the form "Name : ID
                // (Descr)".
                return string.Format("{0} : {1} ({2})", new Object[] { base.GetType().Name, this.ID, this.Descr });
            }

            /// <summary>
            /// GetXMLTag
            /// </summary>
            /// <returns>Empty string</returns>
            public string GetXMLTag()
            {
                // Customer items write no XML element of their own.
                return "";
            }

            #region declarations
            protected Instrument _measuringdevice;
            protected string _id;
            protected string _descr;
            protected IMeasurementDataItem _parentitem;
            /// <summary>
            /// Each item gets its own child collection, filled only through the ParentItem setter
            /// of its children.
            /// </summary>
            protected IMeasurementDataItems _childs = new IMeasurementDataItems();
            protected string _rawdata;
            protected List<Property> _properties = new List<Property>();
            protected List<IReadInMeasurement> _measurements = new List<IReadInMeasurement>();
            protected bool _issystemroot = false;
            #endregion
        }
        #endregion

        #region class CALocationMeasurementDataItem : IMeasurementDataItem
        /// <summary>
        /// Class: CALocationDataItem, implementing IMeasurementDataItem
        /// </summary>
        public class CALocationMeasurementDataItem : IMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice">Measurement instrument</param>
            /// <param name="id">ID</param>
            /// <param name="descr">Description</param>
            /// <param name="parentitem">Parent item</param>
            /// <param name="rawdata">rawdata</param>
            public CALocationMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                // The location item is the second level below the root and, in
                // ProcessDownloadedData, takes the customer item as its parent with empty ID and
                // description.
                _measuringdevice = measuringdevice;
                _id = id;
                _descr = descr;
                // Going through the property registers this item in the parent's Childs list as
                // part of construction.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// MeasuringDevice, measurement device used
            /// </summary>
            public Instrument MeasuringDevice
            {
                get { return _measuringdevice; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public string ID
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// Description
            /// </summary>
            public string Descr
            {
                get { return _descr; }
                set { _descr = value; }
            }

            /// <summary>
            /// Parent item
            /// </summary>
            public IMeasurementDataItem ParentItem
            {
                get { return _parentitem; }
                set
                {
                    // Same parent-switch rule as the other item types: no change for the same
                    // parent, otherwise detach from the old and attach to the new.
                    if (_parentitem != value)
                    {
                        if (_parentitem != null) { _parentitem.Childs.Remove(this); }
                        _parentitem = value;
                        if (_parentitem != null) { _parentitem.Childs.Add(this); }
                    }
                }
            }

            /// <summary>
            /// Child items
            /// </summary>
            public IMeasurementDataItems Childs
            {
                get { return _childs; }
            }

            /// <summary>
            /// Properties
            /// </summary>
            public List<Property> Properties
            {
                get { return _properties; }
            }

            /// <summary>
            /// Measurements
            /// </summary>
            public List<IReadInMeasurement> Measurements
            {
                get { return _measurements; }
            }

            /// <summary>
            /// rawdata
            /// </summary>
            public string RawData
            {
                get { return _rawdata; }
            }

            /// <summary>
            /// Whether it is a system root item
            /// </summary>
            public bool IsSystemRoot
            {
                get { return _issystemroot; }
            }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns>Type and ID and Descr</returns>
            public override string ToString()
            {
                // Produces "ClassName : ID (Descr)" using the runtime type of the instance.
                return string.Format("{0} : {1} ({2})", new Object[] { base.GetType().Name, this.ID, this.Descr });
            }

            /// <summary>
            /// GetXMLTag
            /// </summary>
            /// <returns>Empty string</returns>
            public string GetXMLTag()
            {
                return "";
            }

            #region declarations
            protected Instrument _measuringdevice;
            protected string _id;
            protected string _descr;
            protected IMeasurementDataItem _parentitem;
            protected IMeasurementDataItems _childs = new IMeasurementDataItems();
            protected string _rawdata;
            protected List<Property> _properties = new List<Property>();
            protected List<IReadInMeasurement> _measurements = new List<IReadInMeasurement>();
            protected bool _issystemroot = false;
            #endregion
        }
        #endregion

        #region class CADistributionMeasurementDataItem : IMeasurementDataItem
        /// <summary>
        /// Class: CADistributionMeasurementDataItem, implementing CA6115N IMeasurementDataItem
        /// </summary>
        public class CADistributionMeasurementDataItem : IMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice">Measurement instrument</param>
            /// <param name="id">ID</param>
            /// <param name="descr">Description</param>
            /// <param name="parentitem">Parent item</param>
            /// <param name="rawdata">rawdata</param>
            public CADistributionMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                // The distribution item is the last fixed level; every group created in
                // ProcessDownloadedData is attached below it.
                _measuringdevice = measuringdevice;
                _id = id;
                _descr = descr;
                // The property setter adds the item to the location's Childs, so the chain root,
                // customer, location, distribution is linked as soon as each constructor returns.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// MeasuringDevice, measurement device used
            /// </summary>
            public Instrument MeasuringDevice
            {
                get { return _measuringdevice; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public string ID
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// Description
            /// </summary>
            public string Descr
            {
                get { return _descr; }
                set { _descr = value; }
            }

            /// <summary>
            /// Parent item
            /// </summary>
            public IMeasurementDataItem ParentItem
            {
                get { return _parentitem; }
                set
                {
                    // Unlinking from the old parent before linking to the new keeps each item in
                    // at most one Childs list.
                    if (_parentitem != value)
                    {
                        if (_parentitem != null) { _parentitem.Childs.Remove(this); }
                        _parentitem = value;
                        if (_parentitem != null) { _parentitem.Childs.Add(this); }
                    }
                }
            }

            /// <summary>
            /// Child items
            /// </summary>
            public IMeasurementDataItems Childs
            {
                get { return _childs; }
            }

            /// <summary>
            /// Properties
            /// </summary>
            public List<Property> Properties
            {
                get { return _properties; }
            }

            /// <summary>
            /// Measurements
            /// </summary>
            public List<IReadInMeasurement> Measurements
            {
                get { return _measurements; }
            }

            /// <summary>
            /// rawdata
            /// </summary>
            public string RawData
            {
                get { return _rawdata; }
            }

            /// <summary>
            /// Whether it is a system root item
            /// </summary>
            public bool IsSystemRoot
            {
                get { return _issystemroot; }
            }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns>Type and ID and Descr</returns>
            public override string ToString()
            {
                // Formats as "ClassName : ID (Descr)", with the runtime class name.
                return string.Format("{0} : {1} ({2})", new Object[] { base.GetType().Name, this.ID, this.Descr });
            }

            /// <summary>
            /// GetXMLTag
            /// </summary>
            /// <returns>Empty string</returns>
            public string GetXMLTag()
            {
                return "";
            }

            #region declarations
            protected Instrument _measuringdevice;
            protected string _id;
            protected string _descr;
            protected IMeasurementDataItem _parentitem;
            protected IMeasurementDataItems _childs = new IMeasurementDataItems();
            protected string _rawdata;
            protected List<Property> _properties = new List<Property>();
            protected List<IReadInMeasurement> _measurements = new List<IReadInMeasurement>();
            protected bool _issystemroot = false;
            #endregion
        }
        #endregion

        #region class CAMeasurementDataItem : IMeasurementDataItem
        /// <summary>
        /// Class: CADataItem, implementing IMeasurementDataItem
        /// </summary>
        public abstract class CAMeasurementDataItem : IMeasurementDataItem
        {
            /// <summary>
            /// MeasuringDevice, measurement device used
            /// </summary>
            public Instrument MeasuringDevice
            {
                // Shared implementation for item types that only differ in their XML tag;
                // subclasses fill the protected fields directly in their constructors.
                get { return _measuringdevice; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public string ID
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// Description
            /// </summary>
            public string Descr
            {
                get { return _descr; }
                set { _descr = value; }
            }

            /// <summary>
            /// Parent item
            /// </summary>
            public IMeasurementDataItem ParentItem
            {
                get { return _parentitem; }
                set
                {
                    // A subclass constructor that assigns ParentItem through this setter is added
                    // to the parent's Childs; writing _parentitem directly would skip that step.
                    if (_parentitem != value)
                    {
                        if (_parentitem != null) { _parentitem.Childs.Remove(this); }
                        _parentitem = value;
                        if (_parentitem != null) { _parentitem.Childs.Add(this); }
                    }
                }
            }

            /// <summary>
            /// Child items
            /// </summary>
            public IMeasurementDataItems Childs
            {
                get { return _childs; }
            }

            /// <summary>
            /// Properties
            /// </summary>
            public List<Property> Properties
            {
                get { return _properties; }
            }

            /// <summary>
            /// Measurements
            /// </summary>
            public List<IReadInMeasurement> Measurements
            {
                get { return _measurements; }
            }

            /// <summary>
            /// rawdata
            /// </summary>
            public string RawData
            {
                get { return _rawdata; }
            }

            /// <summary>
            /// Whether it is a system root item
            /// </summary>
            public bool IsSystemRoot
            {
                get { return _issystemroot; }
            }

            /// <summary>
            /// ToString
            /// </summary>
            /// <returns>Type and ID and Descr</returns>
            public override string ToString()
            {
                // Because GetType returns the runtime type, subclasses show their own class name
                // here without overriding ToString.
                return string.Format("{0} : {1} ({2})", new Object[] { base.GetType().Name, this.ID, this.Descr });
            }

            /// <summary>
            /// GetXMLTag
            /// </summary>
            /// <returns>Empty string</returns>
            public abstract string GetXMLTag();

            #region declarations
            /// <summary>
            /// The fields are protected so subclass constructors can set them; only ID and Descr
            /// have public setters.
            /// </summary>
            protected Instrument _measuringdevice;
            protected string _id;
            protected string _descr;
            protected IMeasurementDataItem _parentitem;
            protected IMeasurementDataItems _childs = new IMeasurementDataItems();
            protected string _rawdata;
            protected List<Property> _properties = new List<Property>();
            protected List<IReadInMeasurement> _measurements = new List<IReadInMeasurement>();
            protected bool _issystemroot = false;
            #endregion

        }
        #endregion

        #region class CAGroupMeasurementDataItem : CAMeasurementDataItem
        /// <summary>
        /// Class: CAGroupMeasurementDataItem, extends CADataItem
        /// </summary>
        public class CAGroupMeasurementDataItem : CAMeasurementDataItem
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measuringdevice">Measurement instrument</param>
            /// <param name="id">ID</param>
            /// <param name="descr">Description</param>
            /// <param name="parentitem">Parent item</param>
            /// <param name="rawdata">rawdata</param>
            public CAGroupMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                // Group items stand for one downloaded record. ProcessDownloadedData passes the
                // record index as ID and description, and the measurement parser later replaces
                // both with the record's code number.
                _measuringdevice = measuringdevice;
                _id = id;
                _descr = descr;
                // Setting the parent through the property attaches the group to the distribution
                // item's Childs.
                ParentItem = parentitem;
                _rawdata = rawdata;
            }

            /// <summary>
            /// GetXMLTag
            /// </summary>
            /// <returns>Empty string</returns>
            public override string GetXMLTag()
            {
                // Group items write no XML element of their own.
                return "";
            }
        }
        #endregion

        #region class CAReadInMeasurement : IReadInMeasurement
        /// <summary>
        /// Class: CAReadInMeasurement, implementing CA6115N IReadInMeasurement
        /// </summary>
        public class CAReadInMeasurement : IReadInMeasurement
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measurementdataitem">Measurement data item</param>
            /// <param name="id">ID</param>
            /// <param name="descr">Description</param>
            /// <param name="note">Note</param>
            /// <param name="rawdata">rawdata</param>
            public CAReadInMeasurement(IMeasurementDataItem measurementdataitem, string id, string descr, string note, string rawdata)
            {
                // The fields are assigned before SetValues runs, because SetValues reads
                // MeasurementDataItem to find the instrument and to rename the group item.
                _measurementdataitem = measurementdataitem;
                _id = id;
                _descr = descr;
                _note = note;
                _rawdata = rawdata;

                // Parsing happens inside the constructor, so by the time it returns, Values is
                // filled and the parent item's ID and Descr may already be the code number.
                SetValues(rawdata);
            }

            /// <summary>
            /// MeasurementDataItem, parent item
            /// </summary>
            public IMeasurementDataItem MeasurementDataItem
            {
                // The owning group item; SetValues writes that item's ID and Descr at the end of a
                // successful parse.
                get { return _measurementdataitem; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public string ID
            {
                get { return _id; }
            }

            /// <summary>
            /// Description
            /// </summary>
            public string Descr
            {
                get { return _descr; }
            }

            /// <summary>
            /// Note
            /// </summary>
            public string Note
            {
                get { return _note; }
            }

            /// <summary>
            /// Testdate
            /// </summary>
            public DateTime Testdate
            {
                // Set by SetValues from cells 4 to 9, or to the current time when those cells do
                // not form a valid date and time.
                get { return _testdate; }
                set { _testdate = value; }
            }

            /// <summary>
            /// Inspector
            /// </summary>
            public string Inspector
            {
                get { return _inspector; }
            }

            /// <summary>
            /// Completed, returns null if unknown
            /// </summary>
            public bool? Completed
            {
                get { return _completed; }
            }

            /// <summary>
            /// Passed: 0=unknown; 1=passed; 2=not passed
            /// </summary>
            public int Passed
            {
                get
                {
                    // SetValues sets _passed to null after a successful parse, so a parsed
                    // measurement reports 0 here.
                    if (_passed == null)
                    {
                        return 0;
                    }
                    else if (_passed == false)
                    {
                        // An explicit false maps to 2; null has already been handled above, so the
                        // last branch covers true.
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }

            /// <summary>
            /// rawdata
            /// </summary>
            public string RawData
            {
                get { return _rawdata; }
            }

            /// <summary>
            /// Parameters
            /// </summary>
            public List<IReadInMeasurementParameter> Parameters
            {
                get { return _parameters; }
            }

            /// <summary>
            /// Values
            /// </summary>
            public List<IReadInMeasurementValue> Values
            {
                get { return _values; }
            }

            /// <summary>
            /// Verifications
            /// </summary>
            public List<IReadInMeasurementVerification> Verifications
            {
                get { return _verifications; }
            }

            /// <summary>
            /// Get values from the rawdata and set these
            /// </summary>
            /// <param name="rawdata">rawdata</param>
            public void SetValues(string rawdata)
            {
                // Every step is inside one try with an empty catch: a record that is too short or
                // holds a bad hex cell keeps the values added before the failing step, and the
                // constructor still returns normally.
                try
                {
                    Instrument measuringdevice = null;
                    // The layout texts come from the instrument that owns the parent item when
                    // there is one.
                    if (this.MeasurementDataItem != null && this.MeasurementDataItem.MeasuringDevice != null)
                    {
                        measuringdevice = this.MeasurementDataItem.MeasuringDevice;
                    }
                    else
                    {
                        // Without an owning instrument, a fresh instance supplies GetLayOutItem,
                        // so a measurement can be parsed outside a download.
                        measuringdevice = new CA6115N();
                    }
                    // The same variable is reused for each new value; every block creates a fresh
                    // object before adding it to Values.
                    CAReadInMeasurementValue value = null;

                    //Build array for cells
                    string[] splitarray = new String[(rawdata.Length / 2)];
                    // The record is cut into two-character cells; an odd trailing character is
                    // dropped. For example "0A1F3" gives two cells, "0A" and "1F". All later
                    // indexes refer to these cells.
                    for (int i = 0; i <= ((rawdata.Length / 2) - 1); i++)
                    {
                        // Cell i starts at character 2 × i; the first cell starts at 0.
                        splitarray[i] = rawdata.Substring((i == 0 ? 0 : i * 2), 2);
                    }

                    // Test date and time variables are contained in cells
                    // Date: yy/mm/dd 4 - 6
                    // Time: hh:mm:ss 7 - 9
                    try
                    {
                        // Cells are parsed as decimal, not hex. The year cell has "20" put in
                        // front, so only years 2000 to 2099 can be read, and any cell with a hex
                        // letter or an out-of-range part makes the constructor throw and falls
                        // back to the current time.
                        Testdate = new DateTime(int.Parse("20" + splitarray[4]), int.Parse(splitarray[5]), int.Parse(splitarray[6]), int.Parse(splitarray[7]), int.Parse(splitarray[8]), int.Parse(splitarray[9]));
                    }
                    catch
                    {
                        //No valid datetime given
                        Testdate = DateTime.Now;
                    }

                    //Test Function type
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_TestFunction, splitarray[0].Substring(0, 1));
                    // The first hex digit of cell 0 picks the test function. The comparison is
                    // case-sensitive, so a lowercase "a" goes to the default branch. The ID chosen
                    // here is what ItemExists(571) and ItemExists(572) test later.
                    switch (splitarray[0].Substring(0, 1))
                    {
                        // A two-character cell always yields a one-character prefix, so in
                        // practice "0" and the default branch are the ones that lead to 562.
                        case "":
                            value.ID = 562; value.Value = measuringdevice.GetLayOutItem(562);
                            break;
                        case "0":
                            value.ID = 562; value.Value = measuringdevice.GetLayOutItem(562);
                            break;
                        case "1":
                            value.ID = 563; value.Value = measuringdevice.GetLayOutItem(563);
                            break;
                        case "2":
                            value.ID = 564; value.Value = measuringdevice.GetLayOutItem(564);
                            break;
                        case "3":
                            value.ID = 565; value.Value = measuringdevice.GetLayOutItem(565);
                            break;
                        case "4":
                            value.ID = 566; value.Value = measuringdevice.GetLayOutItem(566);
                            break;
                        case "5":
                            value.ID = 567; value.Value = measuringdevice.GetLayOutItem(567);
                            break;
                        case "6":
                            value.ID = 568; value.Value = measuringdevice.GetLayOutItem(568);
                            break;
                        case "7":
                            value.ID = 569; value.Value = measuringdevice.GetLayOutItem(569);
                            break;
                        case "8":
                            value.ID = 570; value.Value = measuringdevice.GetLayOutItem(570);
                            break;
                        case "9":
                            value.ID = 571; value.Value = measuringdevice.GetLayOutItem(571);
                            break;
                        case "A":
                            value.ID = 572; value.Value = measuringdevice.GetLayOutItem(572);
                            break;
                        case "B":
                            value.ID = 573; value.Value = measuringdevice.GetLayOutItem(573);
                            break;
                        case "C":
                            value.ID = 574; value.Value = measuringdevice.GetLayOutItem(574);
                            break;
                        case "D":
                            value.ID = 575; value.Value = measuringdevice.GetLayOutItem(575);
                            break;
                        case "E":
                            value.ID = 576; value.Value = measuringdevice.GetLayOutItem(576);
                            break;
                        case "F":
                            value.ID = 577; value.Value = measuringdevice.GetLayOutItem(577);
                            break;
                        // Any digit not listed, including lowercase hex letters, falls back to the
                        // same ID as "0".
                        default:
                            //unknown; default to 'Undefined'          
                            value.ID = 562; value.Value = measuringdevice.GetLayOutItem(562);
                            break;
                    }
                    // The test-function value is added first; the later label choices for
                    // frequency and impedance values search Values for its ID.
                    Values.Add(value);

                    //Connector status
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_ConnectorStatus, splitarray[2].ToString().Substring(0, 1));
                    // Cell 2 holds the connector status. Its first character selects the entry;
                    // only when that is "0" does the second character matter.
                    switch (splitarray[2].ToString().Substring(0, 1))
                    {
                        case "0":
                            // For a first character of "0", second characters "0", "1" and "2"
                            // give 585, 586 and 587. Any other second character, such as in "05",
                            // leaves ID 0 and the raw first character "0" as the value.
                            if (splitarray[2].ToString().Substring(1, 1).Equals("0", StringComparison.OrdinalIgnoreCase)) { value.ID = 585; value.Value = measuringdevice.GetLayOutItem(585); }
                            if (splitarray[2].ToString().Substring(1, 1).Equals("1", StringComparison.OrdinalIgnoreCase)) { value.ID = 586; value.Value = measuringdevice.GetLayOutItem(586); }
                            if (splitarray[2].ToString().Substring(1, 1).Equals("2", StringComparison.OrdinalIgnoreCase)) { value.ID = 587; value.Value = measuringdevice.GetLayOutItem(587); }
                            break;
                        case "1":
                            // First characters "1" to "7" map to IDs in descending order, 584 down
                            // to 578. Characters outside the list leave ID 0 and the raw
                            // character.
                            value.ID = 584; value.Value = measuringdevice.GetLayOutItem(584);
                            break;
                        case "2":
                            value.ID = 583; value.Value = measuringdevice.GetLayOutItem(583);
                            break;
                        case "3":
                            value.ID = 582; value.Value = measuringdevice.GetLayOutItem(582);
                            break;
                        case "4":
                            value.ID = 581; value.Value = measuringdevice.GetLayOutItem(581);
                            break;
                        case "5":
                            value.ID = 580; value.Value = measuringdevice.GetLayOutItem(580);
                            break;
                        case "6":
                            value.ID = 579; value.Value = measuringdevice.GetLayOutItem(579);
                            break;
                        case "7":
                            value.ID = 578; value.Value = measuringdevice.GetLayOutItem(578);
                            break;
                    }
                    // The connector status value is added even when no branch matched, carrying ID
                    // 0.
                    Values.Add(value);

                    //Testdate
                    value = new CAReadInMeasurementValue(this, 588, measuringdevice.GetLayOutItem(588), Testdate.ToString("dd-MM-yyyy HH:mm:ss"));
                    // The date is formatted as day-month-year with 24-hour time, whether it came
                    // from the record or from the current-time fallback.
                    value.Value = Testdate.ToString("dd-MM-yyyy HH:mm:ss");
                    Values.Add(value);

                    //Visual check
                    value = new CAReadInMeasurementValue(this, 590, measuringdevice.GetLayOutItem(590), splitarray[10]);
                    value.Value = splitarray[10];
                    Values.Add(value);

                    //Code number
                    value = new CAReadInMeasurementValue(this, 591, measuringdevice.GetLayOutItem(591), GetNumber(splitarray[11] + splitarray[12] + splitarray[13] + splitarray[14]).ToString());
                    // Cells 11 to 14 form an eight-digit hex number. For example "0000002A" gives
                    // 42. At the end of SetValues this text becomes the group item's ID and
                    // description, which is how records are grouped.
                    value.Value = GetNumber(splitarray[11] + splitarray[12] + splitarray[13] + splitarray[14]).ToString();
                    Values.Add(value);

                    //Circuit impedance	
                    if (GetFloatingPointNumber(splitarray[16] + splitarray[17] + splitarray[18] + splitarray[19]) != "NaN")
                    {
                        // Each reading is added only when its four cells convert; a conversion
                        // failure returns the text "NaN" and the reading is omitted rather than
                        // stored empty.
                        value = new CAReadInMeasurementValue(this, 592, measuringdevice.GetLayOutItem(592), GetFloatingPointNumber(splitarray[16] + splitarray[17] + splitarray[18] + splitarray[19]));
                        value.Value = GetFloatingPointNumber(splitarray[16] + splitarray[17] + splitarray[18] + splitarray[19]);
                        Values.Add(value);
                    }
                    //Loop impedance	
                    if (GetFloatingPointNumber(splitarray[20] + splitarray[21] + splitarray[22] + splitarray[23]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 593, measuringdevice.GetLayOutItem(593), GetFloatingPointNumber(splitarray[20] + splitarray[21] + splitarray[22] + splitarray[23]));
                        value.Value = GetFloatingPointNumber(splitarray[20] + splitarray[21] + splitarray[22] + splitarray[23]);
                        Values.Add(value);
                    }
                    //Fault current	
                    if (GetFloatingPointNumber(splitarray[24] + splitarray[25] + splitarray[26] + splitarray[27]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 594, measuringdevice.GetLayOutItem(594), GetFloatingPointNumber(splitarray[24] + splitarray[25] + splitarray[26] + splitarray[27]));
                        value.Value = GetFloatingPointNumber(splitarray[24] + splitarray[25] + splitarray[26] + splitarray[27]);
                        Values.Add(value);
                    }
                    //Prospective fault current	
                    if (GetFloatingPointNumber(splitarray[28] + splitarray[29] + splitarray[30] + splitarray[31]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 595, measuringdevice.GetLayOutItem(595), GetFloatingPointNumber(splitarray[28] + splitarray[29] + splitarray[30] + splitarray[31]));
                        value.Value = GetFloatingPointNumber(splitarray[28] + splitarray[29] + splitarray[30] + splitarray[31]);
                        Values.Add(value);
                    }
                    //Load volts drop	
                    if (GetFloatingPointNumber(splitarray[38] + splitarray[39] + splitarray[40] + splitarray[41]) != "NaN")
                    {
                        // Cells 32 to 37 are not read; the load volts drop comes from cells 38 to
                        // 41.
                        value = new CAReadInMeasurementValue(this, 596, measuringdevice.GetLayOutItem(596), GetFloatingPointNumber(splitarray[38] + splitarray[39] + splitarray[40] + splitarray[41]));
                        value.Value = GetFloatingPointNumber(splitarray[38] + splitarray[39] + splitarray[40] + splitarray[41]);
                        Values.Add(value);
                    }

                    //RCD options
                    string binaryString;
                    // Reused for each bit field decoded from the option byte below.
                    uint int32;

                    //Convert 2 digit hex value to binary value, add leading 0's			
                    binaryString = System.Convert.ToString((long)System.Convert.ToUInt32(splitarray[42], 16), 2);
                    int stringlen = binaryString.Length;
                    // Pads to eight characters so fixed positions address fixed bits. For example
                    // "A3" is 163, which is "10100011"; a value of 5 gives "101", padded to
                    // "00000101".
                    for (int i = 0; i < 8 - stringlen; i++)
                    {
                        binaryString = "0" + binaryString;
                    }

                    // The unpadded binary text is the raw data and stays as the value when the
                    // three-bit field is 0 or 7, since no case handles those; the ID is then 0.
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_RCDOptions + ": " + Messages.CA6115N_CurrentFactor, System.Convert.ToString((long)System.Convert.ToUInt32(splitarray[42], 16), 2));
                    // The last three characters hold the current factor. For "10100011" that is
                    // "011", which is 3, so ID 606 is chosen.
                    int32 = System.Convert.ToUInt32(binaryString.Substring(5, 3), 2);
                    switch (int32)
                    {
                        case 1: value.ID = 604; value.Value = measuringdevice.GetLayOutItem(604); break;
                        case 2: value.ID = 605; value.Value = measuringdevice.GetLayOutItem(605); break;
                        case 3: value.ID = 606; value.Value = measuringdevice.GetLayOutItem(606); break;
                        case 4: value.ID = 607; value.Value = measuringdevice.GetLayOutItem(607); break;
                        case 5: value.ID = 608; value.Value = measuringdevice.GetLayOutItem(608); break;
                        case 6: value.ID = 609; value.Value = measuringdevice.GetLayOutItem(609); break;
                    }
                    Values.Add(value);

                    // Characters 2 to 4 hold the mode field. For "10100011" that is "100", which
                    // is 4, so ID 603. A field of 0, 5, 6 or 7 leaves ID 0 and the decimal field
                    // value as the text.
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_RCDOptions + ": " + Messages.CA6115N_MODCurrentMode, System.Convert.ToUInt32(binaryString.Substring(2, 3), 2).ToString());
                    int32 = System.Convert.ToUInt32(binaryString.Substring(2, 3), 2);
                    switch (int32)
                    {
                        case 1: value.ID = 600; value.Value = measuringdevice.GetLayOutItem(600); break;
                        case 2: value.ID = 601; value.Value = measuringdevice.GetLayOutItem(601); break;
                        case 3: value.ID = 602; value.Value = measuringdevice.GetLayOutItem(602); break;
                        case 4: value.ID = 603; value.Value = measuringdevice.GetLayOutItem(603); break;
                    }
                    Values.Add(value);

                    // Character 1 is a single flag bit; both of its values are mapped, so this
                    // entry always gets a layout ID.
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_RCDOptions + ": " + Messages.CA6115N_SwitchState, System.Convert.ToUInt32(binaryString.Substring(1, 1), 2).ToString());
                    int32 = System.Convert.ToUInt32(binaryString.Substring(1, 1), 2);
                    switch (int32)
                    {
                        case 0: value.ID = 598; value.Value = measuringdevice.GetLayOutItem(598); break;
                        case 1: value.ID = 599; value.Value = measuringdevice.GetLayOutItem(599); break;
                    }
                    Values.Add(value);

                    // The leading bit selects between the two values 25 and 50. For "10100011" the
                    // bit is 1, giving "50".
                    value = new CAReadInMeasurementValue(this, 597, measuringdevice.GetLayOutItem(597), System.Convert.ToUInt32(binaryString.Substring(0, 1), 2).ToString());
                    int32 = System.Convert.ToUInt32(binaryString.Substring(0, 1), 2);
                    switch (int32)
                    {
                        case 0: value.Value = ("25"); break;
                        case 1: value.Value = ("50"); break;
                    }
                    Values.Add(value);


                    // Cell 43 is read as hex; 0, 1 and 2 map to layout IDs 610 to 612, and any
                    // other number keeps ID 0 with the decimal number as the text.
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_RSOptions, System.Convert.ToInt32(splitarray[43], 16).ToString());
                    int int16 = System.Convert.ToInt32(splitarray[43], 16);
                    switch (int16)
                    {
                        case 0: value.ID = 610; value.Value = measuringdevice.GetLayOutItem(610); break;
                        case 1: value.ID = 611; value.Value = measuringdevice.GetLayOutItem(611); break;
                        case 2: value.ID = 612; value.Value = measuringdevice.GetLayOutItem(612); break;
                    }
                    Values.Add(value);

                    // Cell 44 is read as hex; 0, 1 and 2 are shown as 100, 250 and 500, and any
                    // other number keeps its decimal form.
                    value = new CAReadInMeasurementValue(this, 613, measuringdevice.GetLayOutItem(613), System.Convert.ToInt32(splitarray[44], 16).ToString());
                    int int16_1 = System.Convert.ToInt32(splitarray[44], 16);
                    switch (int16_1)
                    {
                        case 0: value.Value = ("100"); break;
                        case 1: value.Value = ("250"); break;
                        case 2: value.Value = ("500"); break;
                    }
                    Values.Add(value);


                    //Testvoltage	
                    if (GetFloatingPointNumber(splitarray[46] + splitarray[47] + splitarray[48] + splitarray[49]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 614, measuringdevice.GetLayOutItem(614), GetFloatingPointNumber(splitarray[46] + splitarray[47] + splitarray[48] + splitarray[49]));
                        value.Value = GetFloatingPointNumber(splitarray[46] + splitarray[47] + splitarray[48] + splitarray[49]);
                        Values.Add(value);
                    }

                    //Testfrequency	
                    if (GetFloatingPointNumber(splitarray[50] + splitarray[51] + splitarray[52] + splitarray[53]) != "NaN")
                    {
                        // Built with ID 0 and a placeholder description; both are set below from
                        // the test function found earlier.
                        value = new CAReadInMeasurementValue(this, 0, "0", GetFloatingPointNumber(splitarray[50] + splitarray[51] + splitarray[52] + splitarray[53]));
                        // The label depends on the test function: ID 571 was assigned for function
                        // digit "9" and 572 for "A"; any other function takes the third label.
                        if (ItemExists(571))
                        {
                            value.ID = 834; value.Descr = measuringdevice.GetLayOutItem(834);
                        }
                        else if (ItemExists(572))
                        {
                            value.ID = 615; value.Descr = measuringdevice.GetLayOutItem(615);
                        }
                        else
                        {
                            value.ID = 835; value.Descr = measuringdevice.GetLayOutItem(835);
                        }

                        value.Value = GetFloatingPointNumber(splitarray[50] + splitarray[51] + splitarray[52] + splitarray[53]);
                        Values.Add(value);
                    }


                    //Insulation resistance	
                    if (GetFloatingPointNumber(splitarray[54] + splitarray[55] + splitarray[56] + splitarray[57]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 616, measuringdevice.GetLayOutItem(616), GetFloatingPointNumber(splitarray[54] + splitarray[55] + splitarray[56] + splitarray[57]));
                        // The raw data keeps the unscaled number while the shown value is divided
                        // by one million. For example 2500000 becomes 2.5.
                        value.Value = GetFloatingPointNumber(splitarray[54] + splitarray[55] + splitarray[56] + splitarray[57], Units.Mega);
                        Values.Add(value);
                    }
                    //Residual current rating	
                    if (GetFloatingPointNumber(splitarray[58] + splitarray[59] + splitarray[60] + splitarray[61]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 617, measuringdevice.GetLayOutItem(617), GetFloatingPointNumber(splitarray[58] + splitarray[59] + splitarray[60] + splitarray[61]));
                        value.Value = GetFloatingPointNumber(splitarray[58] + splitarray[59] + splitarray[60] + splitarray[61]);
                        Values.Add(value);

                    }
                    // Status cells 62 to 67 are read as text, not as hex; each is trimmed before
                    // comparison.
                    value = new CAReadInMeasurementValue(this, 618, measuringdevice.GetLayOutItem(618), splitarray[62]);
                    // The two-character cells "00", "01" and "02" map to fail, OK and unknown.
                    // Any other cell is stored verbatim.
                    if (splitarray[62].Trim().Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Fail);
                    }
                    else if (splitarray[62].Trim().Equals("01", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_OK);
                    }
                    else if (splitarray[62].Trim().Equals("02", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Unknown);
                    }
                    else
                    {
                        // Any other cell text, for example "FF", is stored exactly as read.
                        value.Value = (splitarray[62]);
                    }
                    Values.Add(value);

                    //Touch voltage UL1N
                    if (GetFloatingPointNumber(splitarray[68] + splitarray[69] + splitarray[70] + splitarray[71]) != "NaN")
                    {
                        // The touch voltage readings alternate with the status entries built from
                        // cells 63 to 67, so in Values each reading is followed by a status.
                        value = new CAReadInMeasurementValue(this, 624, measuringdevice.GetLayOutItem(624), GetFloatingPointNumber(splitarray[68] + splitarray[69] + splitarray[70] + splitarray[71]));
                        value.Value = GetFloatingPointNumber(splitarray[68] + splitarray[69] + splitarray[70] + splitarray[71]);
                        // This reading is also flagged for use as a distribution-level value.
                        value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_U_L1N;
                        Values.Add(value);
                    }
                    // Cell 63 uses the same 00, 01 and 02 mapping as cell 62.
                    value = new CAReadInMeasurementValue(this, 619, measuringdevice.GetLayOutItem(619), splitarray[63]);
                    if (splitarray[63].Trim().Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Fail);
                    }
                    else if (splitarray[63].Trim().Equals("01", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_OK);
                    }
                    else if (splitarray[63].Trim().Equals("02", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Unknown);
                    }
                    else
                    {
                        value.Value = (splitarray[63]);
                    }
                    Values.Add(value);

                    //Touch voltage UL2N
                    if (GetFloatingPointNumber(splitarray[72] + splitarray[73] + splitarray[74] + splitarray[75]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 625, measuringdevice.GetLayOutItem(625), GetFloatingPointNumber(splitarray[72] + splitarray[73] + splitarray[74] + splitarray[75]));
                        value.Value = GetFloatingPointNumber(splitarray[72] + splitarray[73] + splitarray[74] + splitarray[75]);
                        Values.Add(value);
                    }
                    // Cell 64 uses the same 00, 01 and 02 mapping.
                    value = new CAReadInMeasurementValue(this, 620, measuringdevice.GetLayOutItem(620), splitarray[64]);
                    if (splitarray[64].Trim().Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Fail);
                    }
                    else if (splitarray[64].Trim().Equals("01", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_OK);
                    }
                    else if (splitarray[64].Trim().Equals("02", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Unknown);
                    }
                    else
                    {
                        value.Value = (splitarray[64]);
                    }
                    Values.Add(value);

                    //Touch voltage UL3N
                    if (GetFloatingPointNumber(splitarray[76] + splitarray[77] + splitarray[78] + splitarray[79]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 626, measuringdevice.GetLayOutItem(626), GetFloatingPointNumber(splitarray[76] + splitarray[77] + splitarray[78] + splitarray[79]));
                        value.Value = GetFloatingPointNumber(splitarray[76] + splitarray[77] + splitarray[78] + splitarray[79]);
                        Values.Add(value);
                    }
                    // Cell 65 uses the same 00, 01 and 02 mapping.
                    value = new CAReadInMeasurementValue(this, 621, measuringdevice.GetLayOutItem(621), splitarray[65]);
                    if (splitarray[65].Trim().Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Fail);
                    }
                    else if (splitarray[65].Trim().Equals("01", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_OK);
                    }
                    else if (splitarray[65].Trim().Equals("02", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Unknown);
                    }
                    else
                    {
                        value.Value = (splitarray[65]);
                    }
                    Values.Add(value);

                    //Fault current IL1
                    if (GetFloatingPointNumber(splitarray[80] + splitarray[81] + splitarray[82] + splitarray[83]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 627, measuringdevice.GetLayOutItem(627), GetFloatingPointNumber(splitarray[80] + splitarray[81] + splitarray[82] + splitarray[83]));
                        value.Value = GetFloatingPointNumber(splitarray[80] + splitarray[81] + splitarray[82] + splitarray[83]);
                        // The first fault current reading is flagged as a distribution-level
                        // value; the other two phases are not.
                        value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_I_L1;
                        Values.Add(value);
                    }
                    // Cell 66 uses the same 00, 01 and 02 mapping.
                    value = new CAReadInMeasurementValue(this, 622, measuringdevice.GetLayOutItem(622), splitarray[66]);
                    if (splitarray[66].Trim().Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Fail);
                    }
                    else if (splitarray[66].Trim().Equals("01", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_OK);
                    }
                    else if (splitarray[66].Trim().Equals("02", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Unknown);
                    }
                    else
                    {
                        value.Value = (splitarray[66]);
                    }
                    Values.Add(value);

                    //Fault current IL2
                    if (GetFloatingPointNumber(splitarray[84] + splitarray[85] + splitarray[86] + splitarray[87]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 628, measuringdevice.GetLayOutItem(628), GetFloatingPointNumber(splitarray[84] + splitarray[85] + splitarray[86] + splitarray[87]));
                        value.Value = GetFloatingPointNumber(splitarray[84] + splitarray[85] + splitarray[86] + splitarray[87]);
                        Values.Add(value);
                    }
                    // Cell 67 uses the same 00, 01 and 02 mapping.
                    value = new CAReadInMeasurementValue(this, 623, measuringdevice.GetLayOutItem(623), splitarray[67]);
                    if (splitarray[67].Trim().Equals("00", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Fail);
                    }
                    else if (splitarray[67].Trim().Equals("01", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_OK);
                    }
                    else if (splitarray[67].Trim().Equals("02", StringComparison.OrdinalIgnoreCase))
                    {
                        value.Value = (Messages.Result_Unknown);
                    }
                    else
                    {
                        value.Value = (splitarray[67]);
                    }
                    Values.Add(value);

                    //Fault current IL3
                    if (GetFloatingPointNumber(splitarray[88] + splitarray[89] + splitarray[90] + splitarray[91]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 629, measuringdevice.GetLayOutItem(629), GetFloatingPointNumber(splitarray[88] + splitarray[89] + splitarray[90] + splitarray[91]));
                        value.Value = GetFloatingPointNumber(splitarray[88] + splitarray[89] + splitarray[90] + splitarray[91]);
                        Values.Add(value);
                    }
                    // From cell 92 on, status cells are decoded as bit fields by GetStatus. A cell
                    // that is not valid hex throws there and ends parsing through the outer catch.
                    value = new CAReadInMeasurementValue(this, 630, measuringdevice.GetLayOutItem(630), splitarray[92]);
                    // GetStatus returns OK, Unknown or an empty text; it never returns a fail
                    // result.
                    value.Value = (GetStatus(splitarray[92]));
                    Values.Add(value);

                    //Continuity of PE and protective bonding conductors status
                    if (GetFloatingPointNumber(splitarray[106] + splitarray[107] + splitarray[108] + splitarray[109]) != "NaN")
                    {
                        // Cells 94 to 105 are used only as status cells; the matching readings
                        // start at cell 106.
                        value = new CAReadInMeasurementValue(this, 643, measuringdevice.GetLayOutItem(643), GetFloatingPointNumber(splitarray[106] + splitarray[107] + splitarray[108] + splitarray[109]));
                        value.Value = GetFloatingPointNumber(splitarray[106] + splitarray[107] + splitarray[108] + splitarray[109]);
                        Values.Add(value);
                    }
                    // Cell 93 is decoded by GetStatus.
                    value = new CAReadInMeasurementValue(this, 631, measuringdevice.GetLayOutItem(631), splitarray[93]);
                    value.Value = (GetStatus(splitarray[93]));
                    Values.Add(value);

                    //Residual current I	
                    if (GetFloatingPointNumber(splitarray[110] + splitarray[111] + splitarray[112] + splitarray[113]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 644, measuringdevice.GetLayOutItem(644), GetFloatingPointNumber(splitarray[110] + splitarray[111] + splitarray[112] + splitarray[113]));
                        // This reading is flagged as a group-level value as well as being listed.
                        value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I;
                        // Scaled by 1000 for display. For example 0.03 is shown as 30, while the
                        // raw data keeps 0.03.
                        value.Value = GetFloatingPointNumber(splitarray[110] + splitarray[111] + splitarray[112] + splitarray[113], Units.Milli);
                        Values.Add(value);
                    }
                    value = new CAReadInMeasurementValue(this, 632, measuringdevice.GetLayOutItem(632), splitarray[94]);
                    value.Value = (GetStatus(splitarray[94]));
                    Values.Add(value);

                    //Residual current T	
                    if (GetFloatingPointNumber(splitarray[114] + splitarray[115] + splitarray[116] + splitarray[117]) != "NaN")
                    {
                        // Same handling as the previous residual current: group-level flag and a
                        // scale of 1000 for the shown value.
                        value = new CAReadInMeasurementValue(this, 645, measuringdevice.GetLayOutItem(645), GetFloatingPointNumber(splitarray[114] + splitarray[115] + splitarray[116] + splitarray[117]));
                        value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T;
                        value.Value = GetFloatingPointNumber(splitarray[114] + splitarray[115] + splitarray[116] + splitarray[117], Units.Milli);
                        Values.Add(value);
                    }
                    value = new CAReadInMeasurementValue(this, 633, measuringdevice.GetLayOutItem(633), splitarray[95]);
                    value.Value = (GetStatus(splitarray[95]));
                    Values.Add(value);

                    //Linepair resistance	
                    if (GetFloatingPointNumber(splitarray[118] + splitarray[119] + splitarray[120] + splitarray[121]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 646, measuringdevice.GetLayOutItem(646), GetFloatingPointNumber(splitarray[118] + splitarray[119] + splitarray[120] + splitarray[121]));
                        // This resistance is flagged as a distribution-level value.
                        value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_RE;
                        value.Value = GetFloatingPointNumber(splitarray[118] + splitarray[119] + splitarray[120] + splitarray[121]);
                        Values.Add(value);
                    }

                    //Loop impedance status	
                    value = new CAReadInMeasurementValue(this, 0, Messages.CA6115N_LoopImpedanceStatus, GetStatus(splitarray[96]));
                    // The label again follows the test function: 842 for ID 571, 634 for ID 572,
                    // otherwise 843.
                    if (ItemExists(571))
                    {
                        value.ID = 842; value.Descr = measuringdevice.GetLayOutItem(842);
                    }
                    else if (ItemExists(572))
                    {
                        value.ID = 634; value.Descr = measuringdevice.GetLayOutItem(634);
                    }
                    else
                    {
                        value.ID = 843; value.Descr = measuringdevice.GetLayOutItem(843);
                    }
                    // The raw data and the shown value are both the GetStatus result of cell 96.
                    value.Value = GetStatus(splitarray[96]);
                    Values.Add(value);
                    // The reading that follows the loop impedance status comes from cells 122 to
                    // 125.
                    if (GetFloatingPointNumber(splitarray[122] + splitarray[123] + splitarray[124] + splitarray[125]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 0, "", GetFloatingPointNumber(splitarray[122] + splitarray[123] + splitarray[124] + splitarray[125]));

                        // Under the first two test functions this reading is flagged as the
                        // circuit Zcirc value; under every other function it is flagged as the
                        // internal impedance value instead, so downstream sheets receive it in a
                        // different slot.
                        if (ItemExists(571))
                        {
                            value.ID = 832; value.Descr = measuringdevice.GetLayOutItem(832);
                            value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc;
                            value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc;
                        }
                        else if (ItemExists(572))
                        {
                            value.ID = 647; value.Descr = measuringdevice.GetLayOutItem(647);
                            value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc;
                            value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc;
                        }
                        else
                        {
                            value.ID = 833; value.Descr = measuringdevice.GetLayOutItem(833);
                            value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal;
                            value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal;
                        }
                        value.Value = GetFloatingPointNumber(splitarray[122] + splitarray[123] + splitarray[124] + splitarray[125]);
                        Values.Add(value);
                    }

                    //Fault current status	
                    value = new CAReadInMeasurementValue(this, 0, "", GetStatus(splitarray[97]));
                    // Label choice follows the same rule: 840 for ID 571, 635 for ID 572,
                    // otherwise 841.
                    if (ItemExists(571))
                    {
                        value.ID = 840; value.Descr = measuringdevice.GetLayOutItem(840);
                    }
                    else if (ItemExists(572))
                    {
                        value.ID = 635; value.Descr = measuringdevice.GetLayOutItem(635);
                    }
                    else
                    {
                        value.ID = 841; value.Descr = measuringdevice.GetLayOutItem(841);
                    }
                    value.Value = GetStatus(splitarray[97]);
                    Values.Add(value);

                    if (GetFloatingPointNumber(splitarray[126] + splitarray[127] + splitarray[128] + splitarray[129]) != "NaN")
                    {
                        // Unlike the other label-dependent readings, the value is set before the
                        // label; the order has no effect since the label code does not touch
                        // Value.
                        value = new CAReadInMeasurementValue(this, 0, "", GetFloatingPointNumber(splitarray[126] + splitarray[127] + splitarray[128] + splitarray[129]));
                        value.Value = GetFloatingPointNumber(splitarray[126] + splitarray[127] + splitarray[128] + splitarray[129]);
                        if (ItemExists(571))
                        {
                            value.ID = 836; value.Descr = measuringdevice.GetLayOutItem(836);
                        }
                        else if (ItemExists(572))
                        {
                            value.ID = 648; value.Descr = measuringdevice.GetLayOutItem(648);
                        }
                        else
                        {
                            value.ID = 837; value.Descr = measuringdevice.GetLayOutItem(837);
                        }
                        Values.Add(value);
                    }

                    // Cell 98 is decoded by GetStatus.
                    value = new CAReadInMeasurementValue(this, 636, measuringdevice.GetLayOutItem(636), splitarray[98]);
                    value.Value = GetStatus(splitarray[98]);
                    Values.Add(value);
                    // Like the impedance above, the reading from cells 130 to 133 goes into the
                    // Zcirc slots for test functions 571 and 572 and into the internal impedance
                    // slots otherwise.
                    if (GetFloatingPointNumber(splitarray[130] + splitarray[131] + splitarray[132] + splitarray[133]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 0, "", GetFloatingPointNumber(splitarray[130] + splitarray[131] + splitarray[132] + splitarray[133]));
                        if (ItemExists(571))
                        {
                            value.ID = 838; value.Descr = measuringdevice.GetLayOutItem(838);
                            value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik;
                            value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik;
                        }
                        else if (ItemExists(572))
                        {
                            value.ID = 649; value.Descr = measuringdevice.GetLayOutItem(649);
                            value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik;
                            value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik;
                        }
                        else
                        {
                            value.ID = 839; value.Descr = measuringdevice.GetLayOutItem(839);
                            value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik;
                            value.UseAsDistributionValue = MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal_Ik;
                        }
                        value.Value = GetFloatingPointNumber(splitarray[130] + splitarray[131] + splitarray[132] + splitarray[133]);
                        Values.Add(value);
                    }

                    // Cell 99 is decoded by GetStatus.
                    value = new CAReadInMeasurementValue(this, 637, measuringdevice.GetLayOutItem(637), splitarray[99]);
                    value.Value = GetStatus(splitarray[99]);
                    Values.Add(value);
                    if (GetFloatingPointNumber(splitarray[134] + splitarray[135] + splitarray[136] + splitarray[137]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 650, measuringdevice.GetLayOutItem(650), GetFloatingPointNumber(splitarray[134] + splitarray[135] + splitarray[136] + splitarray[137]));
                        value.Value = GetFloatingPointNumber(splitarray[134] + splitarray[135] + splitarray[136] + splitarray[137]);
                        Values.Add(value);
                    }

                    // Cell 100 is decoded by GetStatus.
                    value = new CAReadInMeasurementValue(this, 638, measuringdevice.GetLayOutItem(638), splitarray[100]);
                    value.Value = GetStatus(splitarray[100]);
                    Values.Add(value);
                    if (GetFloatingPointNumber(splitarray[138] + splitarray[139] + splitarray[140] + splitarray[141]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 651, measuringdevice.GetLayOutItem(651), GetFloatingPointNumber(splitarray[138] + splitarray[139] + splitarray[140] + splitarray[141]));
                        // Shown divided by one million, like the other insulation readings.
                        value.Value = GetFloatingPointNumber(splitarray[138] + splitarray[139] + splitarray[140] + splitarray[141], Units.Mega);
                        Values.Add(value);
                    }

                    //Insulation resistance L1PE status
                    value = new CAReadInMeasurementValue(this, 639, measuringdevice.GetLayOutItem(639), splitarray[101]);
                    // Cell 101 is decoded by GetStatus.
                    value.Value = GetStatus(splitarray[101]);
                    Values.Add(value);
                    if (GetFloatingPointNumber(splitarray[142] + splitarray[143] + splitarray[144] + splitarray[145]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 652, measuringdevice.GetLayOutItem(652), GetFloatingPointNumber(splitarray[142] + splitarray[143] + splitarray[144] + splitarray[145]));
                        // Flagged as a group-level insulation value and shown divided by one
                        // million.
                        value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE;
                        value.Value = GetFloatingPointNumber(splitarray[142] + splitarray[143] + splitarray[144] + splitarray[145], Units.Mega);
                        Values.Add(value);
                    }

                    //Insulation resistance NPE status
                    value = new CAReadInMeasurementValue(this, 640, measuringdevice.GetLayOutItem(640), splitarray[102]);
                    // Cell 102 is decoded by GetStatus.
                    value.Value = GetStatus(splitarray[102]);
                    Values.Add(value);
                    if (GetFloatingPointNumber(splitarray[146] + splitarray[147] + splitarray[148] + splitarray[149]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 653, measuringdevice.GetLayOutItem(653), GetFloatingPointNumber(splitarray[146] + splitarray[147] + splitarray[148] + splitarray[149]));
                        // Flagged as a group-level insulation value and shown divided by one
                        // million.
                        value.UseAsDistributionGroupValue = MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE;
                        value.Value = GetFloatingPointNumber(splitarray[146] + splitarray[147] + splitarray[148] + splitarray[149], Units.Mega);
                        Values.Add(value);
                    }

                    //Test voltage status	
                    value = new CAReadInMeasurementValue(this, 641, measuringdevice.GetLayOutItem(641), splitarray[103]);
                    // Cell 103 is decoded by GetStatus.
                    value.Value = GetStatus(splitarray[103]);
                    Values.Add(value);
                    if (GetFloatingPointNumber(splitarray[150] + splitarray[151] + splitarray[152] + splitarray[153]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 654, measuringdevice.GetLayOutItem(654), GetFloatingPointNumber(splitarray[150] + splitarray[151] + splitarray[152] + splitarray[153]));
                        value.Value = GetFloatingPointNumber(splitarray[150] + splitarray[151] + splitarray[152] + splitarray[153]);
                        Values.Add(value);
                    }

                    //Test current status	
                    value = new CAReadInMeasurementValue(this, 642, measuringdevice.GetLayOutItem(642), splitarray[104]);
                    // Cell 104 is decoded by GetStatus; its reading, cells 154 to 157, is the last
                    // one read from the record.
                    value.Value = GetStatus(splitarray[104]);
                    Values.Add(value);
                    if (GetFloatingPointNumber(splitarray[154] + splitarray[155] + splitarray[156] + splitarray[157]) != "NaN")
                    {
                        value = new CAReadInMeasurementValue(this, 655, measuringdevice.GetLayOutItem(655), GetFloatingPointNumber(splitarray[154] + splitarray[155] + splitarray[156] + splitarray[157]));
                        value.Value = GetFloatingPointNumber(splitarray[154] + splitarray[155] + splitarray[156] + splitarray[157]);
                        // After this, the value with ID 591 (the code number) gives the group item
                        // its ID and description, which ProcessDownloadedData uses to merge
                        // records with equal code numbers. If parsing failed earlier, the group
                        // keeps its index.
                        Values.Add(value);
                    }

                    //Description
                    MeasurementDataItem.ID = MeasurementDataItem.Descr = GetItem(591).Value;

                    //Passed bool
                    _passed = null;
                }
                catch
                {
                }
            }

            /// <summary>
            /// True when Values already holds a value with the given ID; used to branch on the test
            /// function added at the start of SetValues.
            /// </summary>
            private bool ItemExists(int id)
            {
                // Only values added before the call are seen, so checks must come after the value
                // they test has been added.
                return (GetItem(id) != null);
            }

            /// <summary>
            /// Returns the first matching value in insertion order, or null when there is none.
            /// </summary>
            private IReadInMeasurementValue GetItem(int id)
            {
                // Values left with ID 0 by an unmatched switch are excluded, so an ID of 0 or
                // below never matches.
                return Values.Find(mv => mv is CAReadInMeasurementValue && ((CAReadInMeasurementValue)mv).ID > 0 && ((CAReadInMeasurementValue)mv).ID == id);
            }



            #region declarations
            /// <summary>
            /// The owning item; SetValues writes its ID and Descr, so it must be set before
            /// SetValues runs.
            /// </summary>
            protected IMeasurementDataItem _measurementdataitem;
            protected string _id;
            protected string _descr;
            protected string _note;
            /// <summary>
            /// Backing field for Testdate; written only through the property in SetValues.
            /// </summary>
            protected DateTime _testdate;
            protected string _inspector;
            protected bool? _completed;
            /// <summary>
            /// Null means unknown; SetValues sets it to null.
            /// </summary>
            protected bool? _passed;
            protected string _rawdata;
            protected List<IReadInMeasurementParameter> _parameters = new List<IReadInMeasurementParameter>();
            /// <summary>
            /// Filled by SetValues in a fixed order; the order matters to ItemExists and GetItem,
            /// which take the first match.
            /// </summary>
            protected List<IReadInMeasurementValue> _values = new List<IReadInMeasurementValue>();
            protected List<IReadInMeasurementVerification> _verifications = new List<IReadInMeasurementVerification>();
            #endregion
        }
        #endregion

        #region class CAReadInMeasurementValue : IReadInMeasurementValue
        /// <summary>
        /// Class: CAMeasurementvalue, implementing CA6115N IReadInMeasurementvalue
        /// </summary>
        public class CAReadInMeasurementValue : IReadInMeasurementValue
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="measurement">Measurement</param>
            /// <param name="id">ID</param>
            /// <param name="descr">Description</param>
            /// <param name="rawdata">rawdata</param>
            public CAReadInMeasurementValue(IReadInMeasurement measurement, int id, string descr, string rawdata)
            {
                // The value keeps its owning measurement and the raw text it was built from.
                _measurement = measurement;
                _descr = descr;
                _rawdata = rawdata;
                _id = id;
                // The display value starts as the raw text; the parser overwrites it where a
                // mapping or scaling applies.
                Value = rawdata;
            }

            /// <summary>
            /// Measurement, parent item
            /// </summary>
            public IReadInMeasurement Measurement
            {
                get { return _measurement; }
            }

            /// <summary>
            /// Description
            /// </summary>
            public string Descr
            {
                get { return _descr; }
                set { _descr = value; }
            }

            /// <summary>
            /// Prefix character
            /// </summary>
            public string PrefixChar
            {
                get { return _prefixchar; }
                private set { _prefixchar = value; }
            }

            /// <summary>
            /// Value
            /// </summary>
            public string Value
            {
                get { return _value; }
                // The text "---" is stored as empty; every other text, including null, is stored
                // unchanged.
                set { if (value == "---") { _value = ""; } else { _value = value; } }
            }

            /// <summary>
            /// Unit
            /// </summary>
            public string Unit
            {
                get { return _unit; }
                private set { _unit = value; }
            }

            /// <summary>
            /// Lower limit, returns empty value if 0
            /// </summary>
            public string LowerLimit
            {
                get { return _lowerlimit; }
                // The limit setters store "0" as empty, so a zero limit shows as blank.
                private set { if (value == "0") { _lowerlimit = ""; } else { _lowerlimit = value; } }
            }

            /// <summary>
            /// Lower limit prefix character
            /// </summary>
            public string LowerLimitPrefixChar
            {
                get { return _lowerlimitprefixchar; }
                private set { _lowerlimitprefixchar = value; }
            }

            /// <summary>
            /// Upper limit, returns empty value if 0
            /// </summary>
            public string UpperLimit
            {
                get { return _upperlimit; }
                private set { if (value == "0") { _upperlimit = ""; } else { _upperlimit = value; } }
            }

            /// <summary>
            /// Upper limit prefix character
            /// </summary>
            public string UpperLimitPrefixChar
            {
                get { return _upperlimitprefixchar; }
                private set { _upperlimitprefixchar = value; }
            }

            /// <summary>
            /// Lower tolerance, returns empty value if 0
            /// </summary>
            public string LowerTolerance
            {
                get { return _lowertolerance; }
                private set { if (value == "0") { _lowertolerance = ""; } else { _lowertolerance = value; } }
            }

            /// <summary>
            /// UpperTolerance, returns empty value if 0
            /// </summary>
            public string UpperTolerance
            {
                get { return _uppertolerance; }
                private set { if (value == "0") { _uppertolerance = ""; } else { _uppertolerance = value; } }
            }

            /// <summary>
            /// SetPoint
            /// </summary>
            public string SetPoint
            {
                get { return _setpoint; }
                private set { _setpoint = value; }
            }

            /// <summary>
            /// Passed: 0=unknown; 1=passed; 2=not passed
            /// </summary>
            public int Passed
            {
                get
                {
                    // No code in this class sets _passed, so values created here report 0.
                    if (_passed == null)
                    {
                        return 0;
                    }
                    else if (_passed == false)
                    {
                        return 2;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }

            /// <summary>
            /// rawdata
            /// </summary>
            public string RawData
            {
                get { return _rawdata; }
            }

            /// <summary>
            /// ID
            /// </summary>
            public int ID
            {
                get { return _id; }
                // The ID is settable because the parser creates some values with ID 0 and assigns
                // the layout ID once a switch has chosen one.
                set { _id = value; }
            }

            /// <summary>
            /// Use as 'Distribution value', returns null if value should not be used as distribution value
            /// </summary>
            public MeasurementSheet_MeasurementValues? UseAsDistributionValue
            {
                // Null means the value is not used as a distribution value; the parser sets it
                // only for a few readings.
                get { return _useasdistributionvalue; }
                set { _useasdistributionvalue = value; }
            }

            /// <summary>
            /// Use as 'Distribution group value', returns null if value should not be used as distribution group value
            /// </summary>
            public MeasurementSheetLine_MeasurementValues? UseAsDistributionGroupValue
            {
                // Null means the value is not used as a group value.
                get { return _useasdistributiongroupvalue; }
                set { _useasdistributiongroupvalue = value; }
            }

            /// <summary>
            /// Use as testcode
            /// </summary>
            public bool UseAsTestCode
            {
                get { return _useastestcode; }
                // Only code in the same assembly can set this flag.
                internal set { _useastestcode = value; }
            }


            #region declarations
            /// <summary>
            /// The owning measurement is private, unlike the other fields, and is set only by the
            /// constructor.
            /// </summary>
            private IReadInMeasurement _measurement;
            protected int _id;
            protected string _descr;
            protected string _value;
            protected string _prefixchar;
            protected string _unit;
            protected string _lowerlimit;
            protected string _lowerlimitprefixchar;
            protected string _upperlimit;
            protected string _upperlimitprefixchar;
            protected string _lowertolerance;
            protected string _uppertolerance;
            protected string _setpoint;
            protected bool? _passed;
            protected string _rawdata;
            protected MeasurementSheet_MeasurementValues? _useasdistributionvalue;
            protected MeasurementSheetLine_MeasurementValues? _useasdistributiongroupvalue;
            protected bool _useastestcode = false;
            #endregion
        }
        #endregion

        #region Public methods (11)

        #region Implementation of IDetectDevice

        /// <summary>
        /// Detect device
        /// </summary>
        public bool Detect()
        {
            // Starts as true, but every path that does not return from inside the loop ends with
            // false.
            bool returnValue = true;

            try
            {
                // Clears any earlier interrupt request before the scan starts.
                ResetInterrupt();
                this.IsBusy = true;

                // Port names come from the base class; null ends the method at once with false,
                // without raising the finished event.
                string[] portnames = GetPortNames();

                if (portnames == null) { return false; }

                for (int i = 0; i < portnames.Length; i++)
                {
                    // Stops at the first port where the instrument answers; that call has already
                    // raised the finished event with the port name.
                    if (this.Detect(portnames[i]))
                    {
                        return true;
                    }
                    // The interrupt is checked only between ports; Detect(portname) checks it
                    // again inside its own loop.
                    if (IsInterrupted)
                    {
                        onDetectionInterrupt();
                        returnValue = false;
                        break;
                    }
                }
                // With no ports at all, the finished event is raised here, because
                // Detect(portname) never ran to raise it.
                if (portnames.Length == 0)
                {
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
                }
                // Reached when every port failed or the scan was interrupted.
                returnValue = false;
            }
            catch
            {
                // Any exception from the scan is discarded and reported only as false.
                returnValue = false;
            }
            finally
            {
                // Runs on every path, including the early returns above.
                this.IsBusy = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Detect device on the specified COM port
        /// </summary>
        /// <param name="portname">COM port name</param>
        public bool Detect(string portname)
        {
            // Counts attempts on this port; it is passed to the scanning event as progress.
            int portcounter = 0;
            bool isFound = false;
            // Cleared first so the exception reported in the finished event belongs to this call.
            LastException = null;
            ResetInterrupt();

            try
            {
                this.IsBusy = true;
                // Starts at the last rate and counts down; after a break it still indexes the rate
                // that answered, which the finally block relies on.
                speedcounter = baud.Length - 1;
                while ((speedcounter >= 0))
                {
                    // Pumps the Windows Forms message loop so the interface stays responsive and
                    // an interrupt request can be registered before each attempt.
                    System.Windows.Forms.Application.DoEvents();
                    if (IsInterrupted)
                    {
                        onDetectionInterrupt();
                        return false;
                    }
                    portcounter++;
                    isFound = false;
                    // Raised before each attempt with the port, rate and attempt count.
                    onScanningDevice(new ScanningDeviceEventArgs(portname, baud[speedcounter], portcounter));

                    //Open comm
                    if (!OpenPort(portname, int.Parse(baud[speedcounter])))
                    {
                        // A failed open is skipped only when LastException holds an
                        // ArgumentOutOfRangeException for the parameter named Baudrate; any other
                        // failure aborts the scan with message S2106.
                        if (!(LastException == null) && LastException.GetType() == typeof(ArgumentOutOfRangeException) && (LastException as ArgumentOutOfRangeException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase))
                        //Skip port
                        {
                            LastException = null;
                        }
                        else
                        {
                            throw (new Exception(Messages.S2106));
                        }
                    }
                    else
                    {
                        //Send: Stop remote mode
                        port.Write("Rn" + Environment.NewLine);
                        // The fixed wait for this rate gives the instrument time to answer before
                        // the buffer is read once.
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);

                        //Read answer	
                        if (port.BytesToRead != 0)
                        {
                            // ReadExisting returns everything buffered at that moment, so an
                            // answer that arrives later than the wait is not seen and the next
                            // rate is tried.
                            string line = port.ReadExisting();

                            //Check answer	
                            if (line.Contains("F0"))
                            {
                                // F0 anywhere in the buffered text counts as an answer.
                                isFound = true;
                            }
                            else
                            {
                                // Any other text ends the scan with message S2112, without trying
                                // further rates.
                                throw (new Exception(Messages.S2112));
                            }

                            //Detected	
                            if (isFound == true)
                            {
                                // DeviceInfo records the port and a fixed brand text, plus the
                                // DeviceType set in the constructor.
                                DeviceInfo.DevicePortNo = port.PortName;
                                DeviceInfo.DeviceBrand = "CHAUVIN ARNOUX";
                                DeviceInfo.DeviceType = DeviceType;
                            }

                            //Cancel scanning	
                            if (isFound == true)
                            {
                                // Leaves the loop before the decrement, so speedcounter keeps
                                // pointing at the working rate.
                                break;
                            }
                        }
                    }
                    // When no bytes were buffered, the next lower rate is tried; after the last
                    // one the index is -1.
                    speedcounter -= 1;
                }
            }
            catch (Exception ex)
            {
                // The exception is kept for the finished event, and the result is false.
                LastException = ex;
                isFound = false;
            }
            finally
            {
                this.IsBusy = false;
                // The closing command is sent whenever the port is still open, also after a failed
                // check.
                if (port.IsOpen)
                {
                    port.Write("Rf" + Environment.NewLine);
                }

                // CleanUpPort runs after the closing command has been written.
                CleanUpPort();

                // Only on success is baud indexed, since speedcounter is -1 after an exhausted
                // loop.
                if (isFound)
                {
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(isFound, portname, baud[speedcounter], LastException));
                }
                else
                {
                    // On failure the event carries empty port and rate texts, plus any exception
                    // kept above.
                    onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(isFound, "", "", LastException));
                }
            }

            return isFound;
        }

        #endregion


        #region Implementation of IDownloadMeasurementsRS232

        /// <summary>
        /// Download all measurement results stored in de instrument in asynchronous mode. Can be called again after it finished.
        /// </summary>
        /// <param name="portname">COM port name</param>
        public void DownloadMeasurements(string portname)
        {
            // Clears any earlier interrupt request, then records the port so DeviceInfo shows it
            // even if the download fails.
            ResetInterrupt();
            this.DeviceInfo.DevicePortNo = portname;

            try
            {
                System.GC.SuppressFinalize(port);
                // Any earlier subscription is removed first, so a repeated download keeps a
                // single handler.
                port.DataReceived -= new SerialDataReceivedEventHandler(port_DataReceived);
                // port_DataReceived does the protocol work on the serial event thread; this method
                // only opens the port and polls the shared state.
                port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);

                // The state and counters are reset so the method can be called again after a
                // previous download.
                _downloadstate = DownloadState.Init;
                // Null marks the record count as not yet known.
                _recordcount = null;
                _currentrecord = 0;

                // A Windows Forms timer raises Tick through the message loop, so the 20-second
                // start timeout can fire only while this method calls Application.DoEvents.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 20000;
                timer.Tick += new EventHandler(inittimeout_Tick);
                timer.Enabled = true;

                // Open comm
                if (!OpenPort(portname, int.Parse(baud[speedcounter])))
                {
                    // If the first open fails, the method returns with status code KK; the finally
                    // block still calls DownloadComplete.
                    _eventArgs.StateMessage = "KK";
                    return;
                }
                // The full rate scan repeats as long as the state is still Init, so the start
                // handshake is retried until port_DataReceived sees F0, the timeout sets InitFail,
                // or the user interrupts.
                do
                {
                    // Set by the timeout tick; ends the retries.
                    if (_downloadstate == DownloadState.InitFail)
                    {
                        //Init failed
                        break;
                    }

                    long start = System.DateTime.Now.Ticks;
                    // Each pass restarts from the last rate.
                    speedcounter = baud.Length - 1;

                    while (speedcounter >= 0)
                    {
                        // Pumps messages so the timeout tick and an interrupt request can take
                        // effect during the scan.
                        System.Windows.Forms.Application.DoEvents();
                        // An interrupt ends the download as unsuccessful; the finally block calls
                        // DownloadComplete.
                        if (IsInterrupted)
                        {
                            DownloadSuccessFull = false;
                            DownloadFinished = true;
                            //Canceled
                            return;
                        }
                        searchingforinstrument = true;

                        //Init comm
                        if (!OpenPort(portname, int.Parse(baud[speedcounter])))
                        {
                            // An open failure sets status 2106 and leaves the rate loop; with the
                            // state still Init the outer loop then tries again.
                            _eventArgs.StateMessage = "2106";
                            //Can't set the specified speed
                            DownloadFinished = true;
                            DownloadSuccessFull = false;
                            break;
                        }

                        // port_DataReceived may already have moved the state on during an earlier
                        // wait, so no further start command is sent.
                        if (_downloadstate != DownloadState.Init)
                        {
                            break;
                        }

                        //Send: PC takeover + speed (speed is set during OpenPort)
                        port.Write("Rn" + Environment.NewLine);
                        //Wait for reply
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);

                        // Checked after the wait: once port_DataReceived has seen F0 and moved to
                        // GetCount, the scan stops and the data transfer continues in the event
                        // handler.
                        if (_downloadstate != DownloadState.InitFail && _downloadstate != DownloadState.Init)
                        {
                            //The request for confirmation has arrived, exit initialization loop
                            break;
                        }

                        //iterate speed
                        speedcounter--;
                    }
                } while (_downloadstate == DownloadState.InitFail || _downloadstate == DownloadState.Init);
                // The timeout is no longer needed once the scan has ended.
                timer.Enabled = false;

                //Search for instrument timed out or canceled
                if (_downloadstate == DownloadState.Init)
                {
                    // Status KK marks a scan that ended while the state was still Init.
                    _eventArgs.StateMessage = "KK";
                    return;
                }

                // These fields are reset here, after the handshake, so the polling below waits for
                // port_DataReceived to report the end of this download.
                base.DownloadFinished = false;
                base.DownloadSuccessFull = false;
                // port_DataReceived updates LastReceipTime with each chunk; zero marks nothing
                // received since this point.
                base.LastReceipTime = 0L;
                base.ReactionTime = System.DateTime.Now.Ticks;

                // A failed start, whether the timeout or all rates being exhausted, sets status
                // 2104 and ends the download as unsuccessful.
                if (speedcounter < 0 || _downloadstate == DownloadState.InitFail)
                {
                    _eventArgs.StateMessage = "2104";
                    //No connection could be made with the instrument at the specified or any other speed
                    DownloadFinished = true;
                    DownloadSuccessFull = false;
                    return;
                }

                //Wait, the instrument has to empty its buffer
                System.Threading.Thread.Sleep(4000);

                // Polls until port_DataReceived sets DownloadFinished in the Finish state, or the
                // port closes, or the state falls back to Init.
                while (!(base.DownloadFinished))
                {
                    System.Windows.Forms.Application.DoEvents();
                    // On interrupt the closing command is written and the port closed before
                    // reporting failure.
                    if (IsInterrupted)
                    {
                        if (port.IsOpen)
                        {
                            port.Write("Rf" + Environment.NewLine);
                            System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            port.Close();
                        }
                        DownloadSuccessFull = false;
                        DownloadFinished = true;
                        // Canceled
                        return;
                    }

                    // port_DataReceived closes the port when the final F0 arrives, so a closed
                    // port also ends this loop.
                    if (port.IsOpen && _downloadstate != DownloadState.Init)
                    {
                        System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                    }
                    else
                    {
                        //Download failed
                        break;
                    }
                    System.Windows.Forms.Application.DoEvents();
                }
                // If the port is still open after polling, the closing command is written and the
                // port closed.
                if (port.IsOpen)
                {
                    port.Write("Rf" + Environment.NewLine);
                    System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                    port.Close();
                }
                return;
            }
            catch
            {
                // Any exception, including one from indexing baud, ends the download as
                // unsuccessful with status 2107.
                DownloadFinished = true;
                DownloadSuccessFull = false;
                _eventArgs.StateMessage = "2107";
            }
            finally
            {
                // Runs on every exit path, including the early returns above.
                DownloadComplete();
            }
        }

        /// <summary>
        /// OnDataReceived
        /// </summary>
        private void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Called by the SerialPort on its own event thread; it reads and writes the same
            // fields the polling loop in DownloadMeasurements reads.
            string inputdata = "";

            // Only character events are handled; an end-of-file event leaves all state unchanged.
            if (e.EventType == SerialData.Chars)
            {
                // Records the time of this chunk for the base class.
                base.LastReceipTime = System.DateTime.Now.Ticks;
                // With ReceivedBytesThreshold set to 1, a reply can arrive over several events, so
                // each chunk is appended to _datareceived.
                inputdata = port.ReadExisting();

                //The idn string can be send in parts 	
                _datareceived = _datareceived + inputdata;

                switch (_downloadstate)
                {
                    case DownloadState.Init:
                        // The buffer must equal *ES exactly, with nothing before or after it, for
                        // the start command to be sent again.
                        if (_datareceived == "*ES")
                        {
                            port.Write("Rn" + Environment.NewLine);
                        }
                        // F0 may arrive split, for example "F" in one event and "0" in the next;
                        // the accumulated buffer matches once both have arrived.
                        if (_datareceived.Contains("F0"))
                        {
                            // The buffer is cleared before the count request so the old F0 cannot
                            // match in GetCount.
                            _datareceived = "";
                            _downloadstate = DownloadState.GetCount;
                            port.Write("Md" + Environment.NewLine);
                        }
                        break;
                    case DownloadState.GetCount:
                        // On *EC the buffer is cleared and the count request is sent again.
                        if (_datareceived.Contains("*EC"))
                        {
                            _datareceived = "";
                            port.Write("Md" + Environment.NewLine);
                        }
                        // The count reply is three digits, a whitespace character, six digits and
                        // a carriage return; the check runs on the accumulated buffer, so a split
                        // reply matches once complete.
                        if (System.Text.RegularExpressions.Regex.Match(_datareceived, "\\d\\d\\d\\s\\d\\d\\d\\d\\d\\d\\r").Success)
                        {
                            // Only the first three digits are used. For example "007 123456"
                            // followed by a carriage return gives a count of 7.
                            _recordcount = int.Parse(System.Text.RegularExpressions.Regex.Match(_datareceived, "\\d\\d\\d\\s\\d\\d\\d\\d\\d\\d\\r").ToString().Substring(0, 3));
                            // A count of 000 allocates an empty array and goes straight to
                            // Finish.
                            _measurements = new string[_recordcount.Value];
                            _datareceived = "";
                            // With zero records the transfer goes straight to Finish and the
                            // closing command is sent.
                            if (_recordcount == 0)
                            {
                                _downloadstate = DownloadState.Finish;
                                port.Write("Rf" + Environment.NewLine);
                            }
                            else
                            {
                                // Otherwise the first record is requested; each further request
                                // follows one complete record.
                                _downloadstate = DownloadState.GetData;
                                port.Write("Mg" + Environment.NewLine);
                            }
                        }
                        break;
                    case DownloadState.GetData:
                        // A record is complete once the buffer contains a newline; everything
                        // gathered until then, the newline included, is stored as that record.
                        if (_datareceived.Contains(Environment.NewLine))
                        {
                            _measurements[_currentrecord] = _datareceived;

                            // With a count of 3, after the third record _currentrecord is 3, no
                            // further request is sent and the state moves to Finish.
                            _currentrecord += 1;
                            // The next record is requested only while records remain.
                            if (_currentrecord != _recordcount)
                            {
                                port.Write("Mg" + Environment.NewLine);
                            }
                            if (_currentrecord == _recordcount)
                            {
                                _downloadstate = DownloadState.Finish;
                                port.Write("Rf" + Environment.NewLine);
                                System.Threading.Thread.Sleep(threadsleeptime[speedcounter]);
                            }
                            // The buffer is cleared after storing so the next record starts empty.
                            _datareceived = "";
                        }
                        break;
                    case DownloadState.Finish:
                        // In Finish, F0 in the buffer confirms the closing command; the port is
                        // closed, which also ends the polling loop in DownloadMeasurements.
                        if (_datareceived.Contains("F0"))
                        {
                            ((PelsalioPort)sender).Close();
                            // Records are joined with a newline after each one, so their own
                            // trailing newlines give empty lines between them that
                            // ProcessDownloadedData drops when splitting.
                            ReceivedData = "";
                            for (int i = 0; i < _measurements.Length; i++)
                            {
                                ReceivedData += _measurements[i] + Environment.NewLine;
                            }
                            DownloadSuccessFull = true;
                            DownloadFinished = true;
                        }
                        else
                        {
                            // Any chunk in Finish whose accumulated buffer lacks F0 ends the
                            // download as unsuccessful.
                            DownloadSuccessFull = false;
                            DownloadFinished = true;
                        }

                        break;
                }
                // Progress is the number of records stored so far, updated after every chunk in
                // every state.
                _eventArgs.Length = _currentrecord;
            }
        }

        /// <summary>
        /// SearchTimeout
        /// </summary>
        private void inittimeout_Tick(object sender, EventArgs e)
        {
            // Marks the start handshake as failed; DownloadMeasurements sees this at the top of
            // its retry loop.
            _downloadstate = DownloadState.InitFail;
            (sender as System.Windows.Forms.Timer).Enabled = false;
        }

        #endregion


        #region Implementation of IImportData

        /// <inheritdocs />
        public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
        {
            // objectType and fieldSpecs are ignored; the data string alone is parsed.
            return ProcessDownloadedData(data);
        }

        /// <summary>
        /// ProcessDownloadedData
        /// </summary>
        /// <param name="data">rawdata</param>
        /// <returns>True if succeeded</returns>
        public bool ProcessDownloadedData(string data)
        {
            // The items are declared outside the try so the finally block can run whatever happens
            // inside it.
            CAGroupMeasurementDataItem groupitem = null;
            CASystemRootMeasurementDataItem systemrootitem = null;
            CACustomerMeasurementDataItem customeritem = null;
            CALocationMeasurementDataItem locationitem = null;
            CADistributionMeasurementDataItem distributionitem = null;
            CAReadInMeasurement measurement = null;
            bool ExitFunction = false;
            try
            {
                // The previous item list is replaced, so each call reports only the data passed
                // in.
                MeasuredDataItems = new List<IMeasurementDataItem>();

                // Splits on the platform newline and drops empty entries, so the blank lines
                // between downloaded records disappear.
                _measurements = data.Split(new string[] { System.Environment.NewLine.ToString() }, StringSplitOptions.RemoveEmptyEntries);
                // The root keeps the whole input text as its raw data.
                systemrootitem = new CASystemRootMeasurementDataItem(this, data);
                // Each level is created with the level above as parent, which registers it in that
                // parent's Childs.
                customeritem = new CACustomerMeasurementDataItem(this, "", "", systemrootitem, "");
                locationitem = new CALocationMeasurementDataItem(this, "", "", customeritem, "");
                distributionitem = new CADistributionMeasurementDataItem(this, "", "", locationitem, "");

                // The fixed chain is listed first, in tree order, before any group.
                MeasuredDataItems.Add(systemrootitem);
                MeasuredDataItems.Add(customeritem);
                MeasuredDataItems.Add(locationitem);
                MeasuredDataItems.Add(distributionitem);

                //Loop through downloaded measurements
                for (int i = 0; i < _measurements.Length; i++)
                {
                    // A stray leading line feed left over from splitting is removed before the
                    // record is parsed as cells.
                    if (_measurements[i].Substring(0, 1) == "\n")
                    {
                        //Remove leading \n
                        _measurements[i] = _measurements[i].Substring(1, _measurements[i].Length - 1);
                    }

                    //Group: set description on number starting with 0
                    groupitem = new CAGroupMeasurementDataItem(this, i.ToString(), i.ToString(), distributionitem, "");

                    // Create new CAMeasurement class from received outputstring, using constructor
                    measurement = new CAReadInMeasurement(groupitem, "", "", "", _measurements[i]);

                    // The measurement constructor has already renamed the group to its code
                    // number, so this lookup merges records with the same code. For example, two
                    // records with code 42 share one group "42" holding both measurements.
                    if (MeasuredDataItems.Find((item) => item is CAGroupMeasurementDataItem && item.ID.Equals(groupitem.ID, StringComparison.OrdinalIgnoreCase)) == null)
                    {
                        //No item found with specified id
                        groupitem.Measurements.Add(measurement);
                        MeasuredDataItems.Add(groupitem);
                    }
                    else
                    {
                        //Item found with specified id
                        MeasuredDataItems.Find((item) => item is CAGroupMeasurementDataItem && item.ID.Equals(groupitem.ID, StringComparison.OrdinalIgnoreCase)).Measurements.Add(measurement);
                    }
                }

                // Success means every record was turned into a measurement without an exception;
                // records that failed inside SetValues still count, since that method swallows its
                // own errors.
                ExitFunction = true;
            }
            catch (Exception ex)
            {
                // The exception is kept for the caller, and the method returns false.
                LastException = ex;
                ExitFunction = false;
            }
            finally
            {
                // The completion event is raised on every path, carrying the success flag and the
                // number of lines split.
                _eventArgs.DownloadSuccessFull = ExitFunction;
                _eventArgs.Length = 0;
                // The record count comes from the lines split at the start of this call.
                _eventArgs.MeasurementCount = _measurements.Length;
                onProcessingComplete(_eventArgs);
            }
            return ExitFunction;
        }
        #endregion
        #endregion

        #region Public static helper methods

        /// <summary>
        /// Get floating point number from hex input
        /// </summary>
        /// <param name="hexstring">Hex string</param>
        public static string GetFloatingPointNumber(string hexstring)
        {
            // Returns the number as text, or the text "NaN" when conversion fails; callers compare
            // against that text to skip readings.
            double temp = 0;

            try
            {
                // Eight hex digits become an unsigned 32-bit value written in base 2 without
                // leading zeros, so "0000000A" is passed on as "1010". A non-hex digit or more
                // than eight digits throws and leads to "NaN".
                temp = BasicMethods.StringToFloat(System.Convert.ToString((long)System.Convert.ToUInt32(hexstring, 16), 2));
                // Rounded to three decimals, halves away from zero. For example 12.3456 becomes
                // 12.346.
                temp = System.Math.Round(temp, 3, MidpointRounding.AwayFromZero);

                // ToString uses the current culture, so the decimal separator of the result
                // follows the machine's settings.
                return temp.ToString();
            }
            catch
            {
            }

            return "NaN";
        }

        /// <summary>
        /// Get floating point number in specified unit from hex input
        /// </summary>
        /// <param name="hexstring">Hex string</param>
        /// <param name="newUnit">New unit</param>
        public static string GetFloatingPointNumber(string hexstring, Units newUnit)
        {
            // Same conversion as the one-argument overload, followed by a change of scale.
            double temp = 0;

            try
            {
                temp = BasicMethods.StringToFloat(System.Convert.ToString((long)System.Convert.ToUInt32(hexstring, 16), 2));
                temp = System.Math.Round(temp, 3, MidpointRounding.AwayFromZero);

                // Scaling happens after rounding, so a scaled result can have more than three
                // decimals. For example 1234.567 with Mega gives 0.001234567. Units.None leaves
                // the number as rounded.
                switch (newUnit)
                {
                    case Units.Micro:
                        temp = temp * 1E+06;
                        break;
                    // Milli multiplies by 1000. For example 0.03 becomes 30.
                    case Units.Milli:
                        temp = temp * 1000;
                        break;
                    case Units.Kilo:
                        temp = temp / 1000;
                        break;
                    // Mega divides by one million. For example 2500000 becomes 2.5.
                    case Units.Mega:
                        temp = temp / 1E+06;
                        break;
                }
                // Formatted with the current culture, like the unscaled overload.
                return temp.ToString();
            }
            catch
            {
            }
            return "NaN";
        }

        /// <summary>
        /// Each member's number is the power of ten of its prefix; the conversion switches on the
        /// member and does not use the number.
        /// </summary>
        public enum Units
        {
            Micro = -6,
            Milli = -3,
            None = 0,
            Kilo = 3,
            Mega = 6
        }

        /// <summary>
        /// Get string status result
        /// </summary>
        /// <param name="hexstring">Hex string</param>
        public static string GetStatus(string hexstring)
        {
            // Stays empty when no rule below applies, for example for "80", whose only set bit is
            // the leftmost one, which is never tested.
            string temp = "";
            // Parsed as hex outside any try, so a cell that is not valid hex throws to the caller;
            // in SetValues that ends parsing.
            int value = Convert.ToInt32(hexstring, 16);
            //00 means OK - NOT 00000000
            //FF means undertermined

            if (value == 0)
            {
                //OK
                temp = Messages.Result_OK;
            }
            else if (value == 255)
            {
                // 255 is Unknown; since all bits are then set, the bit checks below give Unknown
                // as well.
                temp = Messages.Result_Unknown;
            }

            //Convert 2 digit hex value to binary value, add leading 0's			
            string binaryString = Convert.ToString((long)Convert.ToUInt32(hexstring, 16), 2);
            int stringlen = binaryString.Length;
            // For example "04" gives "100", padded to "00000100".
            for (int i = 0; i < 8 - stringlen; i++)
            {
                binaryString = "0" + binaryString;
            }

            //Bit 1=1 NOK, thermal sensor high temperature ==> Undetermined (not handled)
            if (binaryString.Substring(1, 1) == "1") //Fail
            {
                // Positions 1 to 7 are tested; any set bit makes the result Unknown and replaces
                // an earlier result. For "04" position 5 is set, giving Unknown.
                temp = Messages.Result_Unknown;
            }
            //Bit 2=1 NOK,	N1 > N2 or < N3 (impossible) ==> Undetermined (not handled)
            if (binaryString.Substring(2, 1) == "1") //Fail
            {
                temp = Messages.Result_Unknown;
            }
            //Bit 3=1 NOK,	N3 > N2 or < N1 (impossible) ==> Undetermined (not handled)
            if (binaryString.Substring(3, 1) == "1") //Fail
            {
                temp = Messages.Result_Unknown;
            }
            //Bit 4=1	NOK, voltage on filter during measurement => H1>15 ==> Undetermined (not handled)
            if (binaryString.Substring(4, 1) == "1") //Fail
            {
                temp = Messages.Result_Unknown;
            }
            //Bit 6=1	NOK, no earth resistance testing in compensation ==> Undetermined (not handled)
            if (binaryString.Substring(5, 1) == "1") //Fail
            {
                temp = Messages.Result_Unknown;
            }
            //Bit 7=1	NOK, test disturbed by external voltage ==> Undetermined (not handled)
            if (binaryString.Substring(6, 1) == "1") //Fail
            {
                temp = Messages.Result_Unknown;
            }
            //Bit 8=1 NOK, error in one or several inputs badly connected or residual current interference
            if (binaryString.Substring(7, 1) == "1") //Fail
            {
                temp = Messages.Result_Unknown;
            }

            // The result is OK, Unknown or empty.
            return temp;
        }

        /// <summary>
        /// Get Integer number from hex string value
        /// </summary>
        /// <param name="hexstring">Hex string</param>
        public static int GetNumber(string hexstring)
        {
            try
            {
                // Unparsable or out-of-range input returns 0 rather than throwing, so a code
                // number with a bad cell is 0.
                return System.Convert.ToInt32(hexstring, 16);
            }
            catch
            {
            }

            // Reached only after the conversion failed. An eight-digit value with the top bit set
            // converts to a negative number, for example "FFFFFFFF" gives -1, rather than failing.
            return 0;
        }

        #endregion

        #region Public virtual methods (1)

        /// <summary>
        /// Convert current instrument settings to string
        /// </summary>
        public override string ToString()
        {
            // Port, brand, type and stored measurement count, each separated by a carriage return.
            return String.Concat(this.DeviceInfo.DevicePortNo, "\r",
                   this.DeviceInfo.DeviceBrand, "\r",
                   this.DeviceInfo.DeviceType, "\r",
                   this.DeviceInfo.MeasurementCount.ToString());
        }

        #endregion


        #region Private member methods (1)
        /// <summary>
        /// Open COM-port with specified name
        /// </summary>
        /// <param name="portname">COM port name</param>
        /// <param name="baudrate">Baud rate to use</param>
        private bool OpenPort(string portname, int baudrate)
        {
            // The port is closed before reconfiguring, since SerialPort does not allow changing
            // the port name while open.
            if (port.IsOpen)
            {
                port.Close();
            }
            // Every call sets the full configuration, so a port left in any earlier state is
            // reopened with these settings.
            port.PortName = portname;
            port.BaudRate = baudrate;
            port.DataBits = 8;
            port.Parity = System.IO.Ports.Parity.None;
            port.StopBits = System.IO.Ports.StopBits.One;
            // Flow control uses software XON/XOFF characters.
            port.Handshake = System.IO.Ports.Handshake.XOnXOff;
            // Encoding.Default is the platform's default encoding, which affects how received
            // bytes become the text parsed by the handlers.
            port.Encoding = Encoding.Default;
            // A threshold of 1 raises DataReceived as soon as any byte arrives, which is why
            // port_DataReceived accumulates chunks.
            port.ReceivedBytesThreshold = 1;
            // The RTS and DTR lines are both asserted when the port opens.
            port.RtsEnable = true;
            port.DtrEnable = true;

            try
            {
                // Failure to open is reported only as false; the exception is discarded and
                // LastException is left unchanged.
                port.Open();
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
