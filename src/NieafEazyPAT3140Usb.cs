/*
 * Imports a semicolon-separated CSV export into Measurement objects. DownloadFile reads the file,
 * takes the first line as the header and hands each later row to ProcessMeasurement.
 * ProcessMeasurement matches every cell to a column definition by its header text, fills the date,
 * note, result and object ID, and turns every filled, non-skipped column into a MeasurementValue.
 * A measurement column's unit comes from its linked unit column. The column table built by
 * CreateColumnList is shared state whose Value fields hold the current row, so rows are processed
 * one at a time. The table must be built before the first row, which the constructor and
 * DownloadFile both do.
 */
using Selvivo.Instruments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Selvivo.Instruments.NieafEazyPAT3140Usb;
using System.IO;

namespace Selvivo.Instruments {
    [System.ComponentModel.Description("Nieaf Smitt - EazyPAT 3140-usb")]
    public class NieafEazyPAT3140Usb : Instrument, IDownloadFile {

        private string _temporaryimagelocation;
        internal string[] _measurements;

        private int _currentrecord = 0;
        private List<string[]> _results;
        /// <summary>
        /// Holds a display-text|pattern pair, read and replaced through the Extension property.
        /// </summary>
        private string _extension = "CSV files|*.csv";
        internal string requesteddevicetype = "EazyPAT 3140-USB";

        /// <summary>
        /// Rebuilt for each row in ProcessMeasurement and copied into that row's
        /// Measurement.Values.
        /// </summary>
        private List<MeasurementValue> measurementvalues = new List<MeasurementValue>();

        private int? _recordcount = 0;

        /// <summary>
        /// Column definitions plus the current row's cell values; ProcessMeasurement overwrites the
        /// values for every row.
        /// </summary>
        NieafEazyPAT3140UsbColumns Columns = new NieafEazyPAT3140UsbColumns();

        /// <summary>
        /// Builds the column table here so Columns is filled even before DownloadFile runs.
        /// </summary>
        public NieafEazyPAT3140Usb() {

            this.DeviceBrand = InstrumentBrands.NieafSmitt;
            this.DeviceType = "EAZYPAT3140USB";

            CreateColumnList();

        }

       
        private enum DownloadState {

            InitFail = -1,
            Init = 0,
            GetCount = 1,
            GetData = 2,
            Finish = 3

        }

        /// <summary>
        /// totalcount is both the next slot in Measurements and the final count, and a rejected row
        /// does not advance it, so accepted rows stay packed. Example: a header plus three rows
        /// where the second throws gives Measurements[0] and [1], a MeasurementCount of 2 and one
        /// more MeasurementReject.
        /// </summary>
        public void DownloadFile(string filename)
        {

            int totalcount = 0;

            string[] lines = null;

            List<string> columnnames = null;
            List<string> values = null;

            // Rebuilding returns every definition to its initial state before this file is read.
            CreateColumnList();

            // Reading happens outside the per-row try, so an exception from File.ReadAllLines
            // leaves DownloadFile before any count is set or the completion call is made.
            lines = File.ReadAllLines(filename, Encoding.UTF8);

            if(lines != null && lines.Length > 0)
            {
                // StringSplitOptions.None keeps empty header cells in place, so the header index j
                // always lines up with the value index j of each row.
                columnnames = lines[0].Split(new string[] { ";" }, StringSplitOptions.None).ToList();
            }
            else
            {
                columnnames = new List<string>();
                totalcount = 0;
            }

            // Starts at 1 to skip the header line.
            for(int line=1; line < lines.Length; line++)
            {

                // A row that throws is counted in MeasurementReject and skipped; the rows after it
                // are still read.
                try {
                    // Empty cells are kept as well: "A;;C" becomes three cells, so "C" still pairs
                    // with the third header.
                    values = lines[line].Split(new string[] { ";" }, StringSplitOptions.None).ToList<string>();
                    // Stored at the next free slot, which only advances once ProcessMeasurement
                    // returns without throwing.
                    Measurements[totalcount] = ProcessMeasurement(columnnames,values);
                    // DeviceInfo is set only after a row has parsed, so a file with no accepted
                    // rows leaves it unchanged.
                    this.DeviceInfo.DeviceBrand = "Nieaf Smitt";
                    this.DeviceInfo.DeviceType = "EAZYPAT3140USB";
                    totalcount++;
                }
                catch {
                    MeasurementReject++;
                }


            }

            // The count reflects the rows that parsed; rows that failed are counted in
            // MeasurementReject, and the event below reports success.
            this.MeasurementCount = totalcount;

            this._eventArgs.DownloadSuccessFull = true;
            // Length and MeasurementCount both carry the accepted-row count, not the number of
            // lines in the file.
            this._eventArgs.Length = totalcount;
            this._eventArgs.MeasurementCount = totalcount;

            // Called after all counts are assigned, so the event arguments it receives are
            // complete.
            this.onProcessingComplete(this._eventArgs);

        }

