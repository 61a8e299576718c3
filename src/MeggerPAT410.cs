/*
 * Imports Megger PAT410 test exports in CSV form and turns each data row into a Measurement. The
 * constructor fills Columns with every known header under several spellings, each with a display
 * group, a unit and an optional special role. DownloadFile reads the file and splits the header
 * line and each data line on commas outside quotes. It strips the quotes and hands each row to
 * ProcessMeasurement, which looks up every header through PAT410Columns.FindColumn and handles the
 * value according to that column's SpecialField. Built rows end up in meas and MeasurementCount,
 * rows that throw add to MeasurementReject, and onProcessingComplete is raised once at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Selvivo.Instruments;
using System.Windows.Forms;
using System.ComponentModel;
using Selvivo.Instruments.Resources;


namespace Selvivo.Instruments
{
    /// <summary>
    /// The Description text is attached as component metadata. The class builds on the Instrument
    /// base and meets IDownloadFile through DownloadFile, which works from a file path rather than
    /// a live connection.
    /// </summary>
    [Description("Megger - PAT410")]
    public class MeggerPAT410 : Instrument, IDownloadFile
    {
        #region ================ Columns

        /// <summary>
        /// Ordered list of the known columns. The order in which the constructor adds them matters,
        /// because FindColumn returns the first column that matches, not the best one.
        /// </summary>
        public class PAT410Columns : List<PAT410Column>
        {

            /// <summary>
            /// Returns the first column, in list order, whose names match the trimmed header in
            /// either prefix direction, or null when none does. Both tests run on a column before
            /// the next column is tried, so an earlier column that matches by either test beats a
            /// later exact match. Example: the header 'Bond Result 10' starts with 'Bond Result 1',
            /// so the earlier 'Bond Result 1' column is returned; both carry the same group and
            /// unit. An empty header matches the first column, since every name starts with the
            /// empty string, and a null header throws on Trim.
            /// </summary>
            public PAT410Column FindColumn(string headername)
            {
                for (int i = 0; i < Count; i++)
                {
                    // First test: some listed name starts with the header. A shortened header is
                    // found this way, for example 'Kundenname' through the listed 'Kundenname:'.
                    if (this[i].ContainsHeaderName(headername.Trim()))
                        return this[i];
                    // Second test: the header starts with some listed name. A header with extra
                    // text at the end is found this way, for example 'Asset ID (barcode)' through
                    // the listed 'Asset ID'.
                    if (this[i].HeaderNameContains(headername.Trim()))
                        return this[i];
                }
                // No known column matches. ProcessMeasurement still stores the value, with an
                // empty unit and group.
                return null;
            }

        }

        /// <summary>
        /// One known export column: every header spelling that identifies it, the group and unit
        /// stored with its values, and the role that makes ProcessMeasurement do more than store
        /// the value.
        /// </summary>
        public class PAT410Column
        {
            /// <summary>
            /// Header spellings tried by the two matching methods. The constructors never leave it
            /// null, but the public setter can assign null, which both methods then treat as no
            /// match.
            /// </summary>
            private List<string> _columnnames;
            /// <summary>
            /// Group name copied into every MeasurementValue built from this column.
            /// </summary>
            private string _groupname;
            /// <summary>
            /// Unit text copied into each MeasurementValue. It is an empty string when the column
            /// has no unit.
            /// </summary>
            private string _unit;
            /// <summary>
            /// Role that ProcessMeasurement switches on. None means the value is only stored.
            /// </summary>
            private PAT410Column_SpecialField _specialfield;

            public List<string> ColumnNames
            {
                get { return _columnnames; }
                set { _columnnames = value; }
            }
            public string GroupName
            {
                get { return _groupname; }
                set { _groupname = value; }
            }
            public string Unit
            {
                get { return _unit; }
                set { _unit = value; }
            }
            /// <summary>
            /// Outside code can read the role, but only code in this assembly can change it after
            /// construction.
            /// </summary>
            public PAT410Column_SpecialField SpecialField
            {
                get { return _specialfield; }
                internal set { _specialfield = value; }
            }

            /// <summary>
            /// Base constructor, which the other two chain into. Every column therefore starts with
            /// an empty unit and the None role, and a null name list becomes an empty one.
            /// </summary>
            public PAT410Column(string groupname, List<string> columnnames)
            {
                _groupname = groupname;
                _columnnames = columnnames;
                _unit = "";
                _specialfield = PAT410Column_SpecialField.None;
                if (_columnnames == null)
                    _columnnames = new List<string>();
            }
            /// <summary>
            /// Runs the base constructor first and then replaces the empty unit.
            /// </summary>
            public PAT410Column(string groupname, string unit, List<string> columnnames)
                : this(groupname, columnnames)
            {
                _unit = unit;
            }
            /// <summary>
            /// Chains through the unit constructor and then sets the role, so the group, names,
            /// unit and role all end up set.
            /// </summary>
            public PAT410Column(string groupname, string unit, PAT410Column_SpecialField specialfield, List<string> columnnames)
                : this(groupname, unit, columnnames)
            {
                _specialfield = specialfield;
            }

            /// <summary>
            /// True when any listed name starts with the header, ignoring case. Only the header is
            /// trimmed here, so a listed name with a leading space is not found by this test.
            /// Example: the header 'Test' is found in 'Testgroep code', so it resolves to the group
            /// code column.
            /// </summary>
            public bool ContainsHeaderName(string headername)
            {
                if (_columnnames == null || _columnnames.Count == 0)
                    return false;
                return _columnnames.Find(cn => cn.StartsWith(headername.Trim(), StringComparison.OrdinalIgnoreCase)) != null;
            }
            /// <summary>
            /// True when the header starts with any listed name, ignoring case. Here the listed
            /// name is trimmed and the header is not, which is why FindColumn trims the header
            /// first. Example: the listed 'Visuele test termijn van het apparaat ' ends in a space,
            /// and trimming it lets a header without that space pass this test.
            /// </summary>
            public bool HeaderNameContains(string headername)
            {
                if (_columnnames == null || _columnnames.Count == 0)
                    return false;
                return _columnnames.Find(cn => headername.StartsWith(cn.Trim(), StringComparison.OrdinalIgnoreCase)) != null;
            }
        }


        #endregion

        /// <summary>
        /// Steps of a download sequence. InitFail is -1, below Init at 0, and the other steps count
        /// up to Finish at 3.
        /// </summary>
        private enum DownloadState
        {
            InitFail = -1,
            Init = 0,
            GetCount = 1,
            GetData = 2,
            Finish = 3
        }

        /// <summary>
        /// Roles that ProcessMeasurement acts on. Date, Time and Note fill the measurement's own
        /// fields. DeviceType and DeviceSerialNo overwrite DeviceInfo, and TestResult sets Result.
        /// Visual turns the codes 1 and 2 into OK or Failed text. ReplacePointForComma swaps the
        /// decimal point, and Object_ID sets the object identifier. None stores the value and
        /// nothing more.
        /// </summary>
        public enum PAT410Column_SpecialField
        {
            None,
            Date,
            Time,
            Note,
            TestResult,
            DeviceType,
            DeviceSerialNo,
            Visual,
            ReplacePointForComma,
            Object_ID,
        }

        /// <summary>
        /// File filter in the 'description|pattern' form, read and written through Extension.
        /// </summary>
        string _extension = "CSV files|*.csv";
        internal string[] _measurements;
        string _temporaryimagelocation = null;
        int _currentrecord = 0;
        internal string requesteddevicetype = "Megger PAT 410";

        /// <summary>
        /// Known columns. The constructor fills them once, and FindColumn searches them for every
        /// non-empty cell of every row.
        /// </summary>
        PAT410Columns Columns = new PAT410Columns();

        /// <summary>
        /// Values of the row being built. ProcessMeasurement replaces the list at the start of each
        /// row and copies it into Measurement.Values at the end, so it builds one row at a time.
        /// </summary>
        List<MeasurementValue> measurementvalues = new List<MeasurementValue>();

        List<string[]> _results = null;

        Int32? _recordcount = 0;

        /// <summary>
        /// Sets the brand and type on the Instrument base and then registers every known column.
        /// Each column lists the same header in English, German, Dutch and French. Some columns add
        /// further spacing or spelling variants, since matching compares characters exactly apart
        /// from case.
        /// </summary>
        public MeggerPAT410()
        {
            this.DeviceBrand = Instrument.InstrumentBrands.Megger;
            this.DeviceType = "PAT410";

            #region ================= Fill Up of the known columns

            // Model and serial number describe the instrument, not the tested item. Their roles
            // write to the shared DeviceInfo, so the last row with a non-empty cell decides what
            // DeviceInfo shows.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_System,
                "",
                PAT410Column_SpecialField.DeviceType,
                new List<string>() {
                    "PAT Model",
                    "PAT Modell",
                    "PAT Model",
                    "Model PAT"}));
            // The serial number goes to DeviceInfo.DeviceSerialNo. The cell is also stored as an
            // ordinary MeasurementValue, as every non-empty cell is.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_System,
                "",
                PAT410Column_SpecialField.DeviceSerialNo,
                new List<string>() {
                    "PAT Serial Number",
                    "PAT Seriennummer",
                    "PAT serienummer",
                    "Numéro de série PAT"
                }));
            // Client columns have no role and no unit, so their values are stored as plain text
            // under the client group.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Client,
                "",
                new List<string>() {
                    "Client Name",
                    "Kundenname:" ,
                    "Klant naam",
                    "Nom client" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Client,
                "",
                new List<string>() {
                    "Client Address 1",
                    "Kunden-Adresse 1",
                    "Klant adres 1",
                    "Adresse 1 client"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Client,
                "",
                new List<string>() {
                    "Client Address 2",
                    "Kunden-Adresse 2",
                    "Klant adres 2",
                    "Adresse 2 client" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Client,
                "",
                new List<string>() {
                    "Client Address 3",
                    "Kunden-Adresse 3",
                    "Klant adres 3",
                    "Adresse 3 client" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Client,
                "",
                new List<string>() {
                    "Client Address 4",
                    "Kunden-Adresse 4",
                    "Klant adres 4",
                    "Adresse 4 client" }));
            // The trailing colon in 'Code postal client:' does not stop a header without the colon
            // from matching, because the first prefix test finds the shorter header at the start
            // of the listed name.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Client,
                "",
                new List<string>() {
                    "Client Postcode",
                    "Kunden-Postleitzahl",
                    "Klant postcode",
                    "Code postal client:"
                }));

            // Location columns mirror the client columns under their own group. 'Location Address
            // 1' and 'Client Address 1' share no prefix, so neither can be taken for the other.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Location,
                "",
                new List<string>() {
                    "Location Name",
                    "Standort Name",
                    "Locatie naam",
                    "Nom emplacement"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Location,
                "",
                new List<string>() {
                    "Location Address 1",
                    "Standort-Adresse 1",
                    "Locatie adres 1",
                    "Adresse 1 emplacement"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Location,
                "",
                new List<string>() {
                    "Location Address 2" ,
                    "Standort-Adresse 2",
                    "Locatie adres 2",
                    "Adresse 2 emplacement"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Location,
                "",
                new List<string>() {
                    "Location Address 3",
                    "Standort-Adresse 3",
                    "Locatie adres 3",
                    "Adresse 3 emplacement" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Location,
                "",
                new List<string>() {
                    "Location Address 4",
                    "Standort-Adresse 4",
                    "Locatie adres 4",
                    "Adresse 4 emplacement"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Location,
                "",
                new List<string>() {
                    "Location Postcode",
                    "Standort-Postleitzahl",
                    "Locatie postcode",
                    "Code postal emplacement"
                }));

            // Test group columns are stored as text. Of these, only the group voltage carries a
            // unit.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestGroup,
                "",
                new List<string>() {
                    "Group Code" ,
                    "Gruppen Code",
                    "Testgroep code",
                    "Code group test" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestGroup,
                "Volt",
                new List<string>() {
                    "Group Voltage (V)" ,
                    "Gruppen Spannung (V)",
                    "Testgroep spanning (V)",
                    "Tension (V) group" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestGroup,
                "",
                new List<string>() {
                    "Group Class",
                    "Gruppen Klasse",
                    "Testgroep klasse",
                    "Classe group test"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestGroup,
                "",
                new List<string>() {
                    "Group Description",
                    "Gruppen Beschreibung",
                    "Testgroep beschrijving",
                    "Description group"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestGroup,
                "",
                new List<string>() {
                    "Group Extension Lead Flag",
                    "Gruppen Verlängerungs-Leitungs Flag",
                    "Testgroep verlengkabel",
                    "Indicateur group Rallonge"}));


            // Asset ID feeds setObject, which writes the object identifier.
            // CreateMeasurementDeviceTypeFieldValues later copies that identifier into device
            // field '1'.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                PAT410Column_SpecialField.Object_ID,
                new List<string>(){
                    "Asset ID",
                    "Geräte ID",
                    "Apparaat ID",
                    "ID appareil:"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Serial Number",
                    "Geräte Seriennummer",
                    "Apparaat serienummer",
                    "Numéro de série appareil"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Description",
                    "Geräte Beschreibung/Hersteller",
                    "Apparaat beschrijving",
                    "Description appareil"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Fuse Rating",
                    "Geräte Sicherung",
                    "Apparaat zekeringswaarde",
                    "Calibre du fusible de l'appareil"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset VA Rating",
                    "Geräte Leistung",
                    "Apparaat vermogen",
                    "Puissance VA de l'appareil"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Room ID",
                    "Geräte Raum ID",
                    "Apparaat ruimte ID",
                    "ID local de l'appareil"}));
            // Retest frequencies and the frequency unit are separate columns. All are stored as
            // plain text, with no conversion between weeks and months.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Visual Retest Frequency",
                    "Prüfintervall für Sichtprüfung des Prüflings",
                    "Visuele test termijn van het apparaat ",
                    "Fréquence des contrôles visuel"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Visual Retest Frequency Unit (M/W)",
                    "Einheit des Prüfintervalls (M/W)",
                    "Visuele test termijn eenheid (M/W)",
                    "Unité de la fréquence des contrôles visuel (M/W)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Asset,
                "",
                new List<string>() {
                    "Asset Retest Frequency (M)",
                    "Prüfintervall des Prüflings (M)",
                    "Test termijn apparaat (M)",
                    "Fréquence des tests visuel de l'appareil"}));


            // Date and time are copied into Measurement.Date and Measurement.Time as raw strings,
            // without parsing, and are also kept as ordinary values.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestResult,
                "",
                PAT410Column_SpecialField.Date,
                new List<string>() {
                    "Test Date",
                    "Prüfungs-Datum",
                    "Test datum",
                    "Date du test"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestResult,
                "",
                PAT410Column_SpecialField.Time,
                new List<string>() {
                    "Test Time",
                    "Prüfungs-Zeit",
                    "Test tijd",
                    "Heure du test"}));

            // Every visual check column has the Visual role. Its cell is stored as OK text for 1,
            // Failed text for 2 and N/A text for any other non-empty code.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Case P/F",
                    "Sichtprüfung Gehäuse OK/nicht OK",
                    "Visueel behuizing G/F",
                    "Visuel boitier Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Plug P/F",
                    "Sichtprüfung Stecker OK/nicht OK",
                    "Visueel stekker G/F",
                    "Visuel fiche Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Lead P/F",
                    "Sichtprüfung Kabel OK/nicht OK",
                    "Visueel netsnoer G/F",
                    "Visuel cordon Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Switch P/F",
                    "Sichtprüfung Schalter OK/nicht OK",
                    "Visueel schakelaar G/F",
                    "Visuel sélecteur Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Socket P/F",
                    "Sichtprüfung Steckdose OK/nicht OK",
                    "Visueel contactdoos G/F",
                    "Visuel socket Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Environment P/F",
                    "Sichtprüfung Umgebung OK/nicht OK",
                    "Visueel omgeving G/F",
                    "Visuel Environnement Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Suitability P/F",
                    "Sichtprüfung Eignung OK/nicht OK",
                    "Visueel geschiktheid G/F",
                    "Visuel Aptitude Bon/Pas Bon"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.Visual,
                new List<string>() {
                    "Visual Other P/F",
                    "Sichtprüfung Gehäuse OK/nicht OK",
                    "Visueel overig G/F",
                    "Visuel Autres Bon/Pas Bon"}));
            // The overall visual result has the None role, so its raw text is stored as it stands,
            // unlike the individual checks above it.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Visual,
                "",
                PAT410Column_SpecialField.None,
                new List<string>() {
                    "Visual Check Result",
                    "Sichtprüfungs-Ergebnis",
                    "Resultaat visuele controle",
                    "Résultât du test visuel"}));

            // The bond test current keeps its decimal point, because this column has no
            // ReplacePointForComma role.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ampere",
                new List<string>() {
                    "Bond Test Current (A)",
                    "HS Schutzleiter-Prüfstrom (A)",
                    "Aarding teststroom (A)",
                    "Courant de conductivité à la terre (A)"}));
            // For passbands and measurements with ReplacePointForComma, every '.' is replaced by
            // StringParser.NumberDecimalSeparator. With ',' as that separator, '0.10' is stored as
            // '0,10'.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Passband (R)",
                    "HS Schutzleiter OK-Bereich (Ohm)",
                    "Aarding grenswaarde (R)",
                    "Bande passante de conductivité à la terre",
                    "Bande passante de conductivité à la terre (R)",
                    "Bande passante de conductivité à la terre ( R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 1 (R)",
                    "HS Schutzleiter-Messung 1 (Ohm)",
                    "Aarding meting 1 (R)",
                    "Mesure de conductivité à la terre 1 ( R)",
                    "Mesure de conductivité à la terre 1 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 2 (R)",
                    "HS Schutzleiter-Messung 2 (Ohm)",
                    "Aarding meting 2 (R)",
                    "Mesure de conductivité à la terre 2 ( R)",
                    "Mesure de conductivité à la terre 2 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 3 (R)",
                    "HS Schutzleiter-Messung 3 (Ohm)",
                    "Aarding meting 3 (R)",
                    "Mesure de conductivité à la terre 3 ( R)",
                    "Mesure de conductivité à la terre 3 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 4 (R)",
                    "HS Schutzleiter-Messung 4 (Ohm)",
                    "Aarding meting 4 (R)",
                    "Mesure de conductivité à la terre 4 ( R)",
                    "Mesure de conductivité à la terre 4 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 5 (R)",
                    "HS Schutzleiter-Messung 5 (Ohm)",
                    "Aarding meting 5 (R)",
                    "Mesure de conductivité à la terre 5 ( R)",
                    "Mesure de conductivité à la terre 5 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 6 (R)",
                    "HS Schutzleiter-Messung 6 (Ohm)",
                    "Aarding meting 6 (R)",
                    "Mesure de conductivité à la terre 6 ( R)",
                    "Mesure de conductivité à la terre 6 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 7 (R)",
                    "HS Schutzleiter-Messung 7 (Ohm)",
                    "Aarding meting 7 (R)",
                    "Mesure de conductivité à la terre 7 ( R)",
                    "Mesure de conductivité à la terre 7 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 8 (R)",
                    "HS Schutzleiter-Messung 8 (Ohm)",
                    "Aarding meting 8 (R)",
                    "Mesure deconductivité à la terre 8 ( R)",
                    "Mesure deconductivité à la terre 8 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 9 (R)",
                    "HS Schutzleiter-Messung 9 (Ohm)",
                    "Aarding meting 9 (R)",
                    "Mesure de conductivité à la terre 9 ( R)",
                    "Mesure de conductivité à la terre 9 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Bond Measurement 10 (R)",
                    "HS Schutzleiter-Messung 10 (Ohm)",
                    "Aarding meting 10 (R)",
                    "Mesure de conductivité à la terre 10 ( R)",
                    "Mesure de conductivité à la terre 10 (R)"}));
            // Bond results carry the Ohm unit but no role, so their text is stored unchanged with
            // that unit.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 1",
                    "HS Schutzleitermessung Ergebnis 1",
                    "Aarding resultaat 1",
                    "Résultat de conductivité à la terre 1 ( R)",
                    "Résultat de conductivité à la terre 1 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 2",
                    "HS Schutzleitermessung Ergebnis 2",
                    "Aarding resultaat 2",
                    "Résultat de conductivité à la terre 2 ( R)",
                    "Résultat de conductivité à la terre 2 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 3",
                    "HS Schutzleitermessung Ergebnis 3",
                    "Aarding resultaat 3",
                    "Résultat de conductivité à la terre 3 ( R)",
                    "Résultat de conductivité à la terre 3 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 4",
                    "HS Schutzleitermessung Ergebnis 4",
                    "Aarding resultaat 4",
                    "Résultat de conductivité à la terre 4 ( R)",
                    "Résultat de conductivité à la terre 4 (R)"}));
            // Result 5 lists two extra French spellings, and every form has to be listed because
            // the prefix tests compare characters exactly.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 5",
                    "HS Schutzleitermessung Ergebnis 5",
                    "Aarding resultaat 5",
                    "Résultat de conductivitéé à la terre 5 ( R)",
                    "Résultat de conductivité à la terre 5 ( R)",
                    "Résultat de conductivitéé à la terre 5 (R)",
                    "Résultat de conductivité à la terre 5 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 6",
                    "HS Schutzleitermessung Ergebnis 6",
                    "Aarding resultaat 6",
                    "Résultat de conductivité à la terre 6 ( R)",
                    "Résultat de conductivité à la terre 6 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 7",
                    "HS Schutzleitermessung Ergebnis 7",
                    "Aarding resultaat 7",
                    "Résultat de conductivité à la terre 7 ( R)",
                    "Résultat de conductivité à la terre 7 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 8",
                    "HS Schutzleitermessung Ergebnis 8",
                    "Aarding resultaat 8",
                    "Résultat de conductivité à la terre 8 ( R)",
                    "Résultat de conductivité à la terre 8 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 9",
                    "HS Schutzleitermessung Ergebnis 9",
                    "Aarding resultaat 9",
                    "Résultat de conductivité à la terre 9 ( R)",
                    "Résultat de conductivité à la terre 9 (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                new List<string>() {
                    "Bond Result 10",
                    "HS Schutzleitermessung Ergebnis 10",
                    "Aarding resultaat 10",
                    "Résultat de conductivité à la terre 10 ( R)",
                    "Résultat de conductivité à la terre 10 (R)"}));

            // Continuity columns come after the bond columns. A French header that could fit both,
            // such as 'Bande passante de conductivité', resolves to the bond passband, whose
            // listed name starts with it.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Passband (R)",
                    "Schutzleiter-OK-Bereich (Ohm)",
                    "Continuïteit grenswaarde (R)",
                    "Bande passante de conductivité ( R)",
                    "Bande passante de conductivité (R)"}));
            // Each French entry appears with one or two spaces before the bracket and with or
            // without a space inside it, because matching does not collapse inner spaces.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 1 (R)",
                    "Schutzleiter-Messung 1 (Ohm)",
                    "Continuïteit meting 1 (R)",
                    "Mesure de continuité 1  ( R)",
                    "Mesure de continuité 1 (R)",
                    "Mesure de continuité 1 ( R)",
                    "Mesure de continuité 1  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 2 (R)",
                    "Schutzleiter-Messung 2 (Ohm)",
                    "Continuïteit meting 2 (R)",
                    "Mesure de continuité 2  ( R)",
                    "Mesure de continuité 2 (R)",
                    "Mesure de continuité 2 ( R)",
                    "Mesure de continuité 2  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 3 (R)",
                    "Schutzleiter-Messung 3 (Ohm)",
                    "Continuïteit meting 3 (R)",
                    "Mesure de continuité 3  ( R)",
                    "Mesure de continuité 3 (R)",
                    "Mesure de continuité 3 ( R)",
                    "Mesure de continuité 3  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 4 (R)",
                    "Schutzleiter-Messung 4 (Ohm)",
                    "Continuïteit meting 4 (R)",
                    "Mesure de continuité 4  ( R)",
                    "Mesure de continuité 4 (R)",
                    "Mesure de continuité 4 ( R)",
                    "Mesure de continuité 4  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 5 (R)",
                    "Schutzleiter-Messung 5 (Ohm)",
                    "Continuïteit meting 5 (R)",
                    "Mesure de continuité 5  ( R)",
                    "Mesure de continuité 5 (R)",
                    "Mesure de continuité 5 ( R)",
                    "Mesure de continuité 5  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 6 (R)",
                    "Schutzleiter-Messung 6 (Ohm)",
                    "Continuïteit meting 6 (R)",
                    "Mesure de continuité 6  ( R)",
                    "Mesure de continuité 6 (R)",
                    "Mesure de continuité 6 ( R)",
                    "Mesure de continuité 6  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 7 (R)",
                    "Schutzleiter-Messung 7 (Ohm)",
                    "Continuïteit meting 7 (R)",
                    "Mesure de continuité 7  ( R)",
                    "Mesure de continuité 7 (R)",
                    "Mesure de continuité 7 ( R)",
                    "Mesure de continuité 7  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 8 (R)",
                    "Schutzleiter-Messung 8 (Ohm)",
                    "Continuïteit meting 8 (R)",
                    "Mesure de continuité 8  ( R)",
                    "Mesure de continuité 8 (R)",
                    "Mesure de continuité 8 ( R)",
                    "Mesure de continuité 8  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 9 (R)",
                    "Schutzleiter-Messung 9 (Ohm)",
                    "Continuïteit meting 9 (R)",
                    "Mesure de continuité 9  ( R)",
                    "Mesure de continuité 9 (R)",
                    "Mesure de continuité 9 ( R)",
                    "Mesure de continuité 9  (R)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Continuity Measurement 10 (R)",
                    "Schutzleiter-Messung 10 (Ohm)",
                    "Continuïteit meting 10 (R)",
                    "Mesure de continuité 10  ( R)",
                    "Mesure de continuité 10 (R)",
                    "Mesure de continuité 10 ( R)",
                    "Mesure de continuité 10  (R)"}));
            // Continuity results carry no unit, unlike the bond results above, so their
            // MeasurementValue unit is empty.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 1",
                    "Schutzleitermessung Ergebnis 1",
                    "Continuïteit resultaat 1",
                    "Résultât de continuité 1"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 2",
                    "Schutzleitermessung Ergebnis 2",
                    "Continuïteit resultaat 2",
                    "Résultât de continuité 2"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 3",
                    "Schutzleitermessung Ergebnis 3",
                    "Continuïteit resultaat 3",
                    "Résultât de continuité 3"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 4",
                    "Schutzleitermessung Ergebnis 4",
                    "Continuïteit resultaat 4",
                    "Résultât de continuité 4"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 5",
                    "Schutzleitermessung Ergebnis 5",
                    "Continuïteit resultaat 5",
                    "Résultât de continuité 5"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 6",
                    "Schutzleitermessung Ergebnis 6",
                    "Continuïteit resultaat 6",
                    "Résultât de continuité 6"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 7",
                    "Schutzleitermessung Ergebnis 7",
                    "Continuïteit resultaat 7",
                    "Résultât de continuité 7"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 8",
                    "Schutzleitermessung Ergebnis 8",
                    "Continuïteit resultaat 8",
                    "Résultât de continuité 8"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 9",
                    "Schutzleitermessung Ergebnis 9",
                    "Continuïteit resultaat 9",
                    "Résultât de continuité 9"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Continuity Result 10",
                    "Schutzleitermessung Ergebnis 10",
                    "Continuïteit resultaat 10",
                    "Résultât de continuité 10"}));

            // The insulation test voltage is in volts. The passband and measurement after it are
            // in Mega Ohm and get the decimal replacement.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Volt",
                new List<string>() {
                    "Insulation Test Voltage (V)",
                    "Isolations-Prüfspannung (V)",
                    "Isolatie testspanning (V)",
                    "Tension mesure d'isolement (V)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Mega Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Insulation Passband (M)",
                    "Isolations-OK-Bereich (MOhm)",
                    "Isolatie grenswaarde (M)",
                    "Bande passante mesure d'isolement (M)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Mega Ohm",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Insulation Measurement (M)",
                    "Isolationsmessung (MOhm)",
                    "Isolatie meting (M)",
                    "Mesure d'isolement (M)"}));
            // The German result is listed with and without '(MOhm)'. The short form would also be
            // found by the first prefix test, because the longer listed name starts with it.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Mega Ohm",
                new List<string>() {
                "Insulation Result",
                    "Isolationsmessung Ergebnis (MOhm)",
                    "Isolatie resultaat",
                    "Résultât isolement",
                    "Isolationsmessung Ergebnis"}));

            // Leakage columns: the test type and result are plain text, and the passband and
            // measurement in mA get the decimal replacement.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Leakage Test Type",
                    "Schutzleiterstrom Prüfverfahren",
                    "Lekstroom test type" ,
                    "Type de test de courant de fuite" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Milli Ampere",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Leakage Passband (mA)",
                    "Schutzleiterstrom OK-Bereich (mA)",
                    "Lekstroom grenswaarde (mA)",
                    "Bande passante courant de fuite (mA)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Milli Ampere",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Leakage Measurement (mA)",
                    "Schutzleiterstrom Messung (mA)",
                    "Lekstroom meting (mA)",
                    "Mesure courant de fuite (mA)"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Leakage Result",
                    "Schutzleiterstrom Ergebnis",
                    "Lekstroom resultaat",
                    "Résultât courant de fuite"}));

            // VA columns follow the same pattern of passband, measurement and result. Only the
            // first two are rewritten for the decimal separator.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "VA",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "VA Passband (VA)",
                    "VA OK-Bereich (VA)",
                    "VA grenswaarde (VA)",
                    "Bande passante VA (VA)" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "VA",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "VA Measurement (VA)" ,
                    "VA Messung (VA)",
                    "VA meting (VA)",
                    "Mesure VA (VA)"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "VA Result",
                    "VA Funktionsprüfung Ergebnis",
                    "VA resultaat",
                    "Résultat VA"
                }));

            // Flash test columns: voltage in volts, passband and measurement in mA with the
            // decimal replacement, and the result as text.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Volt",
                new List<string>() {
                    "Flash Test Voltage (V)" ,
                    "Hochspannungsprüfung Prüfspannung (V)",
                    "Doorslagtest testspanning (V)",
                    "Tension de claquage (V)" }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Milli Ampere",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Flash Passband (mA)",
                    "Toleranzbereich für Hochspannungsprüfung (mA)",
                    "Doorslag grens (mA)",
                    "Bande passante Flash (mA)"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "Milli Ampere",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "Flash Measurement (mA)",
                    "Hochspannungsprüfung Strom (mA)",
                    "Doorslagtest meting (mA)",
                    "Mesure de claquage (mA)"
                }));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Flash Result",
                    "Hochspannungsprüfung Ergebnis",
                    "Doorslagtest resultaat",
                    "Résultât de claquage"}));

            // Polarity columns have neither a unit nor a role, so both are stored as text.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Polarity Test",
                    "Polaritäts-Prüfung",
                    "Polariteit test",
                    "Test de polarité"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Polarity Result",
                    "Polaritäts-Ergebnis",
                    "Polariteit resultaat",
                    "Résultât de polarité" }));

            // The RCD passband and measurement get the decimal replacement even though they have
            // no unit.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "RCD Test Type",
                    "RCD Prüfverfahren",
                    "ALS test type",
                    "Type de test DDR"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "RCD Passband",
                    "Toleranzbereich für RCD/FI",
                    "ALS grens",
                    "Bande passante DDR"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                PAT410Column_SpecialField.ReplacePointForComma,
                new List<string>() {
                    "RCD Measurement",
                    "RCD/FI+C180 Prüfung",
                    "ALS meting",
                    "Mesure DDR"}));
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "RCD Result",
                    "RCD Ergebnis",
                    "ALS resultaat",
                    "Résultât du test DDR"}));

            // User notes go to Measurement.Note and are also kept among the stored values.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                PAT410Column_SpecialField.Note,
                new List<string>() {
                    "User Notes",
                    "Kundennotiz",
                    "Gebruiker aantekeningen",
                    "Note utilisateur"}));
            // The repair code lists two German spellings, so this column has five names.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_Measurements,
                "",
                new List<string>() {
                    "Repair Code",
                    "Reparaturnummer",
                    "Reparatur-Nr.",
                    "Reparatie code",
                    "Code de réparation"}));

            // The tester name is stored as plain text under the test result group.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestResult,
                "",
                new List<string>() {
                    "Tested by",
                    "Geprüft durch:",
                    "Getest bij",
                    "Testé par"}));
            // The overall status drives Measurement.Result. The listed pass words give OK, the
            // listed fail words give Failed, and any other non-empty text gives OtherResult.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestResult,
                "",
                PAT410Column_SpecialField.TestResult,
                new List<string>() {
                    "Test Overall Status",
                    "Prüfungsstatus",
                    "Complete test status",
                    "Condition global des tests"}));
            // Both English spellings of the licence heading are listed, so either form of export
            // header is matched.
            Columns.Add(new PAT410Column(
                Resources.Messages.Megger_Pat410_TestResult,
                "",
                new List<string>() {
                    "Licence Number",
                    "Lizenz Nummer",
                    "Licentie nummer",
                    "Licence Number",
                    "License Number" }));

            #endregion
        }

        #region ====================== Download
        /// <summary>
        /// Reads the whole file at once. The first line is the header and every later line is one
        /// record. Every line is split on the commas outside quotes, and every field is stripped of
        /// its surrounding quotes before it is matched against the known columns.
        /// </summary>
        public void DownloadFile(string filename)
        {
            // Number of rows built. It stays 0 when the file has no data lines.
            int measurementcount = 0;
            
            #region ================ Read and parse file in memory if possible
            // ReadAllLines throws if the file cannot be read. That exception is not caught in this
            // method, so no completion event is raised in that case.
            string[] lines = null;
            List<string> columnnames = null;
            List<string> values = null;
            // A comma separates fields only outside quotes, where an even number of quotes follows.
            Regex separator = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");

            #region ================ Read file header line
            // The whole file is held in memory as UTF-8 lines. Splitting example: the line "a,b",c
            // splits only at the second comma. After the first comma one quote remains (odd), and
            // after the second none remain (even), giving "a,b" and c.
            lines = File.ReadAllLines(filename, Encoding.UTF8);
            if (lines != null && lines.Length > 0)
                // Could be columnnames so we build a reference object, containing everything
                // BUT the values
                columnnames = separator.Split(lines[0]).ToList();
            else
            {
                // An empty file gives no headers and no rows. The loop below does not run, and the
                // event reports zero measurements.
                columnnames = new List<string>();
                measurementcount = 0;
            }
            // Headers lose their surrounding quotes here. ProcessMeasurement strips them again,
            // which changes nothing because no outer quotes remain.
            for (int i = 0; i < columnnames.Count; i++)
                columnnames[i] = RemoveQuotationMarks(columnnames[i]);
            #endregion

            // Rows are gathered in a list and turned into the array only after all lines are read.
            List<Measurement> measurements = new List<Measurement>();

            #region ================ Parse lines
            // Starts at 1 so the header line is not treated as a row. A blank line splits into one
            // empty field and yields a measurement with no values, as long as building it does not
            // throw.
            for (int i = 1; i < lines.Length; i++)
            {
                #region =========== Parse lines
                // A row that throws is counted in MeasurementReject and skipped; the rows after it
                // are still read.
                try
                {
                    // Data lines use the same split rule as the header, and ProcessMeasurement
                    // pairs values with headers by position.
                    values = separator.Split(lines[i]).ToList();
                    for (int j = 0; j < values.Count; j++)
                        values[j] = RemoveQuotationMarks(values[j]);

                    // Besides building the row, ProcessMeasurement may overwrite DeviceInfo fields
                    // from this row.
                    measurements.Add(ProcessMeasurement(columnnames, values));
                    // Set after the row is added, so the brand is written only when at least one
                    // row builds without throwing.
                    this.DeviceInfo.DeviceBrand = "Megger";
                }
                catch
                {
                    // MeasurementReject grows from whatever it held before this call, because
                    // nothing in this method resets it.
                    MeasurementReject++;
                }
                #endregion
            }
            // Example: a header and 10 data lines, of which 2 throw, give MeasurementCount 8 and
            // add 2 to MeasurementReject.
            MeasurementCount = measurementcount = measurements.Count;
            meas = new Measurement[measurements.Count];
            // meas ends up holding the built rows in file order.
            meas = measurements.ToArray();
            #endregion
            #endregion

            // The download is reported as successful once the loop ends; rows that failed are
            // counted in MeasurementReject.
            _eventArgs.DownloadSuccessFull = true;

            // Length and MeasurementCount both carry the number of built rows, not the number of
            // lines read.
            _eventArgs.Length = measurementcount;
            _eventArgs.MeasurementCount = measurementcount;
            // Raised once per call, after meas and MeasurementCount are set, so handlers see the
            // finished data.
            onProcessingComplete(_eventArgs);

        }
        #endregion
        #region =================  Methods

        /// <summary>
        /// Joins brand, type and measurement count from DeviceInfo into one string, separated by
        /// carriage returns.
        /// </summary>
        public override string ToString()
        {
            return DeviceInfo.DeviceBrand + "\r" + DeviceInfo.DeviceType + "\r" + DeviceInfo.MeasurementCount;
        }

        /// <summary>
        /// Builds one measurement from a data row. Values are paired with headers by position, so
        /// value i belongs to header i. A row with more values than headers makes columnnames[i]
        /// throw. That exception reaches the catch in DownloadFile, which counts the row as
        /// rejected and reads on.
        /// </summary>
        private Measurement ProcessMeasurement(List<string> columnnames, List<string> values)
        {
            string value = "";

            // Every row becomes an FM_Device measurement, which is the only type setObject acts
            // on.
            Measurement retval = new Measurement(Measurement.ObjectTypes.FM_Device);

            // A fresh list for each row, so values from the previous row are not carried over.
            measurementvalues = new List<MeasurementValue>();

            // A row with no values still gets the device field from
            // CreateMeasurementDeviceTypeFieldValues and an empty Values array.
            if (values != null && values.Count > 0)
            {
                #region ================= fill up known device properties

                // Walks the values, not the headers. Surplus headers are ignored, and a surplus
                // value throws only if it is non-empty, because columnnames[i] is read only for
                // non-empty cells.
                for (int i = 0; i < values.Count; i++)
                {
                    PAT410Column column = null;
                    // value is what gets stored, and some roles below replace it.
                    value = RemoveQuotationMarks(values[i]);
                    // Empty and whitespace-only cells are dropped completely. They get no
                    // MeasurementValue and no role handling, so an empty status cell leaves Result
                    // untouched.
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // Lookup by header text. A null result still lets the value be stored,
                        // just without a unit or group.
                        column = Columns.FindColumn(RemoveQuotationMarks(columnnames[i]));
                        if (column != null)
                        {
                            // Date, Time, DeviceSerialNo, DeviceType and Note copy the cell into a
                            // field and leave value as is. ReplacePointForComma rewrites value,
                            // and Object_ID passes value to setObject.
                            if (column.SpecialField != PAT410Column_SpecialField.None)
                            {
                                // DeviceSerialNo and DeviceType write to the shared DeviceInfo. In
                                // a file with rows from several instruments, the values of the
                                // last row that has them remain.
                                if (column.SpecialField == PAT410Column_SpecialField.Date)
                                    retval.Date = values[i];
                                else if (column.SpecialField == PAT410Column_SpecialField.Time)
                                    retval.Time = values[i];
                                else if (column.SpecialField == PAT410Column_SpecialField.DeviceSerialNo)
                                    DeviceInfo.DeviceSerialNo = values[i];
                                else if (column.SpecialField == PAT410Column_SpecialField.DeviceType)
                                    DeviceInfo.DeviceType = values[i];
                                else if (column.SpecialField == PAT410Column_SpecialField.Note)
                                    retval.Note = values[i];
                                else if (column.SpecialField == PAT410Column_SpecialField.TestResult)
                                {
                                    // The comparison is whole-string and ignores case, so 'PASS'
                                    // counts as OK, while 'Passed' or ' Pass' with a leading space
                                    // falls to OtherResult.
                                    if (values[i].Equals("OK", StringComparison.OrdinalIgnoreCase) ||
                                        values[i].Equals("Pass", StringComparison.OrdinalIgnoreCase) ||
                                        values[i].Equals("Passé", StringComparison.OrdinalIgnoreCase))
                                        retval.Result = (int)Measurement.ResultTypes.OK;
                                    else if (values[i].Equals("Fail", StringComparison.OrdinalIgnoreCase) ||
                                             values[i].Equals("Fout", StringComparison.OrdinalIgnoreCase) ||
                                             values[i].Equals("Fehlgeschlagen", StringComparison.OrdinalIgnoreCase) ||
                                             values[i].Equals("Faux", StringComparison.OrdinalIgnoreCase) ||
                                             values[i].Equals("Echoué", StringComparison.OrdinalIgnoreCase))
                                        retval.Result = (int)Measurement.ResultTypes.Failed;
                                    else
                                        retval.Result = (int)Measurement.ResultTypes.OtherResult;
                                }
                                else if (column.SpecialField == PAT410Column_SpecialField.Visual)
                                {
                                    // Visual codes: '1' becomes the Result_OK text, '2' the
                                    // Result_Failed text, and anything else the Result_NA text.
                                    // Only value changes, and Result is left alone.
                                    if (RemoveQuotationMarks(values[i]).Equals("1", StringComparison.OrdinalIgnoreCase))
                                        value = Resources.Messages.Result_OK;
                                    else if (RemoveQuotationMarks(values[i]).Equals("2", StringComparison.OrdinalIgnoreCase))
                                        value = Resources.Messages.Result_Failed;
                                    else
                                        value = Resources.Messages.Result_NA;
                                }
                                else if (column.SpecialField == PAT410Column_SpecialField.ReplacePointForComma)
                                    value = value.Replace(".", StringParser.NumberDecimalSeparator);
                                else if (column.SpecialField == PAT410Column_SpecialField.Object_ID)
                                    setObject(ref retval, new string[] { value });
                            }
                        }

                        // Each non-empty cell that gets this far becomes one MeasurementValue. It
                        // holds the header text, the possibly rewritten value, and the column's
                        // unit and group, which are empty when no column matched.
                        measurementvalues.Add(new MeasurementValue(null,
                                                                   columnnames == null ? "" :
                                                                                         RemoveQuotationMarks(columnnames[i]),
                                                                   value,
                                                                   column == null ? "" : column.Unit,
                                                                   null,
                                                                   null,
                                                                   column == null ? "" : column.GroupName));
                    }
                }

                #endregion
            }

            // Runs after the loop, so an identifier set from the Asset ID column is already on the
            // object. If the cast inside throws, the exception reaches DownloadFile and the row is
            // rejected.
            CreateMeasurementDeviceTypeFieldValues(ref retval);

            // The list is copied into a new array, so the next row's list does not touch this
            // measurement's Values.
            retval.Values = measurementvalues.ToArray();

            return retval;
        }

        /// <summary>
        /// Clears first, so repeated calls leave one entry: field '1' with the object identifier.
        /// An exception from the cast is not caught here and passes to the caller.
        /// </summary>
        public override bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Clear();

            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1",
                                                                                           ((MeasurementObject02)meas.Object).ObjectID ));
            return true;
        }
        /// <summary>
        /// Writes values[0] as the object identifier for FM_Device measurements and leaves other
        /// types alone. Any exception, such as from an empty array or an object of another class,
        /// is swallowed and leaves the measurement unchanged. Because it is virtual, a derived
        /// instrument can replace it.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string[] values)
        {
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
                try
                {
                    ((MeasurementObject02)meas.Object).ObjectID = values[0];

                }catch { }
            }
        }
        #region ---------------------- Helper
        /// <summary>
        /// Strips every leading and every trailing double quote but keeps inner quotes and spaces.
        /// Examples: ""Pass"" gives Pass, a lone quote gives an empty string, and ' "a"' keeps its
        /// opening quote because the space comes first. Null, empty or whitespace-only input gives
        /// an empty string.
        /// </summary>
        string RemoveQuotationMarks(string value)
        {
            string retval = "";

            if (string.IsNullOrWhiteSpace(value))
                return "";
            retval = value;
            // Loops so that doubled outer quotes are removed as well as single ones.
            while (retval.StartsWith("\""))
                retval = retval.Substring(1);
            while (retval.EndsWith("\""))
                retval = retval.Substring(0, retval.Length - 1);

            return retval;
        }
        /// <summary>
        /// Adds field '1' without clearing first and stores an empty string for a null identifier.
        /// CreateMeasurementDeviceTypeFieldValues, by contrast, clears the list and passes the
        /// identifier as it is.
        /// </summary>
        private void setMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
            meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1",
                                                                                            ((MeasurementObject02)meas.Object).ObjectID == null ? "" :
                                                                                                                                                   ((MeasurementObject02)meas.Object).ObjectID));
        }
        #endregion

        #endregion



        #region ================ Properties
        /// <summary>
        /// Filter text for picking a file. The setter can replace it, for example with more than
        /// one 'description|pattern' pair.
        /// </summary>
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        #endregion
    }
}
