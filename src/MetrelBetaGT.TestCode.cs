/*
 * Converts between the test settings held in _testfunctions and a fixed-length code string with
 * one character per position. GetTestCode takes, for each test function, its first active mode and
 * the active values of that mode's functions, and writes each into its own position of a 36-entry
 * array. It then joins the array, writing "0" for any position left unset. SetValuesForTestCode
 * and SetValuesForLongTestCode walk the positions the other way and activate modes and values
 * through three shared helpers; the long form reads a 41-character layout with wider value ranges,
 * and also sets PT's TM value and the FU function. Both directions treat a disabled ("DI")
 * function alike: its values are read from, and written to, the mode used before it was disabled,
 * or else "SI". Most lookups by ID are dereferenced at once, so the functions, modes and mode
 * functions named here must exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Selvivo.Instruments
{
    public partial class MetrelBetaGT : Instrument, ITestFunctions, IDownloadTestCode, IUploadResult, IDetectDevice, IDownloadMeasurements, IDeleteMeasurements, IDownloadMeasurementsRS232
    {
        /// <summary>
        /// Builds the code by filling the code array one test function at a time from
        /// _testfunctions. Each position is written by exactly one block, so the blocks could run
        /// in any order; only position 0 draws on two functions, PT and VT. Every character written
        /// comes from a small fixed set per position, which is what lets SetValuesForTestCode map
        /// each character straight back to a mode or value index.
        /// </summary>
        public virtual string GetTestCode(List<ITestFunction> ITestFunctions)
        {

            // One entry per character of the result. An entry left null, because no case matched
            // the active mode or value ID, comes out as "0" in the joining loop at the end.
            string[] code = new string[36];
            string chaine = "";
            // Positions 5, 11, 17 and 20 hold fixed characters. No later step writes them, and
            // neither SetValues method reads them back.
            code[5] = "0";
            code[11] = "1";
            code[17] = "0";
            code[20] = "0";




            // PE and NEUTRE together choose the letter at position 0. Each is true only when the
            // first active mode of its function has the ID "EN"; any other mode ID counts as not
            // enabled.
            bool NEUTRE = false;
            bool PE = false;
            // Fixed at 230 here, so the first branch below runs and position 0 is one of "H" to
            // "K".
            int TABomb = 230;

            // Requires a test function "PT" with at least one active mode, since Find and the [0]
            // index are dereferenced without a check; only the first active mode is looked at.
            if (_testfunctions.Find(itf => itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
            {
                NEUTRE = true;
            }
            else
            {
                NEUTRE = false;
            }
            // VT sets PE in the same way that PT sets NEUTRE.
            if (_testfunctions.Find(itf => itf.ID.Equals("VT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
            {
                PE = true;
            }
            else
            {
                PE = false;
            }
            // Position 0 counts PE as one and NEUTRE as two above the base letter: neither gives
            // "H", PE alone "I", NEUTRE alone "J", both "K". SetValuesForTestCode reverses this
            // with index % 2 for VT and index / 2 for PT; for example "J" has index 2, so VT gets
            // "DI" and PT gets "EN".
            if (TABomb == 230)
            {
                if (PE == false && NEUTRE == false)
                {
                    code[0] = "H";
                }
                else if (PE == true && NEUTRE == false)
                {
                    code[0] = "I";
                }
                else if (PE == false & NEUTRE == true)
                {
                    code[0] = "J";
                }
                else if (PE == true & NEUTRE == true)
                {
                    code[0] = "K";
                }
            }
            else
            {
                // The second set, "L" to "O", follows the same order. SetValuesForTestCode maps
                // these letters to the same VT and PT settings as "H" to "K".
                if (PE == false && NEUTRE == false)
                {
                    code[0] = "L";
                }
                else if (PE == true && NEUTRE == false)
                {
                    code[0] = "M";
                }
                else if (PE == false & NEUTRE == true)
                {
                    code[0] = "N";
                }
                else if (PE == true & NEUTRE == true)
                {
                    code[0] = "O";
                }
            }

            // Each function block below follows one pattern. It takes the first active mode and
            // writes its state to one position ("0" for DI, "1" for SI, "2" for CO), then encodes
            // the active values of that mode's functions into further positions. A mode ID that
            // matches none of the three leaves the state position null, so it reads "0", but the
            // values of that mode are still encoded.
            ITestFunction IT = _testfunctions.Find(itf => itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase));
            ITestMode IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // A disabled function still has its values encoded. They come from the mode used
                // before it was disabled or, when there is none or it was also "DI", from the "SI"
                // mode. SetTestModeForTestCode applies the same fallback, so both directions read
                // and write the values in one place.
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    // Requires an "SI" mode whenever this fallback is taken; a null here would
                    // throw at the next ID check.
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[14] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                // SI and CO are encoded as 1 and 2, matching the order "DI", "SI", "CO" in which
                // SetValuesForTestCode passes the modes to SetTestModeForTestCode. The character
                // minus '0' is then the index.
                code[14] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[14] = "2";
            }

            // From here on, IM is the mode whose values are encoded: the active mode or, for a
            // disabled function, the substitute chosen above.
            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string IDMultiple = "";
                // LI values "0" to "26" split into a digit and a range. The digit at position 1 is
                // the ID modulo 9, and the range is "X10" for 0 to 8, "X100" for 9 to 17 and
                // "X1000" for 18 to 26. For example "13" gives digit "4" and range "X100". Any
                // other ID leaves position 1 null and IDMultiple empty, so position 2 is not set
                // either.
                string ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    // Cases "0" to "8": the digit equals the ID and the range is X10.
                    case "0":
                        code[1] = "0";
                        IDMultiple = "X10";
                        break;
                    case "1":
                        code[1] = "1";
                        IDMultiple = "X10";
                        break;

                    case "2":
                        code[1] = "2";
                        IDMultiple = "X10";
                        break;

                    case "3":
                        code[1] = "3";
                        IDMultiple = "X10";
                        break;

                    case "4":
                        code[1] = "4";
                        IDMultiple = "X10";
                        break;

                    case "5":
                        code[1] = "5";
                        IDMultiple = "X10";
                        break;

                    case "6":
                        code[1] = "6";
                        IDMultiple = "X10";
                        break;

                    case "7":
                        code[1] = "7";
                        IDMultiple = "X10";
                        break;

                    case "8":
                        code[1] = "8";
                        IDMultiple = "X10";
                        break;

                    case "9":
                        // The digits restart at "0" in each range, so position 1 alone cannot tell
                        // "0", "9" and "18" apart; position 2 carries the range.
                        code[1] = "0";
                        IDMultiple = "X100";
                        break;

                    case "10":
                        code[1] = "1";
                        IDMultiple = "X100";
                        break;

                    case "11":
                        code[1] = "2";
                        IDMultiple = "X100";
                        break;

                    case "12":
                        code[1] = "3";
                        IDMultiple = "X100";
                        break;

                    case "13":
                        code[1] = "4";
                        IDMultiple = "X100";
                        break;

                    case "14":
                        code[1] = "5";
                        IDMultiple = "X100";
                        break;

                    case "15":
                        code[1] = "6";
                        IDMultiple = "X100";
                        break;

                    case "16":
                        code[1] = "7";
                        IDMultiple = "X100";
                        break;

                    case "17":
                        code[1] = "8";
                        IDMultiple = "X100";
                        break;

                    // Cases "18" to "26": the third range, where the digit is the ID minus 18.
                    case "18":
                        code[1] = "0";
                        IDMultiple = "X1000";
                        break;

                    case "19":
                        code[1] = "1";
                        IDMultiple = "X1000";
                        break;

                    case "20":
                        code[1] = "2";
                        IDMultiple = "X1000";
                        break;

                    case "21":
                        code[1] = "3";
                        IDMultiple = "X1000";
                        break;

                    case "22":
                        code[1] = "4";
                        IDMultiple = "X1000";
                        break;

                    case "23":
                        code[1] = "5";
                        IDMultiple = "X1000";
                        break;

                    case "24":
                        code[1] = "6";
                        IDMultiple = "X1000";
                        break;

                    case "25":
                        code[1] = "7";
                        IDMultiple = "X1000";
                        break;

                    case "26":
                        code[1] = "8";
                        IDMultiple = "X1000";
                        break;

                    // An ID above "26", or one that is not a number, matches nothing here.
                    default:
                        break;
                }

                // Position 2 combines the CU value with the range found above. CU "0" gives "2",
                // "3" or "4", CU "1" gives "B", "C" or "D", and CU "2" gives "F", "G" or "H", for
                // X10, X100 and X1000 in that order. CU "1" with LI "13" gives "C". An unknown CU,
                // or an empty range, leaves position 2 null.
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("CU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        // The checks ignore case, but IDMultiple only ever holds one of the three
                        // values set above or the empty string.
                        if (IDMultiple.Equals("X10", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "2";
                        }
                        else if (IDMultiple.Equals("X100", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "3";
                        }
                        else if (IDMultiple.Equals("X1000", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "4";
                        }
                        break;

                    case "1":
                        if (IDMultiple.Equals("X10", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "B";
                        }
                        else if (IDMultiple.Equals("X100", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "C";
                        }
                        else if (IDMultiple.Equals("X1000", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "D";
                        }
                        break;

                    case "2":
                        if (IDMultiple.Equals("X10", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "F";
                        }
                        else if (IDMultiple.Equals("X100", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "G";
                        }
                        else if (IDMultiple.Equals("X1000", StringComparison.OrdinalIgnoreCase))
                        {
                            code[2] = "H";
                        }
                        break;

                    default:
                        break;
                }

                // TT values "0" to "5" are written one higher, as "1" to "6", so a "0" at this
                // position means no known value. SetValuesForTestCode reads it back with
                // "123456".IndexOf, which gives -1 for "0" and leaves TT as it was.
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[8] = "1";
                        break;
                    case "1":
                        code[8] = "2";
                        break;
                    case "2":
                        code[8] = "3";
                        break;
                    case "3":
                        code[8] = "4";
                        break;
                    case "4":
                        code[8] = "5";
                        break;
                    case "5":
                        code[8] = "6";
                        break;
                    default:
                        break;
                }
            }

            // IN repeats the same state pattern, at position 15; its values go to positions 3 and
            // 9.
            IT = _testfunctions.Find(itf => itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[15] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[15] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[15] = "2";
            }
            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // VO chooses which half of the character set position 3 uses. With VO "0", LI "0"
                // to "8" becomes "0" to "8"; with VO "1", the same LI values become "9" to "H".
                // For example VO "1" with LI "3" gives "C". LI is looked up inside each VO case,
                // so with an unknown VO no LI lookup happens and position 3 stays null.
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID; switch (ID)

                {
                    case "0":
                        // Same function name as EB's LI, but here only nine values per voltage are
                        // encoded; any higher ID leaves position 3 null.
                        ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                        switch (ID)
                        {
                            case "0":
                                code[3] = "0";
                                break;
                            case "1":
                                code[3] = "1";
                                break;
                            case "2":
                                code[3] = "2";
                                break;
                            case "3":
                                code[3] = "3";
                                break;
                            case "4":
                                code[3] = "4";
                                break;
                            case "5":
                                code[3] = "5";
                                break;
                            case "6":
                                code[3] = "6";
                                break;
                            case "7":
                                code[3] = "7";
                                break;
                            case "8":
                                code[3] = "8";
                                break;
                            default:
                                break;
                        }
                        break;
                    case "1":

                        ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                        switch (ID)
                        {
                            case "0":
                                // Continues where the VO "0" set ended: "9", then the letters "A"
                                // to "H", giving 18 characters for the two voltages together.
                                code[3] = "9";
                                break;
                            case "1":
                                code[3] = "A";
                                break;
                            case "2":
                                code[3] = "B";
                                break;
                            case "3":
                                code[3] = "C";
                                break;
                            case "4":
                                code[3] = "D";
                                break;
                            case "5":
                                code[3] = "E";
                                break;
                            case "6":
                                code[3] = "F";
                                break;
                            case "7":
                                code[3] = "G";
                                break;
                            case "8":
                                code[3] = "H";
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                // TT goes to position 9, shifted by one as in the EB block.
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID; switch (ID)
                {
                    case "0":
                        code[9] = "1";
                        break;
                    case "1":
                        code[9] = "2";
                        break;
                    case "2":
                        code[9] = "3";
                        break;
                    case "3":
                        code[9] = "4";
                        break;
                    case "4":
                        code[9] = "5";
                        break;
                    case "5":
                        code[9] = "6";
                        break;
                    default:
                        break;
                }
            }



            // IP uses the same encoding as IN but at other positions: state at 26, TT at 25, and
            // voltage with limit at 24.
            IT = _testfunctions.Find(itf => itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[26] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[26] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[26] = "2";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // TT is read before VO here. The order does not matter, because each writes its
                // own position.
                String ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID; switch (ID)

                {
                    case "0":
                        code[25] = "1";
                        break;
                    case "1":
                        code[25] = "2";
                        break;
                    case "2":
                        code[25] = "3";
                        break;
                    case "3":
                        code[25] = "4";
                        break;
                    case "4":
                        code[25] = "5";
                        break;
                    case "5":
                        code[25] = "6";
                        break;
                    default:
                        break;
                }

                // Same VO and LI packing as for IN: VO "0" with LI "5" gives "5", and VO "1" with
                // LI "5" gives "E".
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                        switch (ID)
                        {
                            case "0":
                                code[24] = "0";
                                break;
                            case "1":
                                code[24] = "1";
                                break;
                            case "2":
                                code[24] = "2";
                                break;
                            case "3":
                                code[24] = "3";
                                break;
                            case "4":
                                code[24] = "4";
                                break;
                            case "5":
                                code[24] = "5";
                                break;
                            case "6":
                                code[24] = "6";
                                break;
                            case "7":
                                code[24] = "7";
                                break;
                            case "8":
                                code[24] = "8";
                                break;
                            default:
                                break;
                        }
                        break;
                    case "1":
                        ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                        switch (ID)
                        {
                            case "0":
                                code[24] = "9";
                                break;
                            case "1":
                                code[24] = "A";
                                break;
                            case "2":
                                code[24] = "B";
                                break;
                            case "3":
                                code[24] = "C";
                                break;
                            case "4":
                                code[24] = "D";
                                break;
                            case "5":
                                code[24] = "E";
                                break;
                            case "6":
                                code[24] = "F";
                                break;
                            case "7":
                                code[24] = "G";
                                break;
                            case "8":
                                code[24] = "H";
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }


            // SL stores its state at 16, a limit from "0" to "15" written as one hexadecimal digit
            // at 4, and TT at 10.
            IT = _testfunctions.Find(itf => itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[16] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[16] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[16] = "2";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // LI "10" to "15" become "A" to "F", so each value fits in one character; any
                // higher ID leaves position 4 null.
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[4] = "0";
                        break;
                    case "1":
                        code[4] = "1";
                        break;
                    case "2":
                        code[4] = "2";
                        break;
                    case "3":
                        code[4] = "3";
                        break;
                    case "4":
                        code[4] = "4";
                        break;
                    case "5":
                        code[4] = "5";
                        break;
                    case "6":
                        code[4] = "6";
                        break;
                    case "7":
                        code[4] = "7";
                        break;
                    case "8":
                        code[4] = "8";
                        break;
                    case "9":
                        code[4] = "9";
                        break;
                    case "10":
                        code[4] = "A";
                        break;
                    case "11":
                        code[4] = "B";
                        break;
                    case "12":
                        code[4] = "C";
                        break;
                    case "13":
                        code[4] = "D";
                        break;
                    case "14":
                        code[4] = "E";
                        break;
                    case "15":
                        code[4] = "F";
                        break;
                    default:
                        break;
                }
                // TT goes to position 10, again written one higher than the value ID.
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID; switch (ID)
                {
                    case "0":
                        code[10] = "1";
                        break;
                    case "1":
                        code[10] = "2";
                        break;
                    case "2":
                        code[10] = "3";
                        break;
                    case "3":
                        code[10] = "4";
                        break;
                    case "4":
                        code[10] = "5";
                        break;
                    case "5":
                        code[10] = "6";
                        break;
                    default:
                        break;
                }
            }


            // SP stores its state at 29, TT at 28, and LI "0" to "9" as the digit itself at 27.
            IT = _testfunctions.Find(itf => itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[29] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[29] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[29] = "2";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[28] = "1";
                        break;
                    case "1":
                        code[28] = "2";
                        break;
                    case "2":
                        code[28] = "3";
                        break;
                    case "3":
                        code[28] = "4";
                        break;
                    case "4":
                        code[28] = "5";
                        break;
                    case "5":
                        code[28] = "6";
                        break;
                    default:
                        break;
                }
                // LI is written as its own digit; an ID of "10" or more matches no case and leaves
                // position 27 null.
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[27] = "0";
                        break;
                    case "1":
                        code[27] = "1";
                        break;
                    case "2":
                        code[27] = "2";
                        break;
                    case "3":
                        code[27] = "3";
                        break;
                    case "4":
                        code[27] = "4";
                        break;
                    case "5":
                        code[27] = "5";
                        break;
                    case "6":
                        code[27] = "6";
                        break;
                    case "7":
                        code[27] = "7";
                        break;
                    case "8":
                        code[27] = "8";
                        break;
                    case "9":
                        code[27] = "9";
                        break;
                    default:
                        break;
                }
            }


            // LE stores its state at 18, TT at 12, and LI "0" to "15" as a hexadecimal digit at 6.
            IT = _testfunctions.Find(itf => itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[18] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[18] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[18] = "2";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[12] = "1";
                        break;
                    case "1":
                        code[12] = "2";
                        break;
                    case "2":
                        code[12] = "3";
                        break;
                    case "3":
                        code[12] = "4";
                        break;
                    case "4":
                        code[12] = "5";
                        break;
                    case "5":
                        code[12] = "6";
                        break;
                    default:
                        break;
                }
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[6] = "0";
                        break;
                    case "1":
                        code[6] = "1";
                        break;
                    case "2":
                        code[6] = "2";
                        break;
                    case "3":
                        code[6] = "3";
                        break;
                    case "4":
                        code[6] = "4";
                        break;
                    case "5":
                        code[6] = "5";
                        break;
                    case "6":
                        code[6] = "6";
                        break;
                    case "7":
                        code[6] = "7";
                        break;
                    case "8":
                        code[6] = "8";
                        break;
                    case "9":
                        code[6] = "9";
                        break;
                    case "10":
                        code[6] = "A";
                        break;
                    case "11":
                        code[6] = "B";
                        break;
                    case "12":
                        code[6] = "C";
                        break;
                    case "13":
                        code[6] = "D";
                        break;
                    case "14":
                        code[6] = "E";
                        break;
                    case "15":
                        code[6] = "F";
                        break;
                    default:
                        break;
                }
            }



            // TL stores its state at 19, TT at 13, and LI "0" to "6" at 7; a higher LI ID leaves
            // position 7 null.
            IT = _testfunctions.Find(itf => itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[19] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[19] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[19] = "2";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[13] = "1";
                        break;
                    case "1":
                        code[13] = "2";
                        break;
                    case "2":
                        code[13] = "3";
                        break;
                    case "3":
                        code[13] = "4";
                        break;
                    case "4":
                        code[13] = "5";
                        break;
                    case "5":
                        code[13] = "6";
                        break;
                    default:
                        break;
                }
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[7] = "0";
                        break;
                    case "1":
                        code[7] = "1";
                        break;
                    case "2":
                        code[7] = "2";
                        break;
                    case "3":
                        code[7] = "3";
                        break;
                    case "4":
                        code[7] = "4";
                        break;
                    case "5":
                        code[7] = "5";
                        break;
                    case "6":
                        code[7] = "6";
                        break;
                    default:
                        break;
                }
            }



            // CC stores its state at 23, TT at 22, and LI "0" to "11" at 21, with "10" and "11"
            // written as "A" and "B".
            IT = _testfunctions.Find(itf => itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[23] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[23] = "1";
            }
            else if (IM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                code[23] = "2";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[22] = "1";
                        break;
                    case "1":
                        code[22] = "2";
                        break;
                    case "2":
                        code[22] = "3";
                        break;
                    case "3":
                        code[22] = "4";
                        break;
                    case "4":
                        code[22] = "5";
                        break;
                    case "5":
                        code[22] = "6";
                        break;
                    default:
                        break;
                }
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[21] = "0";
                        break;
                    case "1":
                        code[21] = "1";
                        break;
                    case "2":
                        code[21] = "2";
                        break;
                    case "3":
                        code[21] = "3";
                        break;
                    case "4":
                        code[21] = "4";
                        break;
                    case "5":
                        code[21] = "5";
                        break;
                    case "6":
                        code[21] = "6";
                        break;
                    case "7":
                        code[21] = "7";
                        break;
                    case "8":
                        code[21] = "8";
                        break;
                    case "9":
                        code[21] = "9";
                        break;
                    case "10":
                        code[21] = "A";
                        break;
                    case "11":
                        code[21] = "B";
                        break;
                    default:
                        break;
                }
            }

            // RC has the mode AU where other functions have CO, so position 35 is "2" for AU. Its
            // values go to positions 32 (IN), 33 (MU) and 34 (PH).
            IT = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[35] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[35] = "1";
            }
            else if (IM.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                code[35] = "2";
            }

            // Only a mode with ID "SI" or "AU" gets its values encoded; any other mode leaves
            // positions 32 to 34 null, so they read "0". With SI, all three values come from SI
            // itself.
            if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[34] = "0";
                        break;
                    case "1":
                        code[34] = "1";
                        break;
                    case "2":
                        code[34] = "2";
                        break;
                    default:
                        break;
                }
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[33] = "0";
                        break;
                    case "1":
                        code[33] = "1";
                        break;
                    case "2":
                        code[33] = "2";
                        break;
                    default:
                        break;
                }
                // This IN is a function of the RC mode, not the IN test function handled earlier.
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[32] = "0";
                        break;
                    case "1":
                        code[32] = "1";
                        break;
                    case "2":
                        code[32] = "2";
                        break;
                    default:
                        break;
                }
            }
            else if (IM.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                // AU supplies only IN. MU and PH are read from RC's SI mode instead, so in both
                // cases positions 33 and 34 come from SI.
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[32] = "0";
                        break;
                    case "1":
                        code[32] = "1";
                        break;
                    case "2":
                        code[32] = "2";
                        break;
                    default:
                        break;
                }
                // Requires RC to have an "SI" mode even while AU is active. SetValuesForTestCode
                // writes MU and PH to the same SI mode.
                IM = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[33] = "0";
                        break;
                    case "1":
                        code[33] = "1";
                        break;
                    case "2":
                        code[33] = "2";
                        break;
                    default:
                        break;
                }
                ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[34] = "0";
                        break;
                    case "1":
                        code[34] = "1";
                        break;
                    case "2":
                        code[34] = "2";
                        break;
                    default:
                        break;
                }
            }


            // PO has only DI and SI here. Any other active mode leaves position 31 null so it
            // reads "0", although that mode's TT value is still encoded at 30.
            IT = _testfunctions.Find(itf => itf.ID.Equals("PO", StringComparison.OrdinalIgnoreCase));
            IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                ITestMode IMPrec = IT.GetPreviousActiveITestMode();
                if (IMPrec == null || IMPrec.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IMPrec = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }

                IM = IMPrec;
                code[31] = "0";
            }
            else if (IM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                code[31] = "1";
            }

            if (!IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                var ID = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase)).GetActiveITestModeFunctionValues()[0].ID;
                switch (ID)
                {
                    case "0":
                        code[30] = "1";
                        break;
                    case "1":
                        code[30] = "2";
                        break;
                    case "2":
                        code[30] = "3";
                        break;
                    case "3":
                        code[30] = "4";
                        break;
                    case "4":
                        code[30] = "5";
                        break;
                    case "5":
                        code[30] = "6";
                        break;
                    default:
                        break;
                }
            }


            // Joins the entries in order. Every assigned entry is one character, so the result has
            // 36 characters, with unset entries written as "0".
            for (int i = 0; i < code.Length; i++)
            {
                // Null and empty entries both become "0", which keeps exactly one character per
                // position.
                if (code[i] == null || code[i] == "")
                {
                    chaine += "0";
                }
                else
                {
                    chaine += code[i];
                }


            }

            return chaine;
        }

        /// <summary>
        /// The reverse of GetTestCode: reads the 36-character code slot by slot and sets the
        /// matching modes and values active in _testfunctions, so that GetTestCode afterwards gives
        /// the same code. A character GetTestCode never writes at a slot leaves that setting as it
        /// is. As in GetTestCode, the values of a disabled function go to the mode used before it
        /// was disabled, or to "SI".
        /// </summary>
        public virtual void SetValuesForTestCode(string testcode)
        {
            // Position 0: "H".."K" (or "L".."O"), VT enabled adds one, PT enabled adds two.
            int i = "HIJKLMNO".IndexOf(testcode[0]) % 4;
            // The % operator in C# keeps the sign, so a character outside "HIJKLMNO" gives -1 % 4
            // = -1, and neither VT nor PT changes. Otherwise i is 0 to 3; "M" sits at index 5, and
            // 5 % 4 = 1, which enables VT and disables PT, the same as "I".
            if (i >= 0)
            {
                // Index 0 selects "DI" and index 1 selects "EN" from the modes passed. The
                // returned mode is not needed here, because PT and VT carry no values in this
                // code.
                SetTestModeForTestCode("VT", i % 2, "DI", "EN");
                SetTestModeForTestCode("PT", i / 2, "DI", "EN");
            }

            // Subtracting '0' turns the state character back into 0, 1 or 2 for DI, SI or CO. Any
            // other character falls outside the list (for example 'A' gives 17) and keeps the
            // current mode. The returned mode is where the values below are written, matching the
            // mode GetTestCode reads them from. The code must have at least 36 characters, or
            // indexing throws.
            ITestMode IM = SetTestModeForTestCode("EB", testcode[14] - '0', "DI", "SI", "CO");
            // Position 1 is the limit digit and position 2 the current combined with the range.
            int digit = "012345678".IndexOf(testcode[1]);
            // Reverses the packing: the index i in "234BCDFGH" holds CU as i / 3 and the range as
            // i % 3, and LI is range * 9 + digit. For "4" and "C", i is 4, so CU becomes 1 and LI
            // becomes 1 * 9 + 4 = 13, the pair GetTestCode turned into those characters. Both
            // characters must be known, or neither value changes.
            i = "234BCDFGH".IndexOf(testcode[2]);
            if (digit >= 0 && i >= 0)
            {
                SetTestModeFunctionValueForTestCode(IM, "CU", i / 3);
                SetTestModeFunctionValueForTestCode(IM, "LI", i % 3 * 9 + digit);
            }
            // A "0" left by GetTestCode for an unknown value gives -1 here, so TT stays as it was.
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[8]));

            IM = SetTestModeForTestCode("IN", testcode[15] - '0', "DI", "SI", "CO");
            // Nine limit characters per voltage: "C" sits at index 12, giving VO 12 / 9 = 1 and LI
            // 12 % 9 = 3.
            SetVoltageAndLimitForTestCode(IM, "0123456789ABCDEFGH", 9, testcode[3]);
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[9]));

            // IP reads positions 26, 25 and 24 with the same layout as IN.
            IM = SetTestModeForTestCode("IP", testcode[26] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[25]));
            SetVoltageAndLimitForTestCode(IM, "0123456789ABCDEFGH", 9, testcode[24]);

            IM = SetTestModeForTestCode("SL", testcode[16] - '0', "DI", "SI", "CO");
            // Position 4 is a hexadecimal digit, so "A" gives LI 10 and "F" gives LI 15.
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789ABCDEF".IndexOf(testcode[4]));
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[10]));

            IM = SetTestModeForTestCode("SP", testcode[29] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[28]));
            // SP's limit is a single decimal digit at position 27.
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789".IndexOf(testcode[27]));

            IM = SetTestModeForTestCode("LE", testcode[18] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[12]));
            // LE's limit is a hexadecimal digit at position 6, read like SL's.
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789ABCDEF".IndexOf(testcode[6]));

            IM = SetTestModeForTestCode("TL", testcode[19] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[13]));
            // TL accepts "0" to "6" only; a higher character finds no index and changes nothing.
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456".IndexOf(testcode[7]));

            IM = SetTestModeForTestCode("CC", testcode[23] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[22]));
            // CC's limit runs from "0" to "B", that is, LI 0 to 11.
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789AB".IndexOf(testcode[21]));

            // "AU" keeps only its input value; multiplier and phase belong to "SI".
            IM = SetTestModeForTestCode("RC", testcode[35] - '0', "DI", "SI", "AU");
            // IN goes into the returned mode, which is AU when AU is active and SI when SI is
            // active; GetTestCode reads it from the same mode.
            SetTestModeFunctionValueForTestCode(IM, "IN", "012".IndexOf(testcode[32]));
            if (IM.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                // RC must have an "SI" mode; otherwise IM is null and the MU and PH calls below
                // throw.
                IM = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
            }
            SetTestModeFunctionValueForTestCode(IM, "MU", "012".IndexOf(testcode[33]));
            SetTestModeFunctionValueForTestCode(IM, "PH", "012".IndexOf(testcode[34]));

            // PO offers only DI and SI, so a "2" at position 31 is outside the list and leaves the
            // mode as it is.
            IM = SetTestModeForTestCode("PO", testcode[31] - '0', "DI", "SI");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456".IndexOf(testcode[30]));
        }

        /// <summary>
        /// The reverse of GetTestCode for the 41-character code that MetrelSigmaGT and
        /// MetrelMultiservicerXA write; position 31 holds the mode of "RC". Returns the "RC" mode
        /// whose values the code holds, for a catalogue that has more of them.
        /// </summary>
        internal ITestMode SetValuesForLongTestCode(string testcode)
        {
            // Position 0 uses the same letters and the same VT and PT split as the 36-character
            // code.
            int i = "HIJKLMNO".IndexOf(testcode[0]) % 4;
            if (i >= 0)
            {
                SetTestModeForTestCode("VT", i % 2, "DI", "EN");
                SetTestModeForTestCode("PT", i / 2, "DI", "EN");
            }
            // TM is set in PT's "EN" mode from position 24, whichever mode PT now has active, so
            // PT must have an EN mode. Only '0' and '1' are read.
            SetTestModeFunctionValueForTestCode(_testfunctions.Find(itf => itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("EN", StringComparison.OrdinalIgnoreCase)), "TM", "01".IndexOf(testcode[24]));

            // EB uses positions 14, 1, 2 and 8 exactly as in the short code.
            ITestMode IM = SetTestModeForTestCode("EB", testcode[14] - '0', "DI", "SI", "CO");
            int digit = "012345678".IndexOf(testcode[1]);
            i = "234BCDFGH".IndexOf(testcode[2]);
            if (digit >= 0 && i >= 0)
            {
                SetTestModeFunctionValueForTestCode(IM, "CU", i / 3);
                SetTestModeFunctionValueForTestCode(IM, "LI", i % 3 * 9 + digit);
            }
            // Here EB's TT accepts only "1" to "5".
            SetTestModeFunctionValueForTestCode(IM, "TT", "12345".IndexOf(testcode[8]));

            IM = SetTestModeForTestCode("IN", testcode[15] - '0', "DI", "SI", "CO");
            // Eleven limit characters per voltage: "0" to "A" for VO "0" and "B" to "L" for VO
            // "1". "D" sits at index 13, giving VO 1 and LI 2.
            SetVoltageAndLimitForTestCode(IM, "0123456789ABCDEFGHIJKL", 11, testcode[3]);
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[9]));

            // IP moves to positions 35, 34 and 33 in this layout.
            IM = SetTestModeForTestCode("IP", testcode[35] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[34]));
            SetVoltageAndLimitForTestCode(IM, "0123456789ABCDEFGHIJKL", 11, testcode[33]);

            IM = SetTestModeForTestCode("SL", testcode[16] - '0', "DI", "SI", "CO");
            // SL's limits reach "G", that is, LI 16.
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789ABCDEFG".IndexOf(testcode[4]));
            // SL's TT uses letters: the position in "QRSTUVZXY" is the value, so "Q" gives "0" and
            // "Z" gives "6".
            SetTestModeFunctionValueForTestCode(IM, "TT", "QRSTUVZXY".IndexOf(testcode[10]));

            // SP moves to positions 38, 37 and 36 and takes a limit up to "G", like SL.
            IM = SetTestModeForTestCode("SP", testcode[38] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[37]));
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789ABCDEFG".IndexOf(testcode[36]));

            // LE keeps its short-code positions, but its TT takes up to "9" and its limit up to
            // "G".
            IM = SetTestModeForTestCode("LE", testcode[18] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[12]));
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789ABCDEFG".IndexOf(testcode[6]));

            // TL's limit runs one further than in the short code, up to "7".
            IM = SetTestModeForTestCode("TL", testcode[19] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[13]));
            SetTestModeFunctionValueForTestCode(IM, "LI", "01234567".IndexOf(testcode[7]));

            // CC moves to positions 27, 26 and 25.
            IM = SetTestModeForTestCode("CC", testcode[27] - '0', "DI", "SI", "CO");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[26]));
            SetTestModeFunctionValueForTestCode(IM, "LI", "0123456789AB".IndexOf(testcode[25]));

            // RC's state is at 31 here, and its IN, MU and PH values at 28, 29 and 30.
            IM = SetTestModeForTestCode("RC", testcode[31] - '0', "DI", "SI", "AU");
            SetTestModeFunctionValueForTestCode(IM, "IN", "012".IndexOf(testcode[28]));
            if (IM.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                IM = _testfunctions.Find(itf => itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase)).TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
            }
            SetTestModeFunctionValueForTestCode(IM, "MU", "012".IndexOf(testcode[29]));
            SetTestModeFunctionValueForTestCode(IM, "PH", "012".IndexOf(testcode[30]));
            // Kept before IM is reused for FU. With AU active, this is RC's SI mode, where MU and
            // PH were just written.
            ITestMode RC = IM;

            // FU sits at 40 (its state, DI or SI only) and 39 (TT), so the code must have the full
            // 41 characters.
            IM = SetTestModeForTestCode("FU", testcode[40] - '0', "DI", "SI");
            SetTestModeFunctionValueForTestCode(IM, "TT", "123456789".IndexOf(testcode[39]));
            return RC;
        }

        /// <summary>
        /// Activates modes[index] of the function with this ID (an index outside modes changes
        /// nothing) and returns the mode whose values GetTestCode encodes: the active mode or, for
        /// "DI", the mode used before it, or "SI".
        /// </summary>
        internal ITestMode SetTestModeForTestCode(string id, int index, params string[] modes)
        {
            // The function must exist; an unknown id leaves IT null, and the next use throws.
            ITestFunction IT = _testfunctions.Find(itf => itf.ID.Equals(id, StringComparison.OrdinalIgnoreCase));
            // index comes from a code character, so a value outside the list (such as 17 from 'A'
            // - '0') keeps the current active mode.
            if (index >= 0 && index < modes.Length)
            {
                // Activation happens first, so the read just below sees the new mode.
                IT.SetITestModeWithSpecifiedIDToActive(modes[index]);
            }
            // Only the first active mode counts, as in GetTestCode.
            ITestMode IM = IT.GetActiveITestModes()[0];
            if (IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                // The same fallback that GetTestCode uses, so values land in the mode they will
                // later be read from.
                IM = IT.GetPreviousActiveITestMode();
                if (IM == null || IM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    IM = IT.TestModes.Find(itm => itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase));
                }
            }
            return IM;
        }

        /// <summary>
        /// Makes value ID index ("0", "1", ...) the active value of the mode function with this
        /// ID. Callers pass the position of the code character in the list of characters
        /// GetTestCode writes for the values in turn; -1 (not in the list), or an index the
        /// function has no value for, changes nothing.
        /// </summary>
        internal void SetTestModeFunctionValueForTestCode(ITestMode IM, string id, int index)
        {
            // The mode must have a function with this id whenever index is not negative; with -1
            // the && below stops before ITMF is used.
            ITestModeFunction ITMF = IM.TestModeFunctions.Find(itmf => itmf.ID.Equals(id, StringComparison.OrdinalIgnoreCase));
            // Value IDs are compared as decimal strings, so index 13 matches ID "13". Checking
            // Exists first passes on only an ID that the function has.
            if (index >= 0 && ITMF.TestModeFunctionValues.Exists(itmfv => itmfv.ID == index.ToString()))
            {
                ITMF.SetITestModeFunctionValueWithSpecifiedIDToActive(index.ToString());
            }
        }

        /// <summary>
        /// One character holds voltage and limit: chars lists the limit characters for voltage
        /// "0", then as many for voltage "1".
        /// </summary>
        internal void SetVoltageAndLimitForTestCode(ITestMode IM, string chars, int count, char c)
        {
            // -1, for a character not in chars, leaves both values unchanged.
            int i = chars.IndexOf(c);
            if (i >= 0)
            {
                // The index divided by count gives the voltage, and the remainder gives the limit.
                // With count 9, "A" sits at index 10 and gives VO 1 and LI 1, the pair GetTestCode
                // writes as "A".
                SetTestModeFunctionValueForTestCode(IM, "VO", i / count);
                SetTestModeFunctionValueForTestCode(IM, "LI", i % count);
            }
        }
    }
}