        public override string ToString()
        {

            // Reads DeviceInfo, so the brand and type shown are those set by a successful
            // DownloadFile. The three parts are separated by carriage returns.
            return this.DeviceInfo.DeviceBrand + "\r" + this.DeviceInfo.DeviceType + "\r" + this.DeviceInfo.MeasurementCount;

        }

        /// <summary>
        /// Works in two passes. The first maps cells to columns and sets special fields on the
        /// measurement. The second walks the column table in its own order to build the values. The
        /// output order therefore follows CreateColumnList, not the file's column order.
        /// </summary>
        private Measurement ProcessMeasurement(List<string> columnnames, List<string> values)
        {

            int i;
            NieafEazyPAT3140UsbColumn column;

            // The FM_Device type matters because setObject acts only on that type, so the
            // Object_ID cell reaches the measurement.
            Measurement meas = new Measurement(Measurement.ObjectTypes.FM_Device);

            // Values are collected per row; the list and the columns' values are cleared so values
            // from an earlier row are not carried into this one.
            this.measurementvalues = new List<MeasurementValue>();
            this.Columns.ForEach(c => c.Value = null);

            if (values != null && values.Count > 0 )
            {

                for(int j=0;j < values.Count; j++)
                {

                    // Blank cells are skipped entirely.
                    if(!string.IsNullOrWhiteSpace(values[j]))
                    {
                        // A row with more cells than the header throws here, and DownloadFile
                        // counts the row as rejected.
                        column = Columns.FindColumn(columnnames[j]);

                        // A header that matches no definition gives null, and its cell is dropped
                        // without error.
                        if(column != null)
                        {

                            if(column.SpecialField != NieafEazyPAT3140UsbColumn_SpecialField.None)
                            {

                                if(column.SpecialField == NieafEazyPAT3140UsbColumn_SpecialField.Date)
                                {
                                    // The date is kept as the raw cell text; it is not parsed.
                                    meas.Date = values[j];
                                } 
                                else if(column.SpecialField == NieafEazyPAT3140UsbColumn_SpecialField.Note)
                                {
                                    // Appended rather than assigned, so several cells mapped to
                                    // Note are joined with no separator.
                                    meas.Note = meas.Note + values[j];
                                } 
                                else if(column.SpecialField == NieafEazyPAT3140UsbColumn_SpecialField.TestResult)
                                {
                                    // Matching ignores case: "goed" gives Passed, "FOUT" gives
                                    // Failed, and any other non-blank text gives Unknown. A blank
                                    // cell never reaches this point, so Result keeps its default.
                                    if(values[j].Equals("Goed", StringComparison.OrdinalIgnoreCase))
                                    {
                                        meas.Result = Measurement.ResultCodes.Passed;
                                    } 
                                    else if(values[j].Equals("Fout", StringComparison.OrdinalIgnoreCase))
                                    {
                                        meas.Result = Measurement.ResultCodes.Failed;
                                    }
                                    else
                                    {
                                        meas.Result = Measurement.ResultCodes.Unknown;
                                    }

                                }
                                else if (column.SpecialField == NieafEazyPAT3140UsbColumn_SpecialField.Object_ID)
                                {
                                    // Wrapped in a one-element array because setObject reads
                                    // values[0].
                                    this.setObject(ref meas, new string[] { values[j] });
                                }
                            }

                            // Special-field columns also keep their value, so they appear again as
                            // MeasurementValues in the second pass unless marked SkipColumn.
                            column.Value = values[j];
                            // The file's own header text is kept as the label, untrimmed, even
                            // though matching trimmed it.
                            column.CurrentColumnName = columnnames[j];
                                                       
                        }

                    }

                }

                for(i=0;i < this.Columns.Count(); i++)
                {

                    // Unit columns have SkipColumn set and are not emitted themselves; their text
                    // is attached to the measurement column that links to them.
                    if(!string.IsNullOrWhiteSpace(this.Columns[i].Value) && !this.Columns[i].SkipColumn)
                    { 

                        string unitvalue = "";

                        // Example: "Aarde" (key 21) links to key 22, "Aarde Eenheid". With cells
                        // "0.5" and "u", one value "0.5" with unit "u" is produced, and the unit
                        // column adds nothing of its own.
                        if (Columns[i].UnitColumn_Key != null)
                        {
                            NieafEazyPAT3140UsbColumn unitcolumn = null;
                            unitcolumn = Columns.Find(c => c.Key == Columns[i].UnitColumn_Key);

                            if (unitcolumn != null)
                            {
                                // If the unit cell was blank, its Value is still null from the
                                // reset above, so the unit passed on is null rather than "".
                                unitvalue = unitcolumn.Value;
                            }

                        }

                        // Built from the header text as found in the file, the cell, the unit and
                        // the column's group name.
                        this.measurementvalues.Add(new MeasurementValue(null,Columns[i].CurrentColumnName, Columns[i].Value, unitvalue, null, null,Columns[i].GroupName));



                    }
                   
                }

            }

            // Runs after the first pass so that the ObjectID from the Object_ID column is already
            // set.
            this.CreateMeasurementDeviceTypeFieldValues(ref meas);

            meas.Values = this.measurementvalues.ToArray();

            return meas;

        }

