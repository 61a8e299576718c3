/*
 * Turns one comma-separated line from the tester into the labelled values stored on a Measurement.
 * Process splits the line into positional fields and reads fixed indexes for header data and for
 * each test. For every non-blank test field it adds a MeasurementValue with a caption, a cleaned
 * number and a unit, and it sets the overall result to Fail when the raw field ends in F. The
 * first classification found beside an insulation or substitution test is appended as the last
 * value. RemoveNulls does the per-field cleaning, and setObject copies an identifier onto the
 * measurement object according to its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selvivo.Instruments
{
    [ComVisible(false)]
    internal class InstrumentFluke6500IIProtocol : InstrumentProtocol
    {
        protected internal string[] descr;
        /// <summary>
        /// Starts false; while it is false, RemoveNulls only trims, and when it is true RemoveNulls
        /// also strips leading zeros.
        /// </summary>
        protected bool _enableremovezero = false;

        public InstrumentFluke6500IIProtocol()
        {
        }

        //==============================================================

        protected internal override bool Process(Measurement meas, string fieldSpecs)
        {
            // StringSplitOptions.None keeps empty fields, so every column stays at its fixed
            // index. The hard-coded indexes below rely on that and on the line having at least 76
            // fields, since the highest index read is 75.
            List<string> dataList = meas.Data.Split(new string[] { "," }, StringSplitOptions.None).ToList();
            List<MeasurementValue> values = new List<MeasurementValue>();
            // Set by the first insulation or substitution test whose classification column is
            // non-blank; later tests leave it alone.
            string classification = string.Empty;

            // Starts as Pass. Any test field whose raw text ends in F or f sets Fail, and nothing
            // sets it back, so one failed test fails the whole measurement.
            meas.Result = Measurement.Results.Pass;

            // Reused for each value in turn; only the values list keeps them all.
            MeasurementValue r = null;

            //  1 - test nummer
            if (!string.IsNullOrWhiteSpace(dataList[0]))
            {
                // Header fields use the generic group, carry no unit and are not checked for
                // failure.
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_TestNo, RemoveNulls(dataList[0]), "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
            }

            //  3 - training group
            if (!string.IsNullOrWhiteSpace(dataList[2]))
            {
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Site, RemoveNulls(dataList[2]), "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
                // The site is also stored as device-type field value "2"; the appliance number
                // further down is stored as "1".
                meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", r.Value));
            }

            //  4 - test person
            if (!string.IsNullOrWhiteSpace(dataList[4]))
            {
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_User, RemoveNulls(dataList[4]), "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
            }

            //  5 - datum (dd/mm/jjjj)
            if (!string.IsNullOrWhiteSpace(dataList[6]))
            {
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Date, RemoveNulls(dataList[6]), "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);

                //De datum zit in de arrayverkeerd om. Eerst dag dan maand verwerkt in het Flukeapparaat. Moet eigenlijk andersom zijn.
                DateTime date;
                // Parses day first, then month, each with one or two digits. On success meas.Date
                // is rewritten with ToShortDateString in the current culture. On failure meas.Date
                // is left unchanged, while the raw text is still kept as a value.
                if (DateTime.TryParseExact(r.Value, "d'/'M'/'yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("nl"), System.Globalization.DateTimeStyles.None, out date))
                {
                    meas.Date = date.ToShortDateString();
                }
            }

            //  6 - appliance number
            if (!string.IsNullOrWhiteSpace(dataList[8]))
            {
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_AppNo, RemoveNulls(dataList[8]), "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
                ((MeasurementObject02)meas.Object).ObjectID = r.Value;
                meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", r.Value));
            }

            //  7 - testmode
            if (!string.IsNullOrWhiteSpace(dataList[9]))
            {
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_TestMode, RemoveNulls(dataList[9]), "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
            }

            //  8 - Visuele inspectie
            if (!string.IsNullOrWhiteSpace(dataList[11]))
            {
                // Any value starting with p or g, in any case, is shown as OK and anything else as
                // Fail. This check does not change meas.Result.
                string v = RemoveNulls(dataList[11]).ToLower();
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Visual,
                        (v.StartsWith("p") || v.StartsWith("g") ? Resources.Messages.Result_OK : Resources.Messages.Result_Fail),
                        "", null, null, Resources.Messages.Fluke6500v2_Visual);
                values.Add(r);
            }

            //  9 - Beschermingsleiding 1 Opstelling 1
            if (!string.IsNullOrWhiteSpace(dataList[15]))
            {
                // The failure flag is read from the raw field before cleaning. ToUpper makes a
                // lowercase f count as well.
                if (dataList[15].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                // Removes every capital R and the surrounding spaces, so a field such as 0.12R
                // becomes 0.12.
                string v = RemoveNulls(dataList[15]).Replace("R", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Bond, v, "Ohm", null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  10 - Beschermingsleiding 1 Opstelling 2
            if (!string.IsNullOrWhiteSpace(dataList[19]))
            {
                if (dataList[19].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                // Same handling as the first bond test, read from column 19, four places further
                // on.
                string v = RemoveNulls(dataList[19]).Replace("R", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Bond, v, "Ohm", null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  11 - Beschermingsleiding 1 Opstelling 4
            if (!string.IsNullOrWhiteSpace(dataList[23]))
            {
                if (dataList[23].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string v = RemoveNulls(dataList[23]).Replace("R", "").Trim();

                // Every bond test uses the same caption, so only their order in Values tells them
                // apart.
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Bond, v, "Ohm", null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  12 - Beschermingsleiding 2
            if (!string.IsNullOrWhiteSpace(dataList[27]))
            {
                if (dataList[27].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                // Last bond test, at column 27; the insulation tests start right after it.
                string v = RemoveNulls(dataList[27]).Replace("R", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Bond, v, "Ohm", null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  13 - Isolatieweerstand Opstelling 1
            if (!string.IsNullOrWhiteSpace(dataList[31]))
            {
                if (dataList[31].ToUpper().EndsWith(("F")))
                {
                    meas.Result = Measurement.Results.Fail;
                }
                // The caption defaults to the 250 one and switches to the 500 one when the column
                // three places before the result mentions 500. Here that is column 28 for result
                // column 31.
                string h = Resources.Messages.Fluke6500v2_Insu250;
                if (dataList[28].ToLower().Contains("500"))
                {
                    h = Resources.Messages.Fluke6500v2_Insu500;
                }
                // Only the first non-blank classification is kept; once one is set, later tests
                // skip this step.
                if (string.IsNullOrWhiteSpace(classification) && !string.IsNullOrWhiteSpace(dataList[29]))
                {
                    classification = RemoveNulls(dataList[29]).Trim();
                }

                string u = "Ohm";
                // The unit is chosen case-insensitively: a field containing meg, Meg or MEG is
                // reported in Mega Ohm, anything else in Ohm.
                if (dataList[31].ToLower().Contains("meg"))
                {
                    u = "Mega Ohm";
                }

                // Strips MEG and trims, so a field such as 12.5 MEG gives 12.5.
                string v = RemoveNulls(dataList[31]).Replace("MEG", "").Trim();

                r = new MeasurementValue(null, h, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  14 - Isolatieweerstand Opstelling 2
            if (!string.IsNullOrWhiteSpace(dataList[35]))
            {
                if (dataList[35].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                // Same layout as the first insulation test, shifted by four columns: voltage text
                // in 32, classification in 33, result in 35.
                string h = Resources.Messages.Fluke6500v2_Insu250;
                if (dataList[32].ToLower().Contains("500"))
                {
                    h = Resources.Messages.Fluke6500v2_Insu500;
                }
                if (string.IsNullOrWhiteSpace(classification) && !string.IsNullOrWhiteSpace(dataList[33]))
                {
                    classification = RemoveNulls(dataList[33]).Trim();
                }

                string u = "Ohm";
                if (dataList[35].ToLower().Contains("meg"))
                {
                    u = "Mega Ohm";
                }

                string v = RemoveNulls(dataList[35]).Replace("MEG", "").Trim();

                r = new MeasurementValue(null, h, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  15 - Isolatieweerstand Opstelling 3
            if (!string.IsNullOrWhiteSpace(dataList[39]))
            {
                if (dataList[39].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                // Voltage text in 36, classification in 37, result in 39.
                string h = Resources.Messages.Fluke6500v2_Insu250;
                if (dataList[36].ToLower().Contains("500"))
                {
                    h = Resources.Messages.Fluke6500v2_Insu500;
                }
                if (string.IsNullOrWhiteSpace(classification) && !string.IsNullOrWhiteSpace(dataList[37]))
                {
                    classification = RemoveNulls(dataList[37]).Trim();
                }

                string u = "Ohm";
                if (dataList[39].ToLower().Contains("meg"))
                {
                    u = "Mega Ohm";
                }

                string v = RemoveNulls(dataList[39]).Replace("MEG", "").Trim();

                r = new MeasurementValue(null, h, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  16 - Isolatieweerstand Opstelling 4
            if (!string.IsNullOrWhiteSpace(dataList[43]))
            {
                if (dataList[43].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                // Voltage text in 40, classification in 41, result in 43.
                string h = Resources.Messages.Fluke6500v2_Insu250;
                if (dataList[40].ToLower().Contains("500"))
                {
                    h = Resources.Messages.Fluke6500v2_Insu500;
                }
                if (string.IsNullOrWhiteSpace(classification) && !string.IsNullOrWhiteSpace(dataList[41]))
                {
                    classification = RemoveNulls(dataList[41]).Trim();
                }

                string u = "Ohm";
                if (dataList[43].ToLower().Contains("meg"))
                {
                    u = "Mega Ohm";
                }

                string v = RemoveNulls(dataList[43]).Replace("MEG", "").Trim();

                r = new MeasurementValue(null, h, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  17 - Substitutielast
            if (!string.IsNullOrWhiteSpace(dataList[46]))
            {
                if (dataList[46].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "mA";
                // Removes the mA text, so a field such as 0.25mA gives 0.25.
                string v = RemoveNulls(dataList[46]).Replace("mA", "").Trim();

                // Here the classification column is 45, just before the result. It is used only if
                // no insulation test supplied one.
                if (string.IsNullOrWhiteSpace(classification) && !string.IsNullOrWhiteSpace(dataList[45]))
                {
                    classification = RemoveNulls(dataList[45]).Trim();
                }

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Subst, v, u,
                    null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  18 - Aanraakstroom netspanning
            if (!string.IsNullOrWhiteSpace(dataList[49]))
            {
                if (dataList[49].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "mA";
                string v = RemoveNulls(dataList[49]).Replace("mA", "").Trim();

                // The four contact-current tests at columns 49, 52, 55 and 58 share one caption
                // and layout, so only their order in Values tells them apart.
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Contact, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  19 - Aanraakstroom te veel netspanning
            if (!string.IsNullOrWhiteSpace(dataList[52]))
            {
                if (dataList[52].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "mA";
                string v = RemoveNulls(dataList[52]).Replace("mA", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Contact, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  20 - Aanraakstroom te weinig netspanning
            if (!string.IsNullOrWhiteSpace(dataList[55]))
            {
                if (dataList[55].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "mA";
                string v = RemoveNulls(dataList[55]).Replace("mA", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Contact, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  21 - Aanraakstroom interruptor
            if (!string.IsNullOrWhiteSpace(dataList[58]))
            {
                if (dataList[58].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "mA";
                string v = RemoveNulls(dataList[58]).Replace("mA", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Contact, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  22 - Belastingstroom ingebouwd
            if (!string.IsNullOrWhiteSpace(dataList[60]))
            {
                if (dataList[60].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "VA";
                // This load value carries the unit VA, while the next load value uses A.
                string v = RemoveNulls(dataList[60]).Replace("VA", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Load, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  23 - Belastingstroom stopcontact
            if (!string.IsNullOrWhiteSpace(dataList[62]))
            {
                if (dataList[62].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "A";
                // Replace removes every capital A in the field, so a field such as 1.2A gives 1.2.
                string v = RemoveNulls(dataList[62]).Replace("A", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Load, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  24 - Belastingslekstroom
            if (!string.IsNullOrWhiteSpace(dataList[64]))
            {
                if (dataList[64].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "mA";
                string v = RemoveNulls(dataList[64]).Replace("mA", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Lkge, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  25 - IEC Verlengsnoer zekering
            if (!string.IsNullOrWhiteSpace(dataList[66]))
            {
                if (dataList[66].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string v = RemoveNulls(dataList[66]).ToLower().Trim();
                // As with the visual check, a value starting with p or g means OK. Unlike that
                // check, an F suffix here also fails the whole measurement, and the value goes
                // into the measurement group.
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_IEC_Fuse,
                    (v.StartsWith("p") || v.StartsWith("g") ? Resources.Messages.Result_OK : Resources.Messages.Result_Fail),
                        "", null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  26 - IEC Verlengsnoer beschermingsgeleiding
            if (!string.IsNullOrWhiteSpace(dataList[68]))
            {
                if (dataList[68].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "Ohm";
                // Strips the text Ohm, so a field such as 0.05Ohm gives 0.05.
                string v = RemoveNulls(dataList[68]).Replace("Ohm", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_IEC_Bond, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  27 - IEC Verlengsnoer isolatieweerstand
            if (!string.IsNullOrWhiteSpace(dataList[70]))
            {
                if (dataList[70].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string u = "Ohm";
                if (dataList[70].ToLower().Contains("meg"))
                {
                    u = "Mega Ohm";
                }

                // Both MEG and Ohm are stripped. For example, 20 MEGOhm becomes 20 Ohm, then 20,
                // and is reported in Mega Ohm because it contains meg.
                string v = RemoveNulls(dataList[70]).Replace("MEG", "").Replace("Ohm", "").Trim();

                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_IEC_Insu, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  28 - FI-schakelaar
            if (!string.IsNullOrWhiteSpace(dataList[73]))
            {
                if (dataList[73].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string h = Resources.Messages.Fluke6500v2_RCD15;
                // Column 71 picks the caption: text containing 30 selects the RCD30 caption, and
                // anything else keeps RCD15.
                if (dataList[71].Contains("30"))
                {
                    h = Resources.Messages.Fluke6500v2_RCD30;
                }

                // No unit is attached; the trimmed result text is stored as it is.
                string u = "";

                string v = RemoveNulls(dataList[73]).Trim();

                r = new MeasurementValue(null, h, v, u, null, null, Resources.Messages.Fluke6500v2_Group_MeasurementValues);
                values.Add(r);
            }

            //  29 - Opmerking aanraakstroom Bereik invoer
            if (!string.IsNullOrWhiteSpace(dataList[75]))
            {
                // The note field also fails the measurement when it ends in F, like every test
                // field.
                if (dataList[75].ToUpper().EndsWith("F"))
                {
                    meas.Result = Measurement.Results.Fail;
                }

                string v = RemoveNulls(dataList[75]).Trim();
                r = new MeasurementValue(null, Resources.Messages.Fluke6500v2_Note, v, "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
            }

            // The classification is appended last, and only when an insulation or substitution
            // test supplied one.
            if (!string.IsNullOrWhiteSpace(classification))
            {
                r = new MeasurementValue(null, Resources.Messages.Generic_Classification, classification, "", null, null, Resources.Messages.Fluke6500v2_Group_Generic);
                values.Add(r);
            }

            // Values and ValueCount are set together, so the count matches the array length.
            meas.Values = values.ToArray();
            meas.ValueCount = values.Count;

            // Returns true here; test failures are reported through meas.Result, not through the
            // return value.
            return true;
        }

        /// <summary>
        /// Cleans one field. While _enableremovezero is false, it just trims. Otherwise a value not
        /// starting with 0 is returned as it is, without trimming. A value that does start with 0
        /// loses each 0 before its first other character and is then trimmed: 007 gives 7, 0.50
        /// gives .50, and 000 gives an empty string.
        /// </summary>
        private string RemoveNulls(string value)
        {
            if (!this._enableremovezero)
            {
                return value.Trim();
            }
            if (!value.StartsWith("0"))
            {
                return value;
            }
            else
            {
                char[] chArr = value.ToCharArray();
                bool flag = true;
                value = "";
                char[] chArr1 = chArr;
                for (int i = 0; i < (int)chArr1.Length; i++)
                {
                    char chr = chArr1[i];
                    // flag stays true until the first non-zero character. Zeros are skipped only
                    // while it is true, so zeros after that point are kept.
                    if (!flag || chr != '0')
                    {
                        if (chr != '0')
                        {
                            flag = false;
                        }
                        value = string.Concat(value, chr.ToString());
                    }
                }
            }
            return value.Trim();
        }

        /// <summary>
        /// Left empty; Process sets meas.Result directly.
        /// </summary>
        protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {
        }

        /// <summary>
        /// Left empty; Process adds the device-type field values itself.
        /// </summary>
        protected internal virtual void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
        {
        }

        /// <summary>
        /// Copies values onto the ObjectID of the measurement object, choosing the object class by
        /// measurement type.
        /// </summary>
        protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
        {
            char[] charArray = values.ToCharArray(0, values.Length);
            string[] strArrays = fieldSpecs.Split(new char[] { ';' });

            // fieldSpecs parts split on semicolons are copied into a fourteen-slot array of empty
            // strings, so absent parts read as empty.
            string[] strArrays1 = new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
            strArrays.CopyTo(strArrays1, 0);
            // E_Install measurements are left unchanged. FM_Device objects are set through
            // MeasurementObject02 and all other types through MeasurementObject03, and any
            // exception from the cast or the assignment is swallowed.
            if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
            {
                if (!meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
                {
                    try
                    {
                        ((MeasurementObject03)meas.Object).ObjectID = values;
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        ((MeasurementObject02)meas.Object).ObjectID = values;
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
