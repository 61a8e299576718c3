/*
 * Decodes one Metrel Sigma GT record from meas.Data into the numbered slots of meas.Values, and
 * sets the result, time, date, note, object and device type fields. Process reads a status byte,
 * then NUL-terminated header fields from offset 8, then a result section of readings split by 'F'
 * and 'R'. It then hands the test code header field to CreateMeasurementValuesForTestCode, which
 * expands its characters into setting values. One running index, passed by ref to every Add
 * helper, is the shared state: each helper writes at it and advances it, so call order is slot
 * order. setObject and setMeasurementDeviceTypeFieldValues run last because they read values
 * already stored.
 */
using System;

namespace Selvivo.Instruments
{
	/// <summary>
	/// Reads the records of the Metrel Sigma GT tester.
	/// </summary>
	internal class InstrumentMetrelSigmaGTProtocol : InstrumentProtocol
	{
		/// <summary>
		/// Indexed by kind - 2 for block kinds 2 to 15, so its 14 entries cover exactly that range;
		/// the chosen code also tags each plain reading of the block.
		/// </summary>
		private static readonly int[] ResultCodes = { 802, 803, 804, 805, 806, 807, 844, 809, 810, 811, 812, 813, 814, 845 };
		/// <summary>
		/// Header codes 815 to 831 without 820 (time and date) and 822; position n in this list
		/// becomes device type field number n + 1, so 821 is field 6 and 831 is field 15.
		/// </summary>
		private static readonly int[] DeviceTypeFieldCodes = { 815, 816, 817, 818, 819, 821, 823, 824, 825, 826, 827, 828, 829, 830, 831 };
		/// <summary>
		/// Looked up by the first byte of a reading in a grouped block; GetQuantity returns an
		/// empty string for bytes past the end, as it does for the blank entries.
		/// </summary>
		private static readonly string[] Quantities = { "", "", "R", "R", "I", "I", "I", "I", "", "P", "I", "R", "t", "R", "I", "P", "S", "Q", "PF", "Udc", "Uac", "Urms" };
		/// <summary>
		/// Looked up by the second byte of a grouped reading through GetUnit, with the same
		/// empty-string fallback; it is shorter than Quantities, so the last quantity positions
		/// have no unit.
		/// </summary>
		private static readonly string[] Units = { "", "", "Ohm", "Mega Ohm", "Milli Ampere", "Milli Ampere", "Milli Ampere", "Milli Ampere", "", "Kilo VA", "Ampere", "Ohm", "ms", "Kilo Watts", "Kilo VAR", "Vp=", "Vp~", "Vrms" };

		/// <summary>
		/// Key string shared by most test time choices: '1' picks TestTimes[0], which is "2", and
		/// '9' picks the null entry, shown as Generic_Limit_None.
		/// </summary>
		private const string TestTimeKeys = "123456789";
		private static readonly string[] TestTimes = { "2", "3", "5", "10", "30", "60", "120", "180", null };
		/// <summary>
		/// Each limit table ends with null, which AddChoice renders as Generic_Limit_None; the
		/// entries are stored as text with a comma decimal mark and are never parsed.
		/// </summary>
		private static readonly string[] SmallLimits = { "0,01", "0,10", "0,25", "0,30", "0,50", "1,0", "2,0", "4,0", "7,0", "10,0", null };
		private static readonly string[] LargeLimits = { "0,25", "0,50", "0,75", "1,00", "1,50", "2,25", "2,50", "3,50", "4,00", "4,50", "5,00", "5,50", "6,00", "7,00", "8,00", "9,00", null };
		private static readonly string[] LeakageLimits = { "0,25", "0,50", "0,75", "1,00", "1,50", "2,00", "3,50", null };
		private static readonly string[] ResistanceLimits = { "0,25", "0,50", "0,75", "1,00", "1,50", "2,25", "2,50", "3,00", "3,50", "5,00", "9,90", null };
		private static readonly string[] InsulationLimits = { "2,50", "5,00", "10,00", null };
		private static readonly string[] CircuitInsulationLimits = { "5,00", "10,00", "20,00", null };
		private static readonly string[] CurrentLimits = { "3,50", "5,00", "10,00", null };

