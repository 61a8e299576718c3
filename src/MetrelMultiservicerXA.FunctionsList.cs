/*
 * Builds the fixed catalogue of tests this instrument offers and stores it as a tree in the
 * inherited _testfunctions list. Each test function holds a list of modes, each mode holds a list
 * of mode functions, and each mode function holds a list of selectable values. CreateFunctionsList
 * fills the tree top-down in one pass, reusing three locals (mdcodes, fncodes and vlcodes) for the
 * level being built, and each block ends by wrapping its finished lists into the object one level
 * up. Every entry carries a short string code, a display text and a boolean flag, and each list
 * keeps the order in which entries are added.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using Selvivo.Instruments.Resources;
using System.Security.Principal;

namespace Selvivo.Instruments
{ 
    [Description("Metrel - Multiservicer XA")]
    public partial class MetrelMultiservicerXA : MetrelBetaGT
    {
        /// <summary>
        /// Builds twelve test functions in the order VT, EB, IN, IP, SL, SP, LE, TL, PT, CC, RC,
        /// FU. Nothing is read from the device or a port: the whole tree comes from literals and
        /// TestCodeTexts resources.
        /// </summary>
        public override void CreateFunctionsList()
        {
            // A new list is assigned rather than an existing one being cleared or appended to, so
            // calling the method again discards the earlier tree and leaves exactly the twelve
            // entries added below.
            _testfunctions = new List<ITestFunction>();

            // These three locals are scratch holders for the level currently being built. Each
            // block assigns a fresh list before filling it, so no list that has already been
            // handed to a constructor is added to again by a later block.
            List<ITestMode> mdcodes = null;
            List<ITestModeFunction> fncodes = null;
            // Starting at null is harmless because every use below is preceded by an assignment of
            // a new list.
            List<ITestModeFunctionValue> vlcodes = null;

            // VT - Vizualni test
            mdcodes = new List<ITestMode>();
            // VT has only two modes, EN and DI, and each gets its own empty function list, so
            // neither mode has further settings to choose.
            mdcodes.Add(new TestMode("EN", TestCodeTexts.EnabledText, false, new List<ITestModeFunction>()));
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
            // VT is the only test function created with true as its flag; every other TestFunction
            // below passes false.
            _testfunctions.Add(new TestFunction("VT", TestCodeTexts.VisualTestText, true, mdcodes));

            // EB - Merjenje PE - Continious
            mdcodes = new List<ITestMode>();
            // DI comes first in this and most later mode lists and always gets an empty function
            // list; only VT and PT put EN before DI.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            // Value codes are the decimal strings of each entry's position, starting at "0". The
            // limit step widens after code "9" (0.10 Ω): for example, "10" is 0.20 Ω and "18" is
            // 1.00 Ω, then 1 Ω steps run up to "26" at 9.00 Ω, giving 27 choices. Only the first
            // entry passes true.
            vlcodes.Add(new TestModeFunctionValue("0", "0.01 Ω", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0.02 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0.03 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("3", "0.04 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("4", "0.05 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("5", "0.06 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("6", "0.07 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("7", "0.08 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("8", "0.09 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("9", "0.10 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("10", "0.20 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("11", "0.30 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("12", "0.40 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("13", "0.50 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("14", "0.60 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("15", "0.70 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("16", "0.80 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("17", "0.90 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("18", "1.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("19", "2.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("20", "3.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("21", "4.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("22", "5.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("23", "6.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("24", "7.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("25", "8.00 Ω", false));
            vlcodes.Add(new TestModeFunctionValue("26", "9.00 Ω", false));
            // LI is the only mode function in this block created with true; CU and TT below pass
            // false.
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // tok
            vlcodes = new List<ITestModeFunctionValue>();
            // Two current choices: code "0" is 200 mA and code "1" is 10 A, with the flag on the
            // first.
            vlcodes.Add(new TestModeFunctionValue("0", "200 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 A", false));
            fncodes.Add(new TestModeFunction("CU", TestCodeTexts.CurrentText, false, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            // The EB time list runs up to 180 s at code "5". Every later time list puts NoneText
            // at that code instead.
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", "180 s", false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            // SI and CO are both passed the very same fncodes list object, built once above.
            // Giving the two modes different functions needs a separately built list, as the RC
            // block does for AU.
            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));
            
            // EB ends up with three modes in the order DI, SI, CO, so SI is at index 1 and CO at
            // index 2.
            _testfunctions.Add(new TestFunction("EB", TestCodeTexts.EarthBondText, false, mdcodes));

            // IN - Izolacijski meter - Continious
            mdcodes = new List<ITestMode>();
            // IN repeats the EB layout (a DI mode plus SI and CO sharing one function list) but
            // with a megohm limit, a test voltage and a test time instead of a current.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "0.10 MΩ", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0.30 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0.50 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("4", "2.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("5", "4.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("6", "7.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("7", "10.00 MΩ", false));
            // The last limit, code "8", uses NoneText instead of a number, which gives nine
            // choices from "0" to "8".
            vlcodes.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // tenzija
            vlcodes = new List<ITestModeFunctionValue>();
            // Two test voltages: "0" is 250 V and "1" is 500 V, with the first flagged.
            vlcodes.Add(new TestModeFunctionValue("0", "250 V", true));
            vlcodes.Add(new TestModeFunctionValue("1", "500 V", false));
            fncodes.Add(new TestModeFunction("VO", TestCodeTexts.VoltageText, false, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            // This time list has six entries, "0" to "5", matching EB up to 120 s.
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            // Here code "5" is NoneText where EB had 180 s; the same six-entry time list recurs in
            // every later block.
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            // "IN" names a test function here, while the RC block below reuses "IN" as a
            // mode-function code, so the same string appears at two levels of the tree.
            _testfunctions.Add(new TestFunction("IN", TestCodeTexts.InsulationText, false, mdcodes));

            // IP - Izolacijski meter referencna tocka Ciscenje
            mdcodes = new List<ITestMode>();
            // IP has the same shape and code numbering as IN; its limits differ only at code "1".
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "0.10 MΩ", true));
            // Code "1" is 0.25 MΩ here but 0.30 MΩ in IN, so the same code gives a different limit
            // depending on the function it sits under.
            vlcodes.Add(new TestModeFunctionValue("1", "0.25 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0.50 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("4", "2.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("5", "4.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("6", "7.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("7", "10.00 MΩ", false));
            vlcodes.Add(new TestModeFunctionValue("8", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // tenzija
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "250 V", true));
            vlcodes.Add(new TestModeFunctionValue("1", "500 V", false));
            fncodes.Add(new TestModeFunction("VO", TestCodeTexts.VoltageText, false, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            // IP ends with the same DI, SI, CO mode order as EB and IN.
            _testfunctions.Add(new TestFunction("IP", TestCodeTexts.InsulationProbeText, false, mdcodes));

            // SL - Subleakage - Continious
            mdcodes = new List<ITestMode>();
            // SL, like the leakage and clamp blocks after it, has no voltage or current setting,
            // only LI and TT shared by SI and CO.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            // tok - limit
            vlcodes.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("5", "2,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("6", "3,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("7", "4,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("8", "4,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("9", "5,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("10", "5,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("11", "6,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("12", "7,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("13", "8,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("14", "9,00 mA", false));
            // This gives sixteen limit choices, "0" to "15", with NoneText at the end.
            vlcodes.Add(new TestModeFunctionValue("15", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            _testfunctions.Add(new TestFunction("SL", TestCodeTexts.SubleakageText, false, mdcodes));

            // SP - Subleakage - Referenca Ciscenje
            mdcodes = new List<ITestMode>();
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            // SP keeps the SL layout but has a shorter limit list of ten entries, stopping at 3,50
            // mA, so NoneText sits at code "9" rather than "15".
            vlcodes = new List<ITestModeFunctionValue>();
            // tok - limit
            vlcodes.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            // Code "5" is 2,00 mA here, whereas in SL it is 2,50 mA, so a limit code can be read
            // only together with its function.
            vlcodes.Add(new TestModeFunctionValue("5", "2,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("6", "2,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("7", "3,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("8", "3,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("9", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            // As in the earlier blocks, SI and CO share one fncodes object holding LI and TT.
            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            _testfunctions.Add(new TestFunction("SP", TestCodeTexts.SubleakageProbeText, false, mdcodes));

            // LE - Leakage - Continious
            mdcodes = new List<ITestMode>();
            // LE's limit and time lists match SL's entry for entry, but they are separate list
            // objects built afresh.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            // tok - limit
            vlcodes.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("5", "2,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("6", "3,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("7", "4,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("8", "4,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("9", "5,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("10", "5,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("11", "6,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("12", "7,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("13", "8,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("14", "9,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("15", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            _testfunctions.Add(new TestFunction("LE", TestCodeTexts.LeakageText, false, mdcodes));

            // TL - Touch Leakage - Continious
            mdcodes = new List<ITestMode>();
            // TL's limits stop at 2,00 mA, so its NoneText entry sits at code "6", giving seven
            // choices.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            // tok - limit
            vlcodes.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("5", "2,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("6", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            // TL's time list is the usual six entries, ending in NoneText at "5".
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            _testfunctions.Add(new TestFunction("TL", TestCodeTexts.TouchLeakageText, false, mdcodes));

            // PT - Merjenje polaritete - Continious
            mdcodes = new List<ITestMode>();

            // PT builds its values before any mode and has no SI or CO mode; its single TM
            // function hangs under EN.
            vlcodes = new List<ITestModeFunctionValue>();
            vlcodes.Add(new TestModeFunctionValue("0", TestCodeTexts.NormalText, true));
            // Both values here pass true, unlike most other lists, where only the first entry
            // does; the RC lists are the other exception.
            vlcodes.Add(new TestModeFunctionValue("1", TestCodeTexts.ActiveText, true));

            fncodes = new List<ITestModeFunction>();
            fncodes.Add(new TestModeFunction("TM", TestCodeTexts.TestModeText, true, vlcodes));
            // EN is added before DI, so for PT the mode at index 0 is EN, the same order as VT and
            // the reverse of every other function.
            mdcodes.Add(new TestMode("EN", TestCodeTexts.EnabledText, false, fncodes));

            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            _testfunctions.Add(new TestFunction("PT", TestCodeTexts.PolarityTestText, false, mdcodes));

            // CC - Clamp - Continious
            mdcodes = new List<ITestMode>();
            // CC follows the leakage layout with twelve limits: code "5" is 2,25 mA, code "10" is
            // 9,90 mA, and NoneText is at "11".
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            // tok - limit
            vlcodes.Add(new TestModeFunctionValue("0", "0,25 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "0,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "0,75 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "1,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("4", "1,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("5", "2,25 mA", false));
            vlcodes.Add(new TestModeFunctionValue("6", "2,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("7", "3,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("8", "3,50 mA", false));
            vlcodes.Add(new TestModeFunctionValue("9", "5,00 mA", false));
            vlcodes.Add(new TestModeFunctionValue("10", "9,90 mA", false));
            vlcodes.Add(new TestModeFunctionValue("11", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("LI", TestCodeTexts.LimitText, true, vlcodes));

            // trajanje merenja
            vlcodes = new List<ITestModeFunctionValue>();
            // CC's time list is again the six-entry list with NoneText at "5".
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, false, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));
            mdcodes.Add(new TestMode("CO", TestCodeTexts.ContinuousText, false, fncodes));

            _testfunctions.Add(new TestFunction("CC", TestCodeTexts.ClampCurrentText, false, mdcodes));

            // RC - RCD - Continious
            mdcodes = new List<ITestMode>();
            // RC has two non-DI modes, SI and AU, each with its own freshly built function list,
            // and no CO mode.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            // tok
            vlcodes = new List<ITestModeFunctionValue>();
            // In this current list the flag is true at codes "0" (10 mA) and "3" (100 mA), not
            // only at the first entry.
            vlcodes.Add(new TestModeFunctionValue("0", "10 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "15 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "100 mA", true));
            vlcodes.Add(new TestModeFunctionValue("4", "300 mA", false));
            fncodes.Add(new TestModeFunction("IN", TestCodeTexts.IdnText, true, vlcodes));

            vlcodes = new List<ITestModeFunctionValue>();
            // MU offers three multipliers, codes "0" to "2". It is built only for the SI function
            // list, so AU has no MU.
            vlcodes.Add(new TestModeFunctionValue("0", "X½", true));
            vlcodes.Add(new TestModeFunctionValue("1", "X1", false));
            vlcodes.Add(new TestModeFunctionValue("2", "X5", false));
            fncodes.Add(new TestModeFunction("MU", TestCodeTexts.MultiplicatorText, false, vlcodes));

            vlcodes = new List<ITestModeFunctionValue>();
            // The nine entries fall into three groups of three (AC, A and B), each ordered (+),
            // (-), (+)/(-), so code "4" selects A (-). The flag is true at the first entry of each
            // group: codes "0", "3" and "6".
            vlcodes.Add(new TestModeFunctionValue("0", "AC (+)", true));
            vlcodes.Add(new TestModeFunctionValue("1", "AC (-)", false));
            vlcodes.Add(new TestModeFunctionValue("2", "AC (+)/(-)", false));
            vlcodes.Add(new TestModeFunctionValue("3", "A (+)", true));
            vlcodes.Add(new TestModeFunctionValue("4", "A (-)", false));
            vlcodes.Add(new TestModeFunctionValue("5", "A (+)/(-)", false));
            vlcodes.Add(new TestModeFunctionValue("6", "B (+)", true));
            vlcodes.Add(new TestModeFunctionValue("7", "B (-)", false));
            vlcodes.Add(new TestModeFunctionValue("8", "B (+)/(-)", false));
            fncodes.Add(new TestModeFunction("PH", TestCodeTexts.PhaseText, false, vlcodes));

            // SI gets IN, MU and PH in that order, so PH sits at index 2 here but at index 1 under
            // AU.
            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));

            // A new list is needed here, because passing the SI list to AU as well would give AU
            // the MU function too.
            fncodes = new List<ITestModeFunction>();
            // tok
            vlcodes = new List<ITestModeFunctionValue>();
            // The AU current and phase lists repeat the SI values exactly, including the flags at
            // "0" and "3", but as separate objects.
            vlcodes.Add(new TestModeFunctionValue("0", "10 mA", true));
            vlcodes.Add(new TestModeFunctionValue("1", "15 mA", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 mA", false));
            vlcodes.Add(new TestModeFunctionValue("3", "100 mA", true));
            vlcodes.Add(new TestModeFunctionValue("4", "300 mA", false));
            fncodes.Add(new TestModeFunction("IN", TestCodeTexts.IdnText, true, vlcodes));

            vlcodes = new List<ITestModeFunctionValue>();
            // The flags sit at "0", "3" and "6", as in the SI phase list.
            vlcodes.Add(new TestModeFunctionValue("0", "AC (+)", true));
            vlcodes.Add(new TestModeFunctionValue("1", "AC (-)", false));
            vlcodes.Add(new TestModeFunctionValue("2", "AC (+)/(-)", false));
            vlcodes.Add(new TestModeFunctionValue("3", "A (+)", true));
            vlcodes.Add(new TestModeFunctionValue("4", "A (-)", false));
            vlcodes.Add(new TestModeFunctionValue("5", "A (+)/(-)", false));
            vlcodes.Add(new TestModeFunctionValue("6", "B (+)", true));
            vlcodes.Add(new TestModeFunctionValue("7", "B (-)", false));
            vlcodes.Add(new TestModeFunctionValue("8", "B (+)/(-)", false));
            fncodes.Add(new TestModeFunction("PH", TestCodeTexts.PhaseText, false, vlcodes));
            // AU is added after SI, so RC's modes are DI, SI, AU in that order.
            mdcodes.Add(new TestMode("AU", TestCodeTexts.AutoText, false, fncodes));


            _testfunctions.Add(new TestFunction("RC", TestCodeTexts.RCDtText, false, mdcodes));

            // FU - Funkcionalni test - Continious
            mdcodes = new List<ITestMode>();
            // FU has only DI and SI, and its SI mode holds a single TT function.
            mdcodes.Add(new TestMode("DI", TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));

            fncodes = new List<ITestModeFunction>();
            vlcodes = new List<ITestModeFunctionValue>();
            // trajanje merenja
            vlcodes.Add(new TestModeFunctionValue("0", "5 s", true));
            vlcodes.Add(new TestModeFunctionValue("1", "10 s", false));
            vlcodes.Add(new TestModeFunctionValue("2", "30 s", false));
            vlcodes.Add(new TestModeFunctionValue("3", "60 s", false));
            vlcodes.Add(new TestModeFunctionValue("4", "120 s", false));
            vlcodes.Add(new TestModeFunctionValue("5", TestCodeTexts.NoneText, false));
            // TT is the only mode function of FU, and, like LI elsewhere, it is passed true; every
            // earlier TT passes false.
            fncodes.Add(new TestModeFunction("TT", TestCodeTexts.TestTimeText, true, vlcodes));

            mdcodes.Add(new TestMode("SI", TestCodeTexts.SingleText, false, fncodes));

            // FU is the last entry, at index 11 of _testfunctions.
            _testfunctions.Add(new TestFunction("FU", TestCodeTexts.FunctionText, false, mdcodes));
        }
    }
}
