using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public partial class MetrelMultiservicerXA : MetrelBetaGT
    {
        public override string GetTestCode(List<ITestFunction> ITestFunctions)
        {
            // Each element holds one character of the code, indexed by position. The array length
            // fixes the code length at 41.
            string[] arr = new string[41];
            string txx = "";
            // These positions have no user setting and are always sent with these fixed values.
            arr[5] = "0";
            arr[11] = "1";
            arr[17] = "0";
            arr[20] = "4";
            arr[21] = "4";
            arr[22] = "3";
            arr[23] = "0";

            // s0 and s1 hold whether the "PT" and "VT" functions have "EN" as their first active
            // mode. Together with the voltage they choose the letter in position 0.
            bool s0 = false;
            bool s1 = false;
            int vlim = 230;

            // The lookup expects "PT" to exist and to have at least one active mode. If it is
            // missing, Find returns null, and an empty mode list fails on index [0]. Either way an
            // exception is thrown instead of a code being built.
            if (_testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
            {
                s0 = true;
            }
            else
            {
                s0 = false;
            }
            if (_testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("VT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
            {
                s1 = true;
            }
            else
            {
                s1 = false;
            }
            // vlim is set to 230 just above, so only the H to K letters are produced here.
            // Position 0 comes from the two flags: neither gives "H", only VT gives "I", only PT
            // gives "J", and both give "K".
            if (vlim == 230)
            {
                if (!s1 && !s0)
                {
                    arr[0] = "H";
                }
                else if (s1 && !s0)
                {
                    arr[0] = "I";
                }
                else if (!s1 & s0)
                {
                    arr[0] = "J";
                }
                else if (s1 & s0)
                {
                    arr[0] = "K";
                }
            }
            else
            {
                if (!s1 && !s0)
                {
                    arr[0] = "L";
                }
                else if (s1 && !s0)
                {
                    arr[0] = "M";
                }
                else if (!s1 & s0)
                {
                    arr[0] = "N";
                }
                else if (s1 & s0)
                {
                    arr[0] = "O";
                }
            }
            // Position 24 is "0" only when the active TM value of the "EN" mode of "PT" is "0".
            // Any other value gives "1". This reads the "EN" mode's setting even when "EN" is not
            // the active mode of "PT".
            if (_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("PT",StringComparison.OrdinalIgnoreCase);}).TestModes.Find(delegate(ITestMode itm){return itm.ID.Equals("EN",StringComparison.OrdinalIgnoreCase);}).TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("TM",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID.Equals("0",StringComparison.OrdinalIgnoreCase))
            {
                arr[24] = "0";
            }
            else
            {
                arr[24] = "1";
            }
            // Each function block below follows the same steps. It reads the first active mode,
            // writes that function's state position ("0" for disabled, "1" for single, "2" for the
            // other mode), then fills its setting positions from a configurable mode.
            ITestMode s2=_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("EB",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModes()[0];
            ITestMode itm0;
            if (s2.ID.Equals("DI",StringComparison.OrdinalIgnoreCase))
            {
                // When the function is disabled, its settings are still written, taken from the
                // mode that was active before it was disabled, so the instrument keeps the user's
                // last values while the function is switched off.
                itm0=_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("EB",StringComparison.OrdinalIgnoreCase);}).GetPreviousActiveITestMode();
                // If there was no earlier mode, or the earlier mode was also disabled, the single
                // mode is used as the source of values, so s2 never stays on the disabled mode.
                if (itm0==null || itm0.ID.Equals("DI",StringComparison.OrdinalIgnoreCase))
                {
                    itm0=_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("EB",StringComparison.OrdinalIgnoreCase);}).TestModes.Find(delegate(ITestMode itm){return itm.ID.Equals("SI",StringComparison.OrdinalIgnoreCase);});
                }
                // After this, s2 is a configurable mode, so the block below always runs and fills
                // the limit, current and time positions for this function.
                s2=itm0; 
                // Position 14 records only the on/off state of this function. It is set here,
                // before s2 is replaced, because s2 no longer shows that the function is disabled.
                arr[14]="0";
            }
            else if (s2.ID.Equals("SI",StringComparison.OrdinalIgnoreCase))
            {
                arr[14]="1";
            }
            else if (s2.ID.Equals("CO",StringComparison.OrdinalIgnoreCase))
            {
                arr[14]="2";
            }
            // s2 can only still be disabled if the "SI" lookup failed. That lookup would be null
            // and fail earlier, so in practice this block always runs.
            if (!s2.ID.Equals("DI",StringComparison.OrdinalIgnoreCase))
            {
                // a0 carries the range decade chosen by the limit into the current lookup below.
                // The limit switch must run first, or position 2 stays unset and becomes "0".
                string a0=""; 
                string a1=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("LI",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                // Limit index 0 to 26 folds into a digit 0 to 8 plus a decade. For example, index
                // 13 gives 13 - 9 = 4 in the "X100" decade, so position 1 is "4".
                switch (a1)
                {
                    case "0": arr[1]="0";a0="X10";break;
                    case "1": arr[1]="1";a0="X10";break;
                    case "2": arr[1]="2";a0="X10";break;
                    case "3": arr[1]="3";a0="X10";break;
                    case "4": arr[1]="4";a0="X10";break;
                    case "5": arr[1]="5";a0="X10";break;
                    case "6": arr[1]="6";a0="X10";break;
                    case "7": arr[1]="7";a0="X10";break;
                    case "8": arr[1]="8";a0="X10";break;
                    case "9": arr[1]="0";a0="X100";break;
                    case "10": arr[1]="1";a0="X100";break;
                    case "11": arr[1]="2";a0="X100";break;
                    case "12": arr[1]="3";a0="X100";break;
                    case "13": arr[1]="4";a0="X100";break;
                    case "14": arr[1]="5";a0="X100";break;
                    case "15": arr[1]="6";a0="X100";break;
                    case "16": arr[1]="7";a0="X100";break;
                    case "17": arr[1]="8";a0="X100";break;
                    case "18": arr[1]="0";a0="X1000";break;
                    case "19": arr[1]="1";a0="X1000";break;
                    case "20": arr[1]="2";a0="X1000";break;
                    case "21": arr[1]="3";a0="X1000";break;
                    case "22": arr[1]="4";a0="X1000";break;
                    case "23": arr[1]="5";a0="X1000";break;
                    case "24": arr[1]="6";a0="X1000";break;
                    case "25": arr[1]="7";a0="X1000";break;
                    case "26": arr[1]="8";a0="X1000";break;
                }
                a1=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("CU",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                // Position 2 combines the current choice with the decade from the limit. For
                // example, current "1" with "X100" gives "C", and current "2" with "X1000" gives
                // "H". An unknown current or an empty decade leaves the position unset.
                switch (a1)
                {
                    case "0":
                        if (a0.Equals("X10",StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2]="2";
                        }
                        else if (a0.Equals("X100", StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2] = "3";
                        }
                        else if (a0.Equals("X1000", StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2] = "4";
                        }
                        break;
                    case "1":
                        if (a0.Equals("X10",StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2]="B";
                        }
                        else if (a0.Equals("X100", StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2] = "C";
                        }
                        else if (a0.Equals("X1000", StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2] = "D";
                        }
                        break;
                    case "2":
                        if (a0.Equals("X10",StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2]="F";
                        }
                        else if (a0.Equals("X100", StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2] = "G";
                        }
                        else if (a0.Equals("X1000", StringComparison.OrdinalIgnoreCase))
                        {
                            arr[2] = "H";
                        }
                        break;
                }
                a1=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("TT",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                // Time indexes are shifted by one, with index 0 sent as "1". This leaves "0" for a
                // position that was never set.
                switch (a1)
                {
                    case "0": arr[8]="1";break;
                    case "1": arr[8]="2";break;
                    case "2": arr[8]="3";break;
                    case "3": arr[8]="4";break;
                    case "4": arr[8]="5";break;
                }
            }
            s2=_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("IN",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModes()[0];
            // This block for "IN" uses the same fallback and state coding, with the state in
            // position 15.
            if (s2.ID.Equals("DI",StringComparison.OrdinalIgnoreCase))
            {
                itm0=_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("IN",StringComparison.OrdinalIgnoreCase);}).GetPreviousActiveITestMode();
                if (itm0==null || itm0.ID.Equals("DI",StringComparison.OrdinalIgnoreCase))
                {
                    itm0=_testfunctions.Find(delegate(ITestFunction itf){return itf.ID.Equals("IN",StringComparison.OrdinalIgnoreCase);}).TestModes.Find(delegate(ITestMode itm){return itm.ID.Equals("SI",StringComparison.OrdinalIgnoreCase);});
                }
                s2=itm0; 
                arr[15]="0";
            }
            else if (s2.ID.Equals("SI",StringComparison.OrdinalIgnoreCase))
            {
                arr[15]="1";
            }
            else if (s2.ID.Equals("CO",StringComparison.OrdinalIgnoreCase))
            {
                arr[15]="2";
            }
            if (!s2.ID.Equals("DI",StringComparison.OrdinalIgnoreCase))
            {
                string a1=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("VO",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                // The voltage choice picks the alphabet for position 3. Voltage "0" maps limit 0
                // to 10 onto "0" to "9" and "A". Voltage "1" maps the same limits onto "B" to "L".
                // So limit 4 at voltage "1" gives "F".
                switch (a1)
                {
                    case "0":
                        // The limit is read inside each voltage case because the meaning of the
                        // limit index depends on the voltage.
                        string a2=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("LI",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                        switch (a2)
                        {
                            case "0": arr[3]="0";break;
                            case "1": arr[3]="1";break;
                            case "2": arr[3]="2";break;
                            case "3": arr[3]="3";break;
                            case "4": arr[3]="4";break;
                            case "5": arr[3]="5";break;
                            case "6": arr[3]="6";break;
                            case "7": arr[3]="7";break;
                            case "8": arr[3]="8";break;
                            case "9": arr[3]="9";break;
                            case "10": arr[3]="A";break;
                        }break;
                    case "1":
                        a2=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("LI",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                        switch (a2)
                        {
                            case "0": arr[3]="B";break;
                            case "1": arr[3]="C";break;
                            case "2": arr[3]="D";break;
                            case "3": arr[3]="E";break;
                            case "4": arr[3]="F";break;
                            case "5": arr[3]="G";break;
                            case "6": arr[3]="H";break;
                            case "7": arr[3]="I";break;
                            case "8": arr[3]="J";break;
                            case "9": arr[3]="K";break;
                            case "10": arr[3]="L";break;
                        }break;
                }
                a1=s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf){return itmf.ID.Equals("TT",StringComparison.OrdinalIgnoreCase);}).GetActiveITestModeFunctionValues()[0].ID;
                // Time index 0 to 8 is sent as "1" to "9" in position 9.
                switch (a1)
                {
                    case "0": arr[9]="1";break;
                    case "1": arr[9]="2";break;
                    case "2": arr[9]="3";break;
                    case "3": arr[9]="4";break;
                    case "4": arr[9]="5";break;
                    case "5": arr[9]="6";break;
                    case "6": arr[9]="7";break;
                    case "7": arr[9]="8";break;
                    case "8": arr[9]="9";break;
                }
            }
            // This block for "IP" writes its state to position 35, time to 34 and limit to 33.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[35]="0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[35] = "1";
            }
            else if (s2.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                arr[35] = "2";
            }
            if (!s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string a1 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a1)
                {
                    case "0": arr[34] = "1"; break;
                    case "1": arr[34] = "2"; break;
                    case "2": arr[34] = "3"; break;
                    case "3": arr[34] = "4"; break;
                    case "4": arr[34] = "5"; break;
                    case "5": arr[34] = "6"; break;
                    case "6": arr[34] = "7"; break;
                    case "7": arr[34] = "8"; break;
                    case "8": arr[34] = "9"; break;
                }
                a1 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                // Same layout as position 3: voltage "0" gives "0" to "A", and voltage "1" gives
                // "B" to "L" for limits 0 to 10.
                switch (a1)
                {
                    case "0":
                        string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                        switch (a2)
                        {
                            case "0": arr[33] = "0"; break;
                            case "1": arr[33] = "1"; break;
                            case "2": arr[33] = "2"; break;
                            case "3": arr[33] = "3"; break;
                            case "4": arr[33] = "4"; break;
                            case "5": arr[33] = "5"; break;
                            case "6": arr[33] = "6"; break;
                            case "7": arr[33] = "7"; break;
                            case "8": arr[33] = "8"; break;
                            case "9": arr[33] = "9"; break;
                            case "10": arr[33] = "A"; break;
                        }
                        break;
                    case "1":
                        a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                        switch (a2)
                        {
                            case "0": arr[33] = "B"; break;
                            case "1": arr[33] = "C"; break;
                            case "2": arr[33] = "D"; break;
                            case "3": arr[33] = "E"; break;
                            case "4": arr[33] = "F"; break;
                            case "5": arr[33] = "G"; break;
                            case "6": arr[33] = "H"; break;
                            case "7": arr[33] = "I"; break;
                            case "8": arr[33] = "J"; break;
                            case "9": arr[33] = "K"; break;
                            case "10": arr[33] = "L"; break;
                        }
                        break;
                }
            }
            // This block for "SL" writes its state to position 16, limit to 4 and time to 10.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[16] = "0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[16] = "1";
            }
            else if (s2.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                arr[16] = "2";
            }
            if (!s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                // Limit indexes 0 to 16 map onto one character, "0" to "9" then "A" to "G". For
                // example, 12 gives "C".
                switch (a2)
                {
                    case "0": arr[4] = "0"; break;
                    case "1": arr[4] = "1"; break;
                    case "2": arr[4] = "2"; break;
                    case "3": arr[4] = "3"; break;
                    case "4": arr[4] = "4"; break;
                    case "5": arr[4] = "5"; break;
                    case "6": arr[4] = "6"; break;
                    case "7": arr[4] = "7"; break;
                    case "8": arr[4] = "8"; break;
                    case "9": arr[4] = "9"; break;
                    case "10": arr[4] = "A"; break;
                    case "11": arr[4] = "B"; break;
                    case "12": arr[4] = "C"; break;
                    case "13": arr[4] = "D"; break;
                    case "14": arr[4] = "E"; break;
                    case "15": arr[4] = "F"; break;
                    case "16": arr[4] = "G"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                // The time code for this function uses letters, not digits: 0 to 8 map to Q, R, S,
                // T, U, V, Z, X, Y in that order, with "Z" coming before "X". An unknown index
                // leaves the position unset, so it is sent as "0".
                switch (a2)
                {
                    case "0": arr[10] = "Q"; break;
                    case "1": arr[10] = "R"; break;
                    case "2": arr[10] = "S"; break;
                    case "3": arr[10] = "T"; break;
                    case "4": arr[10] = "U"; break;
                    case "5": arr[10] = "V"; break;
                    case "6": arr[10] = "Z"; break;
                    case "7": arr[10] = "X"; break;
                    case "8": arr[10] = "Y"; break;
                }
            }
            // This block for "SP" writes its state to position 38, time to 37 and limit to 36.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[38]="0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[38] = "1";
            }
            else if (s2.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                arr[38] = "2";
            }
            if (!s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[37] = "1"; break;
                    case "1": arr[37] = "2"; break;
                    case "2": arr[37] = "3"; break;
                    case "3": arr[37] = "4"; break;
                    case "4": arr[37] = "5"; break;
                    case "5": arr[37] = "6"; break;
                    case "6": arr[37] = "7"; break;
                    case "7": arr[37] = "8"; break;
                    case "8": arr[37] = "9"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[36] = "0"; break;
                    case "1": arr[36] = "1"; break;
                    case "2": arr[36] = "2"; break;
                    case "3": arr[36] = "3"; break;
                    case "4": arr[36] = "4"; break;
                    case "5": arr[36] = "5"; break;
                    case "6": arr[36] = "6"; break;
                    case "7": arr[36] = "7"; break;
                    case "8": arr[36] = "8"; break;
                    case "9": arr[36] = "9"; break;
                    case "10": arr[36] = "A"; break;
                    case "11": arr[36] = "B"; break;
                    case "12": arr[36] = "C"; break;
                    case "13": arr[36] = "D"; break;
                    case "14": arr[36] = "E"; break;
                    case "15": arr[36] = "F"; break;
                    case "16": arr[36] = "G"; break;
                }
            }
            // This block for "LE" writes its state to position 18, time to 12 and limit to 6.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[18] = "0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[18] = "1";
            }
            else if (s2.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                arr[18] = "2";
            }
            if (!s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[12] = "1"; break;
                    case "1": arr[12] = "2"; break;
                    case "2": arr[12] = "3"; break;
                    case "3": arr[12] = "4"; break;
                    case "4": arr[12] = "5"; break;
                    case "5": arr[12] = "6"; break;
                    case "6": arr[12] = "7"; break;
                    case "7": arr[12] = "8"; break;
                    case "8": arr[12] = "9"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[6] = "0"; break;
                    case "1": arr[6] = "1"; break;
                    case "2": arr[6] = "2"; break;
                    case "3": arr[6] = "3"; break;
                    case "4": arr[6] = "4"; break;
                    case "5": arr[6] = "5"; break;
                    case "6": arr[6] = "6"; break;
                    case "7": arr[6] = "7"; break;
                    case "8": arr[6] = "8"; break;
                    case "9": arr[6] = "9"; break;
                    case "10": arr[6] = "A"; break;
                    case "11": arr[6] = "B"; break;
                    case "12": arr[6] = "C"; break;
                    case "13": arr[6] = "D"; break;
                    case "14": arr[6] = "E"; break;
                    case "15": arr[6] = "F"; break;
                    case "16": arr[6] = "G"; break;
                }
            }
            // This block for "TL" writes its state to position 19, time to 13 and limit to 7.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[19] = "0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[19] = "1";
            }
            else if (s2.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                arr[19] = "2";
            }
            if (!s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[13] = "1"; break;
                    case "1": arr[13] = "2"; break;
                    case "2": arr[13] = "3"; break;
                    case "3": arr[13] = "4"; break;
                    case "4": arr[13] = "5"; break;
                    case "5": arr[13] = "6"; break;
                    case "6": arr[13] = "7"; break;
                    case "7": arr[13] = "8"; break;
                    case "8": arr[13] = "9"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    // This limit range stops at index 7. Larger indexes leave position 7 unset, so
                    // it is sent as "0".
                    case "0": arr[7] = "0"; break;
                    case "1": arr[7] = "1"; break;
                    case "2": arr[7] = "2"; break;
                    case "3": arr[7] = "3"; break;
                    case "4": arr[7] = "4"; break;
                    case "5": arr[7] = "5"; break;
                    case "6": arr[7] = "6"; break;
                    case "7": arr[7] = "7"; break;
                }
            }
            // This block for "CC" writes its state to position 27, time to 26 and limit to 25.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[27] = "0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[27] = "1";
            }
            else if (s2.ID.Equals("CO", StringComparison.OrdinalIgnoreCase))
            {
                arr[27] = "2";
            }
            if (!s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[26] = "1"; break;
                    case "1": arr[26] = "2"; break;
                    case "2": arr[26] = "3"; break;
                    case "3": arr[26] = "4"; break;
                    case "4": arr[26] = "5"; break;
                    case "5": arr[26] = "6"; break;
                    case "6": arr[26] = "7"; break;
                    case "7": arr[26] = "8"; break;
                    case "8": arr[26] = "9"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                // This limit range goes up to index 11, which is "B". Larger indexes are sent as
                // "0".
                switch (a2)
                {
                    case "0": arr[25] = "0"; break;
                    case "1": arr[25] = "1"; break;
                    case "2": arr[25] = "2"; break;
                    case "3": arr[25] = "3"; break;
                    case "4": arr[25] = "4"; break;
                    case "5": arr[25] = "5"; break;
                    case "6": arr[25] = "6"; break;
                    case "7": arr[25] = "7"; break;
                    case "8": arr[25] = "8"; break;
                    case "9": arr[25] = "9"; break;
                    case "10": arr[25] = "A"; break;
                    case "11": arr[25] = "B"; break;
                }
            }
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            // For this function the modes are "SI" and "AU", not "SI" and "CO". A disabled
            // function still falls back to the earlier mode or to "SI" first.
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[31] = "0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[31] = "1";
            }
            else if (s2.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                arr[31] = "2";
            }
            // Only "SI" and "AU" fill the detail positions 28 to 30. Any other mode leaves them
            // unset, and they become "0".
            if (s2.ID.Equals("SI",StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                // The PH, MU and IN values "0" to "2" pass through unchanged to positions 30, 29
                // and 28.
                switch (a2)
                {
                    case "0": arr[30] = "0"; break;
                    case "1": arr[30] = "1"; break;
                    case "2": arr[30] = "2"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[29] = "0"; break;
                    case "1": arr[29] = "1"; break;
                    case "2": arr[29] = "2"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[28] = "0"; break;
                    case "1": arr[28] = "1"; break;
                    case "2": arr[28] = "2"; break;
                }
            }
            else if (s2.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
            {
                string a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[28] = "0"; break;
                    case "1": arr[28] = "1"; break;
                    case "2": arr[28] = "2"; break;
                }
                // In auto mode only the IN setting is read from the auto mode. MU and PH are
                // then read from the single mode, so s2 is switched to it here. Later code
                // reassigns s2 before using it again.
                s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[29] = "0"; break;
                    case "1": arr[29] = "1"; break;
                    case "2": arr[29] = "2"; break;
                }
                a2 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
                switch (a2)
                {
                    case "0": arr[30] = "0"; break;
                    case "1": arr[30] = "1"; break;
                    case "2": arr[30] = "2"; break;
                }
            }
            // This block for "FU" writes its state to position 40 and its time to position 39.
            s2 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
            if (s2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
            {
                itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
                if (itm0 == null || itm0.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
                {
                    itm0 = _testfunctions.Find(delegate(ITestFunction itf) { return itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate(ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
                }
                s2 = itm0;
                arr[40] = "0";
            }
            else if (s2.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
            {
                arr[40] = "1";
            }
            // This runs without a disabled check, so it relies on the fallback above having
            // replaced a disabled mode with one that has a TT setting.
            string a3 = s2.TestModeFunctions.Find(delegate(ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID;
            switch (a3)
            {
                case "0": arr[39] = "1"; break;
                case "1": arr[39] = "2"; break;
                case "2": arr[39] = "3"; break;
                case "3": arr[39] = "4"; break;
                case "4": arr[39] = "5"; break;
                case "5": arr[39] = "6"; break;
                case "6": arr[39] = "7"; break;
                case "7": arr[39] = "8"; break;
                case "8": arr[39] = "9"; break;
            }
            // Every unset position is sent as "0", so the result is always exactly 41 characters.
            // This holds only while each mapping writes a single character.
            for (int i = 0; i < arr.Length; i++)
            {
                // The check covers both null, for positions never reached, and empty.
                if (arr[i] == null || arr[i] == "")
                {
                    txx += "0";
                }
                else
                {
                    txx += arr[i];
                }
            }
            // The result is read left to right in position order, from position 0 to position 40.
            return txx;
        }

        /// <summary>
        /// The reverse of GetTestCode, which writes the same 41-character layout as MetrelSigmaGT.
        /// This catalogue has no "TN" for "RC", so position 31 holds the mode of "RC".
        /// </summary>
        public override void SetValuesForTestCode(string testcode)
        {
            SetValuesForLongTestCode(testcode);
        }
    }
}
