/*
 * Builds the catalogue of test settings for the MetrelOmagePATPlus instrument as a three-level
 * tree. Each TestFunction holds TestMode entries, each mode holds TestModeFunction entries, and
 * each of those holds TestModeFunctionValue options. An option pairs a short code with a display
 * text and a boolean flag. CreateFunctionsList overrides the MetrelSigmaGT version and assigns a
 * new list to the shared _testfunctions field, so any earlier catalogue is discarded, and then
 * appends twelve functions in a fixed order. Three scratch variables are pointed at new lists for
 * each group; where a function has both SI and CO modes, both modes receive the same function list
 * object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Implements <see cref="IEquipment" /> functionality for the Metrel - OmegaPAT-Plus instrument.
    /// </summary>
    public partial class MetrelOmagePATPlus : MetrelSigmaGT
    {
        /// <summary>
        /// Creates a new list for the functions supported by <see cref="MetrelOmagePATPlus" /> equipment.
        /// </summary>
        [SuppressMessage("Despite little maintainability, best code readability", "CA1502")]
        public override void CreateFunctionsList()
        {
            // Assigning a new list instead of clearing the old one means every call starts from an
            // empty catalogue. The base class version is not called here, so only the twelve
            // entries added below end up in _testfunctions.
            _testfunctions = new List<ITestFunction>();

            // The three locals are scratch holders reused by every group below, and their null
            // start values are overwritten before first use. Each group points them at newly
            // allocated lists instead of clearing them, so lists already passed to earlier
            // constructors are never changed by this method.
            List<ITestMode> testmodes = null;
            // Collects the functions of the mode being assembled. The finished list is passed as
            // the last TestMode argument.
            List<ITestModeFunction> testmodefunctions = null;
            // Collects the option values of one function. The finished list is passed as the last
            // TestModeFunction argument, and the local is then pointed at a new list for the next
            // function.
            List<ITestModeFunctionValue> testmodefunctionvalues = null;

            //Visual Test
            testmodes = new List<ITestMode>();
            // VT has two modes, EN and DI, and neither carries any settings. Each gets its own new
            // empty function list. EN is added first with the flag false and DI second with the
            // flag true.
            testmodes.Add(new TestMode("EN", TestCodeTexts.EnabledText, false, new List<ITestModeFunction>()));
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            // VT is the only TestFunction constructed with its boolean flag set to true; every
            // other function below passes false.
            _testfunctions.Add(new TestFunction("VT", TestCodeTexts.VisualTestText, true, testmodes));

            //Earth Bond
            testmodes = new List<ITestMode>();
            // From here on, most functions start with a DI mode flagged true and an empty function
            // list, followed by the modes that carry settings. PT is the one group that lists EN
            // before DI.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            // Fresh function and value lists are allocated at the start of every group that has
            // settings, so nothing built for an earlier group is appended to.
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Value codes are the zero-based position of the value in its list, written as a
            // string. This LI list therefore runs from "0" to "26", 27 options in all, and only
            // its first entry is flagged true. The EB texts use a period as the decimal mark, for
            // example "0.01 Ω".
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
            // The step widens at this point. Codes 0 to 9 cover 0.01 Ω to 0.10 Ω in 0.01 Ω steps.
            // Codes 10 to 18 rise in 0.10 Ω steps to 1.00 Ω, and codes 19 to 26 rise in 1.00 Ω
            // steps to 9.00 Ω.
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
            // LI is the only function of this group constructed with its flag true; CU and TT
            // below pass false. The value list is handed to the constructor before the local is
            // pointed at a new list, so LI keeps the 27 limits just built.
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // There are only two current options: code "0" is 200 mA and is flagged true, and code
            // "1" is 10 A.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "200 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "10 A", false));
            testmodefunctions.Add(new TestModeFunction("CU", TestCodeTexts.CurrentText, false, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // The EB test time list stops at code "4" (30 s). The TT lists further down keep the
            // same first five codes and add 60 s, 120 s, 180 s and a NoneText entry.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            // SI and CO are given the same testmodefunctions list object, so both modes are built
            // from identical LI, CU and TT settings.
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            // EB is added second, after VT. Entries stay in _testfunctions in the order they are
            // added.
            _testfunctions.Add(new TestFunction("EB", TestCodeTexts.EarthBondText, false, testmodes));

            //Insulation
            testmodes = new List<ITestMode>();
            // The IN group follows the EB pattern with its own new lists. It has DI first, then
            // LI, VO and TT functions shared by SI and CO.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Limits here are in MΩ, with codes "0" to "10", and use a period as the decimal mark,
            // as the Ω texts above do.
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
            // Code "10" holds TestCodeTexts.NoneText instead of a numeric limit, so the last
            // option has no figure in its text. Every LI and TT list from here on ends with such
            // an entry, while the EB lists do not.
            testmodefunctionvalues.Add(new TestModeFunctionValue("10", TestCodeTexts.NoneText, false));
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // VO offers two voltages, 250 V flagged true and 500 V.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "250 V", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "500 V", false));
            testmodefunctions.Add(new TestModeFunction("VO", TestCodeTexts.VoltageText, false, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // There are nine test time options, codes "0" to "8": 2, 3, 5, 10, 30, 60, 120 and 180
            // s, then NoneText. Only code "0" is flagged true in this group.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            // As in EB, SI and CO share one function list, here holding LI, VO and TT.
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            _testfunctions.Add(new TestFunction("IN", TestCodeTexts.InsulationText, false, testmodes));

            //Insulation through probe
            testmodes = new List<ITestMode>();
            // IP repeats the IN layout option for option, with the same codes and texts, but in
            // separate list objects. The difference lies in which values carry the true flag.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // In this LI list codes "0", "1" and "3" are flagged true while code "2" is false, so
            // more than one value of a function can carry the flag.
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
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // The voltage options match IN exactly, with 250 V flagged true.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "250 V", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "500 V", false));
            testmodefunctions.Add(new TestModeFunction("VO", TestCodeTexts.VoltageText, false, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Codes "0", "1" and "2" (2 s, 3 s and 5 s) are flagged true here. The same
            // three-entry pattern repeats in every later test time list of this method.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "2 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "3 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "5 s", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "10 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "30 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "60 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "120 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", "180 s", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            _testfunctions.Add(new TestFunction("IP", TestCodeTexts.InsulationProbeText, false, testmodes));

            //Subleakage
            testmodes = new List<ITestMode>();
            // SL begins the current-limit groups. Its limits are in mA and, unlike the Ω and MΩ
            // texts above, use a comma as the decimal mark, for example "0,25 mA".
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // There are seventeen options, codes "0" to "16": sixteen currents from 0,25 mA to
            // 9,00 mA followed by NoneText. SP and LE below use exactly the same texts, codes and
            // flags.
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
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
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
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            // SI and CO again share the LI and TT function list.
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            _testfunctions.Add(new TestFunction("SL", TestCodeTexts.SubleakageText, false, testmodes));

            //Subleakage through probe
            testmodes = new List<ITestMode>();
            // SP is built like SL, with the same limit list, test time list and shared SI/CO
            // function list, but every list is a separate new object.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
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
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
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
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            _testfunctions.Add(new TestFunction("SP", TestCodeTexts.SubleakageProbeText, false, testmodes));

            //Leakage
            testmodes = new List<ITestMode>();
            // LE repeats the SL limit and test time lists exactly, again in its own list objects.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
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
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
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
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            // LE is added seventh, after VT, EB, IN, IP, SL and SP.
            _testfunctions.Add(new TestFunction("LE", TestCodeTexts.LeakageText, false, testmodes));

            //Touch Leakage
            testmodes = new List<ITestMode>();
            // TL keeps the SL structure but uses a shorter limit list.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // There are eight options, codes "0" to "7". After 1,50 mA the list goes to 2,00 mA
            // and 3,50 mA and then NoneText, instead of continuing from 2,25 mA as SL, SP and LE
            // do.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("5", "2,00 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("6", "3,50 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("7", TestCodeTexts.NoneText, false));
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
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
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            _testfunctions.Add(new TestFunction("TL", TestCodeTexts.TouchLeakageText, false, testmodes));

            //Polarity Test
            testmodes = new List<ITestMode>();
            // PT builds its value list before its function list, the reverse of the other groups.
            // Each list is complete before it is passed on.
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Both TM values, NormalText and ActiveText, are flagged true.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", TestCodeTexts.NormalText, true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", TestCodeTexts.ActiveText, true));
            testmodefunctions = new List<ITestModeFunction>();
            // TM is the only function of the EN mode and is itself flagged true.
            testmodefunctions.Add(new TestModeFunction("TM", TestCodeTexts.TestModeText, true, testmodefunctionvalues));
            // Here EN comes before DI, and only EN carries settings; DI again gets an empty
            // function list.
            testmodes.Add(new TestMode("EN", TestCodeTexts.EnabledText, false, testmodefunctions));
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            _testfunctions.Add(new TestFunction("PT", TestCodeTexts.PolarityTestText, false, testmodes));

            //Clamp Current
            testmodes = new List<ITestMode>();
            // CC has the usual layout: DI, then LI and TT functions shared by SI and CO.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // There are twelve options, codes "0" to "11". The first seven texts match SL, and the
            // list then continues with 3,00, 3,50, 5,00 and 9,90 mA before NoneText.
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
            testmodefunctions.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, testmodefunctionvalues));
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
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, testmodefunctionvalues));
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            testmodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, testmodefunctions));
            // CC is added tenth, after PT.
            _testfunctions.Add(new TestFunction("CC", TestCodeTexts.ClampCurrentText, false, testmodes));

            //RCD with Trip
            testmodes = new List<ITestMode>();
            // RC is the only group whose two setting modes, SI and AU, get separate function lists
            // with different contents.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // This IN is a function code inside an RC mode holding three currents (10, 15 and 30
            // mA). The same string is also used as the function code of the insulation group,
            // because the same code can appear at different levels of the catalogue.
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "10 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "15 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "30 mA", false));
            // In this mode IN and TN are constructed with the flag true, while MU and PH pass
            // false.
            testmodefunctions.Add(new TestModeFunction("IN", TestCodeTexts.IdnText, true, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // There are three multiplier texts, X½, X1 and X5, with codes "0" to "2".
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "X½", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "X1", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "X5", false));
            testmodefunctions.Add(new TestModeFunction("MU", TestCodeTexts.MultiplicatorText, false, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // Code "2" combines both phase angles in a single text, "0 ° / 180 °".
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "0 °", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "180 °", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "0 ° / 180 °", false));
            testmodefunctions.Add(new TestModeFunction("PH", TestCodeTexts.PhaseText, false, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            // The TN values come from TestCodeTexts: PRCDText under code "0" flagged true, and
            // RCDText under code "1".
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", TestCodeTexts.PRCDText, true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", TestCodeTexts.RCDText, false));
            testmodefunctions.Add(new TestModeFunction("TN", TestCodeTexts.TestNameText, true, testmodefunctionvalues));
            // SI receives the four-function list IN, MU, PH and TN. The local is then pointed at a
            // new list so that AU is built from a different one.
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            // AU is rebuilt from scratch with only IN and TN, using new value lists that have the
            // same codes, texts and flags as in SI.
            testmodefunctions = new List<ITestModeFunction>();
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", "10 mA", true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", "15 mA", false));
            testmodefunctionvalues.Add(new TestModeFunctionValue("2", "30 mA", false));
            testmodefunctions.Add(new TestModeFunction("IN", TestCodeTexts.IdnText, true, testmodefunctionvalues));
            testmodefunctionvalues = new List<ITestModeFunctionValue>();
            testmodefunctionvalues.Add(new TestModeFunctionValue("0", TestCodeTexts.PRCDText, true));
            testmodefunctionvalues.Add(new TestModeFunctionValue("1", TestCodeTexts.RCDText, false));
            testmodefunctions.Add(new TestModeFunction("TN", TestCodeTexts.TestNameText, true, testmodefunctionvalues));
            testmodes.Add(new TestMode("AU", TestCodeTexts.AutoText, false, testmodefunctions));
            // RC uses TestCodeTexts.RCDtText as its display text, which is a different resource
            // member from the RCDText used for a TN value above.
            _testfunctions.Add(new TestFunction("RC", TestCodeTexts.RCDtText, false, testmodes));

            //Functional
            testmodes = new List<ITestMode>();
            // FU is the last function added, with DI and a single SI mode; it has no CO mode.
            testmodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            testmodefunctions = new List<ITestModeFunction>();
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
            // In EB, IN, IP, SL, SP, LE, TL and CC, TT is built with the flag false. Here TT is
            // the only function of the mode and is flagged true.
            testmodefunctions.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, true, testmodefunctionvalues));
            testmodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, testmodefunctions));
            // After this Add, _testfunctions holds twelve functions in the order VT, EB, IN, IP,
            // SL, SP, LE, TL, PT, CC, RC, FU.
            _testfunctions.Add(new TestFunction("FU", TestCodeTexts.FunctionText, false, testmodes));
        }
    }
}