		protected internal override bool Process(Measurement meas, string fieldSpecs)
		{
			// index is the next free slot in meas.Values; every Add helper writes there and
			// advances it, so the order of the calls below fixes the order of the stored values.
			int index = 0;
			int field = 0;
			string text = "";
			string group = "";
			char[] data = meas.Data.ToCharArray();
			// Splits everything after the eight leading bytes at each NUL; setObject, the test
			// code step and the device type step index into this array.
			string[] fields = meas.Data.Substring(8).Split(new string[] { "\0" }, StringSplitOptions.None);

			// The sixth byte is read as a number, not a digit: 1 or 3 give Result 1, 2 gives
			// Result 2, and any other value, including the character '0' (48), gives Result 3.
			int status = data[5];
			if (status == 1 || status == 3)
				meas.Result = 1;
			else if (status == 2)
				meas.Result = 2;
			else
				meas.Result = 3;

			// Collects characters into text until a NUL closes a field; after 18 closed fields the
			// NUL check stops, so text keeps the whole remaining result section, NUL bytes
			// included.
			for (int p = 8; p < data.Length; p++)
			{
				text += data[p].ToString();
				if (field < 18 && data[p] == '\0')
				{
					// Drops the NUL just appended so the stored field holds only its characters.
					text = text.Substring(0, text.Length - 1);
					// Field 17, the eighteenth, is counted but not stored as a value; setObject
					// still reads it from fields[17].
					if (field < 17)
					{
						// Header field n is stored under code 815 + n, so field 0 is 815 and field
						// 16 is 831.
						AddValue(meas, ref index, 815 + field, text);
						if (field == 5)
						{
							// The first five characters become the time and everything from the
							// seventh on becomes the date with dots turned into dashes; the field
							// must hold at least six characters for these Substring calls.
							meas.Time = text.Substring(0, 5);
							meas.Date = text.Substring(6).Trim().Replace(".", "-");
						}
					}
					field++;
					text = "";
				}
			}

			// The result section is a run of blocks separated by 'F'; each block starts with a
			// header part followed by readings separated by 'R', and empty pieces between adjacent
			// separators are dropped.
			foreach (string block in text.Split(new string[] { "F" }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = block.Split(new string[] { "R" }, StringSplitOptions.RemoveEmptyEntries);
				char[] chars = parts[0].ToCharArray();
				// The first header byte is the block kind as a number: 1 is a yes/no result, 2 to
				// 15 select a result code, 100 to 110 open a named group; for any other kind group
				// keeps its value from the previous block and resultCode stays null.
				int kind = chars[0];
				int? resultCode = null;
				if (kind == 1)
				{
					// Compares with the byte value 1, not the digit '1'; this AddValue advances
					// index, so readings of this block land in the following slots, tagged 801.
					AddValue(meas, ref index, 801, chars[1] == 1 ? Resources.Messages.Result_Yes : Resources.Messages.Result_No);
					resultCode = 801;
					group = "";
				}
				else if (kind >= 2 && kind <= 15)
				{
					resultCode = ResultCodes[kind - 2];
					// Prepares the slot without advancing index; the first reading of the block
					// fills it and the reading loop advances past it.
					meas.Values[index] = new MeasurementValue();
					meas.Values[index].Code = resultCode;
					group = "";
				}
				else if (kind >= 100 && kind <= 110)
				{
					group = GetGroup(kind);
				}

				// Each reading makes one value: in ungrouped blocks it is tagged with resultCode,
				// in grouped ones it carries quantity, unit and group name instead of a code.
				for (int r = 1; r < parts.Length; r++)
				{
					chars = parts[r].ToCharArray();
					string reading = ReadReading(chars);
					if (string.IsNullOrWhiteSpace(group))
					{
						// Reuses the slot prepared for kinds 2 to 15; otherwise a fresh value
						// tagged with resultCode is created.
						if (meas.Values[index] == null)
							meas.Values[index] = new MeasurementValue(resultCode.Value);
						// Appends rather than assigns, then swaps '.' for the configured decimal
						// separator, so a reading "0.25" is stored as "0,25" when that separator
						// is a comma.
						meas.Values[index].Value += reading;
						meas.Values[index].Value = meas.Values[index].Value.Replace(".", StringParser.NumberDecimalSeparator);
					}
					else
					{
						// chars[0] and chars[1] are read as numbers to pick quantity and unit, so
						// bytes 2 and 2 give "R" in "Ohm"; the reading text itself starts at the
						// third byte.
						meas.Values[index] = new MeasurementValue((int?)null, GetQuantity(chars[0]), reading.Replace(".", StringParser.NumberDecimalSeparator), GetUnit(chars[1]), (double?)null, (double?)null, group);
					}
					index++;
				}
			}

			// Field 6 (code 821) holds the test code, in the 41-character SigmaGT layout (type 0).
			index = CreateMeasurementValuesForTestCode(ref meas, index, fields[6], 0);

			// index points one past the last filled slot, so ValueCount receives the position of
			// the last value written.
			meas.ValueCount = index - 1;
			// Note comes from header field 9 (code 824), stored by the header loop, so this lookup
			// has to follow that loop.
			meas.Note = meas.getValue(824);
			// Both calls read values written above, so they must stay after the value list is
			// complete.
			setObject(ref meas, fields);
			setMeasurementDeviceTypeFieldValues(ref meas, fields);
			return true;
		}

		/// <summary>
		/// Takes the bytes after the two leading type bytes up to the first NUL or the end; a part
		/// of two bytes or fewer yields an empty string.
		/// </summary>
		private static string ReadReading(char[] chars)
		{
			string reading = "";
			for (int n = 2; n < chars.Length && chars[n] != '\0'; n++)
				reading += chars[n].ToString();
			return reading;
		}

		/// <summary>
		/// Maps a group kind to its display name; Process only calls it for kinds 100 to 110, and
		/// any other kind gives null.
		/// </summary>
		private static string GetGroup(int kind)
		{
			switch (kind)
			{
				case 100:
					return Resources.Messages.MetrelSigmaGT_Group_InsulationTestInputCircuitProtectiveCircuit;
				case 101:
					return Resources.Messages.MetrelSigmaGT_Group_InsulationTestWeldingCircuitProtectiveCircuit;
				case 102:
					return Resources.Messages.MetrelSigmaGT_Group_InsulationTestInputCircuitWeldingCircuit;
				case 103:
					return Resources.Messages.MetrelSigmaGT_Group_InsulationTestInputCircuitClassIIAccessibleSurfaces;
				case 104:
					return Resources.Messages.MetrelSigmaGT_Group_WeldingCircuitLeakageCurrent;
				case 105:
					return Resources.Messages.MetrelSigmaGT_Group_PrimaryLeakageCurrent;
				case 106:
					return Resources.Messages.MetrelSigmaGT_Group_LeakageCurrentClassIIAccessibleSurfaces;
				case 107:
					return Resources.Messages.MetrelSigmaGT_Group_NoLoadVoltage;
				case 108:
					return Resources.Messages.MetrelSigmaGT_Group_ClampCurrent;
				case 109:
					return Resources.Messages.MetrelSigmaGT_Group_FunctionalTest;
				case 110:
					return Resources.Messages.MetrelSigmaGT_Group_EarthBondTest;
				default:
					return null;
			}
		}

		private string GetQuantity(int value)
		{
			return value >= 0 && value < Quantities.Length ? Quantities[value] : "";
		}

		private string GetUnit(int value)
		{
			return value >= 0 && value < Units.Length ? Units[value] : "";
		}

		/// <summary>
		/// Left empty: Process already sets meas.Result from the status byte.
		/// </summary>
		protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
		{
		}

		/// <summary>
		/// Adds exactly 15 entries numbered "1" to "15", one per DeviceTypeFieldCodes entry, using
		/// an empty string where no value with that code exists.
		/// </summary>
		protected internal virtual void setMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
		{
			for (int n = 0; n < DeviceTypeFieldCodes.Length; n++)
				meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue((n + 1).ToString(), meas.getValue(DeviceTypeFieldCodes[n]) ?? ""));
		}

