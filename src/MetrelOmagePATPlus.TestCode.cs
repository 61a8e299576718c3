/*
 * Encodes the instrument's current test setup as a fixed-width string of 41 characters, one per
 * slot of a string array. The method walks the shared _testfunctions list in a fixed order. It
 * first writes the constant apparatus slots and derives a configuration letter from two flags.
 * Then, for each test function (EB, IN, IP, SL, SP, LE, TL, CC, RC, FU), it records which mode is
 * active and turns the selected option IDs of that mode into slot characters. The locals
 * ActiveTestMode and ActiveItemID are reused by every block, and each block reassigns them before
 * reading them. Any slot that no block fills becomes "0" when the array is joined at the end.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public partial class MetrelOmagePATPlus : MetrelSigmaGT
    {
        /// <summary>
        /// Builds the result by filling TestCodeArray slot by slot from _testfunctions and then
        /// joining the slots in index order. Every lookup matches IDs case-insensitively. Each
        /// named test function (PT, VT, EB, IN, IP, SL, SP, LE, TL, CC, RC, FU) has to be present,
        /// and its active-mode list is read at index 0 with no count check. A Find that matches
        /// nothing returns null, and the chained call on it throws rather than leaving a slot
        /// blank. Only unmatched option IDs inside a switch are absorbed quietly, by leaving their
        /// slot empty.
        /// </summary>
        public override string GetTestCode(List<ITestFunction> ITestFunctions)
        {
            // Forty-one slots, indexes 0 to 40, which become the characters of the result in index
            // order. Slots start as null. A switch that finds no matching ID leaves its slot null,
            // and the join loop at the end writes "0" for it. A new slot needs this size raised,
            // or writing index 41 throws IndexOutOfRangeException.
            string[] TestCodeArray = new string[41];
            // Grown by one character per slot in the final loop, so its finished length equals the
            // array length, 41.
            string TestCodeString = "";

            /* Apparatus */
            TestCodeArray[5] = "0"; /* I_1_analog_integrating + I_j analog current_clamp = S 2 + R 3 = NO apparatus */
            // These apparatus slots (5, 11, 17 and 20 to 23) are constants written regardless of
            // any selection, so they are identical in every code this method returns; editing one
            // here changes every generated code.
            TestCodeArray[11] = "1"; /* U_1_analog_integrating = U 1 = analog integrating*/
            TestCodeArray[17] = "0"; /* T Z_1+Z_j Loop_live + Loop_PEN + Loop_current_clamp V + W + P = NO apparatus */
            TestCodeArray[20] = "4"; /* F I_2+I_3_with_split_core Fast clip x900A + Logg amp probe X+y900A = x900A + X900A*/
            TestCodeArray[21] = "4"; /* G I_4_with_big_x900A_clamp x900A current clamp = x900A current clamp*/
            TestCodeArray[22] = "3"; /* J U_4_analog_DC 0.00V~200V DCmV 0.00A~20.00A DCcurrent 0.00A~199.9A AC_current 0.0AHz ~ 1 kHz = 0.00V~200V DCmV 0.00mA~200.0mA DCcurrent 0.00mA~20.00A acocrruent_0.00kHz ~ 10.00kHz (selectable by range)*/
            TestCodeArray[23] = "0"; /* K U_12_1+U_12_2 600VAC/200VDC 1 kVAC/1 kVDC CAT IV 1000V= 600VAC/200VDC 1 kVAC/1 kVDC CAT IV 1000V 25kHz ~ 10 kHz*/

            /* check eMPAT_Instrument_Configuration */
            bool eMPAT_PT = false;
            // Both flags feed only the slot 0 letter, and their initial false values are always
            // replaced by the if/else checks below.
            bool eMPAT_VT = false;
            // Nothing later in the method changes eMPAT_Hz; its value chooses between the two
            // letter tables for slot 0, H to K for 230 and L to O otherwise.
            int eMPAT_Hz = 230;
            // True only when the first entry of PT's active modes has ID EN in any case; any other
            // first mode gives false. Only index 0 is consulted, so with several active modes the
            // order returned by GetActiveITestModes decides the flag.
            if (_testfunctions.Find(itf => itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
            {
                eMPAT_PT = true;
            }
            else
            {
                eMPAT_PT = false;
            }

            // Same test for VT: the flag is true only if VT's first active mode is EN.
            if (_testfunctions.Find(itf => itf.ID.Equals("VT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
            {
                eMPAT_VT = true;
            }
            else
            {
                eMPAT_VT = false;
            }

            // Slot 0 is one letter chosen from the VT and PT flags. At 230, neither flag gives H,
            // VT only gives I, PT only gives J, and both give K. For example, PT's first active
            // mode EN with VT on some other mode gives eMPAT_PT true and eMPAT_VT false, so J. The
            // four conditions cover every combination of two booleans, so a letter is always
            // written.
            if(eMPAT_Hz == 230)
            {
                if (eMPAT_VT == false && eMPAT_PT == false)
                {
                    TestCodeArray[0] = "H";
                }
                else if (eMPAT_VT == true && eMPAT_PT == false)
                {
                    TestCodeArray[0] = "I";
                }
                else if (eMPAT_VT == false && eMPAT_PT == true)
                {
                    TestCodeArray[0] = "J";
                }
                else if (eMPAT_VT == true && eMPAT_PT == true)
                {
                    TestCodeArray[0] = "K";
                }
            }
            else
            {
                // For any other eMPAT_Hz value, the same four combinations map to L, M, N and O,
                // in the same order as H to K above.
                if (eMPAT_VT == false && eMPAT_PT == false)
                {
                    TestCodeArray[0] = "L";
                }
                else if (eMPAT_VT == true && eMPAT_PT == false)
                {
                    TestCodeArray[0] = "M";
                }
                else if (eMPAT_VT == false && eMPAT_PT == true)
                {
                    TestCodeArray[0] = "N";
                }
                else if (eMPAT_VT == true && eMPAT_PT == true)
                {
                    TestCodeArray[0] = "O";
                }
            }

            /* check Polarity_Test */
            if (_testfunctions.Find(itf => itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("EN", StringComparison.OrdinalIgnoreCase)).TestModeFunctions.Find(itmf => itmf.ID.Equals("TM", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID.Equals("0", StringComparison.OrdinalIgnoreCase))
            {
                // Slot 24 reads the TM setting of PT's EN mode straight from PT's TestModes,
                // whether or not EN is the active mode, so it is written even when slot 0 shows PT
                // as not EN. A first selected value ID of "0" gives "0", and any other ID gives
                // "1". The EN mode and its TM function must exist, since every step of the chain
                // is dereferenced.
                TestCodeArray[24] = "0";
            }
            else
            {
                // Any non-"0" ID, including ones a future table might add, lands here as "1".
                TestCodeArray[24] = "1";
            }

            /* check GEN (S)IGn */
            ITestMode ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 14 records EB's first active mode: DI gives "0", SI "1", CO "2". Any other mode
            // ID writes nothing, so slot 14 comes out "0" just as for DI. The settings below are
            // still read for such a mode, because its ID is not DI.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // When EB is DI, its settings are still taken from a real mode: first the one
                // GetPreviousActiveITestMode reports as previously active.
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                // Falls back to EB's SI mode when there is no previous mode or the previous one
                // was also DI. The null test runs first, so ID is only read from a non-null mode.
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                // After this replacement ActiveTestMode is never DI: it is either a non-DI
                // previous mode or the mode whose ID matched SI. The following guard therefore
                // passes, and slots 1, 2 and 8 are filled from the fallback mode even though slot
                // 14 reports DI. If EB has no SI mode, Find gives null and the guard's ID read
                // throws.
                ActiveTestMode = tmpTestMode;

                // Written after the replacement but from the branch taken, so slot 14 reflects the
                // mode that was actually active, not the fallback.
                TestCodeArray[14] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                // SI needs no fallback; its own settings are read below.
                TestCodeArray[14] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                // CO is encoded here and its settings are read from the CO mode itself below.
                TestCodeArray[14] = "2";
            }

            // Scratch holder for the selected value ID of each setting. Every block assigns it
            // just before its switch reads it, and nested lookups overwrite it, so no value
            // carries over from one setting to the next.
            string ActiveItemID;

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // Range group for the LI selection, set by the switch below and consumed by the CU
                // switch after it, so LI must be processed before slot 2. If LI's ID is outside 0
                // to 26, this stays empty, none of the CU comparisons match, and slot 2 is left
                // for the final "0".
                String applied_bit = ""; /* applied system bit(in MEGGER overflow range)*/

                /* check GEN Live */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Holds the ID of the first selected LI value; only index 0 is used. A null ID
                // skips the switch and leaves both slot 1 and applied_bit unset.
                if (ActiveItemID != null)
                {
                    // Maps the 27 LI IDs onto a digit and a group. IDs 0 to 8 keep their digit
                    // with X10, IDs 9 to 17 give the ID minus 9 with X100, and IDs 18 to 26 give
                    // the ID minus 18 with X1000. For example, "12" gives digit "3" and X100, and
                    // "20" gives "2" and X1000. The digit goes to slot 1; the group only steers
                    // the CU step.
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[1] = "0";
                            applied_bit = "X10";
                            break;
                        case "1":
                            TestCodeArray[1] = "1";
                            applied_bit = "X10";
                            break;
                        case "2":
                            TestCodeArray[1] = "2";
                            applied_bit = "X10";
                            break;
                        case "3":
                            TestCodeArray[1] = "3";
                            applied_bit = "X10";
                            break;
                        case "4":
                            TestCodeArray[1] = "4";
                            applied_bit = "X10";
                            break;
                        case "5":
                            TestCodeArray[1] = "5";
                            applied_bit = "X10";
                            break;
                        case "6":
                            TestCodeArray[1] = "6";
                            applied_bit = "X10";
                            break;
                        case "7":
                            TestCodeArray[1] = "7";
                            applied_bit = "X10";
                            break;
                        case "8":
                            TestCodeArray[1] = "8";
                            applied_bit = "X10";
                            break;
                        // First ID of the second group: the digit restarts at 0 and the group
                        // becomes X100, so slot 1 alone cannot tell "0", "9" and "18" apart; slot
                        // 2 carries the group.
                        case "9":
                            TestCodeArray[1] = "0";
                            applied_bit = "X100";
                            break;
                        case "10":
                            TestCodeArray[1] = "1";
                            applied_bit = "X100";
                            break;
                        case "11":
                            TestCodeArray[1] = "2";
                            applied_bit = "X100";
                            break;
                        case "12":
                            TestCodeArray[1] = "3";
                            applied_bit = "X100";
                            break;
                        case "13":
                            TestCodeArray[1] = "4";
                            applied_bit = "X100";
                            break;
                        case "14":
                            TestCodeArray[1] = "5";
                            applied_bit = "X100";
                            break;
                        case "15":
                            TestCodeArray[1] = "6";
                            applied_bit = "X100";
                            break;
                        case "16":
                            TestCodeArray[1] = "7";
                            applied_bit = "X100";
                            break;
                        case "17":
                            TestCodeArray[1] = "8";
                            applied_bit = "X100";
                            break;
                        // First ID of the third group: the digit restarts at 0 and the group
                        // becomes X1000.
                        case "18":
                            TestCodeArray[1] = "0";
                            applied_bit = "X1000";
                            break;
                        case "19":
                            TestCodeArray[1] = "1";
                            applied_bit = "X1000";
                            break;
                        case "20":
                            TestCodeArray[1] = "2";
                            applied_bit = "X1000";
                            break;
                        case "21":
                            TestCodeArray[1] = "3";
                            applied_bit = "X1000";
                            break;
                        case "22":
                            TestCodeArray[1] = "4";
                            applied_bit = "X1000";
                            break;
                        case "23":
                            TestCodeArray[1] = "5";
                            applied_bit = "X1000";
                            break;
                        case "24":
                            TestCodeArray[1] = "6";
                            applied_bit = "X1000";
                            break;
                        case "25":
                            TestCodeArray[1] = "7";
                            applied_bit = "X1000";
                            break;
                        case "26":
                            TestCodeArray[1] = "8";
                            applied_bit = "X1000";
                            break;
                    }
                }

                /* check GEN Current */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("CU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;

                // Slot 2 combines the CU selection with applied_bit, which is why LI must be
                // decoded first. Each CU ID has three letters, one per group, in X10, X100, X1000
                // order. CU "0" gives 2, 3 or 4, "1" gives B, C or D, and "2" gives F, G or H. For
                // example, LI "20" (X1000) with CU "1" writes "D". A CU ID above 2 leaves the slot
                // empty.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            // With applied_bit X10, for instance from LI "4", CU "0" writes "2".
                            // The comparisons ignore case, and applied_bit is only ever set in
                            // upper case above.
                            if (applied_bit.Equals("X10", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "2";
                            else if (applied_bit.Equals("X100", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "3";
                            else if (applied_bit.Equals("X1000", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "4";
                            break;
                        case "1":    /* current clamp */
                            // Same three groups with the letters B, C and D; an LI in the second
                            // group, such as "9", with this CU ID gives "C".
                            if (applied_bit.Equals("X10", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "B";
                            else if (applied_bit.Equals("X100", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "C";
                            else if (applied_bit.Equals("X1000", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "D";
                            break;
                        case "2":    /* Logg current clamp*/
                            // Same three groups with F, G and H; for example, LI "26" (X1000)
                            // gives "H".
                            if (applied_bit.Equals("X10", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "F";
                            else if (applied_bit.Equals("X100", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "G";
                            else if (applied_bit.Equals("X1000", StringComparison.OrdinalIgnoreCase)) TestCodeArray[2] = "H";
                            break;
                    }
                }

                /* check GEN Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 8 is the TT ID plus one, for IDs 0 to 4 only: "0" gives "1" and "4" gives
                // "5". Since no mapped ID produces "0", a "0" in this slot of the output means TT
                // was null or outside 0 to 4.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[8] = "1";
                            break;
                        case "1":
                            TestCodeArray[8] = "2";
                            break;
                        case "2":
                            TestCodeArray[8] = "3";
                            break;
                        case "3":
                            TestCodeArray[8] = "4";
                            break;
                        case "4":
                            TestCodeArray[8] = "5";
                            break;
                    }
                }
            }

            /* check INT (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 15 records IN's first active mode with the same codes as slot 14 (DI "0", SI
            // "1", CO "2"). A DI mode is again swapped for IN's previous active mode, or for its
            // SI mode, before the INT settings are read.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                // Set after the swap, so the slot still reports DI while the settings come from
                // the fallback.
                TestCodeArray[15] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[15] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[15] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check INT Voltage */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 3 comes from two settings: VO picks the half of the table, and LI picks the
                // position within it. VO "0" maps LI 0 to 10 onto 0 to 9 and then A; VO "1" maps
                // the same LI IDs onto B to L. For example, VO "1" with LI "4" gives "F". A VO ID
                // other than 0 or 1 never reads LI and leaves slot 3 empty.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            // LI is read only after VO has picked the half. It overwrites
                            // ActiveItemID, which no longer matters because the outer switch has
                            // already chosen this case.
                            ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;

                            if (ActiveItemID != null)
                            {
                                switch (ActiveItemID)
                                {
                                    case "0":
                                        TestCodeArray[3] = "0";
                                        break;
                                    case "1":
                                        TestCodeArray[3] = "1";
                                        break;
                                    case "2":
                                        TestCodeArray[3] = "2";
                                        break;
                                    case "3":
                                        TestCodeArray[3] = "3";
                                        break;
                                    case "4":
                                        TestCodeArray[3] = "4";
                                        break;
                                    case "5":
                                        TestCodeArray[3] = "5";
                                        break;
                                    case "6":
                                        TestCodeArray[3] = "6";
                                        break;
                                    case "7":
                                        TestCodeArray[3] = "7";
                                        break;
                                    case "8":
                                        TestCodeArray[3] = "8";
                                        break;
                                    case "9":
                                        TestCodeArray[3] = "9";
                                        break;
                                    case "10":
                                        TestCodeArray[3] = "A";
                                        break;
                                    // LI IDs above 10 fall here and write nothing, so slot 3 ends
                                    // as "0", the same character LI "0" produces in this half.
                                    default:  /* ID is NOT defined */
                                        break;
                                }
                            }
                            break;
                        // Second half: the letter is B plus the LI ID, so LI "0" gives "B" and LI
                        // "10" gives "L", and the two halves never share a character.
                        case "1":
                            ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;

                            if (ActiveItemID != null)
                            {
                                switch (ActiveItemID)
                                {
                                    case "0":
                                        TestCodeArray[3] = "B";
                                        break;
                                    case "1":
                                        TestCodeArray[3] = "C";
                                        break;
                                    case "2":
                                        TestCodeArray[3] = "D";
                                        break;
                                    case "3":
                                        TestCodeArray[3] = "E";
                                        break;
                                    case "4":
                                        TestCodeArray[3] = "F";
                                        break;
                                    case "5":
                                        TestCodeArray[3] = "G";
                                        break;
                                    case "6":
                                        TestCodeArray[3] = "H";
                                        break;
                                    case "7":
                                        TestCodeArray[3] = "I";
                                        break;
                                    case "8":
                                        TestCodeArray[3] = "J";
                                        break;
                                    case "9":
                                        TestCodeArray[3] = "K";
                                        break;
                                    case "10":
                                        TestCodeArray[3] = "L";
                                        break;
                                    default:  /* ID is NOT defined */
                                        break;
                                }
                            }
                            break;
                    }
                }

                /* check INT Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 9 is the TT ID plus one for IDs 0 to 8, giving 1 to 9. A "0" in this slot
                // therefore only appears when TT was null or unmapped.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[9] = "1";
                            break;
                        case "1":
                            TestCodeArray[9] = "2";
                            break;
                        case "2":
                            TestCodeArray[9] = "3";
                            break;
                        case "3":
                            TestCodeArray[9] = "4";
                            break;
                        case "4":
                            TestCodeArray[9] = "5";
                            break;
                        case "5":
                            TestCodeArray[9] = "6";
                            break;
                        case "6":
                            TestCodeArray[9] = "7";
                            break;
                        case "7":
                            TestCodeArray[9] = "8";
                            break;
                        case "8":
                            TestCodeArray[9] = "9";
                            break;
                    }
                }
            }

            /* check IP (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 35 records IP's mode (DI "0", SI "1", CO "2") with the same DI fallback as the
            // EB and IN blocks.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[35] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[35] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[35] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check IP Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 34 is TT plus one for IDs 0 to 8. Here frequency is read before voltage,
                // the reverse of the IN block. The order has no effect, because the two settings
                // write separate slots and each lookup reassigns ActiveItemID.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[34] = "1";
                            break;
                        case "1":
                            TestCodeArray[34] = "2";
                            break;
                        case "2":
                            TestCodeArray[34] = "3";
                            break;
                        case "3":
                            TestCodeArray[34] = "4";
                            break;
                        case "4":
                            TestCodeArray[34] = "5";
                            break;
                        case "5":
                            TestCodeArray[34] = "6";
                            break;
                        case "6":
                            TestCodeArray[34] = "7";
                            break;
                        case "7":
                            TestCodeArray[34] = "8";
                            break;
                        case "8":
                            TestCodeArray[34] = "9";
                            break;
                    }
                }

                /* check IP Voltage */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 33 uses the same two-level table as slot 3: VO "0" with LI 0 to 10 gives 0
                // to 9 and A, and VO "1" gives B to L. For example, VO "0" with LI "10" gives "A".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            // LI is read from IP's mode, not IN's, because ActiveTestMode was
                            // reassigned at the start of the IP block.
                            ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                            if (ActiveItemID != null)
                            {
                                switch (ActiveItemID)
                                {
                                    case "0":
                                        TestCodeArray[33] = "0";
                                        break;
                                    case "1":
                                        TestCodeArray[33] = "1";
                                        break;
                                    case "2":
                                        TestCodeArray[33] = "2";
                                        break;
                                    case "3":
                                        TestCodeArray[33] = "3";
                                        break;
                                    case "4":
                                        TestCodeArray[33] = "4";
                                        break;
                                    case "5":
                                        TestCodeArray[33] = "5";
                                        break;
                                    case "6":
                                        TestCodeArray[33] = "6";
                                        break;
                                    case "7":
                                        TestCodeArray[33] = "7";
                                        break;
                                    case "8":
                                        TestCodeArray[33] = "8";
                                        break;
                                    case "9":
                                        TestCodeArray[33] = "9";
                                        break;
                                    case "10":
                                        TestCodeArray[33] = "A";
                                        break;
                                    default:  /* ID is NOT defined */
                                        break;
                                }
                            }
                            break;
                        case "1":
                            // Same LI read for the second half, whose letters B to L match slot
                            // 3's second half.
                            ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                            if (ActiveItemID != null)
                            {
                                switch (ActiveItemID)
                                {
                                    case "0":
                                        TestCodeArray[33] = "B";
                                        break;
                                    case "1":
                                        TestCodeArray[33] = "C";
                                        break;
                                    case "2":
                                        TestCodeArray[33] = "D";
                                        break;
                                    case "3":
                                        TestCodeArray[33] = "E";
                                        break;
                                    case "4":
                                        TestCodeArray[33] = "F";
                                        break;
                                    case "5":
                                        TestCodeArray[33] = "G";
                                        break;
                                    case "6":
                                        TestCodeArray[33] = "H";
                                        break;
                                    case "7":
                                        TestCodeArray[33] = "I";
                                        break;
                                    case "8":
                                        TestCodeArray[33] = "J";
                                        break;
                                    case "9":
                                        TestCodeArray[33] = "K";
                                        break;
                                    case "10":
                                        TestCodeArray[33] = "L";
                                        break;
                                    default:  /* ID is NOT defined */
                                        break;
                                }
                            }
                            break;
                    }
                }
            }

            /* check SL (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 16 records SL's mode (DI "0", SI "1", CO "2"); when SL is DI, its settings come
            // from the previous or SI mode.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[16] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[16] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[16] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check SL Current */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 4 spells the LI ID as one character: 0 to 9 as digits, then 10 to 16 as A
                // to G. For example, "13" gives "D". IDs above 16 leave the slot at "0",
                // indistinguishable from LI "0".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[4] = "0";
                            break;
                        case "1":
                            TestCodeArray[4] = "1";
                            break;
                        case "2":
                            TestCodeArray[4] = "2";
                            break;
                        case "3":
                            TestCodeArray[4] = "3";
                            break;
                        case "4":
                            TestCodeArray[4] = "4";
                            break;
                        case "5":
                            TestCodeArray[4] = "5";
                            break;
                        case "6":
                            TestCodeArray[4] = "6";
                            break;
                        case "7":
                            TestCodeArray[4] = "7";
                            break;
                        case "8":
                            TestCodeArray[4] = "8";
                            break;
                        case "9":
                            TestCodeArray[4] = "9";
                            break;
                        case "10":
                            TestCodeArray[4] = "A";
                            break;
                        case "11":
                            TestCodeArray[4] = "B";
                            break;
                        case "12":
                            TestCodeArray[4] = "C";
                            break;
                        case "13":
                            TestCodeArray[4] = "D";
                            break;
                        case "14":
                            TestCodeArray[4] = "E";
                            break;
                        case "15":
                            TestCodeArray[4] = "F";
                            break;
                        case "16":
                            TestCodeArray[4] = "G";
                            break;
                    }
                }

                /* check SL Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 10 uses letters: TT IDs 0 to 5 give Q to V, then 6 gives Z, 7 gives X and 8
                // gives Y, exactly as listed. None of these is "0", so a "0" here marks a TT ID
                // that was null or outside 0 to 8.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[10] = "Q";
                            break;
                        case "1":
                            TestCodeArray[10] = "R";
                            break;
                        case "2":
                            TestCodeArray[10] = "S";
                            break;
                        case "3":
                            TestCodeArray[10] = "T";
                            break;
                        case "4":
                            TestCodeArray[10] = "U";
                            break;
                        case "5":
                            TestCodeArray[10] = "V";
                            break;
                        case "6":
                            TestCodeArray[10] = "Z";
                            break;
                        case "7":
                            TestCodeArray[10] = "X";
                            break;
                        case "8":
                            TestCodeArray[10] = "Y";
                            break;
                    }
                }
            }

            /* check SP (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 38 records SP's mode (DI "0", SI "1", CO "2") with the same DI fallback.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[38] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[38] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[38] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check SP Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 37 is TT plus one for IDs 0 to 8, so a "0" in this slot only appears when
                // TT was unmapped.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[37] = "1";
                            break;
                        case "1":
                            TestCodeArray[37] = "2";
                            break;
                        case "2":
                            TestCodeArray[37] = "3";
                            break;
                        case "3":
                            TestCodeArray[37] = "4";
                            break;
                        case "4":
                            TestCodeArray[37] = "5";
                            break;
                        case "5":
                            TestCodeArray[37] = "6";
                            break;
                        case "6":
                            TestCodeArray[37] = "7";
                            break;
                        case "7":
                            TestCodeArray[37] = "8";
                            break;
                        case "8":
                            TestCodeArray[37] = "9";
                            break;
                    }
                }

                /* check SP Current */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 36 uses the same 17-entry table as slot 4: LI 0 to 9 as digits, 10 to 16 as
                // A to G. Here "0" is written for LI "0" and also left for an unmapped ID, so the
                // two cases cannot be told apart in the output.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[36] = "0";
                            break;
                        case "1":
                            TestCodeArray[36] = "1";
                            break;
                        case "2":
                            TestCodeArray[36] = "2";
                            break;
                        case "3":
                            TestCodeArray[36] = "3";
                            break;
                        case "4":
                            TestCodeArray[36] = "4";
                            break;
                        case "5":
                            TestCodeArray[36] = "5";
                            break;
                        case "6":
                            TestCodeArray[36] = "6";
                            break;
                        case "7":
                            TestCodeArray[36] = "7";
                            break;
                        case "8":
                            TestCodeArray[36] = "8";
                            break;
                        case "9":
                            TestCodeArray[36] = "9";
                            break;
                        case "10":
                            TestCodeArray[36] = "A";
                            break;
                        case "11":
                            TestCodeArray[36] = "B";
                            break;
                        case "12":
                            TestCodeArray[36] = "C";
                            break;
                        case "13":
                            TestCodeArray[36] = "D";
                            break;
                        case "14":
                            TestCodeArray[36] = "E";
                            break;
                        case "15":
                            TestCodeArray[36] = "F";
                            break;
                        case "16":
                            TestCodeArray[36] = "G";
                            break;
                    }
                }
            }

            /* check LE (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 18 records LE's mode (DI "0", SI "1", CO "2") with the same DI fallback.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[18] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[18] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[18] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check LE Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 12: TT IDs 0 to 8 become 1 to 9; for example, "8" gives "9".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[12] = "1";
                            break;
                        case "1":
                            TestCodeArray[12] = "2";
                            break;
                        case "2":
                            TestCodeArray[12] = "3";
                            break;
                        case "3":
                            TestCodeArray[12] = "4";
                            break;
                        case "4":
                            TestCodeArray[12] = "5";
                            break;
                        case "5":
                            TestCodeArray[12] = "6";
                            break;
                        case "6":
                            TestCodeArray[12] = "7";
                            break;
                        case "7":
                            TestCodeArray[12] = "8";
                            break;
                        case "8":
                            TestCodeArray[12] = "9";
                            break;
                    }
                }

                /* check LE Current */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 6 takes the same 17-entry LI table as slots 4 and 36; for example, LI "16"
                // gives "G".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[6] = "0";
                            break;
                        case "1":
                            TestCodeArray[6] = "1";
                            break;
                        case "2":
                            TestCodeArray[6] = "2";
                            break;
                        case "3":
                            TestCodeArray[6] = "3";
                            break;
                        case "4":
                            TestCodeArray[6] = "4";
                            break;
                        case "5":
                            TestCodeArray[6] = "5";
                            break;
                        case "6":
                            TestCodeArray[6] = "6";
                            break;
                        case "7":
                            TestCodeArray[6] = "7";
                            break;
                        case "8":
                            TestCodeArray[6] = "8";
                            break;
                        case "9":
                            TestCodeArray[6] = "9";
                            break;
                        case "10":
                            TestCodeArray[6] = "A";
                            break;
                        case "11":
                            TestCodeArray[6] = "B";
                            break;
                        case "12":
                            TestCodeArray[6] = "C";
                            break;
                        case "13":
                            TestCodeArray[6] = "D";
                            break;
                        case "14":
                            TestCodeArray[6] = "E";
                            break;
                        case "15":
                            TestCodeArray[6] = "F";
                            break;
                        case "16":
                            TestCodeArray[6] = "G";
                            break;
                    }
                }
            }

            /* check TL (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 19 records TL's mode (DI "0", SI "1", CO "2") with the same DI fallback.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[19] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[19] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[19] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check TL Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 13: TT IDs 0 to 8 become 1 to 9.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[13] = "1";
                            break;
                        case "1":
                            TestCodeArray[13] = "2";
                            break;
                        case "2":
                            TestCodeArray[13] = "3";
                            break;
                        case "3":
                            TestCodeArray[13] = "4";
                            break;
                        case "4":
                            TestCodeArray[13] = "5";
                            break;
                        case "5":
                            TestCodeArray[13] = "6";
                            break;
                        case "6":
                            TestCodeArray[13] = "7";
                            break;
                        case "7":
                            TestCodeArray[13] = "8";
                            break;
                        case "8":
                            TestCodeArray[13] = "9";
                            break;
                    }
                }

                /* check TL Current */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 7 maps only LI IDs 0 to 7, each to its own digit. An ID of 8 or more leaves
                // the slot empty, so it is encoded as "0", the same character as LI "0".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[7] = "0";
                            break;
                        case "1":
                            TestCodeArray[7] = "1";
                            break;
                        case "2":
                            TestCodeArray[7] = "2";
                            break;
                        case "3":
                            TestCodeArray[7] = "3";
                            break;
                        case "4":
                            TestCodeArray[7] = "4";
                            break;
                        case "5":
                            TestCodeArray[7] = "5";
                            break;
                        case "6":
                            TestCodeArray[7] = "6";
                            break;
                        case "7":
                            TestCodeArray[7] = "7";
                            break;
                    }
                }
            }

            /* check CC (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // Slot 27 records CC's mode (DI "0", SI "1", CO "2") with the same DI fallback.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;
                // Placed right after the swap, with the same effect as in the other blocks: the
                // slot reports DI while CC's settings are read from the fallback.
                TestCodeArray[27] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[27] = "1";
            }
            else if (ActiveTestMode.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[27] = "2";
            }

            /* Start Testing */
            if (!ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                /* check CC Frequency */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 26: TT IDs 0 to 8 become 1 to 9.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[26] = "1";
                            break;
                        case "1":
                            TestCodeArray[26] = "2";
                            break;
                        case "2":
                            TestCodeArray[26] = "3";
                            break;
                        case "3":
                            TestCodeArray[26] = "4";
                            break;
                        case "4":
                            TestCodeArray[26] = "5";
                            break;
                        case "5":
                            TestCodeArray[26] = "6";
                            break;
                        case "6":
                            TestCodeArray[26] = "7";
                            break;
                        case "7":
                            TestCodeArray[26] = "8";
                            break;
                        case "8":
                            TestCodeArray[26] = "9";
                            break;
                    }
                }

                /* check CC Current */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 25 takes LI IDs 0 to 11 as 0 to 9, then A and B; for example, "11" gives
                // "B". IDs above 11 leave the slot at "0".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[25] = "0";
                            break;
                        case "1":
                            TestCodeArray[25] = "1";
                            break;
                        case "2":
                            TestCodeArray[25] = "2";
                            break;
                        case "3":
                            TestCodeArray[25] = "3";
                            break;
                        case "4":
                            TestCodeArray[25] = "4";
                            break;
                        case "5":
                            TestCodeArray[25] = "5";
                            break;
                        case "6":
                            TestCodeArray[25] = "6";
                            break;
                        case "7":
                            TestCodeArray[25] = "7";
                            break;
                        case "8":
                            TestCodeArray[25] = "8";
                            break;
                        case "9":
                            TestCodeArray[25] = "9";
                            break;
                        case "10":
                            TestCodeArray[25] = "A";
                            break;
                        case "11":
                            TestCodeArray[25] = "B";
                            break;
                    }
                }
            }

            /* check RC (S)I(A)gn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // RC's modes differ from the other functions: DI gives slot 31 "0", SI "1" and AU "2".
            // There is no CO case, so CO or any other mode leaves slot 31 at "0". DI is swapped
            // for the previous active mode or SI, as before.
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[31] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[31] = "1";
            }
            else if (ActiveTestMode.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[31] = "2";
            }

            /* Start Testing */
            if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                /* check RC SI Phases */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // RC's settings are read only when the resolved mode is SI or AU; any other mode,
                // including one reached through the DI fallback, leaves slots 28 to 30 and 32
                // empty. In SI, all four settings come from the SI mode itself. Slot 30 takes PH
                // IDs 0 to 2 as the same digit.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[30] = "0";
                            break;
                        case "1":
                            TestCodeArray[30] = "1";
                            break;
                        case "2":
                            TestCodeArray[30] = "2";
                            break;
                    }
                }

                /* check RC SI Mains */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 29 takes MU IDs 0 to 2 as digits. As in the other RC settings, the digit
                // equals the ID, so "0" is both a real choice and the unset value.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[29] = "0";
                            break;
                        case "1":
                            TestCodeArray[29] = "1";
                            break;
                        case "2":
                            TestCodeArray[29] = "2";
                            break;
                    }
                }

                /* check RC SI In-Line Resistance */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 28 comes from the IN setting inside RC's mode. That setting is one of RC's
                // TestModeFunctions, separate from the IN test function looked up earlier.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[28] = "0";
                            break;
                        case "1":
                            TestCodeArray[28] = "1";
                            break;
                        case "2":
                            TestCodeArray[28] = "2";
                            break;
                    }
                }

                /* check RC SI Tolerance */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 32 has two values only, TN "0" or "1"; any other ID leaves the default "0".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[32] = "0";
                            break;
                        case "1":
                            TestCodeArray[32] = "1";
                            break;
                    }
                }
            }
            else if (ActiveTestMode.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                /* check RC AU In-Line Resistance */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // In AU, only the in-line setting is taken from the AU mode itself, using the same
                // 0 to 2 mapping into slot 28.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[28] = "0";
                            break;
                        case "1":
                            TestCodeArray[28] = "1";
                            break;
                        case "2":
                            TestCodeArray[28] = "2";
                            break;
                    }
                }

                /* check RC SI Mains */
                ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                // The statement above points ActiveTestMode at RC's SI mode, so MU, PH and TN
                // below are read from SI's settings even while AU is active. RC must have an SI
                // mode, or this line throws. The reassignment does not leak, because the FU block
                // sets ActiveTestMode afresh.
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[29] = "0";
                            break;
                        case "1":
                            TestCodeArray[29] = "1";
                            break;
                        case "2":
                            TestCodeArray[29] = "2";
                            break;
                    }
                }

                /* check RC SI Phases */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 30 from SI's PH, with the same mapping as in the SI branch; for example, PH
                // "2" gives "2".
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[30] = "0";
                            break;
                        case "1":
                            TestCodeArray[30] = "1";
                            break;
                        case "2":
                            TestCodeArray[30] = "2";
                            break;
                    }
                }

                /* check RC SI Tolerance */
                ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                // Slot 32 from SI's TN. Both branches write the same four slots, so switching RC
                // between SI and AU changes only slot 31 and, when the two modes' in-line settings
                // differ, slot 28.
                if (ActiveItemID != null)
                {
                    switch (ActiveItemID)
                    {
                        case "0":
                            TestCodeArray[32] = "0";
                            break;
                        case "1":
                            TestCodeArray[32] = "1";
                            break;
                    }
                }
            }

            /* check FU (S)IGn */
            ActiveTestMode = _testfunctions.Find(itf => itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0];
            // FU has only DI and SI cases: slot 40 gets "0" or "1", and any other mode leaves it
            // at "0".
            if (ActiveTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase)).GetPreviousActiveITestMode();
                if (tmpTestMode == null || tmpTestMode.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    tmpTestMode = _testfunctions.Find(itf => itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
                ActiveTestMode = tmpTestMode;

                TestCodeArray[40] = "0";
            }
            else if (ActiveTestMode.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                TestCodeArray[40] = "1";
            }

            /* check FU Frequency */
            ActiveItemID = ActiveTestMode.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
            // No DI guard surrounds this read, so it runs for whatever mode was resolved above,
            // and that mode must have a TT function. Slot 39 is TT plus one for IDs 0 to 8; for
            // example, "3" gives "4".
            if (ActiveItemID != null)
            {
                switch (ActiveItemID)
                {
                    case "0":
                        TestCodeArray[39] = "1";
                        break;
                    case "1":
                        TestCodeArray[39] = "2";
                        break;
                    case "2":
                        TestCodeArray[39] = "3";
                        break;
                    case "3":
                        TestCodeArray[39] = "4";
                        break;
                    case "4":
                        TestCodeArray[39] = "5";
                        break;
                    case "5":
                        TestCodeArray[39] = "6";
                        break;
                    case "6":
                        TestCodeArray[39] = "7";
                        break;
                    case "7":
                        TestCodeArray[39] = "8";
                        break;
                    case "8":
                        TestCodeArray[39] = "9";
                        break;
                }
            }

            // Joins all 41 slots in index order, so slot 0's configuration letter leads the code
            // and FU's slot 40 ends it.
            for (int i = 0; i < TestCodeArray.Length; i++)
            {
                // Null means no block wrote the slot. Null and empty both become "0", so every
                // slot contributes exactly one character.
                if (TestCodeArray[i] == null || TestCodeArray[i] == "")
                {
                    TestCodeString += "0";
                }
                else
                {
                    // Each value assigned above is a single character, which keeps the result at
                    // one character per slot.
                    TestCodeString += TestCodeArray[i];
                }
            }
            // The string is always 41 characters long, and its position i holds slot i, so the
            // slot numbers used throughout the method index the returned code directly.
            return TestCodeString;
        }    
    }
}