        /// <summary>
        /// Cleared first so that repeated calls leave exactly one entry, keyed "1" and holding the
        /// ObjectID. If meas.Object is null or not a MeasurementObject02 this throws, and
        /// DownloadFile then counts the row as rejected.
        /// </summary>
        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {

            meas.MeasurementDeviceTypeFieldValues.Clear();

            meas.MeasurementDeviceTypeFieldValues.Add( new MeasurementDeviceTypeFieldValue("1", ((MeasurementObject02) meas.Object).ObjectID));

            return true;

        }

        /// <summary>
        /// Any exception is swallowed, so a failed assignment leaves ObjectID as it was and the row
        /// is still accepted. Other measurement types are ignored.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values) {
        

            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device)) {

                try {

                    ((MeasurementObject02) meas.Object).ObjectID = values[0];

                }catch {                
                
                }
            }
        }

        /// <summary>
        /// Unlike CreateMeasurementDeviceTypeFieldValues, it does not clear the list and stores ""
        /// instead of a null ObjectID.
        /// </summary>
        private void setMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", ((MeasurementObject02)meas.Object).ObjectID ?? ""));
        }


        /// <summary>
        /// Defines 43 columns with unique keys 1 to 43. The arguments are: key, group name, linked
        /// unit-column key, special field, skip flag, initial header label, initial value and
        /// accepted header names. Header names are matched without regard to case.
        /// </summary>
        private void CreateColumnList()
        {

            this.Columns.Clear();

            this.Columns.Add(new NieafEazyPAT3140UsbColumn(1, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.Object_ID, false, "", "", new List<string> { "Testobject nummer" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(2, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Omschrijving" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(3, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Locatie" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(4, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Afdeling" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(5, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Merk" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(6, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Type" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(7, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Serienummer" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(8, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Test Periode" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(9, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.Date, false, "", "", new List<string> { "Laatste Testdatum" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(10, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Volgende Testdatum" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(11, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.TestResult, false, "", "", new List<string> { "Laatste Testresultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(12, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Visuele Periode" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(13, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Laatste Visuele test" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(14, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Volgend visuele testdatum" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(15, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Laatste visueel resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(16, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Test Code 1" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(17, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Test Code 2" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(18, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.Note, false, "", "", new List<string> { "Opmerkingen" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(19, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "In Bedrijf" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(20, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_General, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Verhuurd" }));
            // Each measured quantity from here on uses three keys: the value column links to the
            // next key, which is its skipped unit column, followed by a result column emitted as a
            // value of its own.
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(21, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, 22, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Aarde" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(22, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, true, "", "", new List<string> { "Aarde Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(23, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Aarde resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(24, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, 25, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Lekstroom" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(25, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, true, "", "", new List<string> { "Lekstroom Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(26, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Lekstroom resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(27, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, 28, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Aanraaklekstroom" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(28, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, true, "", "", new List<string> { "Aanraaklek Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(29, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Aanraaklek Resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(30, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, 31, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Vervangende Lekstroom" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(31, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, true, "", "", new List<string> { "Vervangende Lek Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(32, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Vervangende Lek resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(33, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, 34, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Isolatie Weerstand" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(34, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, true, "", "", new List<string> { "Isolatie Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(35, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Isolatie resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(36, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, 37, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Bedrading" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(37, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, true, "", "", new List<string> { "Bedrading Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(38, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Bedrading resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(39, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Visueel Resultaat" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(40, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Gebruikerstest" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(41, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Gebruikerstest Waarde" }));
            // Unlike the earlier unit columns, this one is not skipped and nothing links to it, so
            // it is emitted as a separate value.
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(42, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Measurements, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Gebruikerstest Eenheid" }));
            this.Columns.Add(new NieafEazyPAT3140UsbColumn(43, Selvivo.Instruments.Resources.Messages.Nieaf_EazyPat3140USB_Result, null, NieafEazyPAT3140UsbColumn_SpecialField.None, false, "", "", new List<string> { "Gebruikerstest Resultaat" }));

           
        }

        

        

        /// <summary>
        /// Marks the columns that ProcessMeasurement copies into Measurement fields; None means the
        /// column only yields a MeasurementValue.
        /// </summary>
        public enum NieafEazyPAT3140UsbColumn_SpecialField
        {

            None = 0,
            Date = 1,
            Note = 2,
            TestResult = 3,
            Object_ID = 4

        }

        /// <summary>
        /// Column table with lookup by header text.
        /// </summary>
        public class NieafEazyPAT3140UsbColumns : List<NieafEazyPAT3140UsbColumn>
        {

            /// <summary>
            /// Linear search that returns the first definition, in table order, that accepts the
            /// trimmed header, or null if none does.
            /// </summary>
            public NieafEazyPAT3140UsbColumn FindColumn(string headername)
            {
                for (int i=0; i < this.Count(); i++)
                {

                    if(this[i].IsHeaderName(headername.Trim()))
                    {
                        return this[i];
                    }

                }

                return null;

            }

        }

        /// <summary>
        /// Combines a fixed definition (key, group, accepted header names, unit link, skip flag,
        /// special field) with per-row state (Value and CurrentColumnName).
        /// </summary>
        public class NieafEazyPAT3140UsbColumn
        {

            int _key = -1;
            string _value = "";
            string _currentcolumnname = "";


            List<string> _columnnames = null;
            string _groupname = null;

            bool _skipcolumn = false;
            int? _unitcolumn_key = null;
            NieafEazyPAT3140UsbColumn_SpecialField _specialfield = NieafEazyPAT3140UsbColumn_SpecialField.None;

            public List<string> ColumnNames { get => _columnnames; set => _columnnames = value; }
            public string GroupName { get => _groupname; set => _groupname = value; }
            public NieafEazyPAT3140UsbColumn_SpecialField SpecialField { get => _specialfield; internal set => _specialfield = value; }
            /// <summary>
            /// SkipColumn and UnitColumn_Key have private setters, so only the constructors set
            /// them.
            /// </summary>
            public bool SkipColumn { get => _skipcolumn;  private set => _skipcolumn = value; }
            public int? UnitColumn_Key { get => _unitcolumn_key; private set => _unitcolumn_key = value; }
            public string Value { get => _value; set => _value = value; }
            public int Key { get => _key; set => _key = value; }
            public string CurrentColumnName { get => _currentcolumnname; set => _currentcolumnname = value; }

            /// <summary>
            /// A null list of header names becomes an empty list, for which IsHeaderName always
            /// returns false.
            /// </summary>
            public NieafEazyPAT3140UsbColumn(int key, string groupname, List<string> columnnames)
            {

                this._key = key;
                this._groupname = groupname;
                this._columnnames = columnnames;
                this._skipcolumn = false;
                this._unitcolumn_key = null;
                this._specialfield = NieafEazyPAT3140UsbColumn_SpecialField.None;
                this._value = "";
                this._currentcolumnname = "";

                if (_columnnames == null)
                {
                    this._columnnames = new List<string>();
                }

            }

            /// <summary>
            /// Runs the shorter constructor first, then overrides its defaults with the given
            /// values.
            /// </summary>
            public NieafEazyPAT3140UsbColumn(int key, string groupname, int? unitcolumn_key, NieafEazyPAT3140UsbColumn_SpecialField specialfield, bool skipcolumn, string currentcolumnname, string value, List<string> columnnames) : this(key, groupname, columnnames)
            {

                this._skipcolumn = skipcolumn;
                this._unitcolumn_key = unitcolumn_key;
                this._specialfield = specialfield;
                this._value = value;
                this._currentcolumnname = currentcolumnname;

            }

            public bool IsHeaderName(string headername)
            {

                if (this._columnnames == null || this._columnnames.Count == 0)
                {
                    return false;
                }

                // The incoming name is trimmed but the stored names are not, and the comparison
                // ignores case. Example: " opmerkingen " matches "Opmerkingen".
                return ( _columnnames.Find(cn => cn.Equals(headername.Trim(),StringComparison.OrdinalIgnoreCase)) != null);

            }

        }

        /// <summary>
        /// Returns or replaces the filter string held in _extension.
        /// </summary>
        public string Extension
        {
            get
            {
                return this._extension;
            }

            set
            {
                this._extension = value;
            }
        }
    }

}
