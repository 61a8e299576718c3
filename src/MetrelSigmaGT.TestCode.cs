/*
 * Builds the 41-character settings code for the Sigma GT instrument from the selected test
 * functions, and reads one setting back from such a code. GetTestCode looks up each test function
 * in _testfunctions by its two-letter ID and takes its first active mode. It writes 0, 1 or 2 into
 * that function's enable slot, then maps each active value ID of the mode's settings to one
 * character in a fixed slot of a 41-element string array. A few slots hold constants, and any slot
 * nothing sets becomes "0" when the array is joined. SetValuesForTestCode passes a code to
 * SetValuesForLongTestCode and then sets the TN value from character 32.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
	public partial class MetrelSigmaGT : MetrelBetaGT
	{
		/// <summary>
		/// Returns one character per slot. Each function block follows the same pattern. It finds
		/// the function by ID and takes element 0 of its active modes. It writes 0, 1 or 2 into the
		/// enable slot for DI, SI or CO. Then it encodes the mode's settings. Every Find in this
		/// method must match: List.Find returns null when nothing matches, and the chained member
		/// access then throws NullReferenceException. Every active-mode and active-value list read
		/// here also needs an element at index 0.
		/// </summary>
		public override string GetTestCode(List<ITestFunction> ITestFunctions)
		{
			// Index i of this array becomes character i of the result, so slot positions are fixed
			// by the code format. Entries left null are written as "0" by the join loop at the
			// end.
			string[] testCodeByteArray = new string[41];
			string testCode = "";

			// These preset slots (5, 11, 17 and 20 to 23) do not depend on the selected test
			// functions and hold the same characters in every code produced.
			testCodeByteArray[5] = "0"; // Restore
			testCodeByteArray[11] = "1"; // CMSO - CMSO test off by default

			testCodeByteArray[17] = "0"; // Resistance - OFF

			testCodeByteArray[20] = "4"; // Standard Pass limit = 50kΩ
			testCodeByteArray[21] = "4"; // Split Pass limit = 50kΩ
			testCodeByteArray[22] = "3"; // Meas Type = Reflected pulse

			testCodeByteArray[23] = "0"; // IM Type 


			// Each flag ends up true only when that function's first active mode has ID EN,
			// compared case-insensitively.
			bool ptParameterEN = false;
			bool vtParameterEN = false;
			int device = 230;

			// Any first active mode of PT other than EN, including DI, counts as off.
			if (_testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
			{
				ptParameterEN = true;
			}
			else
			{
				ptParameterEN = false;
			}


			// Same test for VT. If no function with ID VT is in _testfunctions, Find returns null
			// and this line throws.
			if (_testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("VT", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0].ID.Equals("EN", StringComparison.OrdinalIgnoreCase))
			{
				vtParameterEN = true;

			}
			else
			{
				vtParameterEN = false;
			}



			// Slot 0 packs both flags into one letter. Within each group of four the order is:
			// both off, VT only, PT only, both on. Example: with VT active as EN, PT as DI and
			// device 230, the second branch writes I.
			if (device == 230)
			{
				if (!vtParameterEN && !ptParameterEN)
				{
					testCodeByteArray[0] = "H"; // VT & PT OFF
				}
				else if (vtParameterEN && !ptParameterEN)
				{
					testCodeByteArray[0] = "I";  // VT ON PT OFF
				}
				else if (!vtParameterEN && ptParameterEN)
				{
					testCodeByteArray[0] = "J";  // VT OFF PT ON
				}
				else if (vtParameterEN && ptParameterEN)
				{
					testCodeByteArray[0] = "K";  // VT ON PT ON
				}
			}
			else
			{
				if (!vtParameterEN && !ptParameterEN)
				{
					testCodeByteArray[0] = "L"; // VT & PT OFF
				}
				else if (vtParameterEN && !ptParameterEN)
				{
					testCodeByteArray[0] = "M";  // VT ON PT OFF
				}
				else if (!vtParameterEN && ptParameterEN)
				{
					testCodeByteArray[0] = "N";  // VT OFF PT ON
				}
				else if (vtParameterEN && ptParameterEN)
				{
					testCodeByteArray[0] = "O";  // VT ON PT ON
				}
			}


			#region CMSO - Single Ended Chosen
			// Slot 24 is read from the TM value of PT's EN mode, whether or not EN is PT's active
			// mode, so this setting is encoded even when PT is off. An active value ID of 0 writes
			// 0, and any other ID writes 1.
			if (_testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("PT", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("EN", StringComparison.OrdinalIgnoreCase); }).TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TM", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModeFunctionValues()[0].ID.Equals("0", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[24] = "0";	// FT 1=EN 0=DI Use PT as CMSO TEST
			}
			else
			{
				testCodeByteArray[24] = "1";  // Dont use PT as CMSO TEST
			}
			#endregion


			#region RP
			// TM is the mode whose settings are encoded in this block. temp_itm starts as the same
			// mode and is reused by every later function block.
			ITestMode temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
			ITestMode TM = temp_itm;

			// For a disabled EB, slot 14 gets 0, but the settings still come from a substitute
			// mode: the previously active one, or the SI mode when there is none or it was also
			// DI. EB must have an SI mode for this to work. An active mode other than DI, SI or CO
			// leaves slot 14 unset, and the join writes it as 0.
			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// Keeps encoding the settings of the mode EB had before it was switched to DI.
				temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();

				// Covers both a missing previous mode and one that was itself DI; in either case
				// SI is used.
				if (temp_itm == null || temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("EB", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				TM = temp_itm;
				testCodeByteArray[14] = "0"; // Reflected Pulse Parameter OFF
			}
			else if (TM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase)) // Measurement Type - SINGLE
			{
				testCodeByteArray[14] = "1";   // Reflected Pulse Parameter ON Single
			}
			else if (TM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[14] = "2";    // Reflected Pulse Parameter ON IC
			}
			
			// After the fallback TM is never DI, so this block runs for both enabled and disabled
			// EB, and the limit, current and time are always written.
			if (!TM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "LI" Limit

				string TM_Prefix = "";
				// The LI value index spans three decades of nine steps each. Slot 1 gets only the
				// step digit, and TM_Prefix records the decade, which the CU switch needs.
				// Example: value 12 gives digit 3 and prefix X100, which the case comment gives as
				// 400 Ω.
				ITestModeFunction temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[1] = "0"; // 10 Ω
						TM_Prefix = "X10";
						break;
					case "1":
						testCodeByteArray[1] = "1"; // 20 Ω
						TM_Prefix = "X10";
						break;
					case "2":
						testCodeByteArray[1] = "2"; // 30 Ω
						TM_Prefix = "X10";
						break;
					case "3":
						testCodeByteArray[1] = "3"; // 40 Ω
						TM_Prefix = "X10";
						break;
					case "4":
						testCodeByteArray[1] = "4"; // 50 Ω
						TM_Prefix = "X10";
						break;
					case "5":
						testCodeByteArray[1] = "5"; // 60 Ω
						TM_Prefix = "X10";
						break;
					case "6":
						testCodeByteArray[1] = "6"; // 70 Ω
						TM_Prefix = "X10";
						break;
					case "7":
						testCodeByteArray[1] = "7"; // 80 Ω
						TM_Prefix = "X10";
						break;
					case "8":
						testCodeByteArray[1] = "8"; // 90 Ω
						TM_Prefix = "X10";
						break;
					// From value 9 the digit restarts at 0 for the X100 decade. Slot 1 alone
					// cannot tell 10 Ω from 100 Ω, so the decade reaches the code only through
					// slot 2.
					case "9":
						testCodeByteArray[1] = "0"; // 100 Ω
						TM_Prefix = "X100";
						break;
					case "10":
						testCodeByteArray[1] = "1"; // 200 Ω
						TM_Prefix = "X100";
						break;
					case "11":
						testCodeByteArray[1] = "2"; // 300 Ω
						TM_Prefix = "X100";
						break;
					case "12":
						testCodeByteArray[1] = "3"; // 400 Ω
						TM_Prefix = "X100";
						break;
					case "13":
						testCodeByteArray[1] = "4"; // 500 Ω
						TM_Prefix = "X100";
						break;
					case "14":
						testCodeByteArray[1] = "5"; // 600 Ω
						TM_Prefix = "X100";
						break;
					case "15":
						testCodeByteArray[1] = "6"; // 700 Ω
						TM_Prefix = "X100";
						break;
					case "16":
						testCodeByteArray[1] = "7"; // 800 Ω
						TM_Prefix = "X100";
						break;
					case "17":
						testCodeByteArray[1] = "8"; // 900 Ω
						TM_Prefix = "X100";
						break;
					// Value 18 restarts the digit at 0 again, now for the X1000 decade.
					case "18":
						testCodeByteArray[1] = "0"; // 1000 Ω
						TM_Prefix = "X1000";
						break;
					case "19":
						testCodeByteArray[1] = "1"; // 2000 Ω
						TM_Prefix = "X1000";
						break;
					case "20":
						testCodeByteArray[1] = "2"; // 3000 Ω
						TM_Prefix = "X1000";
						break;
					case "21":
						testCodeByteArray[1] = "3"; // 4000 Ω
						TM_Prefix = "X1000";
						break;
					case "22":
						testCodeByteArray[1] = "4"; // 5000 Ω
						TM_Prefix = "X1000";
						break;
					case "23":
						testCodeByteArray[1] = "5"; // 6000 Ω
						TM_Prefix = "X1000";
						break;
					case "24":
						testCodeByteArray[1] = "6"; // 7000 Ω
						TM_Prefix = "X1000";
						break;
					case "25":
						testCodeByteArray[1] = "7"; // 8000 Ω
						TM_Prefix = "X1000";
						break;
					case "26":
						testCodeByteArray[1] = "8"; // 9000 Ω
						TM_Prefix = "X1000";
						break;
					// An unknown LI value leaves slot 1 unset and TM_Prefix empty. The CU switch
					// then matches no prefix and leaves slot 2 unset, so both become 0.
					default:
						break;
				}

                // "CU" Current
                temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("CU", StringComparison.OrdinalIgnoreCase); });
                // Slot 2 depends on both the CU value and the decade chosen by LI, giving nine
                // possible characters. Example: CU 1 with prefix X100 writes C, and CU 2 with
                // X1000 writes H.
                value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
                switch (value)
				{
					case "0":
						if (TM_Prefix.Equals("X10", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "2"; // 1 Ω
						}
						else if (TM_Prefix.Equals("X100", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "3"; // 10 Ω
						}
						else if (TM_Prefix.Equals("X1000", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "4"; // 100 Ω
						}
						break;
					case "1":
						if (TM_Prefix.Equals("X10", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "B"; // 0.2 Ω
						}
						else if (TM_Prefix.Equals("X100", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "C"; // 2 Ω
						}
						else if (TM_Prefix.Equals("X1000", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "D"; // 20 Ω
						}
						break;
					case "2":
						if (TM_Prefix.Equals("X10", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "F"; // 0.1 Ω
						}
						else if (TM_Prefix.Equals("X100", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "G"; // 1 Ω
						}
						else if (TM_Prefix.Equals("X1000", StringComparison.OrdinalIgnoreCase))
						{
							testCodeByteArray[2] = "H"; // 10 Ω
						}
						break;
					default:
						break;
				}

				// "Tt" Test Time
				temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				// Test time index n is written as digit n+1, so slot 8 holds 1 to 5 for the five
				// allowed times and 0 only when no case matched. Example: value 3 writes 4 (1000
				// ms).
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[8] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[8] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[8] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[8] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[8] = "5";  // 2000 ms
						break;
					default:
						break;
				}
			}
			#endregion

			#region SP - Single Pulse
			// The IN function uses the same disable-and-fallback pattern as EB. It writes its
			// enable state to slot 15 and its settings to slots 3 and 9. TM and temp_itm are
			// overwritten here, dropping the EB mode.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];
			TM = temp_itm;

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();

				if (temp_itm == null || temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				TM = temp_itm;
				testCodeByteArray[15] = "0"; // Earth Test Parameter OFF
			}
			else if (TM.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[15] = "1";  // Earth Test Parameter ON Single
			}
			else if (TM.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[15] = "2";  // Earth Test Parameter ON IC
			}


			// As with EB, the fallback leaves a non-DI mode, so this block also runs when IN is
			// disabled.
			if (!TM.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "Vo" Voltage

				ITestModeFunction temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase); });
				// VO picks a voltage bank and LI picks the step within it, and both feed the
				// single slot 3. Bank 0 maps LI 0–10 to 0–9 and A; bank 1 maps LI 0–10 to B–L.
				// Example: VO 1 with LI 3 writes E. A VO value other than 0 or 1 leaves slot 3
				// unset, so it becomes 0.
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						// LI is looked up only once VO is known, because the bank decides what its
						// index means. temp_itmf and value are overwritten.
						temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
						value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;

						switch (value)
						{
							case "0":
								testCodeByteArray[3] = "0";  // 100 v
								break;
							case "1":
								testCodeByteArray[3] = "1";  // 200 v
								break;
							case "2":
								testCodeByteArray[3] = "2";  // 300 v
								break;
							case "3":
								testCodeByteArray[3] = "3";  // 400 v
								break;
							case "4":
								testCodeByteArray[3] = "4";  // 500 v
								break;
							case "5":
								testCodeByteArray[3] = "5";  // 600 v
								break;
							case "6":
								testCodeByteArray[3] = "6";  // 700 v
								break;
							case "7":
								testCodeByteArray[3] = "7";  // 800 v
								break;
							case "8":
								testCodeByteArray[3] = "8";  // 900 v
								break;
							case "9":
								testCodeByteArray[3] = "9";  // 1000 v
								break;
							// Value 10 is the first index that needs a letter, since one character
							// can hold only ten digits.
							case "10":
								testCodeByteArray[3] = "A";  // 2000 v
								break;

							default:
								break;
						}
						break;

					// Bank 1 reuses LI indices 0–10 for its range, so the same LI value gives a
					// different character depending on VO.
					case "1":
						temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
						value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;

						switch (value)
						{
							case "0":
								testCodeByteArray[3] = "B";  // 5000 v
								break;
							case "1":
								testCodeByteArray[3] = "C";  // 6000 v
								break;
							case "2":
								testCodeByteArray[3] = "D";  // 7000 v
								break;
							case "3":
								testCodeByteArray[3] = "E";  // 8000 v
								break;
							case "4":
								testCodeByteArray[3] = "F";  // 9000 v
								break;
							case "5":
								testCodeByteArray[3] = "G";  // 10k v
								break;
							case "6":
								testCodeByteArray[3] = "H";  // 20k v
								break;
							case "7":
								testCodeByteArray[3] = "I";  // 30k v
								break;
							case "8":
								testCodeByteArray[3] = "J";  // 40k v
								break;
							case "9":
								testCodeByteArray[3] = "K";  // 50k v
								break;
							case "10":
								testCodeByteArray[3] = "L";  // 50k v
								break;

							default:
								break;
						}
						break;

					default:
						break;
				}
				// "Tt" Test Time
				temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				// IN allows nine test times, four more than EB. Index n still gives digit n+1 in
				// slot 9.
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[9] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[9] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[9] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[9] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[9] = "5";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[9] = "6";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[9] = "7";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[9] = "8";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[9] = "9";  // 6000 ms
						break;
					default:
						break;
				}
			}
			#endregion

			#region IP Param 
			// This block works only on temp_itm, leaving TM as the IN mode. After the fallback,
			// temp_itm may hold IP's previous mode or its SI mode. Slot 35 carries IP's enable
			// state.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// TmTemp2 holds the fallback mode until it is chosen, and is then copied into
				// temp_itm.
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
				
				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("IP", StringComparison.OrdinalIgnoreCase);}).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[35] = "0"; // IP Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[35] = "1";   // IP Parameter ON Single
			}
			else if (temp_itm.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[35] = "2";    // IP Parameter ON IC
			}

			// Test time goes to slot 34 and voltage to slot 33, using the same digit and bank
			// tables as the IN block.
			if (!temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "TT" Test Time
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[34] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[34] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[34] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[34] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[34] = "5";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[34] = "6";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[34] = "7";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[34] = "8";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[34] = "9";  // 6000 ms
						break;
					default:
						break;
				}

				// "Vo" Voltage

				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("VO", StringComparison.OrdinalIgnoreCase); });
				// Same two-level lookup as IN: VO picks the bank and LI picks the character, with
				// both tables writing to slot 33.
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });

						value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
						switch (value)
						{
							case "0":
								testCodeByteArray[33] = "0";  // 100 v
								break;
							case "1":
								testCodeByteArray[33] = "1";  // 200 v
								break;
							case "2":
								testCodeByteArray[33] = "2";  // 300 v
								break;
							case "3":
								testCodeByteArray[33] = "3";  // 400 v
								break;
							case "4":
								testCodeByteArray[33] = "4";  // 500 v
								break;
							case "5":
								testCodeByteArray[33] = "5";  // 600 v
								break;
							case "6":
								testCodeByteArray[33] = "6";  // 700 v
								break;
							case "7":
								testCodeByteArray[33] = "7";  // 800 v
								break;
							case "8":
								testCodeByteArray[33] = "8";  // 900 v
								break;
							case "9":
								testCodeByteArray[33] = "9";  // 1000 v
								break;
							case "10":
								testCodeByteArray[33] = "A";  // 2000 v
								break;

							default:
								break;
						}
						break;

					case "1":
						temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
						
						value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
						switch (value)
						{
							case "0":
								testCodeByteArray[33] = "B";  // 5000 v
								break;
							case "1":
								testCodeByteArray[33] = "C";  // 6000 v
								break;
							case "2":
								testCodeByteArray[33] = "D";  // 7000 v
								break;
							case "3":
								testCodeByteArray[33] = "E";  // 8000 v
								break;
							case "4":
								testCodeByteArray[33] = "F";  // 9000 v
								break;
							case "5":
								testCodeByteArray[33] = "G";  // 10k v
								break;
							case "6":
								testCodeByteArray[33] = "H";  // 20k v
								break;
							case "7":
								testCodeByteArray[33] = "I";  // 30k v
								break;
							case "8":
								testCodeByteArray[33] = "J";  // 40k v
								break;
							case "9":
								testCodeByteArray[33] = "K";  // 50k v
								break;
							case "10":
								testCodeByteArray[33] = "L";  // 50k v
								break;

							default:
								break;
						}
						break;

					default:
						break;
				}

				
			}
			#endregion

			#region SL Param 
			// SL writes its enable state to slot 16, its limit to slot 4 and its time to slot 10.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();

				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("SL", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[16] = "0"; // IP Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[16] = "1";   // IP Parameter ON Single
			}
			else if (temp_itm.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[16] = "2";    // IP Parameter ON IC
			}

			if (!temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "LI" Limit
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
				// LI index n maps to one character: digits 0–9 for n up to 9, then letters A–G for
				// 10 to 16.
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[4] = "0";  //  500 Ω
						break;
					case "1":
						testCodeByteArray[4] = "1";  //  700 Ω
						break;
					case "2":
						testCodeByteArray[4] = "2";  //  800 Ω
						break;
					case "3":
						testCodeByteArray[4] = "3";  //  900 Ω
						break;
					case "4":
						testCodeByteArray[4] = "4";  // 1000 Ω
						break;
					case "5":
						testCodeByteArray[4] = "5";  // 2000 Ω
						break;
					case "6":
						testCodeByteArray[4] = "6";  // 3000 Ω
						break;
					case "7":
						testCodeByteArray[4] = "7";  // 4000 Ω
						break;
					case "8":
						testCodeByteArray[4] = "8";  // 5000 Ω
						break;
					case "9":
						testCodeByteArray[4] = "9";  // 10k Ω
						break;
					case "10":
						testCodeByteArray[4] = "A";  // 20k Ω
						break;
					case "11":
						testCodeByteArray[4] = "B";  // 30k Ω
						break;
					case "12":
						testCodeByteArray[4] = "C";  // 40k Ω
						break;
					case "13":
						testCodeByteArray[4] = "D";  // 50k Ω
						break;
					case "14":
						testCodeByteArray[4] = "E";  // 60k Ω
						break;
					case "15":
						testCodeByteArray[4] = "F";  // 70k Ω
						break;
					case "16":
						testCodeByteArray[4] = "G";  // 80k Ω
						break;
					default:
						break;
				}
				// "Tt" Test Time
				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				// Slot 10 uses letters rather than the n+1 digits of the other time slots, so
				// reading it back needs this table, not the digit rule.
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[10] = "Q";  //  250 ms
						break;
					case "1":
						testCodeByteArray[10] = "R";  //  500 ms
						break;
					case "2":
						testCodeByteArray[10] = "S";  //  750 ms
						break;
					case "3":
						testCodeByteArray[10] = "T";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[10] = "U";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[10] = "V";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[10] = "Z";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[10] = "X";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[10] = "Y";  // 6000 ms
						break;
					default:
						break;
				}
			}
			#endregion

			#region SP Param 
			// SP writes its enable state to slot 38, its test time to slot 37 and its limit to
			// slot 36.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();

				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("SP", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[38] = "0"; // IP Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[38] = "1";   // IP Parameter ON Single
			}
			else if (temp_itm.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[38] = "2";    // IP Parameter ON IC
			}



			if (!temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
			

				// "TT" Test Time
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[37] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[37] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[37] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[37] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[37] = "5";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[37] = "6";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[37] = "7";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[37] = "8";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[37] = "9";  // 6000 ms
						break;
					default:
						break;
				}

				// "LI" Limit

			
				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
				// LI maps 0–9 to digits and 10–16 to A–G, seventeen limits in all, each one
				// character wide. Example: value 11 writes B.
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[36] = "0";  // 0.1 Ω
						break;
					case "1":
						testCodeByteArray[36] = "1";  // 0.2 Ω
						break;
					case "2":
						testCodeByteArray[36] = "2";  // 0.3 Ω
						break;
					case "3":
						testCodeByteArray[36] = "3";  // 0.4 Ω
						break;
					case "4":
						testCodeByteArray[36] = "4";  // 0.5 Ω
						break;
					case "5":
						testCodeByteArray[36] = "5";  // 0.6 Ω
						break;
					case "6":
						testCodeByteArray[36] = "6";  // 0.7 Ω
						break;
					case "7":
						testCodeByteArray[36] = "7";  // 0.8 Ω
						break;
					case "8":
						testCodeByteArray[36] = "8";  // 0.9 Ω
						break;
					case "9":
						testCodeByteArray[36] = "9";  //   1 Ω
						break;
					case "10":
						testCodeByteArray[36] = "A";  //   2 Ω
						break;
					case "11":
						testCodeByteArray[36] = "B";  //   3 Ω
						break;
					case "12":
						testCodeByteArray[36] = "C";  //   4 Ω
						break;
					case "13":
						testCodeByteArray[36] = "D";  //   5 Ω
						break;
					case "14":
						testCodeByteArray[36] = "E";  //   6 Ω
						break;
					case "15":
						testCodeByteArray[36] = "F";  //   7 Ω
						break;
					case "16":
						testCodeByteArray[36] = "G";  //   8 Ω
						break;
					default:
						break;
				}
				
				
			}
			#endregion

			#region LE Param
			// LE uses slot 18 for its enable state, slot 12 for time and slot 6 for limit. Its
			// limit table matches the one SL uses for slot 4.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();

				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("LE", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[18] = "0"; // Earth Test Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[18] = "1";  // Earth Test Parameter ON Single
			}
			else if (temp_itm.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[18] = "2";  // Earth Test Parameter ON IC
			}



			if (!temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "Tt" Test Time
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[12] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[12] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[12] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[12] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[12] = "5";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[12] = "6";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[12] = "7";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[12] = "8";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[12] = "9";  // 6000 ms
						break;
					default:
						break;
				}

				// "LI" Limit


				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[6] = "0";  //  500 Ω
						break;
					case "1":
						testCodeByteArray[6] = "1";  //  700 Ω
						break;
					case "2":
						testCodeByteArray[6] = "2";  //  800 Ω
						break;
					case "3":
						testCodeByteArray[6] = "3";  //  900 Ω
						break;
					case "4":
						testCodeByteArray[6] = "4";  // 1000 Ω
						break;
					case "5":
						testCodeByteArray[6] = "5";  // 2000 Ω
						break;
					case "6":
						testCodeByteArray[6] = "6";  // 3000 Ω
						break;
					case "7":
						testCodeByteArray[6] = "7";  // 4000 Ω
						break;
					case "8":
						testCodeByteArray[6] = "8";  // 5000 Ω
						break;
					case "9":
						testCodeByteArray[6] = "9";  // 10k Ω
						break;
					case "10":
						testCodeByteArray[6] = "A";  // 20k Ω
						break;
					case "11":
						testCodeByteArray[6] = "B";  // 30k Ω
						break;
					case "12":
						testCodeByteArray[6] = "C";  // 40k Ω
						break;
					case "13":
						testCodeByteArray[6] = "D";  // 50k Ω
						break;
					case "14":
						testCodeByteArray[6] = "E";  // 60k Ω
						break;
					case "15":
						testCodeByteArray[6] = "F";  // 70k Ω
						break;
					case "16":
						testCodeByteArray[6] = "G";  // 80k Ω
						break;
					default:
						break;
				}
				
			}
			#endregion

			#region TL Param
			// TL uses slot 19 for its enable state, slot 13 for time and slot 7 for limit.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
				// GetPreviousActiveITestMode can return null here. The check falls back to SI
				// before any member of it is read.
				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("TL", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[19] = "0"; // Earth Test Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[19] = "1";  // Earth Test Parameter ON Single
			}
			else if (temp_itm.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[19] = "2";  // Earth Test Parameter ON IC
			}



			if (!temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "Tt" Test Time
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[13] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[13] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[13] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[13] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[13] = "5";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[13] = "6";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[13] = "7";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[13] = "8";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[13] = "9";  // 6000 ms
						break;
					default:
						break;
				}


				// "LI" Limit
				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				// TL's limit table stops at value 7. A higher index leaves slot 7 unset, and it
				// becomes 0.
				switch (value)
				{
					case "0":
						testCodeByteArray[7] = "0";  // 0.1 Ω
						break;
					case "1":
						testCodeByteArray[7] = "1";  // 0.2 Ω
						break;
					case "2":
						testCodeByteArray[7] = "2";  // 0.3 Ω
						break;
					case "3":
						testCodeByteArray[7] = "3";  // 0.4 Ω
						break;
					case "4":
						testCodeByteArray[7] = "4";  // 0.5 Ω
						break;
					case "5":
						testCodeByteArray[7] = "5";  // 0.6 Ω
						break;
					case "6":
						testCodeByteArray[7] = "6";  // 0.7 Ω
						break;
					case "7":
						testCodeByteArray[7] = "7";  // 0.8 Ω
						break;
					default:
						break;
				}

				
			}
			#endregion

			#region CC Param
			// CC uses slot 27 for its enable state, slot 26 for time and slot 25 for its limit.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("CC", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[27] = "0"; // IP Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[27] = "1";   // IP Parameter ON Single
			}
			else if (temp_itm.ID.Equals("CO", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[27] = "2";    // IP Parameter ON IC
			}



			if (!temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// "TT" Test Time
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });

				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[26] = "1";  //  250 ms
						break;
					case "1":
						testCodeByteArray[26] = "2";  //  500 ms
						break;
					case "2":
						testCodeByteArray[26] = "3";  //  750 ms
						break;
					case "3":
						testCodeByteArray[26] = "4";  // 1000 ms
						break;
					case "4":
						testCodeByteArray[26] = "5";  // 2000 ms
						break;
					case "5":
						testCodeByteArray[26] = "6";  // 3000 ms
						break;
					case "6":
						testCodeByteArray[26] = "7";  // 4000 ms
						break;
					case "7":
						testCodeByteArray[26] = "8";  // 5000 ms
						break;
					case "8":
						testCodeByteArray[26] = "9";  // 6000 ms
						break;
					default:
						break;
				}

				// "LI" Limit

				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("LI", StringComparison.OrdinalIgnoreCase); });
				
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				// LI indices 0–11 map to 0–9, A and B in slot 25. Example: value 10 writes A.
				switch (value)
				{
					case "0":
						testCodeByteArray[25] = "0";  //  2A
						break;
					case "1":
						testCodeByteArray[25] = "1";  //  5A
						break;
					case "2":
						testCodeByteArray[25] = "2";  // 10A
						break;
					case "3":
						testCodeByteArray[25] = "3";  // 20A
						break;
					case "4":
						testCodeByteArray[25] = "4";  // 50A
						break;
					case "5":
						testCodeByteArray[25] = "5";  // 100A
						break;
					case "6":
						testCodeByteArray[25] = "6";  // 200A
						break;
					case "7":
						testCodeByteArray[25] = "7";  // 300A
						break;
					case "8":
						testCodeByteArray[25] = "8";  // 500A
						break;
					case "9":
						testCodeByteArray[25] = "9";  // 1000A
						break;
					case "10":
						testCodeByteArray[25] = "A";  // 1200A
						break;
					case "11":
						testCodeByteArray[25] = "B";  // 1500A
						break;
					default:
						break;
				}
				
				
			}
			#endregion

			#region RC Param
			// RC's second enabled mode is AU rather than CO, and slot 31 gets 2 for it. Its
			// settings part below branches on SI versus AU instead of testing for DI.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				// If the previous mode was AU, slot 31 is 0, but the AU branch below still runs
				// and encodes that mode.
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[31] = "0"; // Contuinity Check Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[31] = "1";   // Contuinity Check Parameter ON Single
			}
			else if (temp_itm.ID.Equals("AU", StringComparison.OrdinalIgnoreCase)) // Measurement Type - IC
			{
				testCodeByteArray[31] = "2";    // Contuinity Check Parameter ON IC
			}



			// For a disabled RC, the fallback mode is usually SI, so this branch runs and fills
			// slots 28–30 and 32 from SI's values.
			if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				// In SI mode, slots 30, 29, 28 and 32 come from the PH, MU, IN and TN settings of
				// that same mode. Each choice is written as its own index digit.
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase); });
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[30] = "0";  //  Off
						break;
					case "1":
						testCodeByteArray[30] = "1";  //  0.5 S
						break;
					case "2":
						testCodeByteArray[30] = "2";  //  On
						break;
					default:
						break;
				}

				// MU uses the same three-way 0/1/2 table as PH, written to slot 29.
				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase); });
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[29] = "0";  //  Off
						break;
					case "1":
						testCodeByteArray[29] = "1";  //  0.5 S
						break;
					case "2":
						testCodeByteArray[29] = "2";  //  On
						break;
					default:
						break;
				}

				// Resistance input 
				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); });
				// This IN is a setting inside RC's mode, found in its TestModeFunctions, and is
				// separate from the IN test function handled earlier.
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[28] = "0";  //  Off
						break;
					case "1":
						testCodeByteArray[28] = "1";  //  Recording
						break;
					case "2":
						testCodeByteArray[28] = "2";  //  Alarm
						break;
					default:
						break;
				}

				// "Tt" Test Time (Same test time for Audio and Visual)
				temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TN", StringComparison.OrdinalIgnoreCase); });
				// TN has only two values and is written as 0 or 1, without the n+1 shift used by
				// TT, so slot 32 reads 0 for 250 ms. SetValuesForTestCode decodes this slot with
				// the same 0/1 mapping.
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[32] = "0";  //  250 ms
						break;
					case "1":
						testCodeByteArray[32] = "1";  //  500 ms
						break;
					default:
						break;
				}
			}
			else if (temp_itm.ID.Equals("AU", StringComparison.OrdinalIgnoreCase))
			{
				// Resistance input 
				ITestModeFunction temp_itmf = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("IN", StringComparison.OrdinalIgnoreCase); });
				// In AU mode, only IN is read from the AU mode itself.
				string value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[28] = "0";  //  Off
						break;
					case "1":
						testCodeByteArray[28] = "1";  //  Recording
						break;
					case "2":
						testCodeByteArray[28] = "2";  //  Alarm
						break;
					default:
						break;
				}




				// MU, PH and TN are then read from RC's SI mode, so an AU code carries the SI
				// settings in slots 29, 30 and 32. TM is reused as a plain holder here, and RC
				// must have an SI mode or the next line throws.
				TM = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("RC", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });

				temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("MU", StringComparison.OrdinalIgnoreCase); });
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[29] = "0";  //  Off
						break;
					case "1":
						testCodeByteArray[29] = "1";  //  0.5 S
						break;
					case "2":
						testCodeByteArray[29] = "2";  //  On
						break;
					default:
						break;
				}

				// Here PH is read after MU, the reverse of the SI branch. The order does not
				// matter because each writes its own slot.
				temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("PH", StringComparison.OrdinalIgnoreCase); });
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[30] = "0";  //  Off
						break;
					case "1":
						testCodeByteArray[30] = "1";  //  0.5 S
						break;
					case "2":
						testCodeByteArray[30] = "2";  //  On
						break;
					default:
						break;
				}

				// "Tt" Test Time (Same test time for Audio and Visual)
				temp_itmf = TM.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TN", StringComparison.OrdinalIgnoreCase); });
				value = temp_itmf.GetActiveITestModeFunctionValues()[0].ID;
				switch (value)
				{
					case "0":
						testCodeByteArray[32] = "0";  //  250 ms
						break;
					case "1":
						testCodeByteArray[32] = "1";  //  500 ms
						break;
					default:
						break;
				}
			}
			#endregion

			#region FU Param 
			// FU uses slot 40 for its enable state and slot 39 for time. It has only DI and SI
			// branches, so any other active mode leaves slot 40 at 0.
			temp_itm = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase); }).GetActiveITestModes()[0];

			if (temp_itm.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
			{
				ITestMode TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase); }).GetPreviousActiveITestMode();
				if (TmTemp2 == null || TmTemp2.ID.Equals("DI", StringComparison.OrdinalIgnoreCase))
				{
					TmTemp2 = _testfunctions.Find(delegate (ITestFunction itf) { return itf.ID.Equals("FU", StringComparison.OrdinalIgnoreCase); }).TestModes.Find(delegate (ITestMode itm) { return itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase); });
				}
				temp_itm = TmTemp2;
				testCodeByteArray[40] = "0"; // Fuse Test Parameter OFF
			}
			else if (temp_itm.ID.Equals("SI", StringComparison.OrdinalIgnoreCase))
			{
				testCodeByteArray[40] = "1";   // Fuse Test Parameter ON Single
			}

			// "Tt" Test Time
			ITestModeFunction temp_itmf1 = temp_itm.TestModeFunctions.Find(delegate (ITestModeFunction itmf) { return itmf.ID.Equals("TT", StringComparison.OrdinalIgnoreCase); });

			// The test time is read with no DI check. After the fallback temp_itm is never DI, so
			// slot 39 is filled whether FU is on or off.
			string value1 = temp_itmf1.GetActiveITestModeFunctionValues()[0].ID;
			switch (value1)
			{
				case "0":
					testCodeByteArray[39] = "1";  //  250 ms
					break;
				case "1":
					testCodeByteArray[39] = "2";  //  500 ms
					break;
				case "2":
					testCodeByteArray[39] = "3";  //  750 ms
					break;
				case "3":
					testCodeByteArray[39] = "4";  // 1000 ms
					break;
				case "4":
					testCodeByteArray[39] = "5";  // 2000 ms
					break;
				case "5":
					testCodeByteArray[39] = "6";  // 3000 ms
					break;
				case "6":
					testCodeByteArray[39] = "7";  // 4000 ms
					break;
				case "7":
					testCodeByteArray[39] = "8";  // 5000 ms
					break;
				case "8":
					testCodeByteArray[39] = "9";  // 6000 ms
					break;
				default:
					break;
			}

			#endregion



			// Joins the 41 slots in index order. Every value assigned above is a single character,
			// so the result is always 41 characters long, with 0 in any slot nothing set. Example:
			// if EB's LI value matches no case, characters 1 and 2 of the code are both 0.
			for (int i = 0; i < testCodeByteArray.Length; i++)
			{
				// An empty string is treated like null, so no slot can shorten the code and shift
				// the later characters.
				if (testCodeByteArray[i] == null || testCodeByteArray[i] == "")
				{
					testCode = testCode + "0";
				}
				else
				{
					testCode = testCode + testCodeByteArray[i];
				}
			}

			return testCode;
		}

		/// <summary>
		/// The reverse of GetTestCode for the 41-character code (see MetrelBetaGT).
		/// </summary>
		public override void SetValuesForTestCode(string testcode)
		{
			// Character 32 holds the RC TN setting written by GetTestCode. IndexOf over "01" maps
			// '0' to 0 and '1' to 1, and any other character gives -1. The return value of
			// SetValuesForLongTestCode is passed straight through as the first argument. A code
			// shorter than 33 characters throws IndexOutOfRangeException on testcode[32].
			SetTestModeFunctionValueForTestCode(SetValuesForLongTestCode(testcode), "TN", "01".IndexOf(testcode[32]));
		}

	}
}
