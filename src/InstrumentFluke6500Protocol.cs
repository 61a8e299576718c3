/*
 * Parses one comma-separated Fluke 6500 record into named measurement values. Process splits
 * meas.Data on commas and reads fixed token positions. For each non-blank field it cleans the text
 * through RemoveNulls, strips unit suffixes and adds a MeasurementValue. It also fills meas.Date,
 * the object ID, the device-type field values keyed "1" to "3" and the pass/fail Result. A
 * classification local is filled from the first insulation or current group that carries one and
 * is appended last. setObject separately copies a string into the object ID, choosing the cast by
 * the measurement's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selvivo.Instruments.Resources;
using SelvivoDbTypes = Selvivo.Instruments;

namespace Selvivo.Instruments
{
   [System.Runtime.InteropServices.ComVisible(false)]
   internal class InstrumentFluke6500Protocol : InstrumentProtocol

   {
      protected internal string[] descr = null;
      /// <summary>
      /// While false, RemoveNulls only trims; when true it also strips leading zeros.
      /// </summary>
      protected bool _enableremovezero = false;
      public InstrumentFluke6500Protocol() : base()
      {
      }

      protected internal override bool Process(Measurement meas, string fieldSpecs)
      {
         
         // StringSplitOptions.None keeps empty fields, so token positions stay fixed; tokens up to
         // index 68 are read, so a record with fewer than 69 fields makes the indexing throw.
         List<string> tokens = meas.Data.Split(new string[] { "," }, StringSplitOptions.None).ToList();
         // Values are collected in reading order, and this order becomes the order of meas.Values.
         var values = new List<MeasurementValue>();
         
         // Filled at most once: by the first insulation group, or the first current group, whose
         // value token and classification token are both non-blank; later groups leave it
         // untouched.
         string measuredprotectiveclassification = string.Empty;
         // The result starts as passed and is set to failed when the visual check or an IEC
         // test result reports a failure.
         meas.Result = UCMDevice.TestResults.Passed;
         
         // 1. Prufnummer
         MeasurementValue val = null;
         // Fields sit at fixed positions with unused positions in between; a blank field adds no
         // value.
         if (!string.IsNullOrWhiteSpace(tokens[0]))
         {
            val = new MeasurementValue(null, Messages.Fluke6500_TestNumber, RemoveNulls(tokens[0]), "", null, null, Messages.Fluke6500_Group_Generic);
            values.Add(val);
         }

         // 2. Customer
         if (!string.IsNullOrWhiteSpace(tokens[2]))
         {

            val = new MeasurementValue(null, Messages.Fluke6500_Customer, RemoveNulls(tokens[2]), "", null, null, Messages.Fluke6500_Group_Generic);
            values.Add(val);

            // Customer is also stored as device-type field value "2", using the trimmed text from
            // val.Value.
            meas.MeasurementDeviceTypeFieldValues.Add(new SelvivoDbTypes.MeasurementDeviceTypeFieldValue("2", val.Value));
            

         }

         // 3. User
         if (!string.IsNullOrWhiteSpace(tokens[4]))
         {
            val = new MeasurementValue(null, Messages.Fluke6500_User, RemoveNulls(tokens[4]), "", null, null, Messages.Fluke6500_Group_Generic);
            values.Add(val);
            // User is stored as device-type field value "3".
            meas.MeasurementDeviceTypeFieldValues.Add(new SelvivoDbTypes.MeasurementDeviceTypeFieldValue("3", val.Value));

         }

         // 4. Date
         if (!string.IsNullOrWhiteSpace(tokens[6]))
         {
            val = new MeasurementValue(null, Messages.Fluke6500_Date, RemoveNulls(tokens[6]), "", null, null, Messages.Fluke6500_Group_Generic);
            values.Add(val);
            // If the date text cannot be parsed, the exception is swallowed and meas.Date keeps
            // its previous value, though the date text is still listed among the values.
            try
            {
               // ToShortDateString formats by the current culture.
               meas.Date = StringParser.ParseDateTime(val.Value).ToShortDateString();
            }
            catch { }
         }

         // 5.App No
         if (!string.IsNullOrWhiteSpace(tokens[8]))
         {
            // The app number becomes both the object ID and device-type field value "1"; the cast
            // requires meas.Object to be a MeasurementObject02, otherwise it throws.
            val = new MeasurementValue(null, Messages.Fluke6500_AppNo, RemoveNulls(tokens[8]), "", null, null, Messages.Fluke6500_Group_Generic);
            values.Add(val);
            ((SelvivoDbTypes.MeasurementObject02)meas.Object).ObjectID = val.Value;
            meas.MeasurementDeviceTypeFieldValues.Add(new SelvivoDbTypes.MeasurementDeviceTypeFieldValue("1", val.Value));
         }

         // 6.Test Mode
         if (!string.IsNullOrWhiteSpace(tokens[9]))
         {
            val = new MeasurementValue(null, Messages.Fluke6500_TestMode, RemoveNulls(tokens[9]), "", null, null, Messages.Fluke6500_Group_Generic);
            values.Add(val);
         }

         // 7. Visual Check
         if (!string.IsNullOrWhiteSpace(tokens[11]))
         {

            // Lower-casing makes the check case-insensitive: "Pass" becomes "pass", starts with p
            // and gives OK, while "Fail" gives Fail and also fails the whole measurement.
            var txtVal = RemoveNulls(tokens[11]).ToLower();

            
            
            val = new MeasurementValue(null, Messages.Fluke6500_VisualCheck,
                  txtVal.StartsWith("p") || txtVal.StartsWith("g") ? Messages.Result_OK : Messages.Result_Fail, "", null, null, Messages.Fluke6500_VisualCheck);
            values.Add(val);
            if (!(txtVal.StartsWith("p") || txtVal.StartsWith("g"))) { meas.Result = Measurement.Results.Fail; }
         
         }

         // 8-11 Measurement 1-4
         if (!string.IsNullOrWhiteSpace(tokens[14]))
         {
            // The label is the trimmed Rpe caption plus the group's label token (index 12, 15, 18,
            // 21) with "Rpe" removed; each group spans three tokens, with its value two positions
            // after the label.
            var tname = String.Format(Messages.Fluke6500_RPE, "").Trim();
            tname = tname + " " + tokens[12].Replace("Rpe", "").Trim();
            string unit = "Ohm";
            // Unit detection is case-insensitive on the raw token: "2.5 MegOhm" gives Mega Ohm and
            // the value "2.5" once "meg" and "ohm" are removed from the lowered text; "0.12 Ohm"
            // gives Ohm and "0.12".
            if (tokens[14].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[14]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname, txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[17]))
         {
            // Same parsing as the first group, with the caption formatted with "2" instead of an
            // empty string.
            var tname = String.Format(Messages.Fluke6500_RPE, "2").Trim();
            tname = tname + " " + tokens[15].Replace("Rpe", "").Trim();
            string unit = "Ohm";
            if (tokens[17].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[17]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname,txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[20]))
         {
            var tname = String.Format(Messages.Fluke6500_RPE, "3").Trim();
            tname = tname + " " + tokens[18].Replace("Rpe", "").Trim();
            string unit = "Ohm";
            if (tokens[20].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[20]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname, txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[23]))
         {
            var tname = String.Format(Messages.Fluke6500_RPE, "4").Trim();
            tname = tname + " " + tokens[21].Replace("Rpe", "").Trim();
            string unit = "Ohm";
            if (tokens[23].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[23]).ToLower().Replace("meg","").Replace("ohm","").Trim();
            val = new MeasurementValue(null, tname, txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         // 12-15 Insulation 1-4
         if (!string.IsNullOrWhiteSpace(tokens[27]))
         {
            // Unlike the Rpe captions, this one is not trimmed and gets no label token appended.
            var tname = String.Format(Messages.Fluke6500_Riso, "");
            // The classification sits two tokens before the insulation value (25, 29, 33, 37).
            if (string.IsNullOrWhiteSpace(measuredprotectiveclassification) && !string.IsNullOrWhiteSpace(tokens[25]))
            {
               measuredprotectiveclassification = RemoveNulls(tokens[25]).Trim();
            }

            string unit = "Ohm";
            if (tokens[27].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[27]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname, txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[31]))
         {
            var tname = String.Format(Messages.Fluke6500_Riso, "2");

            if (string.IsNullOrWhiteSpace(measuredprotectiveclassification) && !string.IsNullOrWhiteSpace(tokens[29]))
            {
               measuredprotectiveclassification = RemoveNulls(tokens[29]).Trim();
            }

            string unit = "Ohm";
            if (tokens[31].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[31]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname, txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }
         if (!string.IsNullOrWhiteSpace(tokens[35]))
         {
            var tname = String.Format(Messages.Fluke6500_Riso, "3");
            if (string.IsNullOrWhiteSpace(measuredprotectiveclassification) && !string.IsNullOrWhiteSpace(tokens[33]))
            {
               measuredprotectiveclassification = RemoveNulls(tokens[33]).Trim();
            }

            string unit = "Ohm";
            if (tokens[35].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[35]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname, txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[39]))
         {
            var tname = String.Format(Messages.Fluke6500_Riso, "4");
            if (string.IsNullOrWhiteSpace(measuredprotectiveclassification) && !string.IsNullOrWhiteSpace(tokens[37]))
            {
               measuredprotectiveclassification = RemoveNulls(tokens[37]).Trim() ;
            }

            string unit = "Ohm";
            if (tokens[39].ToLower().Contains("meg"))
            {
               unit = "Mega Ohm";
            }
            var txtVal = RemoveNulls(tokens[39]).ToLower().Replace("meg", "").Replace("ohm", "").Trim();
            val = new MeasurementValue(null, tname, txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         // 16-20 I Sub1-4
         if (!string.IsNullOrWhiteSpace(tokens[42]))
         {

            string unit = "mA";
            // The unit test is case-sensitive and runs on the untrimmed token: "0.25mA" gives mA,
            // while "1.2A" gives A.
            if (tokens[42].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }

            // The first current group can also supply the classification, from token 41, if no
            // insulation group did.
            if (string.IsNullOrWhiteSpace(measuredprotectiveclassification) && !string.IsNullOrWhiteSpace(tokens[41]))
            {
               measuredprotectiveclassification = RemoveNulls(tokens[41]).Trim();
            }

            // "mA" is removed before "A", so "0.25mA" becomes "0.25" and "1.2A" becomes "1.2".
            var txtVal = RemoveNulls(tokens[42]).Replace("mA", "").Replace("A", "").Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_ISub, txtVal , unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[45]))
         {

            string unit = "mA";
            if (tokens[45].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }

            var txtVal = RemoveNulls(tokens[45]).Replace("mA", "").Replace("A", "").Trim();
            // The Ib captions take "", "2", "3" and "4" for tokens 45, 48, 51 and 54; removing
            // "mA" and then "A" in two statements gives the same text as the single chain above.
            val = new MeasurementValue(null, String.Format(Messages.Fluke6500_Ib, ""), txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }
         if (!string.IsNullOrWhiteSpace(tokens[48]))
         {

            string unit = "mA";
            if (tokens[48].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }

            var txtVal = RemoveNulls(tokens[48]).Replace("mA", "").Trim();
            txtVal = txtVal.Replace("A", "").Trim();
            val = new MeasurementValue(null, string.Format(Messages.Fluke6500_Ib, "2"), txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         if (!string.IsNullOrWhiteSpace(tokens[51]))
         {

            string unit = "mA";
            if (tokens[51].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }

            var txtVal = RemoveNulls(tokens[51]).Replace("mA", "").Trim();
            txtVal = txtVal.Replace("A", "").Trim();
            val = new MeasurementValue(null, String.Format(Messages.Fluke6500_Ib, "3"), txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }


         if (!string.IsNullOrWhiteSpace(tokens[54]))
         {

            string unit = "mA";
            if (tokens[54].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }

            var txtVal = RemoveNulls(tokens[54]).Replace("mA", "").Trim();
            txtVal = txtVal.Replace("A", "").Trim();
            val = new MeasurementValue(null, String.Format(Messages.Fluke6500_Ib, "4"), txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         // 21. load 
         if (!string.IsNullOrWhiteSpace(tokens[56]))
         {
            string unit = "VA";
            // The load value has a fixed VA unit; only the "VA" suffix is removed.
            var txtVal = RemoveNulls(tokens[56]).Replace("VA", "").Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_Load, txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }


         // 22. IL
         if (!string.IsNullOrWhiteSpace(tokens[58]))
         {
            // Tokens 58, 60 and 62 use the same mA-or-A rule and suffix removal as the current
            // groups.
            string unit = "mA";
            if (tokens[58].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }
            var txtVal = RemoveNulls(tokens[58]).Replace("mA", "").Replace("A", "").Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_Il, txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }


         // 23. Differenzstrom 
         if (!string.IsNullOrWhiteSpace(tokens[60]))
         {
            string unit = "mA";
            if (tokens[60].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }
            var txtVal = RemoveNulls(tokens[60]).Replace("mA", "").Replace("A", "").Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_Lkge, txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }


         // 24. Schutzleiterstrom 
         if (!string.IsNullOrWhiteSpace(tokens[62]))
         {
            string unit = "mA";
            if (tokens[62].EndsWith("mA"))
            {
               unit = "mA";
            }
            else { unit = "A"; }
            var txtVal = RemoveNulls(tokens[62]).Replace("mA", "").Replace("A", "").Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_Iea, txtVal, unit, null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         // 25. iec Funktionstest result
         if (!string.IsNullOrWhiteSpace(tokens[64]))
         {
            var txtVal = RemoveNulls(tokens[64]).Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_IEC_FunctionTest, txtVal, "", null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);
            // Only text starting with "f", in either case, fails the measurement here, whereas the
            // visual check fails on anything not starting with "p" or "g".
            if (txtVal.ToLower().StartsWith("f")) { meas.Result = Measurement.Results.Fail; }

         }

         // 26. iec Schutzleitermessung result
         if (!string.IsNullOrWhiteSpace(tokens[66]))
         {
            var txtVal = RemoveNulls(tokens[66]).Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_IEC_ProtectiveConductorTest, txtVal, "", null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);
            // Same rule as the function test: a leading "f" sets the result to Fail.
            if (txtVal.ToLower().StartsWith("f")) { meas.Result = Measurement.Results.Fail; }

         }

         // 27. Note
         if (!string.IsNullOrWhiteSpace(tokens[68]))
         {
            var txtVal = RemoveNulls(tokens[68]).Trim();
            val = new MeasurementValue(null, Messages.Fluke6500_Note, txtVal, "", null, null, Messages.Fluke6500_Group_MeasurementValues);
            values.Add(val);

         }

         // 27. Protective Conductor measured classification
         if (!string.IsNullOrWhiteSpace(measuredprotectiveclassification))
         {
            // Appended last, under the v2 generic group caption rather than the one used by the
            // other generic fields.
            val = new MeasurementValue(null, Messages.Generic_Classification, measuredprotectiveclassification, "" , null, null, Messages.Fluke6500v2_Group_Generic);
            values.Add(val);
         }

         // results values------------------------
         meas.Values = values.ToArray();
         meas.ValueCount = values.Count;

         
         // Process returns true whenever it does not throw; missing fields only reduce the number
         // of values.
         return true;
      }

      private string RemoveNulls(string value)
      {
         // Trimming happens on this path and on the zero-stripping path; with stripping on, a
         // value not starting with "0" is returned as given, untrimmed.
         if (!_enableremovezero) { return value.Trim(); }
         // Leading zeros are dropped up to the first other character: "00123" gives "123", "0.5"
         // gives ".5" and "000" gives an empty string.
         if (value.StartsWith("0"))
         {
            char[] chars = value.ToCharArray();
            // Stays true while only zeros have been seen; zeros after the first non-zero character
            // are kept, so "0101" gives "101".
            bool strom = true;
            value = "";
            foreach (char ch in chars)
            {
               if (strom && ch == '0')
               {
                  //ALSO NIX
               }
               else
               {
               if (ch!='0') { strom = false; }
               value = value + ch.ToString();
               }
            }
            return value.Trim();
         }
         else { return value; }


      }
      /// <summary>
      /// Empty override; the pass/fail result is set inside Process.
      /// </summary>
      protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
      {
      }




      protected internal virtual void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
      {


         
      }
      protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
      {
        char[] vals = values.ToCharArray(0, values.Length);
        // fieldSpecs is split on ';' and copied into a 14-slot array, so more than 14 parts makes
        // CopyTo throw.
        string[] tmp = fieldSpecs.Split(new char[] { ';' });
        string[] fs = { "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        tmp.CopyTo(fs, 0);

        // E_Install measurements are left unchanged; FM_Device objects are cast to
        // MeasurementObject02 and all other types to MeasurementObject03, each taking the whole
        // values string as its ID, and a failed cast is swallowed by the catch.
        if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
         {
            if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
            {
            
                try
                {
                    ((MeasurementObject02)meas.Object).ObjectID = values;
                }
                catch { }
         }
         else
         {
            try
            {
                    ((MeasurementObject03)meas.Object).ObjectID = values;
                }
                catch { }
         }
         }
      }

   }

}
