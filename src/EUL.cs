/*
 * Reads an instrument export text file and turns it into a flat list of EULMeasurement records.
 * ReadinEULFile checks the version line and walks the lines after the structure marker. It builds
 * a tree of Item nodes from five-line ID blocks and attaches date/operator lines and
 * semicolon-separated measurement lines to the node most recently started. It then rolls dates and
 * pass/fail results up each subtree. CreateMeasurement decodes each measurement line into a
 * function label, sub-function label, result and labelled values, using the Set* helpers to map
 * codes to text; GetMeasurements then flattens the roots into EULMeasurement records whose text
 * comes from Item.ToString.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
	public class EUL
	{
		private List<Item> _Items = new List<Item>();

        /// <summary>
        /// Returns one EULMeasurement per object node: each type-2 child directly under a type-1
        /// root, with the root's name as Location, and each type-2 root, with no Location set.
        /// Deeper nodes are not listed separately; they only appear inside the Measurement text of
        /// the listed node. Returns null whenever ReadinEULFile reports a message, so the caller
        /// must check for null and read message. Errors from File.ReadAllLines are not caught and
        /// reach the caller as exceptions.
        /// </summary>
        public List<EULMeasurement> GetMeasurements(string filename, out string message)
        {
            // Filled in the order the roots were read and, within a location, in the order its
            // children were read.
            List<EULMeasurement> measurements = new List<EULMeasurement>();
            List<Item> items = ReadinEULFile(filename, out message);
            // The message is only filled by ReadinEULFile's catch block, so any text here means
            // the parse stopped part way; the partly built nodes are discarded rather than
            // returned.
            if (!string.IsNullOrEmpty(message))
            {
                return null;
            }
            foreach (Item item in items)
            {
                // Only codes 1 and 2 are handled. When the file has no type-1 or type-2 roots,
                // ReadinEULFile falls back to roots of other types, and this loop adds nothing for
                // them.
                if (item.StructureType == 1)
                {
                    // Only direct children of the location are considered, and only those of type
                    // 2. Their Date and Result were already rolled up over each child's whole
                    // subtree, so they cover everything beneath it.
                    foreach (Item subitem in item.ChildItems)
                    {
                        if (subitem.StructureType == 2)
                        {
                            EULMeasurement measurement = new EULMeasurement();
                            measurement.Location = item.Name;
                            measurement.Object = subitem.Name;
                            measurement.Result = subitem.Result;
                            measurement.Date = subitem.Date;
                            // Item.ToString renders the nodes beneath subitem, not subitem's own
                            // measurement lines, as a tab-indented tree of names, functions,
                            // sub-functions and values.
                            measurement.Measurement = subitem.ToString();
                            measurements.Add(measurement);
                        }
                    }
                }
                else if (item.StructureType == 2)
                {
                    // Same mapping as above for an object that sits directly at the root; Location
                    // is left unset on this record.
                    EULMeasurement measurement = new EULMeasurement();
                    measurement.Object = item.Name;
                    measurement.Result = item.Result;
                    measurement.Date = item.Date;
                    measurement.Measurement = item.ToString();
                    measurements.Add(measurement);
                }
            }
            return measurements;
        }

        /// <summary>
        /// Parses the whole file into Item nodes and returns the root nodes. The first line must be
        /// one of the accepted version strings. Parsing starts after the "$StructureItems%" line,
        /// or at the first line if that marker is absent. Any exception inside the try sets message
        /// to the resource prefix plus the exception text: a wrong version, a cut-short block, a
        /// non-numeric ID, a missing parent or a measurement line with too few fields. The partly
        /// built roots are still returned.
        /// </summary>
        private List<Item> ReadinEULFile(string filename, out string message)
        {
            // items2 collects roots of type 1 or 2. allItems holds every node in file order, which
            // lets children find their parent and gives the later roll-up loops a
            // parent-before-child order.
            List<Item> items2 = new List<Item>();
            List<Item> allItems = new List<Item>();
            message = "";
            // Runs outside the try block, so a missing or unreadable file throws to the caller
            // instead of filling message.
            string[] data = File.ReadAllLines(filename);
            // Stays zero when no marker line exists, meaning the scan starts from the top of the
            // file.
            int start = 0;
            // item1 is the node most recently started by an ID block. The ResText and FP_String
            // lines that follow are attached to it, so those lines always belong to the nearest
            // preceding ID block.
            Item item1 = null;
            try
            {
                // An empty file makes data[0] throw IndexOutOfRangeException, which the catch
                // turns into a message just like a rejected version line.
                if (!data[0].Trim().Equals("Version: 3") && !data[0].Trim().Equals("Version: 32") && !data[0].Trim().Equals("Version: 33")) // Version 3.2/3.3 officially not supported, but we'll try...
                {
                    throw new Exception(String.Format("Invalid EUL version: {0}", data[0].Trim()));
                }
                // If no line matches, start stays 0 and the scan below runs from the first line.
                // The version line matches none of the recognised prefixes and is passed over.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i].Trim().Equals("$StructureItems%", StringComparison.OrdinalIgnoreCase))
                    {
                        // The marker line itself is skipped; parsing begins on the line after it.
                        start = i+1;
                        break;
                    }
                }
                for (int i = start; i < data.Length; i++)
                {
                    // A node is a fixed five-line block with ID, PID, BID, Name and Type on
                    // consecutive lines. Each value is whatever follows its label on the trimmed
                    // line, trimmed again; for example "ID: 12" gives 12 and "Name:  Kitchen "
                    // gives "Kitchen". A block cut short by the end of the file throws
                    // IndexOutOfRangeException on data[i + n]. A non-numeric ID, PID, BID or Type
                    // throws FormatException. Both end the parse through the catch below.
                    if (data[i].Trim().StartsWith("ID:", StringComparison.OrdinalIgnoreCase))
                    {
                        item1 = new Item();
                        // IndexOf ignores case. The added offset is the label length: 3 for "ID:",
                        // 4 for "PID:" and "BID:", 5 for "Name:" and "Type:". The code does not
                        // check which label each of the five lines carries; it relies on their
                        // fixed order.
                        item1.ID = Int32.Parse(data[i].Trim().Substring(data[i].Trim().IndexOf("ID:", StringComparison.OrdinalIgnoreCase) + 3).Trim());
                        item1.ParentID = Int32.Parse(data[i + 1].Trim().Substring(data[i + 1].Trim().IndexOf("PID:", StringComparison.OrdinalIgnoreCase) + 4).Trim());
                        item1.PreviousItemID = Int32.Parse(data[i + 2].Trim().Substring(data[i + 2].Trim().IndexOf("BID:", StringComparison.OrdinalIgnoreCase) + 4).Trim());
                        // Name is taken as text without further checks, so an unnamed node gets an
                        // empty string, which the text renderer later skips.
                        item1.Name = data[i + 3].Trim().Substring(data[i + 3].Trim().IndexOf("Name:", StringComparison.OrdinalIgnoreCase) + 5).Trim();
                        item1.StructureType = Int32.Parse(data[i + 4].Trim().Substring(data[i + 4].Trim().IndexOf("Type:", StringComparison.OrdinalIgnoreCase) + 5).Trim());
                        // Skips the PID, BID, Name and Type lines just consumed; with the loop's
                        // own i++ the next iteration starts on the line after Type. Example: an ID
                        // line at index 10 leaves i at 14, so the scan resumes at 15.
                        i = i + 4;
                        allItems.Add(item1);
                        // A PID of -1 marks a root. Roots of type 1 or 2 go to items2. Roots of
                        // any other type are kept only in allItems, where they can still be
                        // parents, and are returned only by the fallback at the end.
                        if ((item1.ParentID == -1 && item1.StructureType == 1) || (item1.ParentID == -1 && item1.StructureType == 2))
                        {
                            items2.Add(item1);
                        }
                        else if (item1.ParentID != -1)
                        {
                            // The parent must appear earlier in the file, since Find only sees
                            // nodes already added. If no earlier node has that ID, Find returns
                            // null and the ChildItems access throws NullReferenceException, which
                            // ends the parse with a message. With duplicate IDs the first matching
                            // node receives the child.
                            allItems.Find(delegate(Item it)
                            {
                                return it.ID == item1.ParentID;
                            }
                            ).ChildItems.Add(item1);
                        }
                    }
                    else if (data[i].Trim().StartsWith("ResText:", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only ResText lines whose text after the label begins with X#PD are used.
                        // They carry the node's date and operator, and a later such line for the
                        // same node overwrites the values from an earlier one.
                        if (data[i].Trim().Substring("ResText:".Length).Trim().StartsWith("X#PD", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                // The date comes from fixed columns of the trimmed line: 17
                                // characters starting at index 13. If the line is too short or the
                                // date parse throws, the exception is swallowed and Date keeps its
                                // previous value, which is null for a fresh node.
                                item1.Date = StringParser.ParseDateTime(data[i].Trim().Substring(13, 17).Trim());
                            }
                            catch 
                            {
                            }
                            // Everything from index 30 of the trimmed line is the operator. A
                            // trimmed line shorter than 30 characters throws
                            // ArgumentOutOfRangeException here, which ends the parse, since this
                            // call is outside the inner try; exactly 30 characters gives an empty
                            // operator.
                            item1.Operator = data[i].Trim().Substring(30).Trim();
                            // One leading "(" and one trailing ")" are removed, so "(abc)" becomes
                            // "abc"; any inner parentheses are kept.
                            if (item1.Operator.StartsWith("(", StringComparison.OrdinalIgnoreCase)) item1.Operator = item1.Operator.Substring(1);
                            if (item1.Operator.EndsWith(")", StringComparison.OrdinalIgnoreCase)) item1.Operator = item1.Operator.Substring(0, item1.Operator.Length - 1);
                        }
                    }
                    else if (data[i].Trim().StartsWith("FP_String:", StringComparison.OrdinalIgnoreCase))
                    {
                        // "Fp_String:" has the same length as "FP_String:", so the substring
                        // removes the label whatever its case. CreateMeasurement throws on lines
                        // with too few fields, and that exception ends the whole parse.
                        item1.Measurements.Add(CreateMeasurement(data[i].Trim().Substring("Fp_String:".Length)));
                    }
                }
                // Runs after all nodes are read, so every child list is complete. Each node's Date
                // becomes the earliest date in its own subtree. FindOldestDate recomputes from the
                // current values below the node and does not change them. Overwriting a parent
                // first therefore leaves its children's results unchanged.
                for (int i = 0; i < allItems.Count; i++)
                {
                    allItems[i].Date = FindOldestDate(allItems[i]);
                }
                // A separate pass after dates; the two roll-ups do not depend on each other.
                // FindResult writes each visited node's own-measurement result into its Result
                // field as a side effect, and this loop then overwrites the field with the subtree
                // value. Ancestors come first in allItems, so each node ends with its subtree
                // result rather than the own-measurement value left by an ancestor's recursion.
                for (int i = 0; i < allItems.Count; i++)
                {
                    allItems[i].Result = FindResult(allItems[i]);
                }
            }
            catch (Exception e)
            {
                // Messages.EUL_InvalidData is a resource prefix, followed by a space and the
                // exception text. Execution continues below, so the roots built before the failure
                // are returned alongside this message.
                message = String.Format("{0} {1}", Messages.EUL_InvalidData, e.Message);
            }
            // When no type-1 or type-2 root was read, all nodes with ParentID -1 are returned
            // instead; a file with no ID blocks yields an empty list.
            if (items2 == null || items2.Count == 0)
                return allItems.FindAll(delegate(Item x)
                    {return x.ParentID == -1; });
            // Returned whenever it holds at least one root, whether or not the parse finished.
            return items2;
        }

        /// <summary>
        /// Returns the earliest non-null Date in the node's subtree, the node itself included, by
        /// depth-first recursion, or null if no node there has a date. Example: a node without a
        /// date whose children have times T2 and T1, with T1 earlier, returns T1. If the node
        /// itself has T0, earlier than both, it returns T0.
        /// </summary>
        private DateTime? FindOldestDate(Item item)
        {
            // The node's own date is the first candidate, so it is returned unchanged when it is
            // earlier than every date below it.
            DateTime? oldestDate = item.Date;
            DateTime? childDate = null;
            foreach (Item child in item.ChildItems)
            {
                childDate = FindOldestDate(child);
                // Children without a date in their whole subtree are ignored rather than treated
                // as earliest.
                if (childDate.HasValue)
                {
                    if (oldestDate.HasValue)
                    {
                        if (oldestDate.Value > childDate.Value)
                        {
                            oldestDate = childDate.Value;
                        }
                    }
                    else
                    {
                        oldestDate = childDate.Value;
                    }
                }
            }
            // Null only when neither the node nor any descendant carries a date.
            return oldestDate;
        }

        /// <summary>
        /// Combines the node's own measurement results with those of its subtree. For own
        /// measurements, once Failed is reached it sticks; otherwise the last non-None result wins,
        /// so Ok, Failed, Ok gives Failed and Ok, None gives Ok. Children can then only raise None
        /// to their value or Ok to Failed. Example: own result None with children Ok then Failed
        /// becomes Ok after the first child and Failed after the second.
        /// </summary>
        private EULResult FindResult(Item item)
        {
            for (int i = 0; i < item.Measurements.Count; i++)
            {
                // The loop reads and writes item.Result itself, so a Failed already stored on the
                // node is never replaced by a later measurement.
                if (item.Result != EULResult.Failed && item.Measurements[i].Result != EULResult.None)
                {
                    item.Result = item.Measurements[i].Result;
                }
            }
            // From here the combined value is kept in a local; the children's results change only
            // the return value, not this node's Result field.
            EULResult result = item.Result;
            EULResult childResult = EULResult.None;
            foreach (Item child in item.ChildItems)
            {
                // The recursive call also rewrites the child's Result field with its
                // own-measurement value, which the outer loop in ReadinEULFile later replaces.
                childResult = FindResult(child);
                if (result == EULResult.None && childResult != EULResult.None)
                {
                    result = childResult;
                }
                else if (result == EULResult.Ok && childResult == EULResult.Failed)
                {
                    result = childResult;
                }
            }
            // With only Ok, Failed and None involved, the outcome does not depend on child order:
            // any Failed wins, then Ok, then None.
            return result;
        }

        /// <summary>
        /// Decodes the text after "FP_String:" into a Measurement. The text is split on ';' with
        /// empty entries removed, so an empty field between two semicolons disappears and every
        /// later field moves one index to the left. Field 0 must be F in any case, field 1 selects
        /// the function, field 2 usually the sub-function and field 3 the result code; later fields
        /// depend on the function. A line with fewer fields than its layout reads throws
        /// IndexOutOfRangeException, which fails the whole file in ReadinEULFile.
        /// </summary>
        private Measurement CreateMeasurement(string measurement)
        {
            Measurement meas = new Measurement();
            MeasurementValue value;
            // Values are stored as the raw field text without number parsing; only the selector
            // fields are compared, most of them after Trim.
            string[] parts = measurement.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            // Any other first field returns an empty Measurement with blank Function and
            // SubFunction and no values. The text renderer skips it, while FindResult still reads
            // its Result, which keeps the enum's default.
            if (parts[0].Trim().Equals("F", StringComparison.OrdinalIgnoreCase))
            {
                // An unrecognised function code also leaves Function blank and Result unset,
                // without throwing. The sub-function switches below likewise leave SubFunction
                // blank for codes they do not list.
                switch (parts[1].Trim())
                {
                    // Voltage layout: 3 result, 4 voltage-system code, 6 phase code, 7 to 9 the
                    // three voltages, 10 frequency. Example: fields F;1;0;0;1;x;0;230;229;1;50
                    // give Result Ok, Phase "1 phase", Volt System TN/TT, Uln 230, Ulpe 229, Unpe
                    // 1 and frequency 50.
                    case "1":  // Voltage
                        meas.Function = "Voltage";
                        meas.Result = SetResult(parts[3]);
                        // A phase code other than 0, 1 or 2 adds no Phase entry and, in the
                        // voltage-system cases below, no voltage entries either.
                        if (parts[6].Trim().Equals("0"))
                        {
                            meas.Values.Add(new MeasurementValue("Phase", "1 phase", ""));
                        }
                        else if (parts[6].Trim().Equals("1"))
                        {
                            meas.Values.Add(new MeasurementValue("Phase", "3 phase 1.2.3", ""));
                        }
                        else if (parts[6].Trim().Equals("2"))
                        {
                            meas.Values.Add(new MeasurementValue("Phase", "3 phase 3.2.1", ""));
                        }
                        // The voltage-system field is matched exactly, without Trim, so it must
                        // hold the bare code. Codes 0 and 255, and any code not listed, add no
                        // voltages, but the frequency below is still read from field 10.
                        switch (parts[4])
                        {
                            case "0":
                                meas.Values.Add(new MeasurementValue("Volt System", "None", ""));
                                break;
                            case "1":
                                meas.Values.Add(new MeasurementValue("Volt System", "TN/TT", ""));
                                if (parts[6].Trim().Equals("0"))
                                {
                                    // For TN/TT the single-phase readings are line-neutral,
                                    // line-PE and neutral-PE; the three-phase readings below are
                                    // the three line-to-line voltages.
                                    meas.Values.Add(new MeasurementValue("Uln", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("Ulpe", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("Unpe", parts[9], "V"));
                                }
                                else if (parts[6].Trim().Equals("1") || parts[6].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U31", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U32", parts[9], "V"));
                                }
                                break;
                            case "2":
                                // IT and the two reduced-low systems share one labelling: a
                                // single-phase reading is listed as U21, U1pe and U2pe, and a
                                // three-phase reading as U21, U31 and U32.
                                meas.Values.Add(new MeasurementValue("Volt System", "IT", ""));
                                if (parts[6].Trim().Equals("0"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U1pe", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U2pe", parts[9], "V"));
                                }
                                else if (parts[6].Trim().Equals("1") || parts[6].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U31", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U32", parts[9], "V"));
                                }
                                break;
                            case "3":
                                meas.Values.Add(new MeasurementValue("Volt System", "Reduced Low 55", ""));
                                if (parts[6].Trim().Equals("0"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U1pe", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U2pe", parts[9], "V"));
                                }
                                else if (parts[6].Trim().Equals("1") || parts[6].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U31", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U32", parts[9], "V"));
                                }
                                break;
                            case "4":
                                meas.Values.Add(new MeasurementValue("Volt System", "Reduced Low 63", ""));
                                if (parts[6].Trim().Equals("0"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U1pe", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U2pe", parts[9], "V"));
                                }
                                else if (parts[6].Trim().Equals("1") || parts[6].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("U21", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("U31", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("U32", parts[9], "V"));
                                }
                                break;
                            case "255":
                                meas.Values.Add(new MeasurementValue("Volt System", "Error", ""));
                                break;
                        }
                        // Read for every voltage-system code, so field 10 must exist even when no
                        // voltages were listed.
                        meas.Values.Add(new MeasurementValue("f (FREKV)", parts[10], "Hz"));
                        break;
                    // Insulation layout: 4 test voltage, 5 limit, then from 6 the resistance and
                    // measured-voltage fields of the chosen sub-function, resistances first.
                    // Single-pair modes use 6 and 7, the two-pair modes 6 to 9, and ALL and ALL 3
                    // use 6 to 11.
                    case "2": // Insulation
                        meas.Function = "Insulation";
                        meas.Result = SetResult(parts[3]);
                        // Test voltage and limit are listed for every insulation sub-function,
                        // including codes the switch below does not list.
                        meas.Values.Add(new MeasurementValue("Uiso", parts[4], "V"));
                        meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                        // Field 2 selects which conductor pairs were tested; an unknown code keeps
                        // only Uiso and Limit and leaves SubFunction blank.
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "LN";
                                meas.Values.Add(new MeasurementValue("R_LN", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LN", parts[7], "V"));
                                break;
                            case "1":
                                meas.SubFunction = "LPE";
                                meas.Values.Add(new MeasurementValue("R_LPE", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LPE", parts[7], "V"));
                                break;
                            case "2":
                                meas.SubFunction = "NPE";
                                meas.Values.Add(new MeasurementValue("R_NPE", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_NPE", parts[7], "V"));
                                break;
                            case "3":
                                meas.SubFunction = "ALL";
                                meas.Values.Add(new MeasurementValue("R_LN", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_LPE", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_NPE", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LN", parts[9], "V"));
                                meas.Values.Add(new MeasurementValue("Um_LPE", parts[10], "V"));
                                meas.Values.Add(new MeasurementValue("Um_NPE", parts[11], "V"));
                                break;
                            case "4":
                                meas.SubFunction = "LPE NPE";
                                meas.Values.Add(new MeasurementValue("R_LPE", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_NPE", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LPE", parts[8], "V"));
                                meas.Values.Add(new MeasurementValue("Um_NPE", parts[9], "V"));
                                break;
                            case "5":
                                meas.SubFunction = "LN LPE";
                                meas.Values.Add(new MeasurementValue("R_LN", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_LPE", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LN", parts[8], "V"));
                                meas.Values.Add(new MeasurementValue("Um_LPE", parts[9], "V"));
                                break;
                            case "6":
                                meas.SubFunction = "L1 L2";
                                meas.Values.Add(new MeasurementValue("R_L1L2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_L1L2", parts[7], "V"));
                                break;
                            case "7":
                                meas.SubFunction = "L1 L3";
                                meas.Values.Add(new MeasurementValue("R_L1L3", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_L1L3", parts[7], "V"));
                                break;
                            case "8":
                                meas.SubFunction = "L2 L3";
                                meas.Values.Add(new MeasurementValue("R_L2L3", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_L2L3", parts[7], "V"));
                                break;
                            case "9":
                                meas.SubFunction = "ALL 3";
                                meas.Values.Add(new MeasurementValue("R_L1L2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_L1L3", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_L2L3", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_L1L2", parts[9], "V"));
                                meas.Values.Add(new MeasurementValue("Um_L1L3", parts[10], "V"));
                                meas.Values.Add(new MeasurementValue("Um_L2L3", parts[11], "V"));
                                break;
                        }
                        break;
                    // Continuity layout: in the plain modes fields 4 and 5 are limit and
                    // resistance, and the 200mA modes add R+ and R- from 6 and 7.
                    case "3": // Continuity
                        meas.Function = "Continuity";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "7mA";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                break;
                            case "1":
                                meas.SubFunction = "200mA";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[7], "Ohm"));
                                break;
                            case "2":
                                meas.SubFunction = "CONT_LOOP";
                                // CONT_LOOP uses its own order, with current and voltage at 4 and
                                // 5, the limit at 6 and three resistances from 7 to 9.
                                meas.Values.Add(new MeasurementValue("I", parts[4], "A"));
                                meas.Values.Add(new MeasurementValue("U", parts[5], "V"));
                                meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Re_sb", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rpe", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Re_outlet", parts[9], "Ohm"));
                                break;
                            case "3":
                                meas.SubFunction = "200mA LPE";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[7], "Ohm"));
                                break;
                            case "4":
                                meas.SubFunction = "7mA LPE";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                break;
                        }
                        break;
                    // Z-line layout: fuse type, rating and time at 4 to 6, limit at 7, then
                    // measured values. The fuse-set and voltage-system codes are the last two
                    // fields. Their position depends on the sub-function: 12 and 13 for Z and dU,
                    // 15 and 16 for L-N, 17 and 18 for L-L.
                    case "4": // Zline
                        meas.Function = "ZLine";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "Z";
                                meas.Values.Add(new MeasurementValue("Fuse Type", parts[4], ""));
                                meas.Values.Add(new MeasurementValue("Fuse I", parts[5], ""));
                                meas.Values.Add(new MeasurementValue("Fuse T", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Limit", parts[7], "A, Ohm"));
                                meas.Values.Add(new MeasurementValue("Z", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[9], "A"));
                                meas.Values.Add(new MeasurementValue("R", parts[10], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Xl", parts[11], "Ohm"));
                                // SetFusesSet and SetVoltSystem return null for codes they do not
                                // list, so those entries are simply omitted from the value list.
                                value = SetFusesSet(parts[12]);
                                if (value != null) meas.Values.Add(value);
                                value = SetVoltSystem(parts[13]);
                                if (value != null) meas.Values.Add(value);
                                break;
                            case "1":
                                meas.SubFunction = "Z mOhm L-N";
                                meas.Values.Add(new MeasurementValue("Fuse Type", parts[4], ""));
                                meas.Values.Add(new MeasurementValue("Fuse I", parts[5], ""));
                                meas.Values.Add(new MeasurementValue("Fuse T", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Limit", parts[7], "A, Ohm"));
                                meas.Values.Add(new MeasurementValue("Z", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[9], "A"));
                                meas.Values.Add(new MeasurementValue("R", parts[10], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Xl", parts[11], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscMaxLN", parts[12], "A"));
                                meas.Values.Add(new MeasurementValue("IscMinLN", parts[13], "A"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[14], "A"));
                                value = SetFusesSet(parts[15]);
                                if (value != null) meas.Values.Add(value);
                                value = SetVoltSystem(parts[16]);
                                if (value != null) meas.Values.Add(value);
                                break;
                            case "2":
                                meas.SubFunction = "Z mOhm L-L";
                                meas.Values.Add(new MeasurementValue("Fuse Type", parts[4], ""));
                                meas.Values.Add(new MeasurementValue("Fuse I", parts[5], ""));
                                meas.Values.Add(new MeasurementValue("Fuse T", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Limit", parts[7], "A, Ohm"));
                                meas.Values.Add(new MeasurementValue("Z", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[9], "A"));
                                meas.Values.Add(new MeasurementValue("R", parts[10], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Xl", parts[11], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscMax3ph", parts[12], "A"));
                                meas.Values.Add(new MeasurementValue("IscMin3ph", parts[13], "A"));
                                meas.Values.Add(new MeasurementValue("IscMax2ph", parts[14], "A"));
                                meas.Values.Add(new MeasurementValue("IscMin2ph", parts[15], "A"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[16], "A"));
                                value = SetFusesSet(parts[17]);
                                if (value != null) meas.Values.Add(value);
                                value = SetVoltSystem(parts[18]);
                                if (value != null) meas.Values.Add(value);
                                break;
                            case "3":
                                // The dU layout lists its limit and reading in percent and adds
                                // the reference impedance after Z.
                                meas.SubFunction = "dU";
                                meas.Values.Add(new MeasurementValue("Fuse Type", parts[4], ""));
                                meas.Values.Add(new MeasurementValue("Fuse I", parts[5], ""));
                                meas.Values.Add(new MeasurementValue("Fuse T", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Limit", parts[7], "%"));
                                meas.Values.Add(new MeasurementValue("dU", parts[8], "%"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[9], "A"));
                                meas.Values.Add(new MeasurementValue("Z", parts[10], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Zref", parts[11], "Ohm"));
                                value = SetFusesSet(parts[12]);
                                if (value != null) meas.Values.Add(value);
                                value = SetVoltSystem(parts[13]);
                                if (value != null) meas.Values.Add(value);
                                break;
                        }
                        break;
                    // Z-loop layout: field 4 is the voltage-system code, used both as a Volt
                    // System entry and, for the Fuse and RCD sub-functions, to choose the value
                    // set. Codes 1 and 2 list one impedance with its current, resistance and
                    // reactance. Codes 3 and 4 list two impedances and two currents. Any other
                    // code adds nothing after the Volt System entry.
                    case "5": // Zloop
                        meas.Function = "Zloop";
                        meas.Result = SetResult(parts[3]);
                        // Added before the sub-function switch, so when the code is known it leads
                        // the value list for every sub-function.
                        value = SetVoltSystem(parts[4]);
                        if (value != null) meas.Values.Add(value);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "Fuse";
                                // Example: F;5;0;0;1;B;16;0.4;2.87;0.51;450;0.5;0.05 gives Volt
                                // System TN/TT, Fuse type B, Fuse I 16, Fuse t 0.4, Limit 2.87, Z
                                // 0.51, Isc 450, R 0.5 and Xl 0.05.
                                if (parts[4].Trim().Equals("1") || parts[4].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("Fuse type", parts[5], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse I", parts[6], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse t", parts[7], ""));
                                    meas.Values.Add(new MeasurementValue("Limit ", parts[8], "A, Ohm"));
                                    meas.Values.Add(new MeasurementValue("Z", parts[9], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Isc", parts[10], "A"));
                                    meas.Values.Add(new MeasurementValue("R", parts[11], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Xl", parts[12], "Ohm"));
                                }
                                else if (parts[4].Trim().Equals("3") || parts[4].Trim().Equals("4"))
                                {
                                    meas.Values.Add(new MeasurementValue("Fuse type", parts[5], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse I", parts[6], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse t", parts[7], ""));
                                    meas.Values.Add(new MeasurementValue("Limit ", parts[8], "A, Ohm"));
                                    meas.Values.Add(new MeasurementValue("Z1", parts[9], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Z2", parts[10], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Isc1", parts[11], "A"));
                                    meas.Values.Add(new MeasurementValue("Isc2", parts[12], "A"));
                                }
                                break;
                            // Sub-function codes 1 and 3 share the RCD label and the same layout.
                            case "1":
                            case "3":
                                meas.SubFunction = "RCD";
                                if (parts[4].Trim().Equals("1") || parts[4].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("Fuse type", parts[5], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse I", parts[6], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse t", parts[7], ""));
                                    meas.Values.Add(new MeasurementValue("Limit ", parts[8], "A, Ohm"));
                                    meas.Values.Add(new MeasurementValue("Z", parts[9], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Isc", parts[10], "A"));
                                    meas.Values.Add(new MeasurementValue("R", parts[11], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Xl", parts[12], "Ohm"));
                                }
                                else if (parts[4].Trim().Equals("3") || parts[4].Trim().Equals("4"))
                                {
                                    meas.Values.Add(new MeasurementValue("Fuse type", parts[5], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse I", parts[6], ""));
                                    meas.Values.Add(new MeasurementValue("Fuse t", parts[7], ""));
                                    meas.Values.Add(new MeasurementValue("Limit ", parts[8], "A, Ohm"));
                                    meas.Values.Add(new MeasurementValue("Z1", parts[9], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Z2", parts[10], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Isc1", parts[11], "A"));
                                    meas.Values.Add(new MeasurementValue("Isc2", parts[12], "A"));
                                }
                                break;
                            // This layout does not depend on the voltage-system code and reads
                            // fields 5 to 16.
                            case "2":
                                meas.SubFunction = "mOhm L-LP";
                                meas.Values.Add(new MeasurementValue("Fuse type", parts[5], ""));
                                meas.Values.Add(new MeasurementValue("Fuse I", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Fuse t", parts[7], ""));
                                meas.Values.Add(new MeasurementValue("Limit ", parts[8], "A, Ohm"));
                                meas.Values.Add(new MeasurementValue("Z", parts[9], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[10], "A"));
                                meas.Values.Add(new MeasurementValue("R", parts[11], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Xl", parts[12], "Ohm"));
                                meas.Values.Add(new MeasurementValue("IscMaxLPE", parts[13], "A"));
                                meas.Values.Add(new MeasurementValue("IscMinLPE", parts[14], "A"));
                                meas.Values.Add(new MeasurementValue("IscStd", parts[15], "A"));
                                meas.Values.Add(new MeasurementValue("Ut", parts[16], "V"));
                                break;
                            // Code 5 sets only the label; no further fields are read.
                            case "5":
                                meas.SubFunction = "RCD (2)";
                                break;
                            // Rs reads three fields from 5 to 7 and stores them without units.
                            case "9":
                                meas.SubFunction = "Rs";
                                meas.Values.Add(new MeasurementValue("IdnInd", parts[5], ""));
                                meas.Values.Add(new MeasurementValue("IdnLimit", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Ulimit", parts[7], ""));
                                break;
                        }
                        break;
                    // RCD layout: 4 voltage-system code, 5 rated current, 6 the '#'-separated RCD
                    // type codes, then the sub-function's values from 7. SetRCDType throws if
                    // field 6 contains no '#', which fails the whole file.
                    case "6": // RCD
                        meas.Function = "RCD";
                        meas.Result = SetResult(parts[3]);
                        // As in Z-loop, the Volt System entry comes first for every sub-function
                        // when the code is known.
                        value = SetVoltSystem(parts[4]);
                        if (value != null) meas.Values.Add(value);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "RCD t";
                                meas.Values.Add(new MeasurementValue("Idn", parts[5], "A"));
                                // Field 6 may name several type codes; SetRCDType joins their
                                // labels into one entry.
                                value = SetRCDType(parts[6]);
                                if (value != null) meas.Values.Add(value);
                                meas.Values.Add(new MeasurementValue("MUL_ind", parts[7], ""));
                                meas.Values.Add(new MeasurementValue("Ulim", parts[8], "V"));
                                meas.Values.Add(new MeasurementValue("t", parts[9], "s"));
                                meas.Values.Add(new MeasurementValue("Uc", parts[10], "V"));
                                break;
                            case "1":
                                meas.SubFunction = "RCD I";
                                meas.Values.Add(new MeasurementValue("Idn", parts[5], "A"));
                                value = SetRCDType(parts[6]);
                                if (value != null) meas.Values.Add(value);
                                meas.Values.Add(new MeasurementValue("Ulim", parts[7], "V"));
                                meas.Values.Add(new MeasurementValue("I", parts[8], "A"));
                                meas.Values.Add(new MeasurementValue("Uci", parts[9], "V"));
                                meas.Values.Add(new MeasurementValue("t", parts[10], "s"));
                                break;
                            case "2":
                                // Auto lists six trip times, at 0° and 180° for each of the three
                                // test multiples, from fields 8 to 13, then the contact voltage
                                // from 14.
                                meas.SubFunction = "RCD Auto";
                                meas.Values.Add(new MeasurementValue("Idn", parts[5], "A"));
                                value = SetRCDType(parts[6]);
                                if (value != null) meas.Values.Add(value);
                                meas.Values.Add(new MeasurementValue("Ulim", parts[7], "V"));
                                meas.Values.Add(new MeasurementValue("t x1/2 0°", parts[8], "s"));
                                meas.Values.Add(new MeasurementValue("t x1/2 180°", parts[9], "s"));
                                meas.Values.Add(new MeasurementValue("t x1 0°", parts[10], "s"));
                                meas.Values.Add(new MeasurementValue("t x1 180°", parts[11], "s"));
                                meas.Values.Add(new MeasurementValue("t x5 0°", parts[12], "s"));
                                meas.Values.Add(new MeasurementValue("t x5 180°", parts[13], "s"));
                                meas.Values.Add(new MeasurementValue("Uc", parts[14], "V"));
                                break;
                            case "3":
                                meas.SubFunction = "RCD Uc";
                                meas.Values.Add(new MeasurementValue("Idn", parts[5], "A"));
                                value = SetRCDType(parts[6]);
                                if (value != null) meas.Values.Add(value);
                                // Voltage-system codes 3 and 4 add a second contact voltage and
                                // resistance from fields 10 and 11. Any other code lists only the
                                // label, Idn and RCD type.
                                if (parts[4].Trim().Equals("1") || parts[4].Trim().Equals("2"))
                                {
                                    meas.Values.Add(new MeasurementValue("Ulim", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("Uc", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("Rl", parts[9], "Ohm"));
                                }
                                else if (parts[4].Trim().Equals("3") || parts[4].Trim().Equals("4"))
                                {
                                    meas.Values.Add(new MeasurementValue("Ulim", parts[7], "V"));
                                    meas.Values.Add(new MeasurementValue("Uc", parts[8], "V"));
                                    meas.Values.Add(new MeasurementValue("Rl", parts[9], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("Uc2", parts[10], "V"));
                                    meas.Values.Add(new MeasurementValue("Rl2", parts[11], "Ohm"));
                                }
                                break;
                        }
                        break;
                    // Earth layout: limit at 4, then resistances. The 1 Clamp mode adds the clamp
                    // reading at 5, and 2 Clamps has only limit and resistance.
                    case "8": // Earth
                        meas.Function = "Earth";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "3W";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rc", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rp", parts[7], "Ohm"));
                                break;
                            case "1":
                                meas.SubFunction = "1 Clamp";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rk", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rc", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rp", parts[8], "Ohm"));
                                break;
                            case "2":
                                meas.SubFunction = "2 Clamps";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                break;
                            case "3":
                                // In this sub-function field 4 is a distance and field 5 is not
                                // read, so ro comes from field 6.
                                meas.SubFunction = "ro";
                                meas.Values.Add(new MeasurementValue("Distance", parts[4], ""));
                                meas.Values.Add(new MeasurementValue("ro", parts[6], ""));
                                meas.Values.Add(new MeasurementValue("Rc", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rp", parts[8], "Ohm"));
                                break;
                        }
                        break;
                    // Current and Sensor have a fixed layout with the limit at 4 and the reading
                    // at 5, and no sub-function.
                    case "9": // Current
                        meas.Function = "Current";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("Limit", parts[4], "A"));
                        meas.Values.Add(new MeasurementValue("I", parts[5], "A"));
                        break;
                    case "13": // Sensor
                        meas.Function = "Sensor";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("Limit", parts[4], "lux"));
                        meas.Values.Add(new MeasurementValue("E", parts[5], "lux"));
                        break;
                    // IMD: field 4 picks the limit kind. 0 lists OFF with no limit value, 1 a
                    // resistance limit and 2 a current limit, both taken from field 5.
                    case "14": // IMD
                        meas.Function = "IMD";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        if (parts[4].Trim().Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            meas.Values.Add(new MeasurementValue("Limit RI", "OFF", ""));
                        }
                        else if (parts[4].Trim().Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            meas.Values.Add(new MeasurementValue("Limit RI", "R", ""));
                            meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                        }
                        else if (parts[4].Trim().Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            meas.Values.Add(new MeasurementValue("Limit RI", "L", ""));
                            meas.Values.Add(new MeasurementValue("Limit", parts[5], "A"));
                        }
                        // The four readings always come from fields 6 to 9, so field 5 must be
                        // present and non-empty even when the limit is OFF, or they shift.
                        meas.Values.Add(new MeasurementValue("I1", parts[6], "A"));
                        meas.Values.Add(new MeasurementValue("I2", parts[7], "A"));
                        meas.Values.Add(new MeasurementValue("R1", parts[8], "Ohm"));
                        meas.Values.Add(new MeasurementValue("R2", parts[9], "Ohm"));
                        break;
                    case "15": // ISFL
                        meas.Function = "ISFL";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("Limit", parts[4], "A"));
                        meas.Values.Add(new MeasurementValue("Isc1", parts[5], "A"));
                        meas.Values.Add(new MeasurementValue("Isc2", parts[6], "A"));
                        break;
                    // Visual inspections carry only a result and a sub-function label; no values
                    // are read.
                    case "16": // Visual
                        meas.Function = "Visual";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "General";
                                break;
                            case "1":
                                meas.SubFunction = "Consumer Mains";
                                break;
                            case "2":
                                meas.SubFunction = "Switchboards";
                                break;
                            case "3":
                                meas.SubFunction = "Wiring Systems";
                                break;
                            case "4":
                                meas.SubFunction = "Electrical Equip.";
                                break;
                            case "5":
                                meas.SubFunction = "Earthing";
                                break;
                            case "6":
                                meas.SubFunction = "General 2007";
                                break;
                            case "7":
                                meas.SubFunction = "Consumer Mains 2007";
                                break;
                            case "8":
                                meas.SubFunction = "Switchboards 2007";
                                break;
                            case "9":
                                meas.SubFunction = "Wiring Systems 2007";
                                break;
                            case "10":
                                meas.SubFunction = "Electrical Equip. 2007";
                                break;
                            case "11":
                                meas.SubFunction = "Earthing 2007";
                                break;
                        }
                        break;
                    // Earth continuity: SubFunction is cleared first, then set by field 2; an
                    // unknown code leaves it blank with no values.
                    case "17": // Earth cont
                        meas.Function = "Earth cont.";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "Main Earthing";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[7], "Ohm"));
                                break;
                            case "1":
                                meas.SubFunction = "PE Conductor";
                                // The PE Conductor modes (1 and 4) map field 4 through
                                // SetFuseType, which omits the entry for unknown codes. They then
                                // read conductor size, rating, limit and three resistances from
                                // fields 5 to 10.
                                value = SetFuseType(parts[4]);
                                if (value != null) meas.Values.Add(value);
                                meas.Values.Add(new MeasurementValue("Conductor", parts[5], "mm2"));
                                meas.Values.Add(new MeasurementValue("Rating", parts[6], "A"));
                                meas.Values.Add(new MeasurementValue("Re_lim", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[9], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[10], "Ohm"));
                                break;
                            case "2":
                                meas.SubFunction = "Equipotential Bonding";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[7], "Ohm"));
                                break;
                            case "3":
                                meas.SubFunction = "General";
                                // Field 4 is the test current: 0 lists the 7mA limit and
                                // resistance, and 1 adds R+ and R-. Any other code adds no values.
                                if (parts[4].Trim().Equals("0"))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "7mA", ""));
                                    meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R", parts[6], "Ohm"));
                                }
                                else if (parts[4].Trim().Equals("1"))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "200mA", ""));
                                    meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R", parts[6], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R+", parts[7], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R-", parts[8], "Ohm"));
                                }
                                break;
                            case "4":
                                meas.SubFunction = "PE Conductor (fast)";
                                value = SetFuseType(parts[4]);
                                if (value != null) meas.Values.Add(value);
                                meas.Values.Add(new MeasurementValue("Conductor", parts[5], "mm2"));
                                meas.Values.Add(new MeasurementValue("Rating", parts[6], "A"));
                                meas.Values.Add(new MeasurementValue("Re_lim", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[9], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[10], "Ohm"));
                                break;
                        }
                        break;
                    // Insulation resistance: General takes the pair type from field 4, the test
                    // voltage from 5, the limit from 6 and results from 7 onward, grouped as in
                    // function 2. Installation and Heating elements have fixed layouts starting at
                    // field 4.
                    case "18": // Ins res
                        meas.Function = "Insulation resistance";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "General";
                                // An unknown pair code leaves only the General label, with no
                                // values.
                                switch (parts[4].Trim())
                                {
                                    case "0":
                                        meas.Values.Add(new MeasurementValue("Type", "LN", ""));
                                        meas.Values.Add(new MeasurementValue("Uiso", parts[5], "V"));
                                        meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LN", parts[7], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("Um_LN", parts[8], "V"));
                                        break;
                                    case "1":
                                        meas.Values.Add(new MeasurementValue("Type", "LPE", ""));
                                        meas.Values.Add(new MeasurementValue("Uiso", parts[5], "V"));
                                        meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LPE", parts[7], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("Um_LPE", parts[8], "V"));
                                        break;
                                    case "2":
                                        meas.Values.Add(new MeasurementValue("Type", "NPE", ""));
                                        meas.Values.Add(new MeasurementValue("Uiso", parts[5], "V"));
                                        meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_NPE", parts[7], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("Um_NPE", parts[8], "V"));
                                        break;
                                    case "3":
                                        meas.Values.Add(new MeasurementValue("Type", "ALL", ""));
                                        meas.Values.Add(new MeasurementValue("Uiso", parts[5], "V"));
                                        meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LN", parts[7], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LPE", parts[8], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_NPE", parts[9], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("Um_LN", parts[10], "V"));
                                        meas.Values.Add(new MeasurementValue("Um_LPE", parts[11], "V"));
                                        meas.Values.Add(new MeasurementValue("Um_NPE", parts[12], "V"));
                                        break;
                                    case "4":
                                        meas.Values.Add(new MeasurementValue("Type", "LPE_NPE", ""));
                                        meas.Values.Add(new MeasurementValue("Uiso", parts[5], "V"));
                                        meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LPE", parts[7], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_NPE", parts[8], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("Um_LPE", parts[9], "V"));
                                        meas.Values.Add(new MeasurementValue("Um_NPE", parts[10], "V"));
                                        break;
                                    case "5":
                                        meas.Values.Add(new MeasurementValue("Type", "LN_LPE", ""));
                                        meas.Values.Add(new MeasurementValue("Uiso", parts[5], "V"));
                                        meas.Values.Add(new MeasurementValue("Limit", parts[6], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LN", parts[7], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("R_LPE", parts[8], "Ohm"));
                                        meas.Values.Add(new MeasurementValue("Um_LN", parts[9], "V"));
                                        meas.Values.Add(new MeasurementValue("Um_LPE", parts[10], "V"));
                                        break;
                                }
                                break;
                            case "1":
                                meas.SubFunction = "Installation";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_LPE", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LPE", parts[6], "V"));
                                break;
                            case "2":
                                meas.SubFunction = "Heating elements";
                                meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R_LPE", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_LPE", parts[6], "V"));
                                meas.Values.Add(new MeasurementValue("R_NPE", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Um_NPE", parts[8], "V"));
                                break;
                        }
                        break;
                    // Polarity/connection handles sub-function codes 4, 5 and 6; any other code
                    // sets only the function and result.
                    case "20": // Polarity
                        meas.Function = "Polarity/Correct Conn.";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "4":
                                meas.SubFunction = "General";
                                meas.Values.Add(new MeasurementValue("Rln", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rlpe", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rnpe", parts[6], "Ohm"));
                                break;
                            case "5":
                            case "6":
                                // Case labels 5 and 6 share this block, so this inner test picks
                                // the label; the six resistances that follow are read the same way
                                // for both.
                                if (parts[2].Trim().Equals("5", StringComparison.OrdinalIgnoreCase)) meas.SubFunction = "Switch On";
                                else if (parts[2].Trim().Equals("6", StringComparison.OrdinalIgnoreCase)) meas.SubFunction = "Switch Off";
                                meas.Values.Add(new MeasurementValue("Rln", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rlpe", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Rnpe", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("LN", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("LPE", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("NPE", parts[9], "Ohm"));
                                break;
                        }
                        break;
                    // Fault loop branches on field 2 with if/else. No supply does not read field
                    // 4; it takes fuse type from 5, conductor sizes from 6 and 7, and rating,
                    // limit and resistance from 8 to 10. Any other sub-function code sets only the
                    // function and result.
                    case "21": // Fault loop
                        meas.Function = "Fault loop";
                        meas.Result = SetResult(parts[3]);
                        if (parts[2].Trim().Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            meas.SubFunction = "No supply";
                            value = SetFuseType(parts[5]);
                            if (value != null) meas.Values.Add(value);
                            meas.Values.Add(new MeasurementValue("ConductL", parts[6], "mm2"));
                            meas.Values.Add(new MeasurementValue("ConductPE", parts[7], "mm2"));
                            meas.Values.Add(new MeasurementValue("Rating", parts[8], "A"));
                            meas.Values.Add(new MeasurementValue("Rphe_lim", parts[9], "Ohm"));
                            meas.Values.Add(new MeasurementValue("R", parts[10], "Ohm"));
                        }
                        else if (parts[2].Trim().Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            meas.SubFunction = "Mains On";
                            // A protection code other than 0 or 1 omits the Type entry, but fuse
                            // type, rating, time, limit and impedance are still read from 6 to 10.
                            if (parts[5].Trim().Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                meas.Values.Add(new MeasurementValue("Type", "Fuse", ""));
                            }
                            else if (parts[5].Trim().Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                meas.Values.Add(new MeasurementValue("Type", "RCD", ""));
                            }
                            value = SetFuseType(parts[6]);
                            if (value != null) meas.Values.Add(value);
                            meas.Values.Add(new MeasurementValue("Rating", parts[7], "A"));
                            meas.Values.Add(new MeasurementValue("t", parts[8], "s"));
                            meas.Values.Add(new MeasurementValue("Zphe_lim", parts[9], "Ohm"));
                            meas.Values.Add(new MeasurementValue("Z", parts[10], "Ohm"));
                            // Field 4 is read here only to decide on the second impedance; it is
                            // not listed as a Volt System entry for this function.
                            if (parts[4].Trim().Equals("3", StringComparison.OrdinalIgnoreCase) ||
                                parts[4].Trim().Equals("4", StringComparison.OrdinalIgnoreCase))
                            {
                                meas.Values.Add(new MeasurementValue("Z2", parts[11], "Ohm"));
                            }
                        }
                        break;
                    // These schedule inspections record only a result, with no sub-function and no
                    // values.
                    case "22": // Visual Full
                        meas.Function = "Visual Full Schedule";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                    case "23": // Visual Dom
                        meas.Function = "Visual Domestic Schedule";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                    case "24": // Visual Inspect
                        meas.Function = "Visual Functional Inspection";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                    // Ring: fields 4 to 6 are the three end-to-end readings. R1 + RN and R1 + R2
                    // add one maximum and one limit at 7 and 8; Auto adds both maxima and two
                    // limits at 7 to 10.
                    case "25": // Ring
                        meas.Function = "Ring";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "R1 + RN";
                                meas.Values.Add(new MeasurementValue("r1", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("rN", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("r2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("(R1 + Rn) max", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Limit", parts[8], "Ohm"));
                                break;
                            case "1":
                                meas.SubFunction = "R1 + R2";
                                meas.Values.Add(new MeasurementValue("r1", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("rN", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("r2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("(R1 + R2) max", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Limit", parts[8], "Ohm"));
                                break;
                            case "2":
                                meas.SubFunction = "Auto";
                                meas.Values.Add(new MeasurementValue("r1", parts[4], "Ohm"));
                                meas.Values.Add(new MeasurementValue("rN", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("r2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("(R1 + Rn) max", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("(R1 + R2) max", parts[8], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Limit 1", parts[9], "Ohm"));
                                meas.Values.Add(new MeasurementValue("Limit 2", parts[10], "Ohm"));
                                break;
                        }
                        break;
                    case "26": // Polarity
                        meas.Function = "Polarity";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("R", parts[4], "Ohm"));
                        break;
                    // Second continuity format under the same Function text as code 3, told apart
                    // only by its sub-function labels and values.
                    case "27": // Continuity
                        meas.Function = "Continuity";
                        meas.Result = SetResult(parts[3]);
                        switch (parts[2].Trim())
                        {
                            case "0":
                                meas.SubFunction = "R2";
                                // Field 4 is the lead type. An unknown code omits only the Type
                                // entry; limit and resistances are still read from 5 to 8.
                                if (parts[4].Trim().Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "Plug", ""));
                                }
                                else if (parts[4].Trim().Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "Universal", ""));
                                }
                                meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[8], "Ohm"));
                                break;
                            case "1":
                                meas.SubFunction = "R1 + R2";
                                if (parts[4].Trim().Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "Plug", ""));
                                }
                                else if (parts[4].Trim().Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "Universal", ""));
                                }
                                meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R1 + R2", parts[6], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R+", parts[7], "Ohm"));
                                meas.Values.Add(new MeasurementValue("R-", parts[8], "Ohm"));
                                break;
                            case "2":
                                meas.SubFunction = "General";
                                // Here field 4 is the test current instead. An unknown code adds
                                // no values at all.
                                if (parts[4].Trim().Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "7mA", ""));
                                    meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R", parts[6], "Ohm"));
                                }
                                else if (parts[4].Trim().Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    meas.Values.Add(new MeasurementValue("Type", "200mA", ""));
                                    meas.Values.Add(new MeasurementValue("Limit", parts[5], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R", parts[6], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R+", parts[7], "Ohm"));
                                    meas.Values.Add(new MeasurementValue("R-", parts[8], "Ohm"));
                                }
                                break;
                        }
                        break;
                    // The remaining functions read consecutive fields from 4 with no sub-function.
                    // The visual codes 36 to 39 record only a result.
                    case "28": // Varistor
                        meas.Function = "Varistor";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("LoLim", parts[4], "V"));
                        meas.Values.Add(new MeasurementValue("HiLim", parts[5], "V"));
                        meas.Values.Add(new MeasurementValue("lt", parts[6], "A"));
                        meas.Values.Add(new MeasurementValue("U", parts[7], "V"));
                        meas.Values.Add(new MeasurementValue("Uac", parts[8], "V"));
                        break;
                    case "29": // Loop Re
                        meas.Function = "Loop Re";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("Re_sb", parts[4], "Ohm"));
                        break;
                    case "33": // Touch
                        meas.Function = "Touch Voltage";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                        meas.Values.Add(new MeasurementValue("Udc", parts[5], "V"));
                        meas.Values.Add(new MeasurementValue("Uac", parts[6], "V"));
                        break;
                    case "35": // Incoming
                        meas.Function = "Incoming Neutral";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        meas.Values.Add(new MeasurementValue("Limit", parts[4], "Ohm"));
                        meas.Values.Add(new MeasurementValue("Z", parts[5], "Ohm"));
                        meas.Values.Add(new MeasurementValue("Isc", parts[6], "A"));
                        meas.Values.Add(new MeasurementValue("R", parts[7], "Ohm"));
                        meas.Values.Add(new MeasurementValue("xl", parts[8], "Ohm"));
                        break;
                    case "36": // Visual DCR
                        meas.Function = "Visual DCR6";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                    case "37": // Visual DPR
                        meas.Function = "Visual DPR3";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                    case "38": // Visual ICR
                        meas.Function = "Visual ICR3";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                    case "39": // Visual IPR
                        meas.Function = "Visual IPR3";
                        meas.Result = SetResult(parts[3]);
                        meas.SubFunction = "";
                        break;
                }
            }
            return meas;
        }

        /// <summary>
        /// Maps a result code to EULResult: 0 is Ok, 1 is Failed, and every other number, or text
        /// that is not an integer, is None. Int32.TryParse accepts surrounding whitespace, so " 1"
        /// is Failed.
        /// </summary>
        private EULResult SetResult(string value)
        {
            EULResult result = EULResult.None;
            int res = 0;
            if (!Int32.TryParse(value, out res))
            {
                return EULResult.None;
            }
            switch (res)
            {
                case 0:
                    result = EULResult.Ok;
                    break;
                case 1:
                    result = EULResult.Failed;
                    break;
                case 2:
                    result = EULResult.None;
                    break;
                case 3:
                    result = EULResult.None;
                    break;
                case 4:
                    result = EULResult.None;
                    break;
                case 5:
                    result = EULResult.None;
                    break;
                case 6:
                    result = EULResult.None;
                    break;
                default:
                    result = EULResult.None;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps a voltage-system code to a Volt System entry, using the same labels as the inline
        /// switch in the voltage case. The comparison is exact and untrimmed, so padded text, null
        /// or an unlisted code yields null and callers omit the entry.
        /// </summary>
        private MeasurementValue SetVoltSystem(string value)
        {
            MeasurementValue val = null;
            if (value != null)
            {
                switch (value)
                {
                    case "0":
                        val = new MeasurementValue("Volt System", "None", "");
                        break;
                    case "1":
                        val = new MeasurementValue("Volt System", "TN/TT", "");
                        break;
                    case "2":
                        val = new MeasurementValue("Volt System", "IT", "");
                        break;
                    case "3":
                        val = new MeasurementValue("Volt System", "Reduced Low 55", "");
                        break;
                    case "4":
                        val = new MeasurementValue("Volt System", "Reduced Low 63", "");
                        break;
                    case "255":
                        val = new MeasurementValue("Volt System", "Error", "");
                        break;
                }
            }
            return val;
        }

        /// <summary>
        /// Maps codes 1 to 3 to a Fuses set entry by exact match; any other code, or null, yields
        /// null.
        /// </summary>
        private MeasurementValue SetFusesSet(string value)
        {
            MeasurementValue val = null;
            if (value != null)
            {
                switch (value)
                {
                    case "1": // EU
                        val = new MeasurementValue("Fuses set", "Fuses_EU", "");
                        break;
                    case "2": // Alphatek
                        val = new MeasurementValue("Fuses set", "Fuses_Alphatek", "");
                        break;
                    case "3": // Temper
                        val = new MeasurementValue("Fuses set", "Fuses_Temper", "");
                        break;
                }
            }
            return val;
        }

        /// <summary>
        /// Builds an RCD Type entry from '#'-separated codes. Characters before the first '#' are
        /// dropped one at a time, so the text must contain a '#'. Without one the loop shortens it
        /// to empty and Substring(1) throws ArgumentOutOfRangeException; null throws
        /// NullReferenceException. Known codes map to labels joined by spaces, and unknown codes
        /// add no label. Example: "x#S319#S330" becomes "#S319#S330", splits into S319 and S330,
        /// and gives "A AC 0°".
        /// </summary>
        private MeasurementValue SetRCDType(string value)
        {
            MeasurementValue val = null;
            string rcdtype = "";
            while (!value.StartsWith("#")) value = value.Substring(1);
            // After the strip the text starts with '#'; RemoveEmptyEntries drops the empty piece
            // before it and any made by doubled '#'.
            string[] parts = value.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                if (!String.IsNullOrWhiteSpace(rcdtype))
                {
                    rcdtype += " ";
                }
                switch (parts[i])
                {
                    case "S316":
                        rcdtype += "G";
                        break;
                    case "S317":
                        rcdtype += "S";
                        break;
                    case "S318":
                        rcdtype += "AC";
                        break;
                    case "S319":
                        rcdtype += "A";
                        break;
                    case "S321":
                        rcdtype += "B-";
                        break;
                    case "S322":
                        rcdtype += "B+";
                        break;
                    case "S323":
                        rcdtype += "B";
                        break;
                    case "S330":
                        rcdtype += "AC 0°";
                        break;
                    case "S331":
                        rcdtype += "AC 180°";
                        break;
                    case "S332":
                        rcdtype += "A 0°";
                        break;
                    case "S333":
                        rcdtype += "A 180°";
                        break;
                    case "S346":
                        rcdtype += "g";
                        break;
                }
            }
            // Returns null when no code was recognised, so callers add an RCD Type only when at
            // least one code matched.
            if (!String.IsNullOrWhiteSpace(rcdtype))
            {
                val = new MeasurementValue("RCD Type", rcdtype, "");
            }
            return val;
        }

        /// <summary>
        /// Maps fuse-type codes 0 to 4 to labels by exact match; any other code, or null, yields
        /// null and the caller omits the entry.
        /// </summary>
        private MeasurementValue SetFuseType(string value)
        {
            MeasurementValue val = null;
            if (value != null)
            {
                switch (value)
                {
                    case "0":
                        val = new MeasurementValue("Fuse type", "---", "");
                        break;
                    case "1":
                        val = new MeasurementValue("Fuse type", "B", "");
                        break;
                    case "2":
                        val = new MeasurementValue("Fuse type", "C", "");
                        break;
                    case "3":
                        val = new MeasurementValue("Fuse type", "D", "");
                        break;
                    case "4":
                        val = new MeasurementValue("Fuse type", "Fuse", "");
                        break;
                }
            }
            return val;
        }

        /// <summary>
        /// A node of the structure tree read from one ID block. It holds its children, the
        /// measurements from its FP_String lines, and the date, operator and result filled in
        /// during parsing.
        /// </summary>
        private class Item
		{
			private int _id;
			private int _parentid;
            private int _previousitemid;
            private Item _previousitem;
			private string _name;
			/// <summary>
			/// GetMeasurements treats 1 as a location whose type-2 children are objects, and 2 as
			/// an object.
			/// </summary>
			private int _structuretype;
			private List<Item> _childitems;
		    /// <summary>
		    /// After ReadinEULFile finishes, holds the result rolled up over the node's whole
		    /// subtree.
		    /// </summary>
		    private EULResult _result;
		    /// <summary>
		    /// After the roll-up, null means no date was read for the node or any descendant.
		    /// </summary>
		    private DateTime? _date;
		    /// <summary>
		    /// Set from the node's X#PD ResText line, with one pair of enclosing parentheses
		    /// removed; stays null when there is none.
		    /// </summary>
		    private string _operator;
            private List<Measurement> _measurements;

			public int ID{get{return _id;}set{_id = value;}}
			public int ParentID{get{return _parentid;}set{_parentid = value;}}
            public int PreviousItemID { get { return _previousitemid; } set { _previousitemid = value; } }
        	public string Name{get{return _name;}set{_name = value;}}
			public int StructureType{get{return _structuretype;}set{_structuretype = value;}}
			public List<Item> ChildItems{get{return _childitems;}set{_childitems = value;}}
            public EULResult Result { get { return _result; } set { _result = value; } }
            public DateTime? Date { get { return _date; } set { _date = value; } }
            public string Operator { get { return _operator; } set { _operator = value; } }
            public List<Measurement> Measurements { get { return _measurements; } set { _measurements = value; } }

            #region Constructor
            /// <summary>
            /// Both lists are created here, so ChildItems and Measurements are not null unless
            /// replaced through their setters; the parser adds to them without checks.
            /// </summary>
            public Item()
			{
                _childitems = new List<EUL.Item>();
                _measurements = new List<Measurement>();
			}
			#endregion	

			#region Public Methods

            /// <summary>
            /// Renders the subtree below this node as text, one line per entry, with each direct
            /// child starting at level 1. The node's own name and measurements are not included.
            /// </summary>
            public override string ToString()
            {
                StringBuilder measTree = new StringBuilder();
                foreach (Item child in this.ChildItems)
                {
                    // Level 1 gets no indent from AddOffSet, so direct children start at the left
                    // margin.
                    CreateMeasurementString(measTree, child, 1);
                }
                return measTree.ToString();
            }

            /// <summary>
            /// Returns level minus one tabs: level 1 gives "", level 3 gives two tabs, and levels
            /// below 2 give no indent.
            /// </summary>
            private string AddOffSet(int level)
            {
                string res = "";
                for (int i = 1; i < level; i++)
                {
                    res += "\t";
                }
                return res;
            }

            /// <summary>
            /// Writes the node's name at its level and each measurement's function one tab deeper.
            /// The sub-function, prefixed "Type", and the values go two tabs deeper, then the
            /// children one level deeper. Blank names, functions, sub-functions and descriptions
            /// are skipped. Example: a child at level 1 with a Voltage measurement writes its name,
            /// then a tab and "Voltage", then two tabs and "Phase", tab, "1 phase", tab.
            /// </summary>
            private void CreateMeasurementString(StringBuilder tree, Item item, int level)
            {
                if (!String.IsNullOrWhiteSpace(item.Name))
                {
                    // The offset becomes part of the format string; it holds only tabs, so it adds
                    // no placeholders.
                    tree.AppendLine(String.Format(AddOffSet(level) + "{0}", item.Name));
                }
                // Measurements are written in the order their FP_String lines appeared under this
                // node.
                for (int i = 0; i < item.Measurements.Count; i++)
                {
                    if (!String.IsNullOrWhiteSpace(item.Measurements[i].Function))
                    {
                        tree.AppendLine(AddOffSet(level + 1) + item.Measurements[i].Function);
                    }
                    if (!String.IsNullOrWhiteSpace(item.Measurements[i].SubFunction))
                    {
                        tree.AppendLine(AddOffSet(level + 2) + "Type\t" + item.Measurements[i].SubFunction);
                    }
                    for (int j = 0; j < item.Measurements[i].Values.Count; j++)
                    {
                        if (!String.IsNullOrWhiteSpace(item.Measurements[i].Values[j].Descr))
                        {
                            // Each value is written as description, value and unit separated by
                            // tabs, so an empty unit leaves a trailing tab. Values with a blank
                            // description are skipped even if they hold text.
                            tree.AppendLine(AddOffSet(level + 2) + item.Measurements[i].Values[j].Descr + "\t" + item.Measurements[i].Values[j].Value + "\t" + item.Measurements[i].Values[j].Unit);
                        }
                    }
                }
                // Each child is nested one level deeper, which adds one tab to every line it
                // writes.
                for (int ii = 0; ii < item.ChildItems.Count; ii++)
                {
                    CreateMeasurementString(tree, item.ChildItems[ii], level + 1);
                }
            }
			#endregion

		}

        /// <summary>
        /// One decoded FP_String line. Function and SubFunction start as empty strings, so an
        /// unrecognised code leaves them blank rather than null, and the renderer skips them.
        /// </summary>
        private class Measurement
        {
            private string _function = "";
            private string _subfunction = "";
            private EULResult _result;
            private List<MeasurementValue> _values;

            public string Function { get { return _function; } set { _function = value; } }
            public string SubFunction { get { return _subfunction; } set {_subfunction = value;} }
            public EULResult Result { get { return _result; } set {_result = value;} }
            public List<MeasurementValue> Values { get { return _values; } set { _values = value; } }

            public Measurement()
            {
                _values = new List<MeasurementValue>();
            }
        }

        /// <summary>
        /// One labelled reading holding the description, the raw field text and the unit.
        /// </summary>
        private class MeasurementValue
        {
            private string _descr;
            private string _value;
            private string _unit;

            public string Descr { get { return _descr; } set {_descr = value;} }
            public string Value { get { return _value; } set {_value = value;} }
            public string Unit{ get { return _unit; } set {_unit = value;} }

            /// <summary>
            /// All three strings are stored exactly as passed, with no trimming or conversion.
            /// </summary>
            public MeasurementValue(string descr, string value, string unit)
            {
                _descr = descr;
                _value = value;
                _unit = unit;
            }

            /// <summary>
            /// Space-separated form; the tree renderer does not call it and writes tab-separated
            /// fields itself.
            /// </summary>
            public override string ToString()
            {
                return this.Descr + " " + this.Value + " " + this.Unit;
            }
        }
	}
}
