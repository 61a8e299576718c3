/*
 * Parses an RCTS text report into a Measurement. From the third piece on, each non-empty line is
 * matched against descr, and the reading is cut from fixed columns or from positions relative to a
 * label, then stored under the code paired with it in codes. For repeated codes the larger reading
 * is kept, with HIGH or HOOG ranking above any number. Code 266 collects the largest test current
 * read from lines with codes above 264. The first piece supplies the object text, which setObject
 * maps into installation fields by hex position specs, and Date and Time come from the local
 * clock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selvivo.Instruments
{
	[System.Runtime.InteropServices.ComVisible(false)]
	class InstrumentNieafRCTSProtocol : InstrumentProtocol
	{		
		
		#region Constructor etc.
		
		/// <summary>
		/// A line matches an entry only when it contains all of the entry's ';'-separated
		/// fragments; for example, 't P;x2' needs both 't P' and 'x2'. The first matching entry in
		/// this order handles the line.
		/// </summary>
		private string[] descr = 
		{
			"V(L-PE)",
			"FREQUENCY",
			"I;P",
			"I;N",
			"Vc",
			"t P;x1",
			"t N;x1",
			"t P;x2",
			"t N;x2",
			"t P;x5",
			"t N;x5",
			"I-NM"
		};
		
		/// <summary>Initializes a new instance of the <see cref="InstrumentNieafRCTSProtocol"/> class.</summary>
		public InstrumentNieafRCTSProtocol()
			: base()
		{
			// Paired by index with descr. Codes above 264 also update the test current kept under
			// 266.
			codes = 			
			new int[] {263, 264, 267, 268, 265, 269, 270, 271, 272, 273, 274, 266};	
		}
		
		#endregion
				
		
		#region Internal methods
		
		/// <summary>Processes the specified measurement.</summary>
		/// <param name="meas">The measurement.</param>
		/// <param name="fieldSpecs">The field specs.</param>
		/// <returns>bool</returns>
		protected internal override bool Process(Measurement meas, string fieldSpecs)
		{
		
			// The Trim below removes the line feed that CRLF line ends leave at the start of each
			// piece.
			string[] split = meas.Data.Split('\r');
			int iValues = 0;
			int iDescr = 0;
			meas.Result = 1;
			
			string[] d;
			bool bprotocol;
			string sValue;
			string compare;
			string sIo;
			
			// The first two pieces are not read as values; piece 0 is parsed for the object text
			// after the loop.
			for(int i = 2; i < split.Length ; i++)
			{
				split[i] = split[i].Replace('\r',' ').Trim();
				
				if(!split[i].Equals(""))
				{
					#region Expand _mv.Values array if necessary
					
					// Values grows by 20 slots once every slot is used, so the append below has
					// room.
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
						bprotocol = true;
						for(int x = 0; x < d.Length; x++)
						{
							if(split[i].IndexOf(d[x]) <= -1)
							{
								bprotocol = false;
								break;
							}
						}
						
						if(bprotocol)
						{
							sValue = "";
							sIo = "";
							switch (codes[iDescr])
							{							
								case 263:
									// Removes the label and every 'V', then turns ' .0' into
									// '0.0'. For example, 'V(L-PE) 231 V' gives '231'.
									sValue = split[i].Replace("V(L-PE)", "").Replace("V", "").Replace(" .0","0.0").Trim();
									if(sValue.StartsWith("."))
										sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
								break;
								case 264:
									// 'FREQUENCY 50.0 Hz' gives '50.0' after the label and unit
									// are removed and the text is trimmed.
									sValue = split[i].Replace("FREQUENCY", "").Replace("Hz", "").Replace(" .0","0.0").Trim();
									if(sValue.StartsWith("."))
										sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
								break;
								case 267:
								case 268:
									// The reading starts after the first 'A' in the line and runs
									// to the next space, with 'mA' removed.
									sValue = split[i].Substring(split[i].IndexOf("A", 0)+1, split[i].Length - (split[i].IndexOf("A", 0)+1)).Trim();
									sValue = sValue.Substring(0, sValue.IndexOf(" ", 0)).Replace("mA","").Trim();
									if(sValue.StartsWith("."))
										sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
										
									// The test current sits between column 5 and the first space
									// after column 6. Parsing it with StringParser.ParseDouble and
									// writing it back gives the text that the 266 comparison uses.
									sIo = split[i].Substring(5,split[i].IndexOf(" ",6)-5).Replace("mA","").Trim();
									sIo = StringParser.ParseDouble(sIo).ToString();
									break;
								case 265:
									// The reading comes from the last eight characters, up to
									// their first space, with 'V' removed; the test current starts
									// at column 6 on these lines.
									sValue = split[i].Substring(split[i].Length-8).Trim();
									sValue = sValue.Substring(0, sValue.IndexOf(" ", 0)).Replace("V","").Trim();
									if(sValue.StartsWith("."))
										sValue = sValue.Replace(".", "0"+StringParser.NumberDecimalSeparator);
									sIo = split[i].Substring(6,split[i].IndexOf(" ",7)-6).Replace("mA","").Trim();
									sIo = StringParser.ParseDouble(sIo).ToString();
								break;
								case 269:
								case 270:
								case 271:
								case 272:
								case 273:
								case 274:
									// The time reading starts two characters after the first 'x'
									// and runs to the next space, with 'ms' removed; the test
									// current starts at column 7.
									sValue = split[i].Substring(split[i].IndexOf("x", 0) + 2, split[i].Length - (split[i].IndexOf("x", 0) + 2)).Trim();
									sValue = sValue.Substring(0, sValue.IndexOf(" ", 0)).Replace("ms", "").Trim();								
									
									sIo = split[i].Substring(7,split[i].IndexOf(" ",8)-7).Replace("mA","").Trim();
									sIo = StringParser.ParseDouble(sIo).ToString();
								break;
								case 266:
								break;
							}
							
							
							// Each of these codes also offers its test current to code 266, which
							// keeps the numerically largest value seen.
							if(codes[iDescr] > 264)
							{
								compare = meas.getValue(266);
								
								if(compare == null)
								{
									meas.Values[iValues] = new MeasurementValue();
									meas.Values[iValues].Code = 266;
									meas.Values[iValues].Value = sIo;
																	
									iValues ++;	
								}
								else if (StringParser.ParseDouble(compare) < StringParser.ParseDouble(sIo))
								{							
									meas.setValue(266, sIo);
								}
							}
							
							// The reading is appended on first sight. Later, HIGH or HOOG replaces
							// any stored value except another HIGH or HOOG, and otherwise the
							// numerically larger reading is kept.
							compare = meas.getValue(codes[iDescr]);
							
							if(compare == null)
							{
								meas.Values[iValues] = new MeasurementValue();
								meas.Values[iValues].Code = codes[iDescr];
								meas.Values[iValues].Value = sValue;
															
								iValues ++;	
							}
							else if (sValue == "HIGH" || sValue == "HOOG")
							{
								if (compare != "HIGH" && compare != "HOOG")
								{
									meas.setValue(codes[iDescr], sValue);
								}
							}
							else if ((compare != "HIGH") && (compare != "HOOG") && (StringParser.ParseDouble(compare) < StringParser.ParseDouble(sValue)))
							{
								meas.setValue(codes[iDescr], sValue);
							}
							
							break;
						}
					}
				}
			}
			
			// Piece 0 holds the OBJECT: and PLACE: text. The labels and all spaces are removed so
			// setObject can index the remaining characters by position.
			sValue = split[0].Replace("OBJECT:","").Replace("PLACE:","").Replace(" ","");
			setObject(ref meas, sValue, fieldSpecs);
			
			//-1 because last value is actually null - need the last value count before assignment
			meas.ValueCount = iValues = iValues-1;
			
			// Date and Time are the processing time from the local clock, not values from the
			// report. The date is day-month-year without padding, and only the minute is padded,
			// as in 9:05.
			meas.Date = DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year;
			meas.Time = DateTime.Now.Hour + ":" + ((DateTime.Now.Minute.ToString().Length == 1) ? "0" + DateTime.Now.Minute :  DateTime.Now.Minute.ToString());
			
			return true;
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
		/// Each spec is a string of hex digits, and each digit is a 1-based position in values
		/// whose character is appended to the matching installation field.
		/// </summary>
		protected internal virtual void setObject(ref Measurement meas, string values, string fieldSpecs)
		{
		
			// Because every position is a single hex digit, only the first 15 characters of values
			// can be addressed.
			char[] token = values.ToCharArray(0, values.Length);
			
			string[] fieldspecstring = fieldSpecs.Split(';');
			string[] specs = new string[] {"","","","", "","","","", "","","","", "",""};
			fieldspecstring.CopyTo(specs,0);
			
			if (meas.Type.Equals(Measurement.ObjectTypes.E_Install))
			{					
				// For example, spec '1A' with values 'ABCDEFGHIJ' appends 'A' and then 'J'. A
				// digit 0, or a position past the end of the text, throws inside the try, and the
				// empty catch leaves that field and all later fields incomplete.
				try
				{
					//field specs fields : mrf,direction,l0,l1,l2,l3,distribution,earthleakswitch,
					//              gb,dl0,dl1,dl2,dl3,objectid

					///Get the reference point information
					if  (specs[0] != "")
						for (int i = 0; i < specs[0].Length; i++)
							meas.Reference += token[Int32.Parse(specs[0].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[1] != "")
						for (int i = 0; i < specs[1].Length; i++)
							((MeasurementObject01)meas.Object).Relation += token[Int32.Parse(specs[1].Substring(i, 1), NumberStyles.HexNumber) - 1];						
					
					if (specs[2] != "")
						for (int i = 0; i < specs[2].Length; i++)
							((MeasurementObject01)meas.Object).L0 += token[Int32.Parse(specs[2].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[3] != "")
						for (int i = 0; i < specs[3].Length; i++)
							((MeasurementObject01)meas.Object).L1 += token[Int32.Parse(specs[3].Substring(i, 1), NumberStyles.HexNumber) - 1];
									
					if (specs[4] != "")
						for (int i = 0; i < specs[4].Length; i++)
							((MeasurementObject01)meas.Object).L2 += token[Int32.Parse(specs[4].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[5] != "")
						for (int i = 0; i < specs[5].Length; i++)
							((MeasurementObject01)meas.Object).L3 += token[Int32.Parse(specs[5].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[6] != "")
						for (int i = 0; i < specs[6].Length; i++)
							((MeasurementObject01)meas.Object).Distribution += token[Int32.Parse(specs[6].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[7] != "")
						for (int i = 0; i < specs[7].Length; i++)
							((MeasurementObject01)meas.Object).EarthLeakSwitch += token[Int32.Parse(specs[7].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[8] != "")
						for (int i = 0; i < specs[8].Length; i++)
							((MeasurementObject01)meas.Object).GroupField += token[Int32.Parse(specs[8].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[9] != "")
						for (int i = 0; i < specs[9].Length; i++)						
							((MeasurementObject01)meas.Object).ObjectL0 += token[Int32.Parse(specs[9].Substring(i, 1), NumberStyles.HexNumber) - 1];						
					
					if (specs[10] != "")
						for (int i = 0; i < specs[10].Length; i++)						
							((MeasurementObject01)meas.Object).ObjectL1 += token[Int32.Parse(specs[10].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[11] != "")
						for (int i = 0; i < specs[11].Length; i++)						
							((MeasurementObject01)meas.Object).ObjectL2 += token[Int32.Parse(specs[11].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[12] != "")
						for (int i = 0; i < specs[12].Length; i++)						
							((MeasurementObject01)meas.Object).ObjectL3 += token[Int32.Parse(specs[12].Substring(i, 1), NumberStyles.HexNumber) - 1];
							
					if (specs[13] != "")
						for (int i = 0; i < specs[13].Length; i++)
							((MeasurementObject01)meas.Object).ObjectID += token[Int32.Parse(specs[13].Substring(i, 1), NumberStyles.HexNumber) - 1];

				}
				catch{}
				
			}
			else
			{
				if (meas.Type.Equals(Measurement.ObjectTypes.FM_Device))
				{
					//field specs fields : location,making,serial,relation,isolationclass,
					//                      makingrcd(fm),serialrcd(fm),objectid(fm)
					
				}
			}
		}
		
		#endregion Internal Methods
		
	}
	
}
