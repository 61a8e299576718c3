/*
 * Builds the SigmaGT's catalogue of test functions as a four-level tree stored in _testfunctions.
 * Each test function holds a list of modes, each mode a list of mode functions, and each mode
 * function a list of selectable values. Every node has a short string code and display text,
 * mostly taken from TestCodeTexts. CreateFunctionsList overrides the base class version and
 * replaces the whole list on every call, so repeated calls always give the same tree. The order of
 * the Add calls fixes the order of functions, modes and values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

using Selvivo.Instruments.Resources;



namespace Selvivo.Instruments
{
    [Description("Metrel - SigmaGT")]
    public partial class MetrelSigmaGT : MetrelBetaGT
    {
        /// <summary>
        /// [2.0.1978.25009] Original (insulation test: without AS/NZS5762)
        /// [2.0.1978.25375] Original (insulation test: with AS/NZS5762)
        /// [2.0.2186.26162] Original (add code: PT/CC/TN, change limit to 0.25mA)
        /// </summary>
        public override void CreateFunctionsList()
        {
            // A new list is assigned here rather than the old one being cleared. A reference to
            // the previous list taken before this call therefore still sees its old contents.
            // Twelve test functions are added below, in the order written.
            this._testfunctions = new List<ITestFunction>();
            // These three locals only point into the tree under construction. Each is given a new
            // list before it is filled, and the null starting values are never read.
            List<ITestMode> modes = null;
            List<ITestModeFunction> testmodefunction = null;
            List<ITestModeFunctionValue> testmodefunctionvalues = null;

            // The visual test has only an enabled and a disabled mode, and both have empty
            // function lists, so there is nothing to configure beyond choosing one of the two. EN
            // is added before DI here.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("EN", TestCodeTexts.EnabledText, false, new List<ITestModeFunction>()));
            // The third TestMode argument is true on every DI mode in this method and false on
            // every other mode.
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            // VT is the only test function added with its flag set true; the other eleven pass
            // false.
            this._testfunctions.Add(new TestFunction("VT", TestCodeTexts.VisualTestText, true, modes));

            modes = new List<ITestMode>();
            // A new empty list, not null, gives the disabled mode zero functions, so code that
            // walks the tree can iterate it without a null check.
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            // EB's function list is built once and then passed to both the SI and CO constructors.
            testmodefunction = new List<ITestModeFunction>();
            // The earth bond limits are 27 entries coded "0" to "26" in three ranges. Codes 0–9
            // run from 0.01 to 0.10 Ω in 0.01 steps, codes 10–18 from 0.20 to 1.00 Ω in 0.10
            // steps, and codes 19–26 from 2.00 to 9.00 Ω in 1.00 steps. Each code is its own list
            // position written as a string, so inserting an entry mid-list means renumbering every
            // code after it to keep that pattern.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Only this first limit, 0.01 Ω, has its third argument set true; the other 26 pass
            // false.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0.01 Ω", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0.02 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0.03 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "0.04 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "0.05 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "0.06 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "0.07 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "0.08 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "0.09 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "0.10 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", "0.20 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("11", "0.30 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("12", "0.40 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("13", "0.50 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("14", "0.60 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("15", "0.70 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("16", "0.80 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("17", "0.90 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("18", "1.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("19", "2.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("20", "3.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("21", "4.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("22", "5.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("23", "6.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("24", "7.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("25", "8.00 Ω", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("26", "9.00 Ω", false));
            // LI is added first with its flag true, then CU and TT follow with false. This order
            // sets the order in which EB's mode functions are listed.
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            // A fresh values list is needed here. Adding the current entries to the previous list
            // would put them into the list object that was just passed to the LI function.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Two test currents, 200 mA as code "0" and 10 A as code "1", with only the first
            // flagged true.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "200 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "10 A", false));
            testmodefunction.Add(new TestModeFunction("CU", TestCodeTexts.CurrentText, false, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Five test times, 2 s to 30 s, with only 2 s flagged true. EB's time list stops at 30
            // s and has no NoneText entry, whereas the time lists built further down run to 180 s
            // and end with NoneText.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            // SI and CO receive the very same testmodefunction object, so EB's two modes list
            // identical functions. To make them differ, build a separate list for one mode instead
            // of editing this one.
            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("EB", TestCodeTexts.EarthBondText, false, modes));

            // Reassigning modes to a new list starts the insulation function. Without it, the next
            // modes would be appended to EB's mode list.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            // Insulation limits run from 0.01 to 10.00 MΩ under codes "0" to "9". Code "10" is
            // NoneText, a resource string rather than a number, so not every value text in this
            // list reads as a resistance.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0.01 MΩ", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0.10 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0.25 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "0.30 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "0.50 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "1.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "2.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "4.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "7.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "10.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Test voltage is either 250 V (code "0", flagged true) or 500 V (code "1").
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "250 V", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "500 V", false));
            testmodefunction.Add(new TestModeFunction("VO", TestCodeTexts.VoltageText, false, testmodefunctionvalues));

            // Nine times: 2, 3, 5, 10, 30, 60, 120 and 180 s under codes "0" to "7", then NoneText
            // as code "8". The same texts recur for IP, SL, SP, LE, TL, CC and FU. In those lists
            // the first three entries are flagged true, while here only 2 s is.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            // As with EB, IN's single and continuous modes are handed one shared function list
            // object.
            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("IN", TestCodeTexts.InsulationText, false, modes));

            // IP repeats IN's structure, limits, voltages and times text for text, but sets the
            // third argument on more of its values.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Here codes "0", "1" and "3" (0.01, 0.10 and 0.30 MΩ) are flagged true, while "2"
            // (0.25 MΩ) is false. The true entries do not form a leading run, so code reading this
            // flag cannot assume only the first value carries it.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0.01 MΩ", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0.10 MΩ", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0.25 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "0.30 MΩ", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "0.50 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "1.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "2.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "4.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "7.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "10.00 MΩ", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "250 V", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "500 V", false));
            testmodefunction.Add(new TestModeFunction("VO", TestCodeTexts.VoltageText, false, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // The first three times, 2, 3 and 5 s, pass true here, against only 2 s in IN's
            // otherwise identical list.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("IP", TestCodeTexts.InsulationProbeText, false, modes));

            // SL, SP and LE are built from identical limit and time texts. Each block creates its
            // own list objects, so a change to one function's values must be repeated in the other
            // two to keep them matching.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            // SL's current limits are codes "0" to "15", running from 0,25 mA to 9,00 mA in uneven
            // steps (for example 1,50, then 2,25, then 2,50 mA). Code "16" is NoneText, for 17
            // entries in total.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "2,25 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "2,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "3,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "4,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "4,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", "5,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("11", "5,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("12", "6,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("13", "7,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("14", "8,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("15", "9,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("16", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // The same nine-entry time list as IP, with 2, 3 and 5 s flagged true.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            // SL's single and continuous modes share one function list object, as in the functions
            // above.
            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("SL", TestCodeTexts.SubleakageText, false, modes));

            // SP is a copy of SL's block with separately created lists, so its limits and times
            // can be changed without touching SL's.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "2,25 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "2,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "3,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "4,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "4,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", "5,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("11", "5,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("12", "6,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("13", "7,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("14", "8,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("15", "9,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("16", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("SP", TestCodeTexts.SubleakageProbeText, false, modes));

            // LE uses the same 17 current limits and nine times as SL and SP, again with its own
            // list objects.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "2,25 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "2,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "3,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "4,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "4,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", "5,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("11", "5,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("12", "6,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("13", "7,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("14", "8,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("15", "9,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("16", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("LE", TestCodeTexts.LeakageText, false, modes));

            // TL keeps the usual DI, SI and CO layout but has a shorter limit list than the other
            // leakage functions.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            // TL has eight limit entries. Codes "0" to "4" match SL (0,25 to 1,50 mA), code "5" is
            // 2,00 mA where SL's is 2,25 mA, code "6" is 3,50 mA, and code "7" is NoneText. The
            // top limit here stops well below SL's 9,00 mA.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "2,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "3,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("TL", TestCodeTexts.TouchLeakageText, false, modes));

            // PT is built in a different order from the others. Its values list is filled before
            // its function list is created, and its EN mode is added ahead of DI and carries the
            // configuration.
            modes = new List<ITestMode>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Both test-mode choices, NormalText and ActiveText, are flagged true. Both are
            // resource strings rather than numeric texts.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", TestCodeTexts.NormalText, true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", TestCodeTexts.ActiveText, true));

            testmodefunction = new List<ITestModeFunction>();
            // TM is the only mode function PT has, and it is flagged true.
            testmodefunction.Add(new TestModeFunction("TM", TestCodeTexts.TestModeText, true, testmodefunctionvalues));

            // Here EN, not SI or CO, holds the function list. PT has no single or continuous mode,
            // and its DI mode stays empty.
            modes.Add(new TestMode("EN", TestCodeTexts.EnabledText, false, testmodefunction));
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            this._testfunctions.Add(new TestFunction("PT", TestCodeTexts.PolarityTestText, false, modes));

            // CC keeps the DI, SI and CO layout with a limit and a time function.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            // Twelve entries: codes "0" to "10" run from 0,25 mA to 9,90 mA, then NoneText as
            // "11". Codes "0" to "6" match SL, but "7" is 3,00 mA here against 3,50 mA in SL. The
            // same code can therefore stand for different currents in different functions, so a
            // code is only meaningful together with the function it belongs to.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "2,25 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "2,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "3,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", "3,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("9", "5,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", "9,90 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("11", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));

            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            modes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunction));
            this._testfunctions.Add(new TestFunction("CC", TestCodeTexts.ClampCurrentText, false, modes));

            // RC has a disabled, a single and an automatic mode and no continuous one. Its SI and
            // AU modes get separately built function lists, unlike the shared lists used above.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            // Rated currents of 10, 15 and 30 mA, under the mode-function code "IN". This sits at
            // a different level of the tree from the insulation test function that also uses the
            // code "IN".
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "10 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "15 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "30 mA", false));
            testmodefunction.Add(new TestModeFunction("IN", TestCodeTexts.IdnText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Multiplier choices are "X½", "X1" and "X5", with X½ flagged true. Like the Ω and °
            // texts elsewhere, this text contains a non-ASCII character, so the source file's
            // encoding must keep it intact.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "X½", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "X1", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "X5", false));
            testmodefunction.Add(new TestModeFunction("MU", TestCodeTexts.MultiplicatorText, false, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Phase choices are 0 °, 180 °, and the combined "0 ° / 180 °" as code "2", with 0 °
            // flagged true.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0 °", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "180 °", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0 ° / 180 °", false));
            testmodefunction.Add(new TestModeFunction("PH", TestCodeTexts.PhaseText, false, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // TN chooses between the PRCDText and RCDText names, with PRCD first and flagged true.
            // The TN function itself passes true, like IN, while MU and PH pass false.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", TestCodeTexts.PRCDText, true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", TestCodeTexts.RCDText, false));
            testmodefunction.Add(new TestModeFunction("TN", TestCodeTexts.TestNameText, true, testmodefunctionvalues));

            // SI is added with all four functions: IN, MU, PH and TN.
            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));

            // AU gets a newly built function list holding only IN and TN, each with its own value
            // list. AU therefore offers no multiplier or phase choice, and edits to SI's lists do
            // not reach it.
            testmodefunction = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "10 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "15 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "30 mA", false));
            testmodefunction.Add(new TestModeFunction("IN", TestCodeTexts.IdnText, true, testmodefunctionvalues));

            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", TestCodeTexts.PRCDText, true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", TestCodeTexts.RCDText, false));
            testmodefunction.Add(new TestModeFunction("TN", TestCodeTexts.TestNameText, true, testmodefunctionvalues));

            modes.Add(new TestMode("AU", TestCodeTexts.AutoText, false, testmodefunction));

            // RC is added with its modes in the order DI, SI, AU.
            this._testfunctions.Add(new TestFunction("RC", TestCodeTexts.RCDtText, false, modes));

            // FU has only a disabled and a single mode, and its one function is the nine-entry
            // time list.
            modes = new List<ITestMode>();
            modes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunction = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            // Every other TT in this method passes false here. This one passes true and is the
            // sole function of FU's SI mode.
            testmodefunction.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, true, testmodefunctionvalues));

            modes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunction));
            // FU is added last, as the twelfth entry in _testfunctions.
            this._testfunctions.Add(new TestFunction("FU", TestCodeTexts.FunctionText, false, modes));

        }
    }
}
