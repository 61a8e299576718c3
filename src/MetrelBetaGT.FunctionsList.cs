/*
 * Builds, in memory, the catalogue of test functions this instrument offers as a three-level tree:
 * each function holds a list of modes, each mode a list of mode functions (settings), and each
 * setting a list of selectable values. Every node takes a short string code, a display label and a
 * boolean flag, and the upper three levels also take their child list. Labels for functions, modes
 * and settings come from the TestCodeTexts resources, while most value labels are literal unit
 * strings. The one method fills the _testfunctions field from top to bottom, reusing three local
 * list variables that each block points at fresh lists before filling.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
	public partial class MetrelBetaGT : Instrument, ITestFunctions, IDownloadTestCode, IUploadResult, IDetectDevice, IDownloadMeasurements
	, IDeleteMeasurements, IDownloadMeasurementsRS232
	{
        /// <summary>
        /// Virtual, so a derived class can supply a different catalogue. It takes no input and
        /// returns nothing; its result is the tree left in _testfunctions. Each call rebuilds every
        /// node from scratch, so calling it again gives equal content made of new objects.
        /// </summary>
        public virtual void CreateFunctionsList()
        {
            // Assigning a new list rather than clearing means a second call starts empty instead
            // of appending duplicates; code still holding the previous list reference keeps the
            // old entries. Functions are appended in the order of the blocks below, twelve in all:
            // VT, EB, IN, IP, SL, SP, LE, TL, PT, CC, RC, PO.
            _testfunctions = new List<ITestFunction>();
            // These three working variables are shared by every block. Each block must assign a
            // new list before adding to them; otherwise the Add calls would go into the same list
            // object already passed to an earlier constructor.
            List<ITestMode> modes = null;
            List<ITestModeFunction> modefunctions = null;
            List<ITestModeFunctionValue> modefunctionvalues = null;

			// VT has only the EN and DI modes, both with empty setting lists, so it offers nothing
			// to configure. Its top-level flag is true, and it is the only function in this method
			// built that way; every other function passes false.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("EN", Resources.TestCodeTexts.EnabledText, false, new List<ITestModeFunction>()));
			// DI is flagged true here and in every other function, and every other mode is flagged
			// false. This gives exactly one flagged mode per function.
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			_testfunctions.Add(new TestFunction("VT", Resources.TestCodeTexts.VisualTestText, true, modes));    

			// EB, like every function except VT and PT, lists DI first and has no EN mode; its
			// remaining modes are SI and CO.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			// Value codes are consecutive decimal strings from "0" that match list position, and
			// every value list in this method flags its first entry true and the rest false. This
			// EB limit scale has 27 entries: 0.01 Ω steps up to code "9" (0.10 Ω), 0.10 Ω steps up
			// to code "18" (1.00 Ω), then 1.00 Ω steps up to code "26" (9.00 Ω).
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0.01 Ω", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0.02 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0.03 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "0.04 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "0.05 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "0.06 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "0.07 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "0.08 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("8", "0.09 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("9", "0.10 Ω", false));
			// Worked example: code "10" is the eleventh entry and reads 0.20 Ω, the first step
			// after the 0.01 Ω increments end. Unlike the later limit lists, this one has no None
			// entry.
			modefunctionvalues.Add(new TestModeFunctionValue("10", "0.20 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("11", "0.30 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("12", "0.40 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("13", "0.50 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("14", "0.60 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("15", "0.70 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("16", "0.80 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("17", "0.90 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("18", "1.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("19", "2.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("20", "3.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("21", "4.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("22", "5.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("23", "6.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("24", "7.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("25", "8.00 Ω", false));
			modefunctionvalues.Add(new TestModeFunctionValue("26", "9.00 Ω", false));
			// The LI setting comes first and is the only flagged setting in this list, following
			// the same first-entry-flagged pattern used for values.
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			// CU offers three test currents, codes "0" to "2", with the lowest current first and
			// flagged.
			modefunctionvalues.Add(new TestModeFunctionValue("0", "200 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 A", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "25 A", false));
			modefunctions.Add(new TestModeFunction("CU", Resources.TestCodeTexts.CurrentText, false, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			// TT offers six durations, codes "0" to "5". The identical list is rebuilt as a
			// separate object in nine functions (EB, IN, IP, SL, SP, LE, TL, CC and PO), so
			// changing the available times means editing each copy.
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			// SI and CO receive the same modefunctions list object, so both modes show LI, CU and
			// TT with identical values. Because the next block reassigns modefunctions, its Adds
			// cannot reach this list.
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("EB", Resources.TestCodeTexts.EarthBondText, false, modes));    
        
			// The IN function has three settings: an LI limit, a VO voltage and TT.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0.10 MΩ", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0.30 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0.50 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "2.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "4.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "7.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "10.00 MΩ", false));
			// None is the last limit value, code "8", so the nine-entry list ends one index below
			// its count. The same None-last layout recurs in every later limit list.
			modefunctionvalues.Add(new TestModeFunctionValue("8", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			// VO has two test voltages; code "0" (250 V) is the flagged first entry.
			modefunctionvalues.Add(new TestModeFunctionValue("0", "250 V", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "500 V", false));
			modefunctions.Add(new TestModeFunction("VO", Resources.TestCodeTexts.VoltageText, false, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("IN", Resources.TestCodeTexts.InsulationText, false, modes));    
        
			// IP repeats the IN block's settings and values exactly, but builds separate list
			// objects, so editing one function's values does not change the other's.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0.10 MΩ", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0.30 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0.50 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "2.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "4.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "7.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "10.00 MΩ", false));
			modefunctionvalues.Add(new TestModeFunctionValue("8", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "250 V", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "500 V", false));
			modefunctions.Add(new TestModeFunction("VO", Resources.TestCodeTexts.VoltageText, false, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("IP", Resources.TestCodeTexts.InsulationProbeText, false, modes));    
        
			// SL has only LI and TT settings, with no voltage or current choice. Its limit labels
			// use a comma as decimal separator and run from 0,25 mA to 9,00 mA.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "2,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "3,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "4,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("8", "4,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("9", "5,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("10", "5,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("11", "6,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("12", "7,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("13", "8,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("14", "9,00 mA", false));
			// None sits at code "15", making sixteen entries.
			modefunctionvalues.Add(new TestModeFunctionValue("15", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("SL", Resources.TestCodeTexts.SubleakageText, false, modes));    
        
			// SP uses a shorter scale, ten entries. Ten values run from 0,25 mA up to 3,50 mA,
			// mostly in 0,25 mA or 0,50 mA steps, and None is at code "9".
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "2,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "2,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "3,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("8", "3,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("9", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("SP", Resources.TestCodeTexts.SubleakageProbeText, false, modes));    
        
			// LE repeats the SL limit list entry for entry (0,25 mA to 9,00 mA, None at "15") but
			// as its own list objects.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "2,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "3,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "4,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("8", "4,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("9", "5,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("10", "5,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("11", "6,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("12", "7,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("13", "8,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("14", "9,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("15", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("LE", Resources.TestCodeTexts.LeakageText, false, modes));    
        
			// TL has the shortest leakage scale, seven entries: 0,25 mA to 2,00 mA at codes "0" to
			// "5", and None at "6".
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "2,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("TL", Resources.TestCodeTexts.TouchLeakageText, false, modes));  			    

			// PT is built like VT: EN before DI, both with no settings. The difference is that its
			// top-level flag is false.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("EN", Resources.TestCodeTexts.EnabledText, false, new List<ITestModeFunction>()));
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			_testfunctions.Add(new TestFunction("PT", Resources.TestCodeTexts.PolarityTestText, false, modes));   
        
			// CC has twelve limit entries. The last numeric value is "9,9 mA" at code "10", and
			// None is at "11"; the step sizes here are uneven (for example 2,25 mA at "5").
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0,25 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "0,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0,75 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "1,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "1,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "2,25 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("6", "2,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("7", "3,00 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("8", "3,50 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("9", "5,0 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("10", "9,9 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("11", Resources.TestCodeTexts.NoneText, false));
			modefunctions.Add(new TestModeFunction("LI", Resources.TestCodeTexts.LimitText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			modes.Add(new TestMode("CO", Resources.TestCodeTexts.ContinuousText, false, modefunctions));
			_testfunctions.Add(new TestFunction("CC", Resources.TestCodeTexts.ClampCurrentText, false, modes));
		        
			// RC differs from the other measuring functions: it has no TT or CO, and its modes are
			// DI, SI and AU, where AU carries fewer settings than SI.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "10 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "15 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 mA", false));
			// This setting's code "IN" is the same string as the insulation function's code at the
			// top level; the two sit at different levels of the tree. Here it holds three
			// currents, with 10 mA flagged.
			modefunctions.Add(new TestModeFunction("IN", Resources.TestCodeTexts.IdnText, true, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			// MU has three multiplier choices, with "X½" at code "0" flagged first.
			modefunctionvalues.Add(new TestModeFunctionValue("0", "X½", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "X1", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "X5", false));
			modefunctions.Add(new TestModeFunction("MU", Resources.TestCodeTexts.MultiplicatorText, false, modefunctionvalues));
			modefunctionvalues = new List<ITestModeFunctionValue>();
			// PH has three choices; code "2" carries the combined "0 ° / 180 °" label.
			modefunctionvalues.Add(new TestModeFunctionValue("0", "0 °", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "180 °", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "0 ° / 180 °", false));
			modefunctions.Add(new TestModeFunction("PH", Resources.TestCodeTexts.PhaseText, false, modefunctionvalues));
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			// A new list is assigned after SI is added so that AU's setting does not get appended
			// to SI's list. AU therefore gets only its own IN setting, with a separately built
			// copy of the three current values.
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "10 mA", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "15 mA", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 mA", false));
			modefunctions.Add(new TestModeFunction("IN", Resources.TestCodeTexts.IdnText, true, modefunctionvalues));
			modes.Add(new TestMode("AU", Resources.TestCodeTexts.AutoText, false, modefunctions));
			_testfunctions.Add(new TestFunction("RC", Resources.TestCodeTexts.RCDtText, false, modes)); 
        
			// PO has just DI and SI; SI's only setting is TT.
			modes = new List<ITestMode>();
			modes.Add(new TestMode("DI", Resources.TestCodeTexts.DisabledText, true, new List<ITestModeFunction>()));
			modefunctions = new List<ITestModeFunction>();
			modefunctionvalues = new List<ITestModeFunctionValue>();
			modefunctionvalues.Add(new TestModeFunctionValue("0", "5 s", true));
			modefunctionvalues.Add(new TestModeFunctionValue("1", "10 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("2", "30 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("3", "60 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("4", "120 s", false));
			modefunctionvalues.Add(new TestModeFunctionValue("5", "180 s", false));
			// TT is flagged true here, unlike in the other functions, consistent with the rule of
			// flagging the first setting in each list, since here TT is both first and only.
			modefunctions.Add(new TestModeFunction("TT", Resources.TestCodeTexts.TestTimeText, true, modefunctionvalues)); 
			modes.Add(new TestMode("SI", Resources.TestCodeTexts.SingleText, false, modefunctions));
			// PO is the last and twelfth function added, so it ends _testfunctions.
			_testfunctions.Add(new TestFunction("PO", Resources.TestCodeTexts.PowerText, false, modes));   

        }
     }
}
