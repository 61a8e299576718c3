/*
 * Turns one raw instrument record held in RawData into a measurement. SetValues strips every
 * "#S272" marker, splits what remains on semicolons and reads the fields by fixed position. Field
 * 3 sets the Passed code, field 1 picks the measurement family, and field 2 or field 4 usually
 * picks a sub-mode inside that family. Each branch sets ID and Descr from Messages resources,
 * often adding suffixes joined by single spaces. It then appends
 * MetrelEuroTestXAReadInMeasurementValue entries to Values in a fixed order. GetVoltSystem,
 * GetEarthLeakSwitchType and GetFuseTypeInd convert some code fields, and each result is passed
 * along with the untouched raw text.
 */
using Selvivo.Instruments.Resources;
using System;
using System.IO.Ports;

namespace Selvivo.Instruments
{
    public partial class MetrelEurotestXA : Instrument, IUploadResult, IDownloadMeasurements, IDownloadMeasurementsRS232, IDetectDevice
    {
        public partial class MetrelEuroTestXAReadInMeasurement : IReadInMeasurement
        {
            /// <summary>
            /// Fills Passed, ID, Descr and Values from RawData. It takes no arguments and returns
            /// nothing, so RawData must already hold the record; if it is null, the first Replace
            /// call throws NullReferenceException. Fields are read by index with no length check. A
            /// record shorter than its branch expects throws IndexOutOfRangeException in the middle
            /// of the method, and any entries added before that point stay in Values. If field 1
            /// holds a code that no case matches, only Passed is touched and ID, Descr and Values
            /// keep whatever they held before.
            /// </summary>
            private void SetValues()
            {
                // Replace removes every occurrence of the marker anywhere in the text, not only a
                // leading one. StringSplitOptions.None keeps empty fields, so "a;;b" gives three
                // entries and every later index keeps its position. Below, "field N" means
                // array[N]. Example: "#S272;5;0;1;..." becomes ";5;0;1;...", which gives array[0]
                // = "", array[1] = "5", array[2] = "0" and array[3] = "1". So the family code sits
                // at index 1 because the stripped marker leaves an empty first field.
                string[] array = this.RawData.Replace("#S272", "").Split(new string[1] { ";" }, StringSplitOptions.None);
                // Field 3 is read before the family switch. Every record therefore needs at least
                // four fields, or the method throws before anything is set. A record with exactly
                // four fields sets Passed and then throws at the first family branch that reads a
                // higher index.
                string text = array[3];
                if (text != null)
                {
                    // The status mapping works like this: "0" gives Passed 1, "1" gives 2, "2" and
                    // "4" give 0, and "3", "5" and "6" give 3. Any other text, including an empty
                    // field, matches no case and leaves Passed at its previous value. Example: a
                    // status field of "5" falls through the stacked labels to the shared
                    // assignment and sets Passed to 3.
                    switch (text)
                    {
                        case "0":
                            this.Passed = 1;
                            break;
                        case "1":
                            this.Passed = 2;
                            break;
                        case "2":
                            this.Passed = 0;
                            break;
                        // The three stacked labels share one assignment. Adding a new status code
                        // to this group only needs another case label above the assignment.
                        case "3":
                        case "5":
                        case "6":
                            this.Passed = 3;
                            break;
                        // Code "4" produces the same Passed value as code "2", so once the record
                        // is parsed the two can no longer be told apart from Passed alone.
                        case "4":
                            this.Passed = 0;
                            break;
                    }
                }
                // text is reused for the family code in field 1. The switch compares whole strings
                // exactly, so "13" is its own label and not a parsed number. Text such as "01" or
                // " 1" matches no case and leaves ID, Descr and Values unchanged.
                text = array[1];
                switch (text)
                {
                    case "1":
                        // For family "1", ID and Descr start with the base Voltage text, and field
                        // 6 later adds a suffix. Field 4 and field 5 hold the set and found
                        // voltage-system codes. Both entries are added before field 6 is checked,
                        // so they appear even when field 6 matches none of the three layouts.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Voltage_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Voltage_Descr;
                        // The same GetVoltSystem conversion is applied to fields 4 and 5. Each
                        // converted text goes in together with its raw code. Field 4's raw code is
                        // also compared to "1" below to pick the label set for the single-phase
                        // readings.
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_VoltSystemSet, GetVoltSystem(array[4]), array[4]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_VoltSystemFound, GetVoltSystem(array[5]), array[5]));
                        // Field 6 chooses between the single-phase layout ("0") and the two
                        // three-phase layouts ("1" and "2"). Any other value leaves ID and Descr
                        // at the base text, with only the two voltage-system entries and no
                        // frequency. OrdinalIgnoreCase behaves like a plain ordinal compare for
                        // these digit codes.
                        if (array[6].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            // Every suffix in this method is added to ID and Descr in the same
                            // way, with one space between the texts. The two properties therefore
                            // keep identical text in every branch that only appends.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Voltage_1Phase;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Voltage_1Phase;
                            // In the single-phase layout, a set-system code of exactly "1" selects
                            // the Uln, Ulpe and Unpe labels. Any other code selects the U21, U1pe
                            // and U2pe labels. Both label sets read the same positions, fields 7
                            // to 9, so only the labels and the extra argument on the first entry
                            // differ.
                            if (array[4] == "1")
                            {
                                // Only this Uln entry passes the extra
                                // MeasurementSheet_MeasurementValues.Distr_U_L1N argument. The U21
                                // entry that takes its place in the else branch, and all
                                // three-phase entries, use the shorter constructor without it.
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_Uln, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7], MeasurementSheet_MeasurementValues.Distr_U_L1N));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_Ulpe, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_Unpe, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                            }
                            else
                            {
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U21, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U1pe, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U2pe, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                            }
                            // The frequency entry from field 10 is added after the three voltages
                            // in every layout. Any voltage record whose field 6 is "0", "1" or "2"
                            // therefore needs at least eleven fields.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_FREKV, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Hz, array[10]));
                        }
                        else if (array[6].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            // The "1" and "2" three-phase layouts read the same fields 7 to 10
                            // with the same U21, U31, U32 and frequency labels. They differ only
                            // in the suffix, 3Phase123 or 3Phase321, added to ID and Descr.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Voltage_3Phase123;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Voltage_3Phase123;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U21, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U31, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U32, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_FREKV, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Hz, array[10]));
                        }
                        else if (array[6].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Voltage_3Phase321;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Voltage_3Phase321;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U21, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U31, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_U32, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Voltage_FREKV, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Hz, array[10]));
                        }
                        // This break is reached for every field 6 value, including unknown ones,
                        // so voltage parsing never falls into the insulation branch.
                        break;
                    case "2":
                        {
                            // For family "2", the first entry is always the field 4 voltage,
                            // labelled Uiso. Field 2 then picks which conductor pairs follow.
                            // Field 5 is never added as its own entry. It is passed as an extra
                            // argument, followed by an empty string, to every resistance entry in
                            // this family, so all resistances in one record share that one field.
                            this.ID = Messages.MetrelEurotestXA_Measurement_Insulation_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Insulation_Descr;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Uiso, array[4], Messages.MetrelEurotestXA_Measurement_Unit_V, array[4]));
                            // text now holds field 2. An unrecognised wiring code leaves the base
                            // Insulation ID with only the Uiso entry.
                            text = array[2];
                            switch (text)
                            {
                                case "0":
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LN;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LN;
                                    // Entries labelled R_LN, and the line-to-line resistances
                                    // further down, use the constructor that takes the literal
                                    // "MOhm" right after the Ohm unit message. The R_LPE and R_NPE
                                    // entries use a different overload without "MOhm" and with
                                    // sheet and group arguments. Keep each label paired with its
                                    // overload when editing a layout.
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LN, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LN, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                    break;
                                case "1":
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LPE;
                                    // default(MeasurementSheet_MeasurementValues?) is a null
                                    // nullable value, so no sheet target is passed. The line-group
                                    // argument is set: LPE resistances always carry
                                    // Group_Isolation_L1PE and NPE resistances always carry
                                    // Group_Isolation_NPE, with useastestcode false and field 5
                                    // plus an empty string at the end.
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LPE, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[5], ""));
                                    // Each single-pair mode lists the resistance from field 6
                                    // first and its matching voltage from field 7 second. These
                                    // modes need at least eight fields.
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                    break;
                                case "2":
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_NPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_NPE, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_NPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                    break;
                                case "3":
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_ALL;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_ALL;
                                    // The combined "3" mode lists three resistances from fields 6
                                    // to 8 and then the three matching voltages from fields 9 to
                                    // 11. Single-pair modes instead alternate a resistance with
                                    // its voltage. This mode needs at least twelve fields, and
                                    // each resistance keeps the overload and group tag of its own
                                    // pair.
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LN, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_NPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LN, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LPE, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_NPE, array[11], Messages.MetrelEurotestXA_Measurement_Unit_V, array[11]));
                                    break;
                                case "4":
                                    // Mode "4" covers the LPE and NPE pairs: resistances from
                                    // fields 6 and 7, then voltages from fields 8 and 9. Both
                                    // resistances carry their group tags, so this mode needs ten
                                    // fields.
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LPE_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LPE_NPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LPE, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_NPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_NPE, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                                    break;
                                case "5":
                                    // Mode "5" follows the same two-pair pattern as mode "4". The
                                    // LN resistance uses the "MOhm" overload, and the LPE
                                    // resistance uses the tagged overload.
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LN_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_LN_LPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LN, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_LPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LN, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_LPE, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                                    break;
                                case "6":
                                    // Modes "6" to "8" each handle one line-to-line pair, L1L2,
                                    // L1L3 or L2L3. The resistance comes from field 6 with the
                                    // "MOhm" overload and no group tag, and the voltage comes from
                                    // field 7.
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_L1L2;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_L1L2;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_L1L2, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_L1L2, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                    break;
                                case "7":
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_L1L3;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_L1L3;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_L1L3, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_L1L3, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                    break;
                                case "8":
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_L2L3;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_L2L3;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_L2L3, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_L2L3, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                                    break;
                                case "9":
                                    // Mode "9" lists all three line-to-line resistances from
                                    // fields 6 to 8, each with field 5 attached, and then their
                                    // voltages from fields 9 to 11. Like mode "3", it needs twelve
                                    // fields.
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Insulation_ALL3;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Insulation_ALL3;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_L1L2, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[6], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_L1L3, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[7], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_R_L2L3, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[8], array[5], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_L1L2, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_L1L3, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Insulation_Um_L2L3, array[11], Messages.MetrelEurotestXA_Measurement_Unit_V, array[11]));
                                    break;
                            }
                            // This break leaves the outer family switch. The inner switch's own
                            // breaks only end the wiring selection.
                            break;
                        }
                    case "3":
                        // For family "3", field 2 picks the test mode. In most modes field 4 is
                        // shared by the resistance entries and passed as the last argument after
                        // an empty string. That is the reverse of the insulation calls, where the
                        // shared field comes before the empty string.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Continuity_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Continuity_Descr;
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_7mA;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_7mA;
                            // Mode "0" adds a single resistance from field 5. Mode "4" further
                            // down produces the same entry and differs only in its suffix, 7mALPE.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                        }
                        else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_200mA;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_200mA;
                            // Mode "1" adds R, Rplus and Rmin from fields 5 to 7, all tied to
                            // field 4. Mode "3" repeats this layout with the 200mALPE suffix.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Rplus, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Rmin, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[4]));
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            // The CONTLOOP mode uses a different layout. Current and voltage come
                            // from fields 4 and 5 as plain entries. Field 6 is then the shared
                            // extra argument for the three resistances in fields 7 to 9, so this
                            // mode needs ten fields.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_CONTLOOP;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_CONTLOOP;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_I, array[4], Messages.MetrelEurotestXA_Measurement_Unit_A, array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_U, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Re_sb, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[6]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Rpe, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], "", array[6]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Re_outlet, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9], "", array[6]));
                        }
                        else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_200mALPE;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_200mALPE;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Rplus, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_Rmin, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[4]));
                        }
                        else if (array[2].Equals("4", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_7mALPE;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity_TestMode_7mALPE;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                        }
                        // An unknown continuity mode leaves the base Continuity text and adds no
                        // entries.
                        break;
                    case "4":
                        // For family "4", seven entries are added before the mode is checked, so
                        // every impedance record has FuseType, FuseI, Fuset, Z, IscStd, R and X1
                        // in that order. The mode only adds a suffix and, for modes "1" and "2",
                        // more entries. Even mode "0" reads up to field 11, so it needs twelve
                        // fields.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Zline_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Zline_Descr;
                        // FuseType uses the three-argument overload, with no unit message. FuseI
                        // and Fuset pass an empty string where other entries pass a unit message.
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_FuseType, array[4], array[4]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_FuseI, array[5], "", array[5]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_Fuset, array[6], "", array[6]));
                        // Z from field 8 carries Distr_Circuit_Zinternal and
                        // Group_Circuit_Zinternal. IscStd from field 9 carries the matching _Ik
                        // tags and has field 7 attached before an empty string. Field 7 is never
                        // added as an entry of its own.
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_Z, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal, useastestcode: false));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscStd, array[9], Messages.MetrelEurotestXA_Measurement_Unit_A, array[9], MeasurementSheet_MeasurementValues.Distr_Circuit_Zinternal_Ik, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zinternal_Ik, useastestcode: false, array[7], ""));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_R, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_X1, array[11], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[11]));
                        // Mode "0" appends the same Zline_Z text that labels the Z entry, so the
                        // ID ends with that text.
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Zline_Z;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Zline_Z;
                        }
                        else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Zline_ZmOhmLN;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Zline_ZmOhmLN;
                            // Mode "1" adds IscMaxLN, IscMinLN and a second IscStd entry, from
                            // fields 12 to 14. This second IscStd has the same label as the one
                            // from field 9 but no sheet or group tags, and it also carries field
                            // 7. The mode needs fifteen fields.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscMaxLN, array[12], Messages.MetrelEurotestXA_Measurement_Unit_A, array[12]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscMinLN, array[13], Messages.MetrelEurotestXA_Measurement_Unit_A, array[13]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscStd, array[14], Messages.MetrelEurotestXA_Measurement_Unit_A, array[14], array[7], ""));
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Zline_ZmOhmLL;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Zline_ZmOhmLL;
                            // Mode "2" adds the three-phase and two-phase maximum and minimum
                            // currents from fields 12 to 15. A final untagged IscStd comes from
                            // field 16 with field 7 attached, so this mode needs seventeen fields.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscMax3ph, array[12], Messages.MetrelEurotestXA_Measurement_Unit_A, array[12]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscMin3ph, array[13], Messages.MetrelEurotestXA_Measurement_Unit_A, array[13]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscMax2ph, array[14], Messages.MetrelEurotestXA_Measurement_Unit_A, array[14]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscMin2ph, array[15], Messages.MetrelEurotestXA_Measurement_Unit_A, array[15]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zline_IscStd, array[16], Messages.MetrelEurotestXA_Measurement_Unit_A, array[16], array[7], ""));
                        }
                        break;
                    case "5":
                        // For family "5", field 4 is the voltage-system code (converted and raw),
                        // and fields 5 to 7 describe the fuse. Field 8 is the extra argument
                        // attached to every current entry. The measured values start at field 9.
                        // Field 4 is compared again below to choose between the one-loop and
                        // two-loop layouts.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Zloop_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Zloop_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_VoltSystemSet, GetVoltSystem(array[4]), array[4]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_FuseType, array[5], array[5]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_FuseI, array[6], "", array[6]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Fuset, array[7], "", array[7]));
                        // Modes "0" and "1" share the Zloop_Fuse suffix and the same value layout.
                        // Nothing in this branch tells them apart afterwards.
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase) || array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Zloop_Fuse;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Zloop_Fuse;
                            // In the fuse modes, a voltage-system code of "3" or "4" selects
                            // untagged Z1, Z2, Isc1 and Isc2 entries from fields 9 to 12. Any
                            // other code selects Z, Isc, R and X1. In that layout Z and Isc carry
                            // the Distr_Circuit_Zcirc sheet and group tags, and Isc also carries
                            // field 8.
                            if (array[4].Equals("3", StringComparison.OrdinalIgnoreCase) || array[4].Equals("4", StringComparison.OrdinalIgnoreCase))
                            {
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z1, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z2, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Isc1, array[11], Messages.MetrelEurotestXA_Measurement_Unit_A, array[11], array[8], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Isc2, array[12], Messages.MetrelEurotestXA_Measurement_Unit_A, array[12], array[8], ""));
                            }
                            else
                            {
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9], MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc, useastestcode: false));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Isc, array[10], Messages.MetrelEurotestXA_Measurement_Unit_A, array[10], MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik, useastestcode: false, array[8], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_R, array[11], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[11]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_X1, array[12], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[12]));
                            }
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "2" always uses the tagged Z, Isc, R and X1 layout from fields
                            // 9 to 12, whatever field 4 holds.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Zloop_mOhmLLP;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Zloop_mOhmLLP;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9], MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc, useastestcode: false));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Isc, array[10], Messages.MetrelEurotestXA_Measurement_Unit_A, array[10], MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik, useastestcode: false, array[8], ""));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_R, array[11], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[11]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_X1, array[12], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[12]));
                        }
                        else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase) || array[2].Equals("4", StringComparison.OrdinalIgnoreCase))
                        {
                            // In the RCD modes "3" and "4", the field 4 test works the other way
                            // round from the fuse modes. Codes "3" or "4" pick the long tagged
                            // eight-entry layout. Other codes pick the untagged Z1, Z2, Isc1 and
                            // Isc2 set.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Zloop_RCD;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Zloop_RCD;
                            if (array[4].Equals("3", StringComparison.OrdinalIgnoreCase) || array[4].Equals("4", StringComparison.OrdinalIgnoreCase))
                            {
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9], MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc, useastestcode: false));
                                // The long layout reads fields 9 to 16, so it needs seventeen
                                // fields. Only Z and IscStd0 carry sheet and group tags, but both
                                // IscStd0 and IscStd1 have field 8 attached.
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_IscStd0, array[10], Messages.MetrelEurotestXA_Measurement_Unit_A, array[10], MeasurementSheet_MeasurementValues.Distr_Circuit_Zcirc_Ik, MeasurementSheetLine_MeasurementValues.Group_Circuit_Zcirc_Ik, useastestcode: false, array[8], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_R, array[11], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[11]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_X1, array[12], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[12]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_IscMaxLPE, array[13], Messages.MetrelEurotestXA_Measurement_Unit_A, array[13]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_IscMinLPE, array[14], Messages.MetrelEurotestXA_Measurement_Unit_A, array[14]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_IscStd1, array[15], Messages.MetrelEurotestXA_Measurement_Unit_A, array[15], array[8], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Ut, array[16], Messages.MetrelEurotestXA_Measurement_Unit_V, array[16]));
                            }
                            else
                            {
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z1, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Z2, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Isc1, array[11], Messages.MetrelEurotestXA_Measurement_Unit_A, array[11], array[8], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Zloop_Isc2, array[12], Messages.MetrelEurotestXA_Measurement_Unit_A, array[12], array[8], ""));
                            }
                        }
                        // If field 2 holds any other code, the record keeps the base Zloop text
                        // and only the four entries added before the mode check.
                        break;
                    case "6":
                        // For family "6", the base RCD text is only a fallback. Each recognised
                        // mode replaces ID and Descr completely instead of appending to them, so
                        // the base text survives only when field 2 matches no mode.
                        this.ID = Messages.MetrelEurotestXA_Measurement_RCD_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_RCD_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_VoltSystem, GetVoltSystem(array[4]), array[4]));
                        // Idn uses the overload with the literal "mA" after the A unit message,
                        // the same pattern used elsewhere with "ms" and "MOhm".
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Idn, array[5], Messages.MetrelEurotestXA_Measurement_Unit_A, "mA", array[5]));
                        // Field 6 can list several switch types separated by "#".
                        // RemoveEmptyEntries drops empty pieces: "1#2#" gives two entries, while
                        // an empty field or a lone "#" gives none. The number of entries before
                        // the mode-specific ones therefore depends on this field.
                        foreach (string src in array[6].Split(new string[1] { "#" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Every switch-type entry uses the same RCD_Descr label. It receives
                            // the text from GetEarthLeakSwitchType(src) and the raw piece src.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Descr, GetEarthLeakSwitchType(src), src));
                        }
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "0" adds a unitless multiplier from field 7, Ulim from field 8,
                            // the time from field 9 tagged Group_EarthLeak_T, and Uc from field
                            // 10.
                            this.ID = Messages.MetrelEurotestXA_Measurement_RCD_RCDt;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_RCD_RCDt;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_MUL_ind, array[7], "", array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Ulim, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_t, array[9], Messages.MetrelEurotestXA_Measurement_Unit_s, array[9], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T, useastestcode: false));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Uc, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                        }
                        else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "1" has a different order: Ulim from field 7, the current from
                            // field 8 tagged Group_EarthLeak_I, Uci from field 9, and the time
                            // from field 10 tagged Group_EarthLeak_T.
                            this.ID = Messages.MetrelEurotestXA_Measurement_RCD_RCDI;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_RCD_RCDI;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Ulim, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_I, array[8], Messages.MetrelEurotestXA_Measurement_Unit_A, array[8], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_EarthLeak_I, useastestcode: false));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Uci, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_t, array[10], Messages.MetrelEurotestXA_Measurement_Unit_s, array[10], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T, useastestcode: false));
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "2" reads eight entries from fields 7 to 14, so it needs
                            // fifteen fields. The four times labelled tx120, tx12180, tx50 and
                            // tx5180 use the "ms" overload without tags. Only tx10 and tx1180
                            // carry the Group_EarthLeak_T tag.
                            this.ID = Messages.MetrelEurotestXA_Measurement_RCD_RCDauto;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_RCD_RCDauto;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Ulim, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_tx120, array[8], Messages.MetrelEurotestXA_Measurement_Unit_s, "ms", array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_tx12180, array[9], Messages.MetrelEurotestXA_Measurement_Unit_s, "ms", array[9]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_tx10, array[10], Messages.MetrelEurotestXA_Measurement_Unit_s, array[10], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T, useastestcode: false));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_tx1180, array[11], Messages.MetrelEurotestXA_Measurement_Unit_s, array[11], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_EarthLeak_T, useastestcode: false));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_tx50, array[12], Messages.MetrelEurotestXA_Measurement_Unit_s, "ms", array[12]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_tx5180, array[13], Messages.MetrelEurotestXA_Measurement_Unit_s, "ms", array[13]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Uc, array[14], Messages.MetrelEurotestXA_Measurement_Unit_V, array[14]));
                        }
                        else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "3" always adds Ulim, Uc and Rl from fields 7 to 9.
                            this.ID = Messages.MetrelEurotestXA_Measurement_RCD_RCDuc;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_RCD_RCDuc;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Ulim, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Uc, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Rl, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                            // The voltage-system code in field 4 is tested here as in the loop
                            // family. Only codes "3" or "4" add the second Uc2 and Rl2 pair from
                            // fields 10 and 11.
                            if (array[4].Equals("3", StringComparison.OrdinalIgnoreCase) || array[4].Equals("4", StringComparison.OrdinalIgnoreCase))
                            {
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Uc2, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_RCD_Rl2, array[11], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[11]));
                            }
                        }
                        break;
                    case "8":
                        // For family "8", field 2 picks the method. In modes "0" to "2", field 4
                        // is the shared extra argument attached after an empty string. Mode "3"
                        // instead adds field 4 as its own unitless Distance entry and attaches no
                        // shared argument.
                        this.ID = Messages.MetrelEurotestXA_Measurement_EARTH_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_EARTH_Descr;
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_EARTH_3W;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_EARTH_3W;
                            // Mode "0" adds R, Rc and Rp from fields 5 to 7, all tied to field 4.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rc, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rp, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[4]));
                        }
                        else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "1" puts Rk first, from field 5. R, Rc and Rp therefore move to
                            // fields 6 to 8 here, one position later than in mode "0".
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_EARTH_1CLAMP;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_EARTH_1CLAMP;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rk, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_R, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rc, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rp, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], "", array[4]));
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "2" adds only R from field 5.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_EARTH_2CLAMPS;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_EARTH_2CLAMPS;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                        }
                        else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                        {
                            // Mode "3" adds the field 4 Distance entry, then Ro, Rc and Rp from
                            // fields 6 to 8 using the short overload. Ro is also the text of the
                            // suffix.
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_EARTH_Ro;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_EARTH_Ro;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Distance, array[4], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Ro, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rc, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_Rp, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                        }
                        break;
                    case "9":
                        // Family "9" adds one current entry from field 5, with field 4 as the last
                        // argument after an empty string.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Current_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Current_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Current_I, array[5], Messages.MetrelEurotestXA_Measurement_Unit_A, array[5], "", array[4]));
                        break;
                    case "13":
                        // Family "13" adds one lux entry from field 5. Here field 4 comes before
                        // the empty string, the reverse of the current family above, so the two
                        // families fill different trailing slots.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Sensor_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Sensor_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Sensor_E, array[5], Messages.MetrelEurotestXA_Measurement_Unit_lux, array[5], array[4], ""));
                        break;
                    case "14":
                        // Family "14" takes its sub-mode from field 4, not field 2. All three
                        // modes read I1, I2, R1 and R2 from fields 6 to 9. They differ in where
                        // field 5 is attached: nowhere in mode "0", to R1 and R2 (before an empty
                        // string) in mode "1", and to I1 and I2 (after an empty string) in mode
                        // "2".
                        this.ID = Messages.MetrelEurotestXA_Measurement_IMD_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_IMD_Descr;
                        if (array[4].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_IMD_LimitRI_OFF;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_IMD_LimitRI_OFF;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_I1, array[6], Messages.MetrelEurotestXA_Measurement_Unit_A, array[6]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_I2, array[7], Messages.MetrelEurotestXA_Measurement_Unit_A, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_R1, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_R2, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                        }
                        else if (array[4].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_IMD_LimitRI_R;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_IMD_LimitRI_R;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_I1, array[6], Messages.MetrelEurotestXA_Measurement_Unit_A, array[6]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_I2, array[7], Messages.MetrelEurotestXA_Measurement_Unit_A, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_R1, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], array[5], ""));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_R2, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9], array[5], ""));
                        }
                        else if (array[4].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_IMD_LimitRI_I;
                            this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_IMD_LimitRI_I;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_I1, array[6], Messages.MetrelEurotestXA_Measurement_Unit_A, array[6], "", array[5]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_I2, array[7], Messages.MetrelEurotestXA_Measurement_Unit_A, array[7], "", array[5]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_R1, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_IMD_R2, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                        }
                        break;
                    case "15":
                        // Family "15" adds two currents from fields 5 and 6, each with field 4
                        // attached before an empty string. It has no mode selection and no ID
                        // suffix.
                        this.ID = Messages.MetrelEurotestXA_Measurement_ISFL_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_ISFL_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_ISFL_Isc1, array[5], Messages.MetrelEurotestXA_Measurement_Unit_A, array[5], array[4], ""));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_ISFL_Isc2, array[6], Messages.MetrelEurotestXA_Measurement_Unit_A, array[6], array[4], ""));
                        break;
                    case "16":
                        // Family "16" sets no base text and adds no entries. Field 2 alone chooses
                        // the text assigned to both ID and Descr. Any code outside "0" to "5"
                        // leaves them as they were before this method ran.
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_Visual_General;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Visual_General;
                        }
                        else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_Visual_Consumers_Mains;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Visual_Consumers_Mains;
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_Visual_Switchboards;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Visual_Switchboards;
                        }
                        else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_Visual_Wiring_Systems;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Visual_Wiring_Systems;
                        }
                        else if (array[2].Equals("4", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_Visual_Electrical_Equip;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Visual_Electrical_Equip;
                        }
                        else if (array[2].Equals("5", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_Visual_Earthing;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Visual_Earthing;
                        }
                        break;
                    case "17":
                        // For family "17", the recognised modes replace the base text completely,
                        // as in the RCD family. The General mode then appends its own sub-mode
                        // suffix to the replacement text.
                        this.ID = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Descr;
                        if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_MainEarthing;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_MainEarthing;
                            // Modes "0" (MainEarthing) and "2" (EquipotentialBonding) read the
                            // same layout: R, Rplus and Rmin from fields 5 to 7, each tied to
                            // field 4. Only the replacement text differs.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rplus, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rmin, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[4]));
                        }
                        else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_PEConductor;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_PEConductor;
                            // Mode "1" converts field 4 with GetFuseTypeInd and keeps the raw
                            // code. It adds the conductor size, rating and Re_lim from fields 5 to
                            // 7, then R, Rplus and Rmin from fields 8 to 10 without a shared
                            // argument. It needs eleven fields.
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_FuseTypeInd, GetFuseTypeInd(array[4]), array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Conductor, array[5], Messages.MetrelEurotestXA_Measurement_Unit_mm2, array[5]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rating, array[6], Messages.MetrelEurotestXA_Measurement_Unit_A, array[6]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Re_lim, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_R, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rplus, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rmin, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                        }
                        else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                        {
                            this.ID = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_EquipotentialBonding;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_EquipotentialBonding;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_R, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rplus, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rmin, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[4]));
                        }
                        else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                        {
                            // The General mode "3" reads its sub-mode from field 4 and its shared
                            // argument from field 5, so its values start at field 6. Sub-mode "0"
                            // adds only R. Sub-mode "1" adds R, Rplus and Rmin. Any other sub-mode
                            // leaves the General text with no entries.
                            this.ID = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_General;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_EARTH_CONT_General;
                            if (array[4].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_EARTH_CONT_7mA;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_EARTH_CONT_7mA;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_R, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[5]));
                            }
                            else if (array[4].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_EARTH_CONT_200mA;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_EARTH_CONT_200mA;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_R, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rplus, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_EARTH_CONT_Rmin, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], "", array[5]));
                            }
                        }
                        break;
                    case "18":
                        {
                            // Family "18" takes its mode from field 2. Mode "0" reads a second
                            // selector from field 4, which moves its layout one position later
                            // than the family "2" insulation branch: Uiso is in field 5, the
                            // shared argument in field 6, and the readings start at field 7.
                            this.ID = Messages.MetrelEurotestXA_Measurement_InsulationResistance_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_InsulationResistance_Descr;
                            if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_GENERAL;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_GENERAL;
                                // The wiring sub-modes add a third part to the text. Example:
                                // field 2 "0" and field 4 "1" give base + " " + GENERAL + " " +
                                // LPE for both ID and Descr.
                                if (array[4].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LN;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LN;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Uiso, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LN, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[7], array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LN, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                }
                                else if (array[4].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Uiso, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                }
                                else if (array[4].Equals("2", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_NPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Uiso, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_NPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_NPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                                }
                                else if (array[4].Equals("3", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The ALL sub-mode lists three resistances from fields 7 to 9
                                    // and then three voltages from fields 10 to 12. It needs
                                    // thirteen fields, the most in this family.
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_ALL;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_ALL;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Uiso, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LN, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[7], array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_NPE, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LN, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LPE, array[11], Messages.MetrelEurotestXA_Measurement_Unit_V, array[11]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_NPE, array[12], Messages.MetrelEurotestXA_Measurement_Unit_V, array[12]));
                                }
                                else if (array[4].Equals("4", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Sub-modes "4" and "5" keep the resistances-then-voltages
                                    // order across fields 7 to 10. Each resistance keeps the
                                    // overload and group tag used for its pair elsewhere.
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LPE_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LPE_NPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Uiso, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_NPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LPE, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_NPE, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                                }
                                else if (array[4].Equals("5", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LN_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_LN_LPE;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Uiso, array[5], Messages.MetrelEurotestXA_Measurement_Unit_V, array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LN, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, "MOhm", array[7], array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[6], ""));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LN, array[9], Messages.MetrelEurotestXA_Measurement_Unit_V, array[9]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LPE, array[10], Messages.MetrelEurotestXA_Measurement_Unit_V, array[10]));
                                }
                            }
                            else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                // The Installation mode has no Uiso entry and no second selector.
                                // It reads one tagged LPE resistance from field 5, with field 4
                                // attached, and its voltage from field 6.
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_Installation;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_Installation;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LPE, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[4], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LPE, array[6], Messages.MetrelEurotestXA_Measurement_Unit_V, array[6]));
                            }
                            else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                            {
                                // HeatingElements alternates resistance and voltage per pair,
                                // across fields 5 to 8: LPE resistance, LPE voltage, NPE
                                // resistance, NPE voltage. The general combined modes list all
                                // resistances first. Both resistances carry field 4.
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_HeatingElements;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_InsulationResistance_HeatingElements;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_LPE, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_L1PE, useastestcode: false, array[4], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_LPE, array[6], Messages.MetrelEurotestXA_Measurement_Unit_V, array[6]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_R_NPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], default(MeasurementSheet_MeasurementValues?), MeasurementSheetLine_MeasurementValues.Group_Isolation_NPE, useastestcode: false, array[4], ""));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_InsulationResistance_Um_NPE, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8]));
                            }
                            break;
                        }
                    case "19":
                        {
                            // Family "19" adds one entry from field 4 in every recognised mode.
                            // Modes "0" to "3" label it as resistance in Ohm, and modes "4" to "6"
                            // label it as voltage in V.
                            this.ID = Messages.MetrelEurotestXA_Measurement_Polarity_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Polarity_Descr;
                            if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_ConsumerMains;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_ConsumerMains;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                            }
                            else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                            }
                            else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_SinglePoleSwitch;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_SinglePoleSwitch;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                            }
                            else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_SocketOutlet;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_SocketOutlet;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                                // Only SocketOutlet takes a second suffix, from field 5, added
                                // after the resistance entry. Example: field 2 "3" and field 5 "1"
                                // give base + " " + SocketOutlet + " " + LPE. A field 5 outside
                                // "0" to "2" leaves just the SocketOutlet suffix.
                                if (array[5].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_LN;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_LN;
                                }
                                else if (array[5].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_LPE;
                                }
                                else if (array[5].Equals("2", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_NPE;
                                }
                            }
                            else if (array[2].Equals("4", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains_MEN;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains_MEN;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_U, array[4], Messages.MetrelEurotestXA_Measurement_Unit_V, array[4]));
                            }
                            else if (array[2].Equals("5", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains_ProtectiveEarth;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains_ProtectiveEarth;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_U, array[4], Messages.MetrelEurotestXA_Measurement_Unit_V, array[4]));
                            }
                            else if (array[2].Equals("6", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains_SinglePoleSwithSupply;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Polarity_Submains_SinglePoleSwithSupply;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity_U, array[4], Messages.MetrelEurotestXA_Measurement_Unit_V, array[4]));
                            }
                            break;
                        }
                    case "20":
                        {
                            // Family "20" adds the resistance from field 4 in all four modes.
                            // Modes "0" to "2" also append an LN, LPE or NPE suffix chosen by
                            // field 5. Mode "3" (Conductors) has no second suffix and never reads
                            // field 5.
                            this.ID = Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_Descr;
                            if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LightingPoints;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LightingPoints;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                                if (array[5].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LN;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LN;
                                }
                                else if (array[5].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LPE;
                                }
                                else if (array[5].Equals("2", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_NPE;
                                }
                            }
                            else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_SocketOutlets;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_SocketOutlets;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                                if (array[5].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LN;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LN;
                                }
                                else if (array[5].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LPE;
                                }
                                else if (array[5].Equals("2", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_NPE;
                                }
                            }
                            else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_Equipment;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_Equipment;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                                if (array[5].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LN;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LN;
                                }
                                else if (array[5].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_LPE;
                                }
                                else if (array[5].Equals("2", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_NPE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_NPE;
                                }
                            }
                            else if (array[2].Equals("3", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_Conductors;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_Conductors;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_CORRECT_CONN_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                            }
                            break;
                        }
                    case "21":
                        {
                            // Family "21" has two modes. Mode "0" reads seven entries from fields
                            // 4 to 10: the voltage system via GetVoltSystem, the fuse type via
                            // GetFuseTypeInd, two conductor sizes, the rating, Rphe_lim and R. It
                            // needs eleven fields.
                            this.ID = Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Descr;
                            if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_NoSupply;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_NoSupply;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_VoltSystem, GetVoltSystem(array[4]), array[4]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_FuseTypeInd, GetFuseTypeInd(array[5]), array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_ConductL, array[6], Messages.MetrelEurotestXA_Measurement_Unit_mm2, array[6]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_ConductPE, array[7], Messages.MetrelEurotestXA_Measurement_Unit_mm2, array[7]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Rating, array[8], Messages.MetrelEurotestXA_Measurement_Unit_A, array[8]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Rphe_lim, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_R, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                            }
                            else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_MainsOn;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_MainsOn;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_VoltSystem, GetVoltSystem(array[4]), array[4]));
                                // In mode "1", field 5 only chooses the FUSE or RCD suffix and
                                // does not change the entries. The fuse type therefore comes from
                                // field 6, one position later than in mode "0". Values continue
                                // through field 11, so twelve fields are needed.
                                if (array[5].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_FUSE;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_FUSE;
                                }
                                else if (array[5].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_RCD;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_RCD;
                                }
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_FuseTypeInd, GetFuseTypeInd(array[6]), array[6]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Rating, array[7], Messages.MetrelEurotestXA_Measurement_Unit_A, array[7]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_t, array[8], Messages.MetrelEurotestXA_Measurement_Unit_s, array[8]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Zphe_lim, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Z, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_FAULT_LOOP_Z2, array[11], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[11]));
                            }
                            break;
                        }
                    case "22":
                        // Families "22" to "24" assign fixed English text instead of reading
                        // Messages. Changing the resource strings does not affect them, and they
                        // add no entries.
                        this.ID = "VISUAL FULL SCHEDULE";
                        this.Descr = "VISUAL FULL SCHEDULE";
                        break;
                    case "23":
                        this.ID = "VISUAL DOMESTIC SCHEDULE";
                        this.Descr = "VISUAL DOMESTIC SCHEDULE";
                        break;
                    case "24":
                        this.ID = "VISUAL FUNCTIONAL INSPECTION";
                        this.Descr = "VISUAL FUNCTIONAL INSPECTION";
                        break;
                    case "25":
                        {
                            // Family "25" always adds r1, rN and r2 from fields 4 to 6 before
                            // checking the mode in field 2. An unknown mode still leaves these
                            // three entries under the base Ring text.
                            this.ID = Messages.MetrelEurotestXA_Measurement_Ring_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Ring_Descr;
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_r1, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_rN, array[5], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[5]));
                            this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_r2, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6]));
                            if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Ring_R1RN;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Ring_R1RN;
                                // Modes "0" and "1" each add one maximum from field 7 and one
                                // Limit from field 8. The maximum is R1RNMax in mode "0" and
                                // R1R2Max in mode "1".
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_R1RNMax, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_Limit, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                            }
                            else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Ring_R1R2;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Ring_R1R2;
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_R1R2Max, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_Limit, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                            }
                            else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Ring_Auto;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Ring_Auto;
                                // The Auto mode "2" adds both maximums from fields 7 and 8, then
                                // two separate limits, Limit1 and Limit2, from fields 9 and 10. It
                                // needs eleven fields.
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_R1RNMax, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_R1R2Max, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_Limit1, array[9], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[9]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Ring_Limit2, array[10], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[10]));
                            }
                            break;
                        }
                    case "26":
                        // Family "26" adds a single resistance from field 4, with no mode
                        // selection and no ID suffix.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Polarity2_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Polarity2_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Polarity2_R, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                        break;
                    case "27":
                        {
                            // Family "27" takes its mode from field 2 and its secondary selector
                            // from field 4. Field 5 is the shared argument placed after an empty
                            // string, and the readings start at field 6. In modes "0" and "1",
                            // field 4 only adds a Plug or Universal suffix, and the three entries
                            // are always added.
                            this.ID = Messages.MetrelEurotestXA_Measurement_Continuity2_ID;
                            this.Descr = Messages.MetrelEurotestXA_Measurement_Continuity2_Descr;
                            if (array[2].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_R2;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_R2;
                                if (array[4].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Plug;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Plug;
                                }
                                else if (array[4].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Universal;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Universal;
                                }
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_R2, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_Rplus, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_Rmin, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], "", array[5]));
                            }
                            else if (array[2].Equals("1", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_R1R2;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_R1R2;
                                if (array[4].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Plug;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Plug;
                                }
                                else if (array[4].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Universal;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_Universal;
                                }
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_R1R2, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_Rplus, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[5]));
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_Rmin, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], "", array[5]));
                            }
                            else if (array[2].Equals("2", StringComparison.OrdinalIgnoreCase))
                            {
                                this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_General;
                                this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_General;
                                // In the General mode, R from field 6 is added before field 4 is
                                // checked. Sub-mode "0" adds only the 7mA suffix, while "1" also
                                // adds Rplus and Rmin from fields 7 and 8. Any other value leaves
                                // just R.
                                this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_R, array[6], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[6], "", array[5]));
                                if (array[4].Equals("0", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_7mA;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_7mA;
                                }
                                else if (array[4].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    this.ID = this.ID + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_200mA;
                                    this.Descr = this.Descr + " " + Messages.MetrelEurotestXA_Measurement_Continuity2_200mA;
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_Rplus, array[7], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[7], "", array[5]));
                                    this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Continuity2_Rmin, array[8], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[8], "", array[5]));
                                }
                            }
                            break;
                        }
                    case "28":
                        // Family "28" adds It from field 6. The U and Uac entries from fields 7
                        // and 8 are the only calls here that pass two fields, 4 and 5, in both
                        // trailing slots instead of one field and an empty string.
                        this.ID = Messages.MetrelEurotestXA_Measurement_Varistor_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_Varistor_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Varistor_It, array[6], Messages.MetrelEurotestXA_Measurement_Unit_A, array[6]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Varistor_U, array[7], Messages.MetrelEurotestXA_Measurement_Unit_V, array[7], array[4], array[5]));
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_Varistor_Uac, array[8], Messages.MetrelEurotestXA_Measurement_Unit_V, array[8], array[4], array[5]));
                        break;
                    case "29":
                        // Family "29" adds a single Re_sb resistance from field 4, and its ID and
                        // Descr keep the base LoopRe text with no suffix.
                        this.ID = Messages.MetrelEurotestXA_Measurement_LoopRe_ID;
                        this.Descr = Messages.MetrelEurotestXA_Measurement_LoopRe_Descr;
                        this.Values.Add(new MetrelEuroTestXAReadInMeasurementValue(this, Messages.MetrelEurotestXA_Measurement_LoopRe_Re_sb, array[4], Messages.MetrelEurotestXA_Measurement_Unit_Ohm, array[4]));
                        break;
                }
            }
        }
    }
}
