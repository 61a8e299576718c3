/*
 * Parses a PAT3140S text report into a Measurement. Each carriage-return separated line is matched
 * against the descr labels, and the text after the label is stored under the code paired with it
 * in codes. When a label repeats, a failed reading replaces a passed one; otherwise the larger or
 * the smaller reading is kept, depending on the code. A line ending in F for code 123 or codes 125
 * to 129 sets Result to 0. After parsing, the APP NR value goes to setObject as the object id,
 * GetMeasurementDeviceTypeFieldValues adds the appliance and class fields, and Date is taken from
 * the DATUM value.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
	[System.Runtime.InteropServices.ComVisible(false)]
	class InstrumentNieafPAT3140SProtocol : InstrumentProtocol
	{
		
		
		#region Constructor etc.
		
		/// <summary>
		/// Labels searched for in each report line, paired index for index with codes. An entry may
		/// hold ';'-separated fragments, and a line matches when it contains any one of them. The
		/// first matching entry wins, so TESTSTR.AARD must stay ahead of AARD, which it also
		/// contains.
		/// </summary>
		protected internal string[] descr = 
		{
			"TEST NUMMER", 
			"DATUM",
			"APP NR", 
			"TEST MODUS", 
			"VISUELE CONTR.", 
			"TESTSTR.AARD", 
			"AARD", 
			"ISO", 
			"A.LEK", 
			"LEK STR", 
			"BELAST", 
			"GEBR." };
		
		/// <summary>
		/// This class never sets this field, so RemoveNulls returns its input unchanged unless a
		/// derived class sets it to true.
		/// </summary>
		protected bool _enableremovezero = false;
		
		/// <summary>Initializes a new instance of the <see cref="InstrumentNieafPAT3140SProtocol"/> class.</summary>
		public InstrumentNieafPAT3140SProtocol()
			: base()
		{
			// Paired by index with descr, so reordering one array means reordering the other.
			// Process switches on these values.
			codes = 
			new int[] {119, 120, 121, 122, 123, 124, 125, 126, 127, 128, 129, 130};				
		}
		
		#endregion
				
		
		#region Internal methods
		
		/// <summary>Processes the specified measurement.</summary>
		/// <param name="meas">The measurement.</param>
		/// <param name="fieldSpecs">The field specs.</param>
		/// <returns>bool</returns>
		protected internal override bool Process(Measurement meas, string fieldSpecs)
		{
		
			string[] split = meas.Data.Split('\r');
			int iValues = 0;
			int iDescr = 0;
			// Result starts as pass (1) and is only lowered to 0 by a failed reading below.
			meas.Result = 1;
			
			string[] d;
			bool bprotocol;
			bool bskip;
			string sValue;
			string compare;
			
			// Holds the test-current text from a TESTSTR.AARD line until a following AARD line
			// stores it under code 124.
			string sVtest = "";
			
			List<string> types = new List<string>();
			
			for(int i = 0; i < split.Length ; i++)
			{
				// Trim also drops the line feed that a CRLF line end leaves at the start of the
				// next piece, so label matches and the trailing F test see clean text.
				split[i] = split[i].Replace('\r',' ').Trim();
				
				#region Expand _mv.Values array if necessary
				
				// Values grows by 20 slots once every slot is in use, and the existing entries are
				// copied into the larger array.
				if(meas.Values.Length == iValues)
				{
					MeasurementValue[] temp = new MeasurementValue[meas.Values.Length + 20];
					
					meas.Values.CopyTo(temp, 0);
					meas.Values = new MeasurementValue[temp.Length];
					temp.CopyTo(meas.Values, 0);
				}
				
				#endregion
	
				for(iDescr = 0; iDescr < descr.Length;iDescr++)
				{
					d = descr[iDescr].Split(';');
					bprotocol = false;
					for(int x = 0; x < d.Length; x++)
					{
						if(split[i].IndexOf(d[x]) > -1)
						{
							bprotocol = true;
							break;
						}
					}
					
					if(bprotocol)
					{						
						// For codes 123 to 129, a line that is empty or ends in ' A' or ' V' is
						// not taken as a reading. TEST NUMMER, DATUM, APP NR, TEST MODUS and GEBR.
						// lines are always accepted.
						if(codes[iDescr] > 122 && codes[iDescr]!=130)
						{
							if(codes[iDescr] > 122 && (split[i].Equals("") || split[i].EndsWith(" A") || split[i].EndsWith(" V")))
								bprotocol = false;
						}
					}
					
					if(bprotocol)
					{
						sValue = "";
						bskip = false;
						
						switch (codes[iDescr])
						{							
							case 119:
								sValue = split[i].Replace("TEST NUMMER", "").Trim();
							break;
							case 120:
								sValue = split[i].Replace("DATUM", "").Trim();
							break;
							case 121:
								sValue = split[i].Replace("APP NR", "").Trim();
								sValue = RemoveNulls(sValue);
							break;
							case 122:
								sValue = split[i].Replace("TEST MODUS", "").Trim();
							break;
							case 123:
								sValue = split[i].Replace("VISUELE CONTR.", "").Trim();
								
								//To convert visual contr value into 'pass-fail'
								int code1 = 465;
								// The outcome goes into the code, 465 normally or 471 for an 'F'
								// reading, while the stored text is always Result_OK. bskip keeps
								// this value out of the merge below.
								if (sValue == "F")
									code1 = 471;
								
								meas.Values[iValues] = new MeasurementValue(); 
								meas.Values[iValues].Code = code1;
								meas.Values[iValues].Value = Resources.Messages.Result_OK;
								iValues++;
								
								bskip = true;
							break;
							case 124:
								// The label is removed both with and without its trailing dot, and
								// '!' becomes '±'. Nothing is stored yet because bskip is set.
								sVtest = split[i].Replace("TESTSTR.AARD.","").Replace("TESTSTR.AARD","").Replace("!","±").Trim();
								bskip = true;
							break;
							case 125:
							
								// sVtest is never cleared, so every AARD line after a TESTSTR.AARD
								// line offers it again. If code 124 already has a value, the text
								// that sorts first by culture-sensitive CompareTo is kept.
								if (sVtest != "")
								{
									compare = meas.getValue(124);
									
									if (compare == null)
									{
										meas.Values[iValues] = new MeasurementValue();
										meas.Values[iValues].Code =124;
										meas.Values[iValues].Value = sVtest;
										
										iValues ++;	
									}
									else
									{
										if (compare.CompareTo(sVtest) > 0)
											meas.setValue(124, sVtest);
									}
								}
								
								sValue = split[i].Replace("AARD","").Trim();
								// A reading such as '.15' becomes '0', then the culture's decimal
								// separator, then '15'. Every dot in the text is replaced, not
								// only the first.
								if(sValue.StartsWith("."))
									sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
							break;
							case 126:
								sValue = split[i].Replace("ISO", "").Trim();
								if(sValue.StartsWith("."))
									sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
							break;
							case 127:
								sValue = split[i].Replace("A.LEK", "").Trim();
								if(sValue.StartsWith("."))
									sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
							break;
							case 128:
								sValue = split[i].Replace("LEK STR", "").Trim();
								if(sValue.StartsWith("."))
									sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
							break;
							case 129:
								sValue = split[i].Replace("BELAST", "").Trim();
								if(sValue.StartsWith("."))
									sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
							break;
							case 130:
								sValue = split[i].Replace("GEBR.", "").Trim();
								sValue = RemoveNulls(sValue);
							break;
							case -99:
								sValue = split[i].Replace("LEAD CONTINUITY", "").Trim();
								sValue = RemoveNulls(sValue);
							break;
							case -4:
							case -3:
							case -2:
							case -1:
								sValue = split[i].Replace("TEKST", "").Trim();
								sValue = RemoveNulls(sValue);
								types.Add(sValue);
								bskip = true;
							break;
						}
						
						if (!bskip)
						{
							// The first value for a code is appended. A line ending in F overrides
							// a stored pass, a pass never replaces a stored fail, and when both
							// have the same outcome the readings are compared.
							compare = meas.getValue(codes[iDescr]);
							
							if(compare == null)
							{
								meas.Values[iValues] = new MeasurementValue();
								meas.Values[iValues].Code = codes[iDescr];
								meas.Values[iValues].Value = sValue;
															
								iValues ++;	
							}
							else if (split[i].EndsWith("F") && !compare.EndsWith("F"))
							{							
								meas.setValue(codes[iDescr], sValue);
							}
							else
							{							
								if ((split[i].EndsWith("F") && compare.EndsWith("F")) || ((!split[i].EndsWith("F") && !compare.EndsWith("F"))))
								{
									//if comparison is high, then override
									if (codes[iDescr] == 125 || codes[iDescr] == 129)
									{
										//excemption
										if (sValue == "HIGH" || sValue == "HOOG")
										{										
											// For 125 and 129, HIGH or HOOG counts as the largest
											// reading: it replaces any other stored value and is
											// never replaced once stored.
											if (compare != "HIGH" && compare != "HOOG")
											{
												meas.setValue(codes[iDescr], sValue);
											}
										}
										//normal compare, can do straight comparison
										else if (compare != "HIGH" && compare != "HOOG" && !compare.StartsWith(">"))
										{		
											// Numeric compare when both readings start with a
											// number, otherwise string compare.
											if (CompareReadings(compare, sValue) < 0)
											{
												// The larger reading wins here. A stored value
												// starting with '>' skips this branch and is only
												// replaced by HIGH or HOOG.
												meas.setValue(codes[iDescr],sValue);
											}
										}
									}
									else //high need not be saved
									{
										if (sValue != "HIGH" && sValue != "HOOG")
										{
											if (compare != "HIGH" && compare != "HOOG")
											{		
												// The other readings keep the smaller reading; HIGH or
												// HOOG is only kept when no numeric reading arrives.
												if (CompareReadings(compare, sValue) > 0)
												{
													meas.setValue(codes[iDescr],sValue);
												}											
											}
											else
											{
												meas.setValue(codes[iDescr],sValue);
											}
										}
									}
									
								}//else keep old
								
							}
						}
						
						// A failing line for the visual check or any measured reading fails the
						// whole measurement, whether or not its value replaced the stored one.
						if ((codes[iDescr] == 123 || codes[iDescr] == 125 
						    || codes[iDescr] == 126 || codes[iDescr] == 127 || codes[iDescr] == 128 
						    || codes[iDescr] == 129) && (split[i].EndsWith("F")))
						{
							meas.Result = 0;
						}
						
						// Stops after the first matching label, so each line is handled by one
						// descr entry only.
						break;
					}
				}
				
			}
			
			//add types
			int id = -1;
			// Collected text values are appended with codes -1, -2 and so on, in collection order,
			// and are removed again once the object and device type fields are set.
			foreach(string temp in types)
			{
				meas.Values[iValues] = new MeasurementValue(); 
				meas.Values[iValues].Code = id;
				meas.Values[iValues].Value = temp;
									
				
				id--;iValues ++;	
			}
			
			// The APP NR reading becomes the object id. It is null when no APP NR line was found.
			sValue = meas.getValue(121);
			setObject(ref meas, sValue, fieldSpecs);
			
			GetMeasurementDeviceTypeFieldValues(ref meas);
			
			//Clear the type values again
			int iMOVE = iValues-1;
            // Nulls the last types.Count entries, which are the text values appended above, and
            // lowers iValues to match.
            for (int i = types.Count; i > 0; i--)
			{
				meas.Values[iMOVE] = null;
				
				iValues--;iMOVE--;
			}
			
			//-1 because last value is actually null - need the last value count before assignment
			meas.ValueCount = iValues = iValues-1;
			
			// DateTime.ToString gives the date and time separated by a space, so the text before
			// the first space is the date in the current culture's short format.
			meas.Date = StringParser.ParseDateTime(meas.getValue(120)).ToString().Substring(0, StringParser.ParseDateTime(meas.getValue(120)).ToString().IndexOf(" ", 0)); ;
			return true;
		}
		
		/// <summary>
		/// Strips leading '0' characters when _enableremovezero is set. For example, '0042' becomes
		/// '42' and '000' becomes an empty string.
		/// </summary>
		private string RemoveNulls(string value)
		{
			if (!_enableremovezero)
				return value;
			
			if (!value.StartsWith("0"))
				return value;
			
			char[] arr = value.ToCharArray();
			
			// done stays true while only leading zeros have been seen. The first non-zero
			// character clears it so later zeros are kept: '0102' gives '102'.
			bool done = true;
			
			value = "";
			
			foreach(char r in arr)
			{
				if (done && r == '0')
					continue;
				
				if (r != '0')
					done = false;
				
				value += r.ToString();
			}
			
			return value;
		}

		#endregion instrument specific protocol process methods
		
		
		#region Internal Methods
		
		/// <summary>Sets the measurement result.</summary>
		/// <param name="meas">The measurement.</param>
		/// <param name="BB">The bbnames B array.</param>
		/// <param name="values">The values array.</param>
		protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
		{
		}
		
		/// <summary>
		/// Adds the APP NR reading as field '1' and the GEBR. reading as field '2'. Either value is
		/// null when its line was absent from the report.
		/// </summary>
		protected internal virtual void GetMeasurementDeviceTypeFieldValues(ref Measurement meas)
		{
			//add appliance
			meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("1", meas.getValue(121)));
            
			//add class
			meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue("2", meas.getValue(130)));
		}
		
		protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
		{		
			// Extra parts beyond 14 make CopyTo throw, since specs has 14 slots. Missing parts
			// stay empty strings.
			string[] fieldspecstring = fieldSpecs.Split(';');
			string[] specs = new string[] {"","","","", "","","","", "","","","", "",""};
			fieldspecstring.CopyTo(specs,0);
			
			// Installation measurements get no object id here. FM_Device objects are cast to
			// MeasurementObject02 and every other type to MeasurementObject03. The empty catch
			// swallows a failed cast or a null Object, so Process still completes.
			if (!meas.Type.Equals(Measurement.ObjectTypes.E_Install))
			{
				if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
				{		
					try
					{		
					  ((MeasurementObject02)meas.Object).ObjectID = values;
					}
					catch{}
				}
				else
				{		
					try
					{					
					  ((MeasurementObject03)meas.Object).ObjectID = values;
					}
					catch{}
				}			
			}	
		}
		
		#endregion Internal Methods
		
	}
	
}
