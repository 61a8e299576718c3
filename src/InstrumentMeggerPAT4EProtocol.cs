/*
 * Turns one instrument record, held in meas.Data as semicolon-separated sections of
 * comma-separated fields, into coded MeasurementValue entries and filled-in measurement
 * properties. Process reads the fifth section's fields and maps each position to a code through
 * the codes table. Each field is reformatted or expanded into one or more values, and the time and
 * date are then copied when they parse. Process then calls setObject, setMeasurementResult and
 * GetMeasurementDeviceTypeFieldValues in that order, and all three index the same split sections.
 * setMeasurementResult must run after the value loop, because it decides the result only from
 * which codes were written.
 */
using System;

namespace Selvivo.Instruments
{
	
	
	/// <summary>	
    /// Meggger PAT 4E Protocol 
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]	
	internal class InstrumentMeggerPAT4EProtocol: InstrumentProtocol
	{
		public InstrumentMeggerPAT4EProtocol()
		{		
			// Position i of the fifth section maps to codes[i]. -1 marks a position that yields
			// nothing, so positions 0, 1 and 4 are skipped; position 2 yields code 476 (date) and
			// position 6 the base code 486.
			codes = new int[]{-1,-1,476,477,-1,478,486,494,495,496,497,498,499,500,501,506};			
		}

		/// <summary>
		/// Returns true whenever it finishes. Bad section or field counts and unparseable numbers
		/// surface as exceptions, except for the time and date checks, whose failures are
		/// swallowed.
		/// </summary>
		protected internal override bool Process(Measurement meas, string fieldSpecs){			
			string[] buffer1 = meas.Data.Split(';');            										
            // The fifth section holds one field per entry of codes, and "-" marks a field with no
            // reading.
            string[] values = buffer1[4].Split(',');
            int[] BB;
            // Field 4 of the third section is a number whose Dec2Bin elements gate the bitfield
            // cases below and are handed to setMeasurementResult.
            int[] flag = InstrumentProtocol.Dec2Bin(long.Parse(buffer1[2].Split(',')[4]));
            // j is the next free slot in meas.Values and, at loop end, the number of values
            // written.
            int j = 0;
            // s lives outside the loop and is never reset, so each case that breaks assigns it
            // before the shared append.
            string s = "";
            for (int i = 0; i < values.Length; i++)
            {
                // A field with code -1 or value "-" writes nothing and leaves j unchanged.
                if ((this.codes[i] != -1) && (values[i] != "-"))
                {
                    // Cases ending in continue write their own values; cases ending in break fall
                    // through to the shared append with code codes[i] and text s.
                    switch (this.codes[i])
                    {
                        case 0x1d1:
                            meas.Values[j] = new MeasurementValue();
                            meas.Values[j].Code = this.codes[i];
                            if (s.Equals("0", StringComparison.OrdinalIgnoreCase))
                                meas.Values[j].Value = Resources.Messages.Result_No;
                            if (s.Equals("1", StringComparison.OrdinalIgnoreCase))
                                meas.Values[j].Value = Resources.Messages.Result_Yes;
                            if (s.Equals("2", StringComparison.OrdinalIgnoreCase))
                                meas.Values[j].Value = Resources.Messages.Result_Unknown;
                            j++;
                            continue;

                        case 0x1dc://Date
						    // The date field is ddMMyy with the century fixed at 2000, so "150324"
						    // becomes "15-03-2024".
						    s = values[i].Substring(0,2)+"-"+values[i].Substring(2,2)+"-"+(int.Parse(values[i].Substring(4,2))+2000).ToString();
                            break;

                        case 0x1dd://Time
							// The time field is hhmm and anything after four characters is
							// dropped, so "0930" becomes "09:30".
							s = values[i].Substring(0,2)+":"+values[i].Substring(2,2);
                            break;

                        // Each element n of the Dec2Bin result that is 0 may yield code 478+n with
                        // value Yes. Elements equal to 1 yield nothing.
                        case 0x1de:
                            BB = InstrumentProtocol.Dec2Bin(long.Parse(values[i]));
                            for (int n = 0; n < BB.Length; n++)
                            {
                                if (BB[n] == 0)
                                {
                                    // Elements 0-2 (codes 478-480) need flag[1] and a reading in
                                    // their paired fields 7-9 (codes 494-496). Element 3 (481)
                                    // needs flag[4], element 4 (482) needs flag[5], and element 5
                                    // (483) needs any of flag[3], flag[6] or flag[7]. The else-if
                                    // skips elements 6 and above.
                                    if (n < 3)
                                    {
                                        if ((values[7 + n] == "-") || (flag[1] != 1))
                                            continue;

                                    }
                                    else if (!(((n == 3) && (flag[4] == 1)) || ((n == 4) && (flag[5] == 1)) || ((n == 5) && (((flag[3] == 1) || (flag[6] == 1)) || (flag[7] == 1)))))
                                        continue;
                                    meas.Values[j] = new MeasurementValue();
                                    meas.Values[j].Code = this.codes[i] + n;
                                    meas.Values[j].Value = Resources.Messages.Result_Yes;
                                    j++;
                                }
                            }
                            // continue skips the shared append, since this case already wrote its
                            // values inside the loop.
                            continue;

                        // Considered only when flag[0] is 1. Every element n writes one Yes value:
                        // code 486+n when the element is 0, and 540+n (486+0x36) when it is 1, so
                        // the code alone carries the reading.
                        case 0x1e6:
                            if (flag[0] != 1) continue;
                            BB = InstrumentProtocol.Dec2Bin(long.Parse(values[i]));
                            for (int n = 0; n < BB.Length; n++)
                            {
                                if (BB[n] == 0)
                                {
                                    meas.Values[j] = new MeasurementValue();
                                    meas.Values[j].Code = this.codes[i] + n;
                                    meas.Values[j].Value = Resources.Messages.Result_Yes;
                                    j++;
                                }
                                if (BB[n] == 1)
                                {
                                    meas.Values[j] = new MeasurementValue();
                                    meas.Values[j].Code = this.codes[i] + 0x36 + n;
                                    meas.Values[j].Value = Resources.Messages.Result_Yes;
                                    j++;
                                }
                            }
                            continue;

                        // In these readings ">" marks an over-range value and is written as ">10".
                        // Code 497 below does the same with ">50M".
                        case 0x1ee:
                        case 0x1ef:
                        case 0x1f0:
                            s = values[i];
                            if (s == ">")
                            {
                                s = ">10";
                            }
                            break;

                        case 0x1f1:
                            s = values[i];
                            if (s == ">")
                            {
                                s = ">50M";
                            }
                            break;

                        // Maps "0", "1" and "2" to the No, Yes and Unknown resource texts and
                        // keeps any other text as it is.
                        case 0x1f2:
                            if (values[i].Equals("0", StringComparison.OrdinalIgnoreCase))
                            {
                                s = Resources.Messages.Result_No;
                            }
                            else
                            {
                                if (values[i].Equals("1", StringComparison.OrdinalIgnoreCase))
                                {
                                    s = Resources.Messages.Result_Yes;
                                }
                                else
                                {
                                    if (values[i].Equals("2", StringComparison.OrdinalIgnoreCase))
                                    {
                                        s = Resources.Messages.Result_Unknown;
                                    }
                                    else
                                    {
                                        s = values[i];
                                    }
                                }
                            }
                            break;

                        case 0x1f3:
                            s = values[i];
                            break;

                        case 0x1f4:
                            s = values[i];
                            break;

                        // Code 501 is a base for an offset equal to the integer part of log2 v
                        // plus one. So "0" gives 501, "1" gives 502, and "3" gives 503 (log2 3 ≈
                        // 1.58 → 1 → 2). Only that single Yes entry is written.
                        case 0x1f5:
                            int num3 = 0;
                            if (values[i] != "0")
                            {
                                num3 = ((int)Math.Log(StringParser.ParseDouble(values[i]), 2.0)) + 1;
                            }
                            meas.Values[j] = new MeasurementValue();
                            meas.Values[j].Code = this.codes[i] + num3;
                            meas.Values[j].Value = Resources.Messages.Result_Yes;
                            j++;
                            continue;

                        case 0x1fa:
                            s = values[i];
                            break;
                    }
                    // This is the shared append used by every case that ends in break.
                    meas.Values[j] = new MeasurementValue();
                    meas.Values[j].Code = this.codes[i];
                    meas.Values[j].Value = s;
                    j++;
                }
            }
            // ValueCount receives j-1, the index of the last value written, which is -1 when no
            // field produced a value.
            meas.ValueCount = j = j - 1;
            try
            {
                // The time text is copied to meas.Time only if Convert.ToDateTime does not throw
                // on it. Otherwise the exception is swallowed and Time keeps its previous value.
                Convert.ToDateTime(meas.getValue(0x1dd));
                meas.Time = meas.getValue(0x1dd);
            }
            catch
            {
            }
            try
            {
                // Same check for the date; the dd-MM-yyyy text is parsed with that exact format,
                // independent of the current culture.
                DateTime.ParseExact(Convert.ToString(meas.getValue(0x1dc)), "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
                meas.Date = meas.getValue(0x1dc);
            }
            catch
            {
            }

			// The flag bits checked by setMeasurementResult refer to codes written above. All
			// three calls index sections 0, 1 and 3 directly.
			setObject(ref meas, buffer1, fieldSpecs);
            setMeasurementResult(meas, flag, new string[0]);
            GetMeasurementDeviceTypeFieldValues(ref meas, buffer1);
		    return true;						
		}

		/// <summary>
		/// For each flag bit equal to 1, checks whether the codes tied to that bit are present or
		/// absent. Any hit sets Result to 0; otherwise Result is 1, which includes the case where
		/// no bit is set.
		/// </summary>
		protected internal override void setMeasurementResult(Measurement meas, int[] BB, string[] values)
        {           
            bool flag = false;
            for (int i = 0; i < BB.Length; i++)
            {
                if (BB[i] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            // Bit 0 hits if any of codes 486-493 exists, which Process writes for
                            // zero elements of the 486 bitfield.
                            if ((((meas.getValue(0x1e6) != null) || (meas.getValue(0x1e7) != null)) ||
                                ((meas.getValue(0x1e8) != null))) || ((meas.getValue(0x1e9) != null) ||
                                ((meas.getValue(490) != null))) || (((meas.getValue(0x1eb) != null) || (meas.getValue(0x1ec) != null)) || (meas.getValue(0x1ed) != null)))
                                flag = true;
                            break;

                        case 1:
                            // Bit 1 hits if an entry from 478-480 appears together with its paired
                            // 494-496 reading, or if none of 494-496 was written.
                            if (((meas.getValue(0x1de) != null) && (meas.getValue(0x1ee) != null)) || ((meas.getValue(0x1df) != null) && (meas.getValue(0x1ef) != null)) || ((meas.getValue(480) != null) && (meas.getValue(0x1f0) != null)))
                            {
                                flag = true;
                            }
                            if (((meas.getValue(0x1ee) == null) && (meas.getValue(0x1ef) == null)) && (meas.getValue(0x1f0) == null))
                            {
                                flag = true;
                            }
                            break;

                        case 2:
                            // Bit 2 hits on codes 502-505, which are the 501 field's offsets 1 to
                            // 4.
                            if (((meas.getValue(0x1f6) != null) || (meas.getValue(0x1f7) != null)) || (meas.getValue(0x1f8) != null) || (meas.getValue(0x1f9) != null))
                            {
                                flag = true;
                            }
                            break;

                        case 3:
                        case 6:
                        case 7:
                            // Bits 3, 6 and 7 hit if the 499 reading is missing or entry 483
                            // exists. Bits 4 and 5 follow the same pattern with 497/481 and
                            // 498/482.
                            if ((meas.getValue(0x1f3) == null) || (meas.getValue(0x1e3) != null))
                                flag = true;
                            break;

                        case 4:
                            if ((meas.getValue(0x1f1) == null) || (meas.getValue(0x1e1) != null))
                                flag = true;
                            break;

                        case 5:
                            if ((meas.getValue(0x1f2) == null) || (meas.getValue(0x1e2) != null))
                                flag = true;
                            break;
                    }                   
                }
            }
            if (flag)
                meas.Result = 0;
            else
                meas.Result = 1;
        }
		
		
		/// <summary>
		/// Adds twelve device-type field values keyed "1" to "12". They come from fields 2-5 of
		/// section 0, fields 4-7 of section 1 and fields 3-6 of section 3. Double quotes become
		/// spaces and are trimmed away, so "\"AB\"" gives "AB".
		/// </summary>
		protected internal void GetMeasurementDeviceTypeFieldValues(ref Measurement meas, string[] values)
		{			
			string[] fields=values[0].Split(',');
											
			for (int i=-0; i<4; i++) {
				meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue((i+1).ToString(),fields[i+2].Replace('"',' ').Trim()));
			}
			
			fields=values[1].Split(',');
						
			for (int i=-0; i<4; i++) {
				meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue((i+5).ToString(),fields[i+4].Replace('"',' ').Trim()));
			}
			
			fields=values[3].Split(',');
						
			for (int i=-0; i<4; i++) {
				meas.MeasurementDeviceTypeFieldValues.Add(new MeasurementDeviceTypeFieldValue((i+9).ToString(),fields[i+3].Replace('"',' ').Trim()));
			}
		}
				

		/// <summary>
		/// Fills Reference and the object's fields from the circuit name, driven by fieldSpecs. For
		/// E_Install it changes nothing.
		/// </summary>
		protected internal virtual void setObject(ref Measurement meas, string[] values, string fieldSpecs){						
						
			string[] buffer1 = values[0].Split(',');
            // The circuit name is field 4 of section 1 with quotes stripped, cut to 15 characters
            // so that a single hex digit 1-F can address every character.
            string sCircuitName = values[1].Split(',')[4].Replace('"', ' ').Trim();
            if (sCircuitName.Length > 15)
            {
                sCircuitName = sCircuitName.Substring(0, 15);
            }
            // Each ;-separated spec is a string of hex digits, and digit d appends character d-1
            // of the name. For example, name "ABCDEF" with spec "13" appends "AC".
            string[] specs = fieldSpecs.Split(';');
            char[] chArray = sCircuitName.ToCharArray(0, sCircuitName.Length);
            
			
			if(!meas.Type.Equals(Measurement.ObjectTypes.E_Install)){
				// FM_Device objects are cast to MeasurementObject02 and fill Reference and L0-L3
				// from specs 0 and 2-5. Other types use MeasurementObject03 and fill Reference,
				// Location, Depotgroup and Depot from specs 0 and 2-4. Both take Relation from
				// field 2 of section 0, and ObjectID, serial number and description from fields 3,
				// 5 and 6 of section 3.
				if(meas.Type.Equals(Measurement.ObjectTypes.FM_Device)){								
					((MeasurementObject02)meas.Object).Relation=buffer1[2].Replace('"',' ').Trim();				
					// A digit 0, a digit past the name's end or a missing spec entry throws. The
					// catch ends only that spec and keeps any characters already appended, and +=
					// adds onto whatever the field held before.
					try{
						if (specs[0] != ""){							
							for (int i=0; i<specs[0].Length; i++) {
								meas.Reference += chArray[int.Parse(specs[0].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}
					try{
						if (specs[2] != ""){
							for (int i=0; i<specs[2].Length; i++) {
								((MeasurementObject02)meas.Object).L0+=chArray[int.Parse(specs[2].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}				
					try{
						if (specs[3] != ""){
							for (int i=0; i<specs[3].Length; i++) {
								((MeasurementObject02)meas.Object).L1+=chArray[int.Parse(specs[3].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					} catch{}

					try{
						if (specs[4] != ""){
							for (int i=0; i<specs[4].Length; i++) {
								((MeasurementObject02)meas.Object).L2+=chArray[int.Parse(specs[4].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}
					

					try{
						if (specs[5] != ""){
							for (int i=0; i<specs[5].Length; i++) {
								((MeasurementObject02)meas.Object).L3+=chArray[int.Parse(specs[5].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}
										
					((MeasurementObject02)meas.Object).ObjectID=values[3].Split(',')[3].Replace('"',' ').Trim();
					((MeasurementObject02)meas.Object).ObjectSerialNo=values[3].Split(',')[5].Replace('"',' ').Trim();
					((MeasurementObject02)meas.Object).ObjectDescription=values[3].Split(',')[6].Replace('"',' ').Trim();							
					
				}else{					
					((MeasurementObject03)meas.Object).Relation=buffer1[2].Replace('"',' ').Trim();				
					// Uses the same spec decoding and error handling as the FM_Device branch, now
					// writing into MeasurementObject03's fields.
					try{
						if (specs[0] != ""){							
							for (int i=0; i<specs[0].Length; i++) {
								meas.Reference+=chArray[int.Parse(specs[0].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}
					try{
						if (specs[2] != ""){
							for (int i=0; i<specs[2].Length; i++) {
								((MeasurementObject03)meas.Object).Location+=chArray[int.Parse(specs[2].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}				
					try{
						if (specs[3] != ""){
							for (int i=0; i<specs[3].Length; i++) {
								((MeasurementObject03)meas.Object).Depotgroup+=chArray[int.Parse(specs[3].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					} catch{}

					try{
						if (specs[4] != ""){
							for (int i=0; i<specs[4].Length; i++) {
								((MeasurementObject03)meas.Object).Depot+=chArray[int.Parse(specs[4].Substring(i,1),System.Globalization.NumberStyles.HexNumber)-1].ToString();
							}
						}
					}catch{}							
					
					((MeasurementObject03)meas.Object).ObjectID=values[3].Split(',')[3].Replace('"',' ').Trim();
					((MeasurementObject03)meas.Object).ObjectSerialNo=values[3].Split(',')[5].Replace('"',' ').Trim();
					((MeasurementObject03)meas.Object).ObjectDescription=values[3].Split(',')[6].Replace('"',' ').Trim();					
				}
			}
		}
	}
}
