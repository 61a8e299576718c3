/*
 * Reads test records from a Metrel MI 3360 and turns them into Measurement objects. DownloadToPath
 * opens a serial channel to the instrument and saves each of its workspaces to its own .padfx file
 * in a folder, picking a new name instead of overwriting. DownloadFile opens one such file, takes
 * its first workspace and passes each structure object to ProcessMeasurement, filling Measurements
 * and MeasurementCount. ProcessMeasurement sends each test to ProcessPredefinedInspection,
 * ProcessSingleTest or ProcessCustomInspection, with GetGroupText naming each value's group and
 * GetStatusText translating status words. IsBusy is set while a download or file read runs and is
 * cleared when it ends, also when it fails.
 */
using Ion.Sdk.Ddr;
using Ion.Sdk.Idi;
using Ion.Sdk.Ici;
using Ion.Sdk.Ddr.Models.LanguageTranslationModels;
using Selvivo.Instruments.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Selvivo.Instruments
{
    [Description("Metrel - MI 3360 (OmegaGT XA)")]
    public class MetrelOmegaGTXA : Instrument, IDownloadToPath, IDownloadFile
    {
        /// <summary>
        /// The brand and type are set twice, once on the base properties and once on the DeviceInfo
        /// strings; DownloadFile later copies base.DeviceType back into DeviceInfo.
        /// </summary>
        public MetrelOmegaGTXA() : base()
        {
            base.DeviceBrand = InstrumentBrands.Metrel;
            this.DeviceInfo.DeviceBrand = "Metrel";
            this.DeviceInfo.DeviceType = "MI 3360";
            base.DeviceType = "MI 3360";
        }

        /// <summary>
        /// When the object is finalized, the port field is closed if it holds a port, and is then
        /// set to null.
        /// </summary>
        ~MetrelOmegaGTXA()
        {
            if (port != null)
            {
                port.Close();
            }
            port = null;
        }

        /// <summary>
        /// Holds a description and a wildcard pattern, separated by a '|', for .padfx files;
        /// DownloadToPath and DownloadFile do not read it.
        /// </summary>
        private string _extension = "padfx|*.padfx";

        /// <summary>
        /// Gets or replaces _extension as given, with no checks on the new value.
        /// </summary>
        public string Extension
        {
            get
            {
                return _extension;
            }
            set
            {
                _extension = value;
            }
        }

        /// <summary>
        /// async void means callers cannot await completion or catch exceptions. A failure, such as
        /// a port, download or file error, is kept in LastException and ends the job (IsBusy false).
        /// </summary>
        public async void DownloadToPath(string path, string port)
        {
            try
            {
                DirectoryInfo dirinfo = null;

                // A failure to check or create the folder, such as a bad path or no access, is
                // replaced by one generic exception. The outer catch then stores it in
                // LastException, so the detail of the first exception does not reach the caller.
                try
                {
                    dirinfo = new DirectoryInfo(path);
                    if (!dirinfo.Exists)
                    {
                        dirinfo.Create();
                    }
                }
                catch
                {
                    throw new Exception("The specified path doesn't exist.");
                }

                // Opened at 115200 baud, with 10000 timeouts and 3, off the calling thread. IsBusy is
                // set before, so the caller sees the job running as soon as this returns.
                base.IsBusy = true;
                var instrument = await Task.Run(() => Channel.Serial.Open(port, 115200, 10000, 10000, 3));

                // The using block disposes the serial channel when the downloads finish, and also
                // when one of them throws.
                using (instrument)
                {
                    // If the instrument is not online, nothing is downloaded.
                    if (await instrument.IsOnline())
                    {
                        try
                        {
                            // The workspace list is fetched on a thread-pool thread. An empty list
                            // writes no file, and the finally block still clears IsBusy.
                            var workspaces = await Task.Run(() => instrument.GetWorkspaces());
                            if (workspaces.Count() > 0)
                            {
                                for (int i = 0; i < workspaces.Count(); i++)
                                {
                                    // The suffix counter restarts at 1 for each workspace, so the
                                    // numbering of one name does not carry over to the next.
                                    int s = 1;
                                    var fileinfo = new FileInfo(Path.Combine(path, workspaces.ToList()[i].Name + ".padfx"));

                                    // A free name is found by counting up. With workspace "Site",
                                    // where Site.padfx and Site_1.padfx already exist, the loop
                                    // tries Site_1 (s becomes 2) and then Site_2 (s becomes 3).
                                    // Site_2 is free, so the workspace is written to Site_2.padfx.
                                    while (fileinfo.Exists)
                                    {
                                        fileinfo = new FileInfo(Path.Combine(path, workspaces.ToList()[i].Name + "_" + s.ToString() + ".padfx"));
                                        s++;
                                    }

                                    // The whole workspace is read from the instrument first. A new
                                    // padfx channel then opens at the chosen path, the workspace
                                    // is written into it, and the file is disposed before the next
                                    // workspace starts.
                                    var workspace = await instrument.DownloadWorkspace(workspaces.ToList()[i]);
                                    using (var padfx = Channel.Padfx.Open(fileinfo.ToString()))
                                    {
                                        await padfx.UploadWorkspace(workspace);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // IsBusy is cleared whether the loop finishes or throws; an exception
                            // from the loop still goes on to the outer catch.
                            base.IsBusy = false;
                        }
                    }
                    else
                        base.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Kept for the caller, which cannot catch what an async void method throws.
                LastException = ex;
                base.IsBusy = false;
            }
        }

        /// <summary>
        /// Runs synchronously and blocks on each Task.Run through .Result, so a failure reaches the
        /// caller wrapped in an AggregateException. The finally block still clears IsBusy.
        /// </summary>
        public void DownloadFile(String filename)
        {
            base.IsBusy = true;
            // Counts the objects stored so far; it is also the next free index in Measurements.
            int measurementcounter = 0;
            this.DeviceInfo.DeviceBrand = "Metrel";
            this.DeviceInfo.DeviceType = base.DeviceType;

            try
            {
                // If the file does not exist, nothing is read and MeasurementCount becomes 0.
                if (System.IO.File.Exists(filename))
                {
                    using (var padfx = Channel.Padfx.Open(filename))
                    {
                        // Only the first workspace in the file is read; any further workspaces in
                        // it are ignored.
                        var workspaceInfo = Task.Run(() => padfx.GetWorkspaces()).Result.FirstOrDefault();
                        var workspace = Task.Run(() => padfx.DownloadWorkspace(workspaceInfo)).Result;

                        foreach (var centixobject in workspace.GetPelsalioObjects())
                        {
                            // Measurements is filled from index 0 in the order the workspace
                            // returns its objects.
                            Measurements[measurementcounter] = ProcessMeasurement(centixobject);
                            measurementcounter++;
                        }
                    }
                }
                // This is reached only when every object was processed. If one throws,
                // MeasurementCount keeps its earlier value.
                MeasurementCount = measurementcounter;
            }
            finally
            {
                base.IsBusy = false;
            }
        }

        /// <summary>
        /// Builds one FM_Device Measurement from a structure object: result, identity fields,
        /// device-type fields, and one MeasurementValue row for each reported result or inspection.
        /// </summary>
        public Measurement ProcessMeasurement(StructureObject centixobject)
        {
            Measurement obj = null;
            List<MeasurementValue> mvs = new List<MeasurementValue>();
            List<string> currentgrouplist = new List<string>();

            try
            {
                // Sets the shared Configuration.DefaultLanguage on every call, which all GetText
                // calls below then use. The first lookup matches the UI culture name exactly. The
                // second matches by prefix and runs only if the first throws. The NL-NL entry is
                // used only if the second throws too.
                Configuration.DefaultLanguage = DataDisplayInfos.LanguageInfoList.FirstOrDefault(c => c.Code.Equals(Thread.CurrentThread.CurrentUICulture.Name, StringComparison.OrdinalIgnoreCase));
            }
            catch
            {
                try
                {
                    Configuration.DefaultLanguage = DataDisplayInfos.LanguageInfoList.FirstOrDefault(c => c.Code.StartsWith(Thread.CurrentThread.CurrentUICulture.Name, StringComparison.OrdinalIgnoreCase));
                }
                catch
                {
                    // First throws if the list has no NL-NL entry, and that exception leaves
                    // ProcessMeasurement.
                    Configuration.DefaultLanguage = DataDisplayInfos.LanguageInfoList.First(c => c.Code == "NL-NL");
                }
            }

            obj = new Measurement(Measurement.ObjectTypes.FM_Device);

            // The result is 2 if any direct test has Fail status and 1 otherwise. For tests Pass,
            // Fail, Pass the result is 2. Tests nested inside a sequence are not checked here.
            if (centixobject.Tests.Where(m => m.Status == GeneralStatus.Fail).Count() > 0)
                obj.Result = 2;
            else
                obj.Result = 1;

            // Both definition lists keep only entries for the object's region that are not
            // obsolete. As LINQ Where queries, they are evaluated again each time a called method
            // enumerates them.
            var MeasurementInspectionInfoList = DataDisplayInfos.MeasurementInspectionInfoList.Where(item => item.SimpleRegionInfoList.ContainsRegionID(centixobject.Region.RegionId) && !item.IsObsolete);
            var MeasurementInfoList = DataDisplayInfos.MeasurementInfoList.Where(item => item.SimpleRegionInfoList.ContainsRegionID(centixobject.Region.RegionId) && !item.IsObsolete);

            ((MeasurementObject02)obj.Object).ObjectID = centixobject.Name;
            // ObjectID was just set from the object's Name; the Appliance_ID parameter below
            // replaces it when that parameter is present.
            obj.Note = centixobject.Comment;

            if (centixobject.HasParameters)
            {
                try
                {
                    // Each parameter is read in its own try. If a parameter is missing,
                    // FirstOrDefault gives null and reading .Value throws. The empty catch then
                    // leaves that field unchanged while the other fields are still read.
                    obj.Date = (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Test_Date")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage);
                }
                catch
                {
                }
                try
                {
                    ((MeasurementObject02)obj.Object).L0 = (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Location_of_appliance")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage);
                }
                catch
                { }
                try
                {
                    ((MeasurementObject02)obj.Object).ObjectDescription = (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Appliance_name")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage);
                }
                catch
                { }
                try
                {
                    ((MeasurementObject02)obj.Object).ObjectID = (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Appliance_ID")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage);
                }
                catch
                { }

                // The list is cleared and refilled under keys "1", "2" and "3" with location, ID
                // and name. The "?? \"\"" turns a null text into an empty string. A missing
                // parameter throws inside its try, so its key is left out and the list may hold
                // fewer than three entries.
                obj.MeasurementDeviceTypeFieldValues.Clear();

                try { obj.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Location_of_appliance")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage) ?? "")); } catch { }
                try { obj.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Appliance_ID")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage) ?? "")); } catch { }
                try { obj.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("3", (string)centixobject.Parameters.Where(p => p.Info.Name.Equals("Appliance_name")).FirstOrDefault().Value.GetText(Configuration.DefaultLanguage) ?? "")); } catch { }
            }

            foreach (ITest test in centixobject.Tests.ToList())
            {
                // currentgroup starts empty for every test, so each GetGroupText call below takes
                // its lookup branch. A name seen before then gets a numbered group instead of
                // reusing the earlier one.
                string currentgroup = "";
                if (test is PredefinedInspection)
                {
                    // A top-level predefined inspection is grouped under its own translated text,
                    // and all its rows go into that group.
                    mvs.AddRange(ProcessPredefinedInspection(test as PredefinedInspection, MeasurementInspectionInfoList, GetGroupText(((PredefinedInspection)test).Info.GetText(Configuration.DefaultLanguage), currentgroup, ref currentgrouplist)));
                }
                else if (test is AutoSequence)
                {
                    // Every test inside a sequence shares one group, named after the sequence
                    // header.
                    string sequencegroup = ((AutoSequence)test).Header.Name;
                    currentgroup = GetGroupText(sequencegroup, currentgroup, ref currentgrouplist);

                    // Inner tests with NotTested or Empty status give no rows.
                    foreach (ITest autosequencetest in ((AutoSequence)test).Tests.Where(tt => tt.Status != GeneralStatus.NotTested && tt.Status != GeneralStatus.Empty).ToList())
                    {
                        if (autosequencetest is PredefinedInspection)
                        {
                            mvs.AddRange(ProcessPredefinedInspection((autosequencetest as PredefinedInspection), MeasurementInspectionInfoList, currentgroup));
                        }
                        else if (autosequencetest is SingleTest)
                        {
                            // Here the group is the sequence name, so false keeps the measurement
                            // name in each row's description.
                            mvs.AddRange(ProcessSingleTest((autosequencetest as SingleTest), MeasurementInfoList, currentgroup, false));
                        }
                        else if (autosequencetest is CustomInspection)
                        {
                            mvs.AddRange(ProcessCustomInspection((autosequencetest as CustomInspection), null, currentgroup));
                        }
                    }
                }
                else if (test is SingleTest)
                {
                    string testgroup = ((BaseTranslateWrapper<Ion.Sdk.Ddr.Models.MeasurementModels.MeasurementInfo, ObjectMeasurementsInfo>)MeasurementInfoList.ToList().Where(s => s.Id == ((SingleTest)test).Measurement.BaseId).First()).GetText(Configuration.DefaultLanguage);
                    currentgroup = GetGroupText(testgroup, currentgroup, ref currentgrouplist);

                    mvs.AddRange(ProcessSingleTest(test as SingleTest, MeasurementInfoList, currentgroup, true));
                }
                else if (test is CustomInspection)
                {
                    string testgroup = ((CustomInspection)test).Name;
                    currentgroup = GetGroupText(testgroup, currentgroup, ref currentgrouplist);

                    mvs.AddRange(ProcessCustomInspection((test as CustomInspection), null, currentgroup));
                }
            }

            // Rows keep the order in which the tests and their children were processed.
            obj.Values = mvs.ToArray();

            return obj;
        }

        /// <summary>
        /// Returns one row for the inspection and then, depth-first, rows for its children that
        /// were tested. All rows share the given group, and the inspection's value goes through
        /// GetStatusText with no unit or limits.
        /// </summary>
        private List<MeasurementValue> ProcessPredefinedInspection(PredefinedInspection predefinedinspection, IEnumerable<MeasurementInspectionInfo> objInspectionDefs, string group)
        {
            List<MeasurementValue> mvs = new List<MeasurementValue>();

            // The definition is matched by BaseId among the region-filtered inspection
            // definitions.
            MeasurementInspectionInfo questiondefinition = objInspectionDefs.ToList().Where(s => s.Id == predefinedinspection.BaseId).FirstOrDefault();

            if (questiondefinition != null)
            {
                MeasurementInspectionInfo parentquestiondefinition = objInspectionDefs.ToList().Where(s => s.Id == questiondefinition.ParentInspectionInfoId).FirstOrDefault();
                // A definition with no parent definition gives no row for this inspection, but its
                // children are still processed below.
                if (parentquestiondefinition != null)
                {
                    // The label is "parent text - inspection text". For a parent "Visual check"
                    // and an item "Housing" it reads "Visual check - Housing".
                    mvs.Add(new MeasurementValue(null, parentquestiondefinition.GetText(Configuration.DefaultLanguage) + " - " + predefinedinspection.Info.GetText(Configuration.DefaultLanguage), GetStatusText(((PredefinedInspection)predefinedinspection).Value.GetText(Configuration.DefaultLanguage)), "", null, null, group));
                }
            }
            else
            {
                // If the inspection has no definition of its own, the label's first part comes
                // from the definition of its Parent's BaseId.
                mvs.Add(new MeasurementValue(null, ((BaseTranslateWrapper<Ion.Sdk.Ddr.Models.MeasurementModels.MeasurementInspectionInfo, InspectionsInfo>)objInspectionDefs.ToList().Where(s => s.Id == predefinedinspection.Parent.BaseId).First()).GetText(Configuration.DefaultLanguage) + " - " + predefinedinspection.Info.GetText(Configuration.DefaultLanguage), GetStatusText(((PredefinedInspection)predefinedinspection).Value.GetText(Configuration.DefaultLanguage)), "", null, null, group));
            }

            // Children with NotTested or Empty status, and their subtrees, are skipped.
            foreach (PredefinedInspection childpredefinedinspection in predefinedinspection.Children.Where(c => c.Status != GeneralStatus.NotTested && c.Status != GeneralStatus.Empty).ToList())
            {
                mvs.AddRange(ProcessPredefinedInspection(childpredefinedinspection, objInspectionDefs, group));
            }

            return mvs;
        }

        /// <summary>
        /// Returns one row for each result of the test's measurement, and none if there is no
        /// measurement or it has no results. The last argument drops the measurement name from each
        /// label.
        /// </summary>
        private List<MeasurementValue> ProcessSingleTest(SingleTest singletest, IEnumerable<MeasurementInfo> objMeasDefs, string group, bool hidemeasurementdescriptionfromquestion)
        {
            List<MeasurementValue> mvs = new List<MeasurementValue>();

            if (singletest.Measurement != null && singletest.Measurement.HasResults)
            {
                string limittext = "", minlimittext = "", maxlimittext = "", answertext = "", unit = "";
                double? minvalue = null, maxvalue = null;

                MeasurementInfo definition = objMeasDefs.ToList().Where(s => s.Id == singletest.Measurement.BaseId).First();

                // The limit variables are declared outside this loop and reset for each result, so a
                // result does not carry over bounds and a unit set by an earlier result of the test.
                foreach (MeasurementResult mr in singletest.Measurement.Results.ToList())
                {
                    unit = "";
                    minvalue = maxvalue = null;
                    IMeasurementResultInfo resultinfo = definition.ResultInfoList.Where(rili => ((IIdentifiableObject)rili).Id.Equals(((MeasurementResult)mr).BaseId)).FirstOrDefault();
                    if (resultinfo != null)
                    {
                        if (singletest.Measurement.HasLimits)
                        {
                            foreach (MeasurementResultLimit limit in singletest.Measurement.Limits.ToList())
                            {
                                if (limit.Value.IsAvailable)
                                {
                                    // Only limits whose definition pairs this result with this
                                    // limit are used. A later matching limit with the same
                                    // comparer replaces the earlier bound.
                                    IMeasurementResultLimitWithComparerInfo limitinfo = definition.ResultLimitWithComparerInfoList.Where(li => li.ResultInfo.Id == mr.BaseId && li.LimitInfo.Id == limit.BaseId).FirstOrDefault();
                                    if (limitinfo != null)
                                    {
                                        // A ">" limit sets minvalue from the text before its first
                                        // space. From "1.00 MΩ" it takes "1.00", swaps "." for
                                        // StringParser.NumberDecimalSeparator and parses it to
                                        // 1.0. Text with no space gives null.
                                        if (limitinfo.Comparer.Equals(">"))
                                        {
                                            limittext = limit.Value.GetText(Configuration.DefaultLanguage);
                                            if (limittext.IndexOf(" ") >= 0)
                                            {
                                                minvalue = StringParser.ParseDouble(limittext.Substring(0, limittext.IndexOf(" ")).Trim().Replace(".", StringParser.NumberDecimalSeparator));
                                            }
                                            else
                                            {
                                                minvalue = null;
                                            }
                                        }
                                        else if (limitinfo.Comparer.Equals("<"))
                                        {
                                            // A "<" limit, kept in minlimittext, sets maxvalue in
                                            // the same way as the ">" case.
                                            minlimittext = limit.Value.GetText(Configuration.DefaultLanguage);
                                            if (minlimittext.IndexOf(" ") >= 0)
                                            {
                                                maxvalue = StringParser.ParseDouble(minlimittext.Substring(0, minlimittext.IndexOf(" ")).Trim().Replace(".", StringParser.NumberDecimalSeparator));
                                            }
                                            else
                                            {
                                                maxvalue = null;
                                            }
                                        }

                                        // The limit's unit is the prefix joined to the base unit
                                        // when a prefix exists, so "k" and "Ω" give "kΩ".
                                        if (limitinfo.LimitInfo is MeasurementResultLimitInfo)
                                        {
                                            if (!String.IsNullOrWhiteSpace(((MeasurementResultLimitInfo)limitinfo.LimitInfo).UnitPrefix.CodedValue))
                                            {
                                                unit = ((MeasurementResultLimitInfo)limitinfo.LimitInfo).UnitPrefix.CodedValue + ((MeasurementResultLimitInfo)limitinfo.LimitInfo).Unit.CodedValue;
                                            }
                                            else
                                            {
                                                unit = ((MeasurementResultLimitInfo)limitinfo.LimitInfo).Unit.CodedValue;
                                            }
                                        }
                                     }
                                }
                            }
                        }

                        // If a unit came from a limit, that unit is cut from the answer. Otherwise
                        // the result's own unit is cut and used. With no limit unit, "12.5 kΩ" and
                        // prefix "k" give answertext "12" plus the decimal separator plus "5", and
                        // unit "kΩ".
                        answertext = mr.Value.IsAvailable ? mr.Value.GetText(Configuration.DefaultLanguage) : "";
                        if (!String.IsNullOrWhiteSpace(resultinfo.UnitPrefix.CodedValue))
                        {
                            if (String.IsNullOrWhiteSpace(unit))
                            {
                                answertext = answertext.Replace(resultinfo.UnitPrefix.CodedValue + resultinfo.Unit.CodedValue, "").Replace(".", StringParser.NumberDecimalSeparator).Trim();
                                unit = resultinfo.UnitPrefix.CodedValue + resultinfo.Unit.CodedValue;
                            }
                            else
                            {
                                answertext = answertext.Replace(unit, "").Replace(".", StringParser.NumberDecimalSeparator).Trim();
                            }
                        }
                        else if (resultinfo.Unit.Id != -1)
                        {
                            if (String.IsNullOrWhiteSpace(unit))
                            {
                                answertext = answertext.Replace(resultinfo.Unit.CodedValue, "").Replace(".", StringParser.NumberDecimalSeparator).Trim();
                                unit = resultinfo.Unit.CodedValue;
                            }
                            else
                            {
                                answertext = answertext.Replace(unit, "").Replace(".", StringParser.NumberDecimalSeparator).Trim();
                            }
                        }
                        else
                        {
                            unit = "";
                        }
                    }
                    else
                    {
                        // A sub-result takes its unit from its own definition, with no limit
                        // lookup.
                        IMeasurementResultInfo subresultinfo = definition.SubResultInfoList.Where(srili => ((IIdentifiableObject)srili).Id.Equals(((MeasurementResult)mr).BaseId)).FirstOrDefault();
                        if (subresultinfo != null)
                        {
                            answertext = mr.Value.IsAvailable ? mr.Value.GetText(Configuration.DefaultLanguage) : "";
                            if (subresultinfo != null)
                            {
                                if (!String.IsNullOrWhiteSpace(subresultinfo.UnitPrefix.CodedValue))
                                {
                                    answertext = answertext.Replace(subresultinfo.UnitPrefix.CodedValue + subresultinfo.Unit.CodedValue, "").Replace(".", StringParser.NumberDecimalSeparator).Trim();
                                    unit = subresultinfo.UnitPrefix.CodedValue + subresultinfo.Unit.CodedValue;
                                }
                                else
                                {
                                    answertext = answertext.Replace(subresultinfo.Unit.CodedValue, "").Replace(".", StringParser.NumberDecimalSeparator).Trim();
                                    unit = subresultinfo.Unit.CodedValue;
                                }
                            }
                        }

                        // Bounds are cleared, so sub-result rows and unmatched results carry no
                        // min or max.
                        limittext = "";
                        minlimittext = "";
                        minvalue = null;
                        maxvalue = null;
                    }

                    // The label is "measurement name - result name", or just the result name when
                    // hidemeasurementdescriptionfromquestion is true.
                    mvs.Add(new MeasurementValue(null, (hidemeasurementdescriptionfromquestion ? "" : ((BaseTranslateWrapper<Ion.Sdk.Ddr.Models.MeasurementModels.MeasurementInfo, ObjectMeasurementsInfo>)objMeasDefs.ToList().Where(s => s.Id == singletest.Measurement.BaseId).First()).GetText(Configuration.DefaultLanguage) + " - ") + mr.Info.GetText(Configuration.DefaultLanguage), answertext, unit, minvalue, maxvalue, group));
                }
            }

            return mvs;
        }

        /// <summary>
        /// Walks the inspection tree by index. Only inspections that have a Parent give a row,
        /// labelled "parent name - name", so a top-level custom inspection adds rows only for its
        /// children. Unlike predefined inspections, children are not filtered by status.
        /// </summary>
        private List<MeasurementValue> ProcessCustomInspection(CustomInspection custominspection, CustomInspection parentcustominspection, string group)
        {
            List<MeasurementValue> mvs = new List<MeasurementValue>();

            if (custominspection.Parent != null)
            {
                mvs.Add(new MeasurementValue(null, custominspection.Parent.Name + " - " + custominspection.Name, GetStatusText(custominspection.Value.GetText(Configuration.DefaultLanguage)), "", null, null, group));
            }

            for (int i = 0; i < custominspection.Children.Count; i++)
            {
                mvs.AddRange(ProcessCustomInspection(custominspection.Children[i], custominspection, group));
            }

            return mvs;
        }

        private String GetGroupText(String suggestedgrouptext, String currentgroup, ref List<String> currentgrouplist)
        {
            // Note: Make sure that the suggested group text ("Name") is unique.
            // E.g.: Two custom inspections with the same name in two different
            // ...sequences do not have their own unique group, although they
            // ...have a different header name. These names would with this
            // ...implementation always show up in the same and first found
            // ...group.

            string group = currentgroup;
            int s = 0;

            // A current group that already starts with the suggested text is returned as it is.
            // Otherwise the shared list is searched.
            if (String.IsNullOrWhiteSpace(group) || (!group.StartsWith(suggestedgrouptext)))
            {
                // Matching uses StartsWith, so a longer name that begins with the suggested text
                // also counts as a match.
                List<string> group2 = currentgrouplist.Where(g => g.StartsWith(suggestedgrouptext)).ToList();

                if (group2 == null || group2.Count == 0)
                {
                    group = suggestedgrouptext;
                    currentgrouplist.Add(group);
                }
                else
                {
                    // The newest matching group is taken and the suggested text is removed from
                    // its start. With list ["Visual", "Visual 1"] the rest "1" parses, so "Visual
                    // 2" is made. With only ["Visual"] the rest "" does not parse, so "Visual 1"
                    // is made. With "RPE" and an existing "RPE test", the rest "test" gives "RPE
                    // 1".
                    group = group2[group2.Count() - 1];
                    group = group.Substring(suggestedgrouptext.Length).Trim();

                    if (int.TryParse(group, out s))
                    {
                        group = suggestedgrouptext + " " + (s + 1);
                    }
                    else
                    {
                        group = suggestedgrouptext + " " + 1;
                    }

                    // Each new group is added to the shared list, so later calls for the same
                    // object see it.
                    currentgrouplist.Add(group);
                }
            }

            return group;
        }

        /// <summary>
        /// Matches status words without regard to case and returns the localized message, so "PASS"
        /// gives the Pass message. Any other text, such as a value that is not a status, is
        /// returned unchanged.
        /// </summary>
        private String GetStatusText(string status)
        {
            switch (status.ToLower())
            {
                case "nothing":
                    return Resources.Messages.Metrel_GeneralStatus_Nothing;
                case "pass":
                    return Resources.Messages.Metrel_GeneralStatus_Pass;
                case "fail":
                    return Resources.Messages.Metrel_GeneralStatus_Fail;
                case "cancel":
                    return Resources.Messages.Metrel_GeneralStatus_Cancel;
                case "abort":
                    return Resources.Messages.Metrel_GeneralStatus_Abort;
                case "empty":
                    return Resources.Messages.Metrel_GeneralStatus_Empty;
                default:
                    return status;
            }
        }
        /// <summary>
        /// Returns port number, brand, type and measurement count from DeviceInfo, each separated
        /// by a carriage return ("\r") only.
        /// </summary>
        public override String ToString()
        {
            return this.DeviceInfo.DevicePortNo + "\r" +
            this.DeviceInfo.DeviceBrand + "\r" +
            this.DeviceInfo.DeviceType + "\r" +
            this.DeviceInfo.MeasurementCount;
        }
    }
}
