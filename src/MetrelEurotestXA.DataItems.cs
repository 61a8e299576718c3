/*
 * Defines the nested node types for a MetrelEurotestXA installation tree, plus a holder for one
 * measurement read from the instrument. Each node type overrides GetXMLTag to write one
 * carriage-return-separated record: its own ID, its parent's ID, the ID of the sibling just before
 * it, a name of at most 16 characters, and a fixed tail that carries a one-character type code.
 * The records are linked through these IDs, so the order of each parent's Childs list decides the
 * sibling chain that is written. Each record is followed by whatever Childs.GetXMLTag returns, so
 * calling it on one node emits that node and then its subtree. The format string itself contains
 * no XML markup. MetrelEuroTestXAReadInMeasurement keeps a measurement's ID, texts, raw data and
 * pass state, and exposes its parameter, value and verification lists.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Collections.Generic;


namespace Selvivo.Instruments
{
	public partial class MetrelEurotestXA : Instrument, IUploadResult, IDownloadMeasurements, IDownloadMeasurementsRS232, IDetectDevice
    {
        public partial class MetrelEuroTestXAObjectMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Builds this object node's record with type code "1". For an ID of "0003", whose
            /// parent "0001" already holds "0002" in Childs before it, and a Descr of "Main
            /// distribution board", the text before the tail is "0003\r0001\r0002\rMain
            /// distributio\r". The type field then reads "01", followed by the fixed run of zeros
            /// and F, a newline, and the children's records.
            /// </summary>
            public override string GetXMLTag()
            {
                // "FFFF" stands for "no previous sibling". It stays in place when there is no
                // parent, when this item is the first child, or when the parent's Childs list does
                // not contain this item at all.
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    // Testing for greater than 0 excludes two cases with one check: index 0, the
                    // first child, and IndexOf's -1, when the item is not in the list.
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        // The previous sibling is taken purely from list position. Inserting,
                        // removing or reordering entries in the parent's Childs therefore changes
                        // the ID written here.
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // A parent that IsSystemRoot is written as "FFFF", just like no parent at all. The
                // previous-sibling lookup above still uses the root's Childs, so top-level nodes
                // remain chained to one another. The name is Descr cut to 16 characters, or the ID
                // cut to 16 characters when Descr is null or empty.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "1",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        };

        /// <summary>
        /// Block node. Its record has the same layout as the other node types and differs only in
        /// the type code "2".
        /// </summary>
        public class MetrelEuroTestXABlockMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Stores the arguments without checking them. If Descr is null or empty, GetXMLTag
            /// falls back to ID.Length, so a null id then throws a NullReferenceException there.
            /// </summary>
            public MetrelEuroTestXABlockMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                // Only the reference to the parent is set here; nothing in this constructor adds
                // the item to ParentItem.Childs. Unless the item is added to that list elsewhere,
                // GetXMLTag writes "FFFF" as its previous ID.
                this.ParentItem = parentitem;
                // The raw data is kept as given. GetXMLTag does not read it, so changing it has no
                // effect on the written record.
                this._rawdata = rawdata;
            }

            /// <summary>
            /// Apart from the type code, the record is built the same way as the object node's
            /// record, including the sibling lookup and the 16-character name rule.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // The "0" literal in the format string and the code "2" together produce the field
                // "02" in front of the fixed tail.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "2",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        };

        /// <summary>
        /// Lightning rod node, written with type code "3".
        /// </summary>
        public class MetrelEuroTestXALightningRodMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Same constructor pattern as the other node types: fields are assigned directly and
            /// the parent is set through the ParentItem property.
            /// </summary>
            public MetrelEuroTestXALightningRodMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The previous-sibling ID depends on where this item sits in its parent's Childs list,
            /// exactly as for the other node types.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Only the type code "3" sets this record apart from records of other node types
                // that have the same links and name.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "3",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        };

        /// <summary>
        /// MPE node, written with type code "4".
        /// </summary>
        public class MetrelEuroTestXAMPEMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// No validation is done here; an empty descr is allowed and makes the ID the written
            /// name.
            /// </summary>
            public MetrelEuroTestXAMPEMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }
            /// <summary>
            /// Any item in the parent's Childs can be the previous sibling, whatever its type,
            /// because only its ID is read.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // A Descr of exactly 16 characters is written unchanged, while one of 17
                // characters loses its last character.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "4",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// A fuse node uses type code "5". Its name field is written the same way as for the other
        /// node types.
        /// </summary>
        public class MetrelEuroTestXAFuseMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Same constructor pattern as the other node types; the parent link takes effect only
            /// for records written after the item is in its parent's Childs list.
            /// </summary>
            public MetrelEuroTestXAFuseMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The parent and previous-sibling fields are filled in the same way as for the other
            /// node types.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // As with the other node types, the fuse name is Descr cut to its first 16
                // characters, with the ID used under the same limit when Descr is null or empty.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "5",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// RCD node, written with type code "6".
        /// </summary>
        public class MetrelEuroTestXARCDMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// The instrument reference is stored in the base class field and is not used by
            /// GetXMLTag.
            /// </summary>
            public MetrelEuroTestXARCDMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The record's content depends on the current state of the tree, so calling this again
            /// after the tree changes can give different links.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // The type code "6" becomes the field "06" in the output.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "6",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Electrode node, written with type code "7".
        /// </summary>
        public class MetrelEuroTestXAElectrodeMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// The arguments are assigned in the same order as in every other node constructor.
            /// </summary>
            public MetrelEuroTestXAElectrodeMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// A node with no children still ends its record with the newline, followed by whatever
            /// Childs.GetXMLTag returns for an empty list.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "7"; every other part of the record matches the layout of the other
                // node types.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "7",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Connection node, written with type code "8".
        /// </summary>
        public class MetrelEuroTestXAConnectionMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// The id given here is the value written first in the record and is also what sibling
            /// and child records use as their link.
            /// </summary>
            public MetrelEuroTestXAConnectionMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// Reads ParentItem.Childs twice through IndexOf, once to test the position and once to
            /// index the previous item.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "8"; a parent that is the system root still shows up as "FFFF" in the
                // second field.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "8",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// MPE connection node, written with type code "9".
        /// </summary>
        public class MetrelEuroTestXAMPEConnectionMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Stores the arguments as given, following the same pattern as the other node
            /// constructors.
            /// </summary>
            public MetrelEuroTestXAMPEConnectionMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// Builds the record for this node and then appends the records of its children.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "9", the last of the digit codes.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "9",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Earthing node, written with type code "A", which follows "9" in the code sequence.
        /// </summary>
        public class MetrelEuroTestXAEarthingMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// The constructor pattern is the same as for the other node types.
            /// </summary>
            public MetrelEuroTestXAEarthingMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The sibling link is computed from the parent's current Childs list.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "A" becomes the field "0A".
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "A",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Floor node, written with type code "B".
        /// </summary>
        public class MetrelEuroTestXAFloorMeasurementDataItem : MeasurementDataItem
        {
            public MetrelEuroTestXAFloorMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The record layout is shared with the other node types; only the code passed as the
            /// type code differs.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "B".
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "B",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Room node, written with type code "C".
        /// </summary>
        public class MetrelEuroTestXARoomMeasurementDataItem : MeasurementDataItem
        {
            public MetrelEuroTestXARoomMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The parent ID is written only for a parent that is not the system root.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "C".
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "C",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Table node, written with type code "D".
        /// </summary>
        public class MetrelEuroTestXATableMeasurementDataItem : MeasurementDataItem
        {
            public MetrelEuroTestXATableMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// Follows the same sibling and parent rules as the other node types.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // Type code "D", the highest letter code among the typed nodes here.
                return string.Format("{0}\r{1}\r{2}\r{3}\r0{4}0000000000FFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            ((Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr)),
            "D",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }

        /// <summary>
        /// Node of unknown type. Unlike the other node types, its whole fixed tail is written as F.
        /// </summary>
        public class MetrelEuroTestXAUnknownMeasurementDataItem : MeasurementDataItem
        {
            /// <summary>
            /// Same constructor pattern; nothing in the stored fields marks the item as unknown
            /// other than its class.
            /// </summary>
            public MetrelEuroTestXAUnknownMeasurementDataItem(Instrument measuringdevice, string id, string descr, IMeasurementDataItem parentitem, string rawdata)
            {
                this._measuringdevice = measuringdevice;
                this._id = id;
                this._descr = descr;
                this.ParentItem = parentitem;
                this._rawdata = rawdata;
            }

            /// <summary>
            /// The ID, parent, previous-sibling and name fields are built exactly as for the typed
            /// nodes.
            /// </summary>
            public override string GetXMLTag()
            {
                string previous = "FFFF";
                if (ParentItem != null)
                {
                    if (ParentItem.Childs.IndexOf(this) > 0)
                    {
                        previous = ParentItem.Childs[ParentItem.Childs.IndexOf(this) - 1].ID;
                    }
                }
                // The literal "F", the code "F" and the rest of the tail make the type field "FF"
                // and fill the remainder with F instead of zeros. The name expression here is the
                // same as for the typed nodes, just without the outer parentheses.
                return string.Format("{0}\r{1}\r{2}\r{3}\rF{4}FFFFFFFFFFFFFFFFFFFFFFFFFFFFFF{5}{6}",
            this.ID,
            ParentItem != null && !ParentItem.IsSystemRoot ? ParentItem.ID : "FFFF",
            previous,
            (Descr ?? "") == "" ? ((ID.Length > 16) ? ID.Substring(0, 16) : ID) : ((Descr.Length > 16) ? Descr.Substring(0, 16) : Descr),
            "F",
            Environment.NewLine,
            Childs.GetXMLTag());
            }
        }


        public partial class MetrelEuroTestXAReadInMeasurement : IReadInMeasurement
        {
            /// <summary>
            /// Back reference to the tree node this measurement belongs to; the constructor sets it
            /// and it can be replaced later through the property.
            /// </summary>
            protected IMeasurementDataItem _measurementdataitem;
            protected string _id;
            protected string _descr;			// may not be mandatory for some instruments		
            protected string _note;			// may not be mandatory for some instruments
            protected DateTime _testdate;		// may not be mandatory for some instruments
            protected string _inspector;		// may not be mandatory for some instruments
            protected bool? _completed;		// may not be mandatory for some instruments
            /// <summary>
            /// Holds 0, 1 or 2 as described on Passed; PassedTest is the way to set it from a
            /// nullable bool.
            /// </summary>
            protected int _passed;
            protected string _rawdata;
            /// <summary>
            /// Each measurement creates its own MetrelEurotestXA instance here instead of sharing
            /// the one that read the data.
            /// </summary>
            private Instrument _instr;
            /// <summary>
            /// The three lists are created when they are declared, so they are never null, even
            /// before SetValues runs and even if it adds nothing.
            /// </summary>
            protected List<IReadInMeasurementParameter> _parameters = new List<IReadInMeasurementParameter>();	//(Application specific) Parameters defined in measurement
            protected List<IReadInMeasurementValue> _values = new List<IReadInMeasurementValue>();			//(Application specific) Measured values of this instance
            protected List<IReadInMeasurementVerification> _verifications = new List<IReadInMeasurementVerification>();    //(Application specific) Verification values of this instance	

            /// <summary>
            /// The order of the assignments matters: all fields, including _rawdata and _instr, are
            /// set before SetValues is called, so SetValues can rely on them.
            /// </summary>
            public MetrelEuroTestXAReadInMeasurement(IMeasurementDataItem measurementdataitem, string id, string descr, string note, string rawdata)
            {
                this._measurementdataitem = measurementdataitem;
                this._id = id;
                this._descr = descr;
                this._note = note;
                // Stored before SetValues runs, because that call examines the raw data to fill in
                // the measurement.
                this._rawdata = rawdata;

                // Initialize instrument object for gathering details about parameters, values and verifications
                _instr = new MetrelEurotestXA();

                // Set values by checking rawdata for the specific datatype
                SetValues();
            }

            //Tree reference to parent item

            public IMeasurementDataItem MeasurementDataItem
            {
                // Reads the tree node this measurement is attached to.
                get { return _measurementdataitem; }
                // The setter is public, so a measurement can be moved to a different tree node
                // after it is created.
                set { _measurementdataitem = value; }
            }
            public string ID
            {
                get { return _id; }
                // ID can only be changed from inside this class, and only the constructor is shown
                // assigning it.
                private set { _id = value; }
            }
            public string Descr
            {
                get { return _descr; }
                private set { _descr = value; }
            }
            public string Note
            {
                // Read-only; the note can only come from the constructor or from this class's own
                // code.
                get { return _note; }
            }
            public DateTime Testdate
            {
                // The constructor does not assign this directly. Until something sets it, it holds
                // default(DateTime).
                get { return _testdate; }
                set { _testdate = value; }
            }
            public string Inspector
            {
                // Like Testdate, the inspector is not among the constructor's direct assignments,
                // so it is null until something sets it.
                get { return _inspector; }
                set { _inspector = value; }
            }
            /// <summary>
            /// Completed flag tells if measurement has been done fully (so that it really has results)
            /// If not completed, the measuring instrument probably had some kind of error (f.ex. not connected), 
            /// or reading in the measuring instrument had not finished
            /// </summary>
            public bool? Completed
            {
                // There is no setter, so only this class's own code can change _completed; null
                // means completion is unknown.
                get { return _completed; }
            }
            /// <summary>
            /// Result of measurement for standard verifications  
            /// 0=No result,
            /// 1=Pass,
            /// 2=Fail
            /// </summary>
            public int Passed
            {
                // The private setter leaves PassedTest and this class's own code as the only ways
                // to change the stored result.
                get { return this._passed; }
                private set { this._passed = value; }
            }
            /// <summary>
            /// Write-only conversion: null stores 0, true stores 1 and false stores 2, matching the
            /// codes listed on Passed.
            /// </summary>
            public bool? PassedTest
            {
                set
                {
                    if (value == null)
                        this._passed = 0;
                    else if (value.Value)
                        this._passed = 1;
                    else
                        this._passed = 2;
                }
            }
            public string RawData
            {
                // Returns the raw text exactly as it was given to the constructor.
                get { return _rawdata; }
            }
            public List<IReadInMeasurementParameter> Parameters
            {
                // Returns the live list rather than a copy, so a caller's additions or removals
                // change this measurement's parameters.
                get { return _parameters; }
            }
            public List<IReadInMeasurementValue> Values
            {
                // Also returns the live list, so callers share the same measured values.
                get { return _values; }
            }
            public List<IReadInMeasurementVerification> Verifications
            {
                // Also returns the live list, so callers share the same verification entries.
                get { return _verifications; }
            }

        };
	}
}