		/// <summary>
		/// Only FM_Device records fill the object, which must then be a MeasurementObject02; the
		/// indices are NUL-separated header fields: 2 and 3 give L0 and L1, 4 the object ID, 8 the
		/// test code, 16 and 17 brand and type.
		/// </summary>
		protected internal virtual void setObject(ref Measurement meas, string[] values)
		{
			if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
			{
				MeasurementObject02 measurementObject = (MeasurementObject02)meas.Object;
				measurementObject.ObjectID = values[4];
				measurementObject.L0 = values[2];
				measurementObject.L1 = values[3];
				measurementObject.ObjectBrand = values[16];
				measurementObject.ObjectType = values[17];
				measurementObject.Testcode = values[8];
			}
		}

		/// <summary>
		/// Expands a packed test code into values starting at slot valuecount and returns the next
		/// free slot. Types 0 and 1 use a 41-character layout of fixed positions that emits
		/// numbered codes; types 2 and 3 emit values keyed by group and question text. Any other
		/// type adds nothing.
		/// </summary>
		protected internal int CreateMeasurementValuesForTestCode(ref Measurement meas, int valuecount, string testcode, int sigmapat_type)
		{
			int c = valuecount;
			char[] code = testcode.ToCharArray();

			if (sigmapat_type == 0 || sigmapat_type == 1)
			{
				// A code shorter than 41 characters after trimming is skipped and the index comes
				// back unchanged.
				if (testcode.Trim().Length < 41)
					return c;

				// Supply settings come first, before any test section.
				AddSupplyValues(meas, ref c, code[0]);

				// Each section writes its number-of-tests value and then its settings, but only
				// when the count character is '1' or '2'; otherwise the whole section is skipped.
				// Section order, not character position, decides slot order.
				if (AddNumberOfTests(meas, ref c, code[14], 853, Resources.Messages.NumberOfTests_Continuous))
				{
					// Only keys '1' to '5' are valid here, picking test times "2" to "30".
					AddChoice(meas, ref c, code[8], "12345", TestTimes, 852);
					// code[1] gives a fine factor ('1' is 2/1000) and code[2] gives both the scale
					// and which of codes 849 to 851 receives the limit.
					AddScaledLimit(meas, ref c, code[2], GetFactor(code[1], "012345678", 1000d), 849, 850, 851);
				}

				if (AddNumberOfTests(meas, ref c, code[15], 857, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[9], TestTimeKeys, TestTimes, 856);
					// code[3] is read twice with disjoint key sets, so at most one of 854 and 855
					// is written: '2' gives 854 = "0,25", while 'D' gives 855 = "0,25".
					AddChoice(meas, ref c, code[3], "0123456789A", SmallLimits, 854);
					AddChoice(meas, ref c, code[3], "BCDEFGHIJKL", SmallLimits, 855);
				}

				if (AddNumberOfTests(meas, ref c, code[16], 860, Resources.Messages.NumberOfTests_Continuous))
				{
					// This section keys its test time by letters: 'Q' is "2" and 'Y' is the null
					// entry.
					AddChoice(meas, ref c, code[10], "QRSTUVZXY", TestTimes, 859);
					AddChoice(meas, ref c, code[4], "0123456789ABCDEFG", LargeLimits, 858);
				}

				if (AddNumberOfTests(meas, ref c, code[18], 863, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[12], TestTimeKeys, TestTimes, 862);
					AddChoice(meas, ref c, code[6], "0123456789ABCDEFG", LargeLimits, 861);
				}

				if (AddNumberOfTests(meas, ref c, code[19], 866, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[13], TestTimeKeys, TestTimes, 865);
					AddChoice(meas, ref c, code[7], "01234567", LeakageLimits, 864);
				}

				if (AddNumberOfTests(meas, ref c, code[27], 869, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[26], TestTimeKeys, TestTimes, 868);
					AddChoice(meas, ref c, code[25], "0123456789AB", ResistanceLimits, 867);
				}

				if (AddNumberOfTests(meas, ref c, code[35], 873, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[34], TestTimeKeys, TestTimes, 872);
					AddChoice(meas, ref c, code[33], "0123456789A", SmallLimits, 870);
					AddChoice(meas, ref c, code[33], "BCDEFGHIJKL", SmallLimits, 871);
				}

				if (AddNumberOfTests(meas, ref c, code[38], 876, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[37], TestTimeKeys, TestTimes, 875);
					AddChoice(meas, ref c, code[36], "0123456789ABCDEFG", LargeLimits, 874);
				}

				// Autotest section: code[28] to code[30] pick from inline three-entry tables, and
				// code[32] chooses the test mode text; other characters there add nothing.
				if (AddNumberOfTests(meas, ref c, code[31], 882, Resources.Messages.NumberOfTests_Autotest))
				{
					AddChoice(meas, ref c, code[28], "012", new string[] { "10", "15", "30" }, 879);
					AddChoice(meas, ref c, code[29], "012", new string[] { "X 0.5", "X 1", "X 5" }, 880);
					AddChoice(meas, ref c, code[30], "012", new string[] { "0", "180", "0 / 180" }, 881);
					if (code[32] == '0')
						AddValue(meas, ref c, 893, Resources.Messages.EarthBond_TestMode_PRCD);
					else if (code[32] == '1')
						AddValue(meas, ref c, 893, Resources.Messages.EarthBond_TestMode_RCD);
				}

				if (AddNumberOfTests(meas, ref c, code[17], 886, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[11], TestTimeKeys, TestTimes, 885);
					// As with 854 and 855, code[5] splits into two key ranges: '0' gives 883 = "1"
					// while '4' gives 884 = "1,00".
					AddChoice(meas, ref c, code[5], "0123", new string[] { "1", "1,50", "2,00", "2,25" }, 883);
					AddChoice(meas, ref c, code[5], "4567", new string[] { "1,00", "1,50", "2,00", "2,25" }, 884);
				}

				if (AddNumberOfTests(meas, ref c, code[23], 891, Resources.Messages.NumberOfTests_Continuous))
				{
					AddChoice(meas, ref c, code[22], "12345", TestTimes, 890);
					AddScaledLimit(meas, ref c, code[21], GetFactor(code[20], "012345678", 1000d), 887, 888, 889);
				}

				// The functional test has no number-of-tests gate: '0' writes only the disabled
				// text, '1' also adds the time from code[39].
				if (code[40] == '0')
				{
					AddValue(meas, ref c, 895, Resources.Messages.FunctionalTest_Disabled);
				}
				else if (code[40] == '1')
				{
					AddValue(meas, ref c, 895, Resources.Messages.FunctionalTest_Enabled);
					AddChoice(meas, ref c, code[39], TestTimeKeys, TestTimes, 894);
				}
			}
			else if (sigmapat_type == 2 || sigmapat_type == 3)
			{
				// This layout reads positions up to 34, so the code must be at least 35 characters
				// long.
				AddSupplyValues(meas, ref c, code[0]);

				string group = Resources.Messages.MetrelSigmaGT_Group_EarthBondTest;
				if (AddNumberOfTests(meas, ref c, code[21], group))
				{
					// The limit is (position + 1) / 10, so '4' gives 0.5 ohm, formatted by
					// double.ToString with the current culture.
					string limit = GetFactor(code[1], "0123456789", 10d).ToString();
					// code[2] picks the test current wording; any other character adds no limit
					// value, but the test time still follows.
					switch (code[2])
					{
						case '0':
							AddValue(meas, ref c, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith200mA, limit, "Ohm");
							break;
						case '1':
							AddValue(meas, ref c, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith10A, limit, "Ohm");
							break;
						case '2':
							AddValue(meas, ref c, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith25A, limit, "Ohm");
							break;
					}
					AddChoice(meas, ref c, code[11], "12345678", TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_InsulationTestInputCircuitProtectiveCircuit;
				if (AddNumberOfTests(meas, ref c, code[22], group))
				{
					AddChoice(meas, ref c, code[3], "0123", InsulationLimits, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith500V, "Mega Ohm");
					AddChoice(meas, ref c, code[12], TestTimeKeys, TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_InsulationTestWeldingCircuitProtectiveCircuit;
				if (AddNumberOfTests(meas, ref c, code[23], group))
				{
					AddChoice(meas, ref c, code[4], "0123", InsulationLimits, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith500V, "Mega Ohm");
					AddChoice(meas, ref c, code[13], TestTimeKeys, TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_InsulationTestInputCircuitWeldingCircuit;
				if (AddNumberOfTests(meas, ref c, code[24], group))
				{
					AddChoice(meas, ref c, code[5], "0123", CircuitInsulationLimits, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith500V, "Mega Ohm");
					AddChoice(meas, ref c, code[14], TestTimeKeys, TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_InsulationTestInputCircuitClassIIAccessibleSurfaces;
				if (AddNumberOfTests(meas, ref c, code[25], group))
				{
					AddChoice(meas, ref c, code[6], "0123", CircuitInsulationLimits, group, Resources.Messages.MetrelSigmaGT_Question_LimitWith500V, "Mega Ohm");
					AddChoice(meas, ref c, code[15], TestTimeKeys, TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_WeldingCircuitLeakageCurrent;
				if (AddNumberOfTests(meas, ref c, code[26], group))
				{
					AddChoice(meas, ref c, code[7], "0123", CurrentLimits, group, Resources.Messages.MetrelSigmaGT_Question_Limit, "Milli Ampere");
					AddChoice(meas, ref c, code[16], TestTimeKeys, TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_PrimaryLeakageCurrent;
				if (AddNumberOfTests(meas, ref c, code[27], group))
				{
					AddChoice(meas, ref c, code[8], "0123", CurrentLimits, group, Resources.Messages.MetrelSigmaGT_Question_Limit, "Milli Ampere");
					AddChoice(meas, ref c, code[17], TestTimeKeys, TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_LeakageCurrentClassIIAccessibleSurfaces;
				if (AddNumberOfTests(meas, ref c, code[28], group))
				{
					AddChoice(meas, ref c, code[9], "01234567", LeakageLimits, group, Resources.Messages.MetrelSigmaGT_Question_Limit, "Milli Ampere");
					// Here '0' is the last key, so it selects the null entry and reads as no
					// limit, while '8' picks "180".
					AddChoice(meas, ref c, code[18], "123456780", TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				group = Resources.Messages.MetrelSigmaGT_Group_NoLoadVoltage;
				// No-load voltage has no continuous mode: only '1' turns it on, and it always
				// records a single test.
				if (code[29] == '1')
				{
					AddValue(meas, ref c, group, Resources.Messages.MetrelSigmaGT_Question_NumberOfTests, Resources.Messages.NumberOfTests_Single, null);
					switch (code[10])
					{
						case '0':
							AddNoLoadVoltageLimits(meas, ref c, "113", "68", "48");
							break;
						case '1':
							AddNoLoadVoltageLimits(meas, ref c, "113", "113", "80");
							break;
						case '2':
							AddNoLoadVoltageLimits(meas, ref c, "141", "141", "100");
							break;
						case '3':
							// Setting '3' writes no-limit for DC and AC only, so no rms entry
							// appears, unlike the other three settings.
							AddValue(meas, ref c, group, Resources.Messages.MetrelSigmaGT_Question_LimitDC, Resources.Messages.Generic_Limit_None, null);
							AddValue(meas, ref c, group, Resources.Messages.MetrelSigmaGT_Question_LimitAC, Resources.Messages.Generic_Limit_None, null);
							break;
					}
					AddChoice(meas, ref c, code[19], "123456780", TestTimes, group, Resources.Messages.MetrelSigmaGT_Question_TestTime, "Second");
				}

				// These two sections reuse the numbered codes of the 41-character layout (869,
				// 867, 868 and 895, 894), so code-tagged values are mixed into the grouped list.
				if (code[32] == '1')
				{
					AddValue(meas, ref c, 869, Resources.Messages.NumberOfTests_Single);
					AddChoice(meas, ref c, code[30], "0123456789AB", ResistanceLimits, 867);
					AddChoice(meas, ref c, code[31], TestTimeKeys, TestTimes, 868);
				}

				if (code[34] == '1')
				{
					AddValue(meas, ref c, 895, Resources.Messages.NumberOfTests_Single);
					AddChoice(meas, ref c, code[33], TestTimeKeys, TestTimes, 894);
				}
			}
			return c;
		}

		/// <summary>
		/// Code-tagged value: writes at index, replacing whatever the slot held, and advances
		/// index.
		/// </summary>
		private static void AddValue(Measurement meas, ref int index, int code, string value)
		{
			meas.Values[index] = new MeasurementValue();
			meas.Values[index].Code = code;
			meas.Values[index].Value = value;
			index++;
		}

		/// <summary>
		/// Group and question value; a null unit leaves Unit as the new MeasurementValue has it.
		/// </summary>
		private static void AddValue(Measurement meas, ref int index, string group, string question, string value, string unit)
		{
			meas.Values[index] = new MeasurementValue();
			meas.Values[index].Group = group;
			meas.Values[index].Question = question;
			meas.Values[index].Value = value;
			if (unit != null)
				meas.Values[index].Unit = unit;
			index++;
		}

		private static void AddSupplyValues(Measurement meas, ref int index, char setting)
		{
			// The position in "HIJKLMNO" packs three flags: bit 0 sets 846, bit 1 sets 847, and
			// positions 4 to 7 switch 848 from "230" to "115"; 'M' (5) gives yes, no, "115", and
			// unknown characters add nothing.
			int position = "HIJKLMNO".IndexOf(setting);
			if (position < 0)
				return;
			AddValue(meas, ref index, 846, (position & 1) != 0 ? Resources.Messages.Result_Yes : Resources.Messages.Result_No);
			AddValue(meas, ref index, 847, (position & 2) != 0 ? Resources.Messages.Result_Yes : Resources.Messages.Result_No);
			AddValue(meas, ref index, 848, position < 4 ? "230" : "115");
		}

		/// <summary>
		/// Returns whether the section is active; '1' writes the single text, '2' writes the
		/// caller's repeated text, which is the continuous or autotest message.
		/// </summary>
		private static bool AddNumberOfTests(Measurement meas, ref int index, char setting, int code, string repeated)
		{
			if (setting == '1')
			{
				AddValue(meas, ref index, code, Resources.Messages.NumberOfTests_Single);
				return true;
			}
			if (setting == '2')
			{
				AddValue(meas, ref index, code, repeated);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Grouped variant: '2' always means continuous.
		/// </summary>
		private static bool AddNumberOfTests(Measurement meas, ref int index, char setting, string group)
		{
			if (setting == '1')
			{
				AddValue(meas, ref index, group, Resources.Messages.MetrelSigmaGT_Question_NumberOfTests, Resources.Messages.NumberOfTests_Single, null);
				return true;
			}
			if (setting == '2')
			{
				AddValue(meas, ref index, group, Resources.Messages.MetrelSigmaGT_Question_NumberOfTests, Resources.Messages.NumberOfTests_Continuous, null);
				return true;
			}
			return false;
		}

		private static void AddChoice(Measurement meas, ref int index, char setting, string keys, string[] values, int code)
		{
			// keys lists one character per table entry in order; characters not in keys add
			// nothing, and a null entry becomes Generic_Limit_None.
			int position = keys.IndexOf(setting);
			if (position < 0)
				return;
			AddValue(meas, ref index, code, values[position] ?? Resources.Messages.Generic_Limit_None);
		}

		private static void AddChoice(Measurement meas, ref int index, char setting, string keys, string[] values, string group, string question, string unit)
		{
			int position = keys.IndexOf(setting);
			if (position < 0)
				return;
			// Unlike the numbered variant, a null entry also drops the unit while showing
			// Generic_Limit_None.
			string value = values[position];
			if (value == null)
				AddValue(meas, ref index, group, question, Resources.Messages.Generic_Limit_None, null);
			else
				AddValue(meas, ref index, group, question, value, unit);
		}

		/// <summary>
		/// Returns (position + 1) / divisor, or 0 for an unknown character: with divisor 1000, '0'
		/// gives 0.001 and '8' gives 0.009.
		/// </summary>
		private static double GetFactor(char setting, string keys, double divisor)
		{
			int position = keys.IndexOf(setting);
			return position < 0 ? 0d : (position + 1) / divisor;
		}

		private static void AddScaledLimit(Measurement meas, ref int index, char setting, double factor, int firstCode, int secondCode, int thirdCode)
		{
			// Nine keys in three rows of three: the row picks the code and the column picks the
			// multiplier 10, 100 or 1000; with factor 0.002, 'D' (position 5) selects secondCode
			// and multiplier 1000, giving 2.
			int position = "234BCDFGH".IndexOf(setting);
			if (position < 0)
				return;
			int code = position < 3 ? firstCode : position < 6 ? secondCode : thirdCode;
			double multiplier = position % 3 == 0 ? 10d : position % 3 == 1 ? 100d : 1000d;
			// The product is formatted by the current culture's default ToString, so its decimal
			// mark follows the system settings.
			AddValue(meas, ref index, code, (factor * multiplier).ToString());
		}

		/// <summary>
		/// Writes the three no-load limits in the NoLoadVoltage group: DC and AC peak in "Vp", then
		/// rms in "Vrms".
		/// </summary>
		private static void AddNoLoadVoltageLimits(Measurement meas, ref int index, string dcLimit, string acLimit, string rmsLimit)
		{
			string group = Resources.Messages.MetrelSigmaGT_Group_NoLoadVoltage;
			AddValue(meas, ref index, group, Resources.Messages.MetrelSigmaGT_Question_LimitDC, dcLimit, "Vp");
			AddValue(meas, ref index, group, Resources.Messages.MetrelSigmaGT_Question_LimitAC, acLimit, "Vp");
			AddValue(meas, ref index, group, Resources.Messages.MetrelSigmaGT_Question_Limit, rmsLimit, "Vrms");
		}
	}
}
