/*
 * Talks to the instrument over a 9600-baud, 8-bit, no-parity, one-stop-bit serial port, both to
 * identify it and to download its memory, then decodes that memory into Measurement objects.
 * Detect sends one identification query per port and takes the name and date fields from the
 * comma-separated reply. DownloadMeasurements opens the port and starts the timers, then returns.
 * From then on DataReceived runs a byte-level state machine: it waits for two 0x11 chunks, sends
 * the download command and matches a start sequence. It then stores and echoes 28159 bytes,
 * answers with a checksum byte and finishes on a '>' reply. The stored bytes become '\r'-separated
 * hex text, the format ProcessDownloadedData splits and walks through an address table, record
 * headers and typed value blocks.
 */
using System;
using System.IO.Ports;
using Microsoft.VisualBasic;
namespace Selvivo.Instruments
{
	//
	//	Gossen Metrawatt - Profitest C
	//

	[System.ComponentModel.Description("Gossen Metrawatt - Profitest-C")]
	public class ProfitestC : Instrument, IDownloadMeasurementsRS232, IDetectDevice
	{
		#region Private Variables
		/// <summary>
		/// Last chunk returned by ReadExisting in DataReceived; every branch of the state machine
		/// compares or stores it.
		/// </summary>
		private string _inBuff;
		/// <summary>
		/// Set once the start sequence matches; from then on DataReceived stores, echoes and counts
		/// each chunk.
		/// </summary>
		private bool _startCounting;
		/// <summary>
		/// During a download, slot n holds byte n as lowercase hex text without padding, so byte
		/// 0x05 becomes "5". ProcessDownloadedData replaces the array with the split lines of the
		/// downloaded text.
		/// </summary>
		private string[] _receiveBuff;
		/// <summary>
		/// The same hex texts, each followed by '\r'; on a successful finish this becomes
		/// ReceivedData.
		/// </summary>
		private System.Text.StringBuilder _receivedText = new System.Text.StringBuilder();
		/// <summary>
		/// Bytes stored and echoed since the start sequence matched; the values 28159 and 28160
		/// switch DataReceived to its checksum step and its final-reply step.
		/// </summary>
		private int _bitsSend;
		/// <summary>
		/// Running sum of the character codes of the stored bytes; only its lowest byte is ever
		/// sent.
		/// </summary>
		private long _checkSum;
		/// <summary>
		/// Counts chunks that are exactly the 0x11 character before counting starts. The second one
		/// triggers the download command, and a nonzero count enables the "N" and start-sequence
		/// checks.
		/// </summary>
		private int _bofCount;
		/// <summary>
		/// Collects pre-count chunks that hold any character of the start sequence until the joined
		/// text equals it; nothing here resets it on a mismatch, so Initialise must clear it.
		/// </summary>
		private string _startCountingCheck = "";
		#endregion

		#region Constructor
		public ProfitestC()
		{
			// Default port "1" is only a placeholder object; Detect re-initialises it and
			// DownloadMeasurements replaces it with one on the requested port.
			port = new PelsalioPort("1", 9600, Parity.None, 8, StopBits.One);
			DeviceBrand = Instrument.InstrumentBrands.GossenMetrawatt;
			DeviceType = "PROFI-C";
		}

		/// <summary>
		/// Closes the port, if one exists, when this object is finalized.
		/// </summary>
		~ProfitestC()
		{
			if ((port != null))
			{
				port.Close();
			}

			port = null;

		}
		#endregion

		#region Public members
		/// <summary>
		/// Returns true when the identification query on portname gets a non-empty reply and fills
		/// DeviceInfo from it; the port is closed on both outcomes. The name lies between the first
		/// and second commas, with the first search starting at index 1. The date/time field lies
		/// between the third and fourth commas. Example: "X,NAME,A,DATE,B$" gives commas at 1, 6, 8
		/// and 13, so the name is "NAME" and the date is "DATE".
		/// </summary>
		public bool Detect(string portname)
		{
			// Closed first so initialisePort can set up the shared port object on portname.
			port.Close();
			initialisePort(portname, "9600", Handshake.None, Parity.None, 8, StopBits.One, 0);
			string[] mystyr = {
				"IDN0?$6E\r"
			};
			string vstr = getInstrumentValue(mystyr, "IDN0=0", false);
			// A null or empty reply counts as no device on this port.
			if ((vstr != null) && vstr != "")
			{
				int[] string_posit = new int[7];
				string_posit[0] = vstr.IndexOf(",", 1);
				string_posit[1] = vstr.IndexOf(",", string_posit[0] + 1);

				string_posit[2] = vstr.IndexOf(",", string_posit[1] + 1);

				string_posit[3] = vstr.IndexOf(",", string_posit[2] + 1);

				string_posit[4] = vstr.IndexOf(",", string_posit[3] + 1);

				string_posit[5] = vstr.IndexOf(",", string_posit[3] + 1);

				string_posit[6] = vstr.IndexOf("$", string_posit[4] + 1);

				DeviceInfo.DeviceResponse = vstr;
				DeviceInfo.DeviceName = vstr.Substring(string_posit[0] + 1, string_posit[1] - string_posit[0] - 1);
				DeviceInfo.DevicePortNo = port.PortName;
				DeviceInfo.DeviceBrand = "GOSSEN METRAWATT";
				DeviceInfo.DeviceType = DeviceType;
				DeviceInfo.DeviceDateTime = vstr.Substring(string_posit[2] + 1, string_posit[3] - string_posit[2] - 1);

				port.Close();
				return true;
			}

			port.Close();
			return false;
		}

		/// <summary>
		/// Tries each name from Instrument.GetPortNames in order and stops at the first that
		/// answers, leaving DeviceInfo from that port. It returns false when the list is null or
		/// empty, or when no port replies.
		/// </summary>
		public bool Detect()
		{
			string[] ports = Instrument.GetPortNames();
			if ((ports == null))
			{
				return false;
			}
			for (int i = 0; i < ports.Length; i++)
			{
				if (Detect(ports[i]))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Private members

		/// <summary>
		/// Resets all download state. DownloadMeasurements calls it before and after the clearing
		/// write, so anything DataReceived stored in between is discarded.
		/// </summary>
		private void Initialise()
		{
			_inBuff = "";
			_startCountingCheck = "";
			_startCounting = false;
			_checkSum = 0;
			// Slots 0 to 28158 receive data bytes; the chunk counted at 28159 is answered with the
			// checksum instead of being stored.
			_receiveBuff = new string[28160];
			_bitsSend = 0;
			_bofCount = 0;
			DownloadFinished = false;
			DownloadSuccessFull = false;
			_receivedText = new System.Text.StringBuilder();
		}

		/// <summary>
		/// Starts the download and returns at once: it opens and primes the port and enables the
		/// timers, and the data then arrives through DataReceived. Any exception during setup ends
		/// the download as unsuccessful, with state "2107" and a DownloadComplete call.
		/// </summary>
		public override void DownloadMeasurements(Selvivo.Instruments.Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Selvivo.Instruments.Instrument.DownloadTypes downloadType)
		{
			FieldSpecs = fieldSpecs;
			ObjectType = objectType;
			DownloadType = downloadType;
			DeviceInfo.DevicePortNo = PortName;

			try
			{
				// A new port object on PortName replaces the one used by Detect or the
				// constructor.
				port = null;
				port = new PelsalioPort(PortName, 9600, Parity.None, 8, StopBits.One);

				port.DataReceived += this.DataReceived;
				// A threshold of 1 raises DataReceived as soon as any byte arrives, which the
				// byte-by-byte echo depends on; ReadExisting can still return several characters
				// at once.
				port.ReceivedBytesThreshold = 1;
				port.Handshake = Handshake.None;
				port.WriteBufferSize = 1024;
				port.ReadBufferSize = 2048;
				port.Encoding = System.Text.Encoding.Default;
				port.WriteTimeout = 500;
				// Stops the port object's own finalizer from running; the port is closed by
				// DataReceived or by this class's finalizer.
				GC.SuppressFinalize(port);
				port.Open();

				Initialise();
				// ""	(to  clear any old data)
				port.Write("\r");
				// The reply to the lone carriage return is read after 10 ms and discarded; a reply
				// containing "TRANSMISSION" only adds a second 10 ms wait.
				System.Threading.Thread.Sleep(10);
				if (port.ReadExisting().Contains("TRANSMISSION"))
				{
					System.Threading.Thread.Sleep(10);
				}
				// The second reset clears anything DataReceived recorded from the reply to the
				// clearing write.
				Initialise();
				// Both timers start with 3000 ms intervals from a zero LastReceipTime and the
				// current ReactionTime; DataReceived refreshes LastReceipTime on each chunk it
				// handles.
				LastReceipTime = 0;
				ReactionTime = DateTime.Now.Ticks;
				ReactionTimer.Interval = 3000;
				ReceipTimer.Interval = 3000;
				ReactionTimer.Enabled = true;
				ReceipTimer.Enabled = true;
				RefreshTimer.Enabled = true;
			}
			catch
			{
				// A setup failure sets DownloadFinished here, because DataReceived will never do
				// so.
				DownloadSuccessFull = false;
				DownloadFinished = true;
				_eventArgs.StateMessage = "2107";
				DownloadComplete();
			}
		}

		/// <summary>
		/// Decodes the '\r'-separated hex text from DataReceived into meas. Empty input returns
		/// false with state "2108", and a raw download returns true without decoding. The first 512
		/// lines are 256 address pairs; each non-empty pair points to a record holding its length,
		/// 14 characters for setObject, a note, a date and time, and a run of typed blocks. Blocks
		/// of the same type within one record merge into the same codes through the keep-largest
		/// rules of the store helpers.
		/// </summary>
		public override bool ProcessDownloadedData(Selvivo.Instruments.Measurement.ObjectTypes objectType, string data, string fieldSpecs)
		{
			if ((data == null) || data == "")
			{
				_eventArgs.StateMessage = "2108";
				return false;
			}

			if (DownloadType == DownloadTypes.RawData)
			{
				return true;
			}

			// Each line is one byte as hex text without a leading zero, so single-digit lines are
			// padded wherever two digits are joined.
			_receiveBuff = data.Split('\r');
			ReceivedData = data;
			// c counts decoded records, e is the next free slot in the current record's Values,
			// and R picks a code offset in E_Test, E_Visual and E_R blocks.
			int c = 0;
			int e = 0;
			int R = 0;

			// i runs 0, 2, …, 510 over 256 table pairs; a pair whose first byte is zero (text "0")
			// is an empty slot and is skipped.
			for (int i = 0; i <= 2 * 256 - 2; i += 2)
			{
				if (_receiveBuff[i] != "0")
				{
					// The second byte is padded to two digits so joining keeps its place value;
					// "91" and "5" give 0x9105, not 0x915.
					if (_receiveBuff[i + 1] == "0")
					{
						_receiveBuff[i + 1] = "00";
					}
					if (_receiveBuff[i + 1].Length == 1)
					{
						_receiveBuff[i + 1] = "0" + _receiveBuff[i + 1];
					}
					// get the station index
					long myIndex = Convert.ToInt32(_receiveBuff[i] + _receiveBuff[i + 1], 16) - 0x9100;
					// meas grows by one slot whenever c reaches its length.
					if (meas.Length == c)
					{
						Measurement[] oldmeas = new Measurement[meas.Length + 1];
						meas.CopyTo(oldmeas, 0);
						meas = new Measurement[oldmeas.Length];
						oldmeas.CopyTo(meas, 0);
					}
					meas[c] = new Measurement(objectType);
					// The progress event is raised with the new, still empty Measurement before
					// the record is decoded.
					onProcessingData(new InstrumentEventArgs(0, c, meas[c]));
					// no of bytes for the station
					long totalBytes = Convert.ToInt32(_receiveBuff[0x400 + myIndex + 1] + _receiveBuff[0x400 + myIndex + 2].PadLeft(2, '0'), 16);
					// Bytes 1 and 2 of the record give its total length, which bounds the block
					// loop below; bytes 4 to 17 become the 14-character text that setObject slices
					// using fieldSpecs.
					string values = "";
					for (int k = 4; k < 18; k++)
					{
						values += Strings.Chr(Convert.ToInt32(_receiveBuff[0x400 + myIndex + k], 16));
					}

					// Byte 3 minus 1 sets the note length: bytes 18 to size + 3 are the note, size
					// − 14 characters. Example: byte 3 = 0x14 gives size 19 and note bytes 18 to
					// 22, five characters.
					long size = Convert.ToInt32(_receiveBuff[0x400 + myIndex + 3], 16) - 1;
					for (int j = 18; j <= 18 + size - 15; j++)
					{
						meas[c].Note += Strings.Chr(Convert.ToInt32(_receiveBuff[0x400 + myIndex + j], 16));
					}

					// With size = byte3 + 4, the five date and time bytes start at record + byte3
					// + 4, right after the note.
					size += 5;

					long totalOffset = 0x400 + myIndex + size;

					// Each byte's hex text is read as decimal digits, so a year byte 0x23 yields
					// 2023; Date joins the first two bytes and the year with '-'.
					meas[c].Date = _receiveBuff[totalOffset] + "-" + _receiveBuff[totalOffset + 1] + "-" + (2000 + int.Parse(_receiveBuff[totalOffset + 2])).ToString();
					meas[c].Time = _receiveBuff[totalOffset + 3] + ":" + _receiveBuff[totalOffset + 4];

					// Shifting back 0x13 and setting size to 0x19 puts the first block header at
					// totalOffset + size − 1, the byte right after the time, and each block's data
					// at totalOffset + size.
					totalOffset = totalOffset - 0x13;

					size = 0x19;
					e = 0;
					// Blocks are read until the data position reaches record + totalBytes. Each
					// pass adds the block's data length plus one, then its note length, so size
					// lands on the next header.
					while ((totalOffset + size) < 0x400 + myIndex + totalBytes)
					{
						// The header byte splits into two 4-bit groups. headerValueRep (arrBin[7]
						// down to arrBin[4]) picks the block type. headerFooter (arrBin[3] down to
						// arrBin[0]) is the note length in binary, so "0101" means five note
						// bytes. A type that matches none of the branches below advances only by
						// the note length.
						int[] arrBin = InstrumentProtocol.Dec2Bin(Convert.ToInt32(_receiveBuff[totalOffset + size - 1], 16));
						string headerFooter = "";
						string headerValueRep = "";
						for (int bit = 0; bit <= 3; bit++)
						{
							headerFooter = arrBin[bit] + headerFooter;
						}
						for (int bit = 4; bit <= 7; bit++)
						{
							headerValueRep = arrBin[bit] + headerValueRep;
						}
						//  E_Install measurement  =========================================================

						if (headerValueRep == "0001")
						{
							// Values grows by five slots here, for four values and one note; each
							// branch below grows by the most entries it can add.
							if (meas[c].Values.Length < (e + 5))
							{
								MeasurementValue[] valueOld3 = new MeasurementValue[meas[c].Values.Length + 5];
								meas[c].Values.CopyTo(valueOld3, 0);
								meas[c].Values = new MeasurementValue[valueOld3.Length];
								valueOld3.CopyTo(meas[c].Values, 0);
							}
							// Four 3-byte values at data bytes 0 to 11 go to codes 398–401. Adding
							// 13 to size leaves totalOffset + size one past the note start, which
							// storeMeasurementNote's −1 offset expects.
							storeMeasurementValue(totalOffset + size, 4, new string[] {
								"398",
								"399",
								"400",
								"401"
							}, c, ref e);
							size += 13;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"449"
								}, c, ref e);
							}
						}
						//  FM_Device measurement           ===================================== 
						if (headerValueRep == "0010")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld2 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld2, 0);
								meas[c].Values = new MeasurementValue[valueOld2.Length];
								valueOld2.CopyTo(meas[c].Values, 0);
							}
							// Two 3-byte values under 402 and 403; the +7 step follows the same
							// one-past rule for the note.
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"402",
								"403"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"450"
								}, c, ref e);
							}
						}
						//  E_Test measurement              ===================================== 
						if (headerValueRep == "0011")
						{
							// Block layout: byte 0 is a character under 404, and bytes 1–2 are raw
							// hex text under 405. Bytes 3–5 hold one value and bytes 6–8 a setting
							// used only to choose R. Bytes 9–14 hold two values, so size += 16
							// covers 15 bytes plus one.
							if (meas[c].Values.Length < (e + 6))
							{
								MeasurementValue[] valueOld1 = new MeasurementValue[meas[c].Values.Length + 6];
								meas[c].Values.CopyTo(valueOld1, 0);
								meas[c].Values = new MeasurementValue[valueOld1.Length];
								valueOld1.CopyTo(meas[c].Values, 0);
							}
							//  if we have not note the note
							if ((meas[c].getValue(404) == null))
							{
								// The first E_Test or E_Visual block of the record appends 404 and
								// 405; later ones overwrite them through setValue.
								meas[c].Values[e] = new MeasurementValue();
								meas[c].Values[e].Code = 404;
								meas[c].Values[e].Value = Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString();
								e++;
								meas[c].Values[e] = new MeasurementValue();
								meas[c].Values[e].Code = 405;
								meas[c].Values[e].Value = _receiveBuff[totalOffset + size + 1] + _receiveBuff[totalOffset + size + 2];
								e++;
							}
							else
							{
								meas[c].setValue(404, Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString());
								meas[c].setValue(405, _receiveBuff[totalOffset + size + 1] + _receiveBuff[totalOffset + size + 2]);
							}
							// R is 1 when byte 0 is 'S'. The setting at bytes 6–8 then keeps R for
							// 25, adds 2 for 50 and resets it to 0 for anything else; a 0x2D byte
							// there leaves R as is. Example: 'S' with setting 50 gives R = 3 and
							// codes 409, 413 and 417.
							R = 0;
							if (Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString() == "S")
							{
								R = 1;
							}

							if (_receiveBuff[totalOffset + size + 6].ToUpper() != "2D")
							{
								//  EARTH RESISTANCE
								string tempStr = decodeValue(totalOffset + size + 6).ToString();

								// The decoded double is compared by its default text, so 25.0 must
								// format as "25".
								switch (tempStr)
								{

									case "25":
										break;
									case "50":
										R = R + 2;
										break;
									default:
										R = 0;
										break;


								}
							}
							storeMeasurementValue((totalOffset + size + 3), 1, new string[] {
								(406 + R).ToString()
							}, c, ref e);
							// The second code falls in 414–417, which storeMeasurementValue keeps
							// as a minimum across repeated blocks.
							storeMeasurementValue((totalOffset + size + 9), 2, new string[] {
								(410 + R).ToString(),
								(414 + R).ToString()
							}, c, ref e);
							size += 16;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"451"
								}, c, ref e);
							}
						}
						//  E_Visual measurement           ===================================== 
						if (headerValueRep == "0100")
						{
							// E_Visual shares the 404 and 405 entries with E_Test and stores one
							// value from bytes 3–5 under 418, or 419 when byte 0 is 'S'; size += 7
							// covers six bytes plus one.
							if (meas[c].Values.Length < (e + 4))
							{
								MeasurementValue[] valueOld6 = new MeasurementValue[meas[c].Values.Length + 4];
								meas[c].Values.CopyTo(valueOld6, 0);
								meas[c].Values = new MeasurementValue[valueOld6.Length];
								valueOld6.CopyTo(meas[c].Values, 0);
							}
							//  if we have not note the note
							if ((meas[c].getValue(404) == null))
							{
								meas[c].Values[e] = new MeasurementValue();
								meas[c].Values[e].Code = 404;
								meas[c].Values[e].Value = Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString();
								e++;
								meas[c].Values[e] = new MeasurementValue();
								meas[c].Values[e].Code = 405;
								meas[c].Values[e].Value = _receiveBuff[totalOffset + size + 1] + _receiveBuff[totalOffset + size + 2];
								e++;
							}
							else
							{
								meas[c].setValue(404, Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString());
								meas[c].setValue(405, _receiveBuff[totalOffset + size + 1] + _receiveBuff[totalOffset + size + 2]);
							}
							R = 0;
							if (Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString() == "S")
							{
								R = 1;
							}
							storeMeasurementValue((totalOffset + size + 3), 1, new string[] {
								(418 + R).ToString()
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"452"
								}, c, ref e);
							}
						}
						//  E_RCD measurement           =============================== 
						if (headerValueRep == "0101")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld5 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld5, 0);
								meas[c].Values = new MeasurementValue[valueOld5.Length];
								valueOld5.CopyTo(meas[c].Values, 0);
							}
							// Two values under 420 and 421 over six bytes.
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"420",
								"421"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"453"
								}, c, ref e);
							}
						}
						//  E_Time measurement           ========================= 
						if (headerValueRep == "0110")
						{
							// E_Time takes three bytes as characters joined with ':' under 422. A
							// later block replaces the text only when its own text sorts after it
							// under string.CompareTo. size += 4 covers three bytes plus one.
							if (meas[c].Values.Length < (e + 2))
							{
								MeasurementValue[] valueOld4 = new MeasurementValue[meas[c].Values.Length + 2];
								meas[c].Values.CopyTo(valueOld4, 0);
								meas[c].Values = new MeasurementValue[valueOld4.Length];
								valueOld4.CopyTo(meas[c].Values, 0);
							}
							//  if we have not note the note
							if ((meas[c].getValue(422) == null))
							{
								meas[c].Values[e] = new MeasurementValue();
								meas[c].Values[e].Code = 422;
								meas[c].Values[e].Value = Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString() + ":" + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size + 1], 16)).ToString() + ":" + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size + 2], 16)).ToString();
								e++;
							}
							else if (meas[c].getValue(422).CompareTo(Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString() + ":" + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size + 1], 16)).ToString() + ":" + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size + 2], 16)).ToString()) < 0)
							{
								meas[c].setValue(422, Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size], 16)).ToString() + ":" + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size + 1], 16)).ToString() + ":" + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + size + 2], 16)).ToString());
							}
							size += 4;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"454"
								}, c, ref e);
							}
						}
						//  E_R measurement           ========================= 
						if (headerValueRep == "1000")
						{
							if (meas[c].Values.Length < (e + 4))
							{
								MeasurementValue[] valueOld9 = new MeasurementValue[meas[c].Values.Length + 4];
								meas[c].Values.CopyTo(valueOld9, 0);
								meas[c].Values = new MeasurementValue[valueOld9.Length];
								valueOld9.CopyTo(meas[c].Values, 0);
							}

							// Bytes 3–5 hold a range setting: 100, 250, 500 and 1000 give R = 0 to
							// 3, and any other value gives 4. When byte 3 is 0x2D, R is not set
							// here and keeps its value from the previous block handled in this
							// call.
							if (_receiveBuff[totalOffset + size + 3].ToUpper() != "2D")
							{
								//  EARTH RESISTANCE
								string tempStr = decodeValue(totalOffset + size + 3).ToString();

								switch (tempStr)
								{

									case "100":
										R = 0;
										break;
									case "250":
										R = 1;
										break;
									case "500":
										R = 2;
										break;
									case "1000":
										R = 3;
										break;
									default:
										R = 4;
										break;

								}
							}
							// With R = 4 the three values at bytes 0–8 go to 431–433. Otherwise
							// bytes 0–2 and 6–8 go to 423 + 2R and 424 + 2R, so setting 500 gives
							// R = 2 and codes 427 and 428. size += 10 covers nine bytes plus one.
							if (R == 4)
							{
								storeMeasurementValue((totalOffset + size), 3, new string[] {
									"431",
									"432",
									"433"
								}, c, ref e);
							}
							else
							{
								storeMeasurementValue((totalOffset + size), 1, new string[] {
									(423 + 2 * R).ToString()
								}, c, ref e);
								storeMeasurementValue((totalOffset + size + 6), 1, new string[] {
									(424 + 2 * R).ToString()
								}, c, ref e);
							}
							size += 10;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"455"
								}, c, ref e);
							}
						}
						//  E_Vol measurement           ========================= 
						if (headerValueRep == "1001")
						{
							if (meas[c].Values.Length < (e + 4))
							{
								MeasurementValue[] valueOld8 = new MeasurementValue[meas[c].Values.Length + 4];
								meas[c].Values.CopyTo(valueOld8, 0);
								meas[c].Values = new MeasurementValue[valueOld8.Length];
								valueOld8.CopyTo(meas[c].Values, 0);
							}
							// Three values over nine bytes, codes 434–436.
							storeMeasurementValue((totalOffset + size), 3, new string[] {
								"434",
								"435",
								"436"
							}, c, ref e);
							size += 10;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"456"
								}, c, ref e);
							}
						}
						//  E_C measurement           ========================= 
						if (headerValueRep == "1010")
						{
							// E_C, E_F, E_I_OFF, E_U_OFF, E_Dir_Time and E_Dir_Act share one
							// shape: two 3-byte values under a code pair and a note code from 457
							// to 462, with size += 7.
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld7 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld7, 0);
								meas[c].Values = new MeasurementValue[valueOld7.Length];
								valueOld7.CopyTo(meas[c].Values, 0);
							}
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"437",
								"438"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"457"
								}, c, ref e);
							}
						}
						//  E_F measurement           ========================= 
						if (headerValueRep == "1011")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld17 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld17, 0);
								meas[c].Values = new MeasurementValue[valueOld17.Length];
								valueOld17.CopyTo(meas[c].Values, 0);
							}
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"439",
								"440"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"458"
								}, c, ref e);
							}
						}
						//  E_I_OFF measurement           ====================== 
						if (headerValueRep == "1100")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld16 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld16, 0);
								meas[c].Values = new MeasurementValue[valueOld16.Length];
								valueOld16.CopyTo(meas[c].Values, 0);
							}
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"441",
								"442"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"459"
								}, c, ref e);
							}
						}
						//  E_U_OFF measurement           =========================== 
						if (headerValueRep == "1101")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld15 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld15, 0);
								meas[c].Values = new MeasurementValue[valueOld15.Length];
								valueOld15.CopyTo(meas[c].Values, 0);
							}
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"443",
								"444"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"460"
								}, c, ref e);
							}
						}
						//  E_Dir_Time measurement           ========================= 
						if (headerValueRep == "1110")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld14 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld14, 0);
								meas[c].Values = new MeasurementValue[valueOld14.Length];
								valueOld14.CopyTo(meas[c].Values, 0);
							}
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"445",
								"446"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"461"
								}, c, ref e);
							}
						}
						//  E_Dir_Act measurement           ========================
						if (headerValueRep == "1111")
						{
							if (meas[c].Values.Length < (e + 3))
							{
								MeasurementValue[] valueOld13 = new MeasurementValue[meas[c].Values.Length + 3];
								meas[c].Values.CopyTo(valueOld13, 0);
								meas[c].Values = new MeasurementValue[valueOld13.Length];
								valueOld13.CopyTo(meas[c].Values, 0);
							}
							storeMeasurementValue((totalOffset + size), 2, new string[] {
								"447",
								"448"
							}, c, ref e);
							size += 7;
							if (headerFooter != "0000")
							{
								storeMeasurementNote((totalOffset + size), (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]), new string[] {
									"462"
								}, c, ref e);
							}
						}

						// Skips the note bytes so the next header is read at totalOffset + size −
						// 1. Example: an E_Install header at H with footer "0010" has data at H+1
						// to H+12, a note at H+13 and H+14, and the next header at H+15.
						size += (8 * arrBin[3] + 4 * arrBin[2] + 2 * arrBin[1] + arrBin[0]);
					}

					// e is stepped back so ValueCount holds the index of the last filled Values
					// entry rather than the count.
					meas[c].ValueCount = e = e - 1;

					setObject(ref meas[c], values, fieldSpecs);

					c++;
				}
			}
			// MeasurementCount is the number of non-empty table slots decoded; meas itself may be
			// longer.
			MeasurementCount = c;
			onProcessingComplete(new InstrumentEventArgs(0, c));
			return true;
		}

		/// <summary>
		/// Each ';'-separated entry of fieldSpecs lists 1-based positions into the 14-character
		/// text, one hex digit per position, and the selected characters are appended to one field.
		/// Example: entry "1A3" appends characters 1, 10 and 3. A digit of 0 or F throws, and the
		/// catch keeps the characters appended so far. E_Install fills Reference and 13 object
		/// fields, FM_Device fills Reference and five, and the other types fill Reference and four;
		/// the latter two also set ObjectID to the whole text.
		/// </summary>
		private void setObject(ref Measurement meas, string values, string fieldSpecs)
		{
			char[] arrValues = values.ToCharArray(0, values.Length);
			string[] fields = fieldSpecs.Split(';');
			string[] store = {
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				"",
				""
			};
			// store has 14 entries, so entries missing from fieldSpecs stay empty and their fields
			// are skipped.
			fields.CopyTo(store, 0);

			if (meas.Type == Measurement.ObjectTypes.E_Install)
			{
				// One try wraps every field in this branch, so the first bad position stops all
				// later fields; the other branches catch each field separately.
				try
				{
					if (store[0] != "")
					{
						for (int i = 0; i < store[0].Length; i++)
						{
							meas.Reference += arrValues[int.Parse(store[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[1] != "")
					{
						for (int i = 0; i < store[1].Length; i++)
						{
							((MeasurementObject01)meas.Object).Relation += arrValues[int.Parse(store[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[2] != "")
					{
						for (int i = 0; i < store[2].Length; i++)
						{
							((MeasurementObject01)meas.Object).L0 += arrValues[int.Parse(store[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[3] != "")
					{
						for (int i = 0; i < store[3].Length; i++)
						{
							((MeasurementObject01)meas.Object).L1 += arrValues[int.Parse(store[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[4] != "")
					{
						for (int i = 0; i < store[4].Length; i++)
						{
							((MeasurementObject01)meas.Object).L2 += arrValues[int.Parse(store[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[5] != "")
					{
						for (int i = 0; i < store[5].Length; i++)
						{
							((MeasurementObject01)meas.Object).L3 += arrValues[int.Parse(store[5].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[6] != "")
					{
						for (int i = 0; i < store[6].Length; i++)
						{
							((MeasurementObject01)meas.Object).Distribution += arrValues[int.Parse(store[6].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[7] != "")
					{
						for (int i = 0; i < store[7].Length; i++)
						{
							((MeasurementObject01)meas.Object).EarthLeakSwitch += arrValues[int.Parse(store[7].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[8] != "")
					{
						for (int i = 0; i < store[8].Length; i++)
						{
							((MeasurementObject01)meas.Object).GroupField += arrValues[int.Parse(store[8].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[9] != "")
					{
						for (int i = 0; i < store[9].Length; i++)
						{
							((MeasurementObject01)meas.Object).ObjectL0 += arrValues[int.Parse(store[9].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[10] != "")
					{
						for (int i = 0; i < store[10].Length; i++)
						{
							((MeasurementObject01)meas.Object).ObjectL1 += arrValues[int.Parse(store[10].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[11] != "")
					{
						for (int i = 0; i < store[11].Length; i++)
						{
							((MeasurementObject01)meas.Object).ObjectL2 += arrValues[int.Parse(store[11].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[12] != "")
					{
						for (int i = 0; i < store[12].Length; i++)
						{
							((MeasurementObject01)meas.Object).ObjectL3 += arrValues[int.Parse(store[12].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
					if (store[13] != "")
					{
						for (int i = 0; i < store[13].Length; i++)
						{
							((MeasurementObject01)meas.Object).ObjectID += arrValues[int.Parse(store[13].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
			}
			else if (meas.Type == Measurement.ObjectTypes.FM_Device)
			{
			((MeasurementObject02)meas.Object).ObjectID = values;
				try
				{
					if (store[0] != "")
					{
						for (int i = 0; i < store[0].Length; i++)
						{
							meas.Reference += arrValues[int.Parse(store[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[1] != "")
					{
						for (int i = 0; i < store[1].Length; i++)
						{
							((MeasurementObject02)meas.Object).Relation += arrValues[int.Parse(store[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[2] != "")
					{
						for (int i = 0; i < store[2].Length; i++)
						{
							((MeasurementObject02)meas.Object).L0 += arrValues[int.Parse(store[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[3] != "")
					{
						for (int i = 0; i < store[3].Length; i++)
						{
							((MeasurementObject02)meas.Object).L1 += arrValues[int.Parse(store[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[4] != "")
					{
						for (int i = 0; i < store[4].Length; i++)
						{
							((MeasurementObject02)meas.Object).L2 += arrValues[int.Parse(store[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[5] != "")
					{
						for (int i = 0; i < store[5].Length; i++)
						{
							((MeasurementObject02)meas.Object).L3 += arrValues[int.Parse(store[5].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
			}
			else
			{
				((MeasurementObject03)meas.Object).ObjectID = values;
				try
				{
					if (store[0] != "")
					{
						for (int i = 0; i < store[0].Length; i++)
						{
							meas.Reference += arrValues[int.Parse(store[0].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[1] != "")
					{
						for (int i = 0; i < store[1].Length; i++)
						{
							((MeasurementObject03)meas.Object).Relation += arrValues[int.Parse(store[1].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[2] != "")
					{
						for (int i = 0; i < store[2].Length; i++)
						{
							((MeasurementObject03)meas.Object).Location += arrValues[int.Parse(store[2].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[3] != "")
					{
						for (int i = 0; i < store[3].Length; i++)
						{
							((MeasurementObject03)meas.Object).Depotgroup += arrValues[int.Parse(store[3].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
				try
				{
					if (store[4] != "")
					{
						for (int i = 0; i < store[4].Length; i++)
						{
							((MeasurementObject03)meas.Object).Depot += arrValues[int.Parse(store[4].Substring(i, 1), System.Globalization.NumberStyles.HexNumber) - 1];
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Reads noOfMeasurements 3-byte values from totalOffset, value k under codeNo[k], and
		/// skips any value whose first byte is 0x2D. A code not yet on the measurement takes slot
		/// valueCount and advances it. An existing code is replaced only by a larger reading, or a
		/// smaller one for the codes named below. The caller must grow Values first.
		/// </summary>
		private void storeMeasurementValue(long totalOffset, int noOfMeasurements, string[] codeNo, int measCount, ref int valueCount)
		{
			// i steps by 3, so i / 3 indexes codeNo; three values give i = 0, 3 and 6.
			for (int i = 0; i <= (3 * (noOfMeasurements - 1)); i += 3)
			{
				bool max = true;
				// Codes 414 to 417 keep the smallest reading across repeated records; all other
				// codes keep the largest.
				if (int.Parse(codeNo[i / 3]) >= 414 && int.Parse(codeNo[i / 3]) <= 417)
				{
					max = false;
				}
				if ((_receiveBuff[totalOffset + i].ToUpper() != "2D"))
				{
					double tempValue = decodeValue(totalOffset + i);
					//  if we have not note the note
					if ((meas[measCount].getValue(int.Parse(codeNo[i / 3])) == null))
					{
						meas[measCount].Values[valueCount] = new MeasurementValue();
						meas[measCount].Values[valueCount].Code = int.Parse(codeNo[i / 3]);
						meas[measCount].Values[valueCount].Value = tempValue.ToString();
						valueCount = valueCount + 1;
					}
					else
					{
						if ((max && StringParser.ParseDouble(meas[measCount].getValue(int.Parse(codeNo[i / 3]))) < tempValue) || (!max && StringParser.ParseDouble(meas[measCount].getValue(int.Parse(codeNo[i / 3]))) > tempValue))
						{
							meas[measCount].setValue(int.Parse(codeNo[i / 3]), tempValue.ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Decodes the three bytes at offset: two mantissa bytes read as decimal digits and one
		/// exponent biased by 128. Example: bytes "12","34" and exponent 130 give
		/// 1234 / 10000 * 10^2 = 12.34.
		/// </summary>
		private double decodeValue(long offset)
		{
			string myMant1 = _receiveBuff[offset];
			string myMant2 = _receiveBuff[offset + 1];
			// Single-digit hex text is padded so each mantissa byte adds two digits; "5" becomes
			// "05".
			if ((myMant1.Length == 1))
			{
				myMant1 = "0" + myMant1;
			}
			if ((myMant2.Length == 1))
			{
				myMant2 = "0" + myMant2;
			}
			return StringParser.ParseDouble(myMant1 + myMant2) / 10000 * Math.Pow(10, checkExp(_receiveBuff[offset + 2]) - 128);
		}

		/// <summary>
		/// Parses the exponent byte's hex text and changes it by 32 when arrBin[5] and arrBin[7]
		/// match: it adds 32 when both are 0 and subtracts 32 when both are 1. Otherwise the value
		/// is returned as parsed.
		/// </summary>
		private long checkExp(string val)
		{
			long temp = Convert.ToInt32(val, 16);
			int[] exp = InstrumentProtocol.Dec2Bin(temp);
			if (exp[5] == exp[7])
			{
				if (exp[5] == 0)
				{
					return temp += 32;
				}
				else
				{
					return temp -= 32;
				}
			}
			else
			{
				return temp;
			}
		}

		/// <summary>
		/// Builds a note from noOfNotes bytes starting one before totalOffset, leaving out zero
		/// bytes, so callers pass the position one past the note start. Under codeNo[0] the note is
		/// appended the first time and afterwards replaced only by text that sorts after it under
		/// string.CompareTo.
		/// </summary>
		private void storeMeasurementNote(long totalOffset, int noOfNotes, string[] codeNo, int measCount, ref int valueCount)
		{
			string note = "";
			for (int i = 0; i < noOfNotes; i++)
			{
				if (_receiveBuff[totalOffset + (i - 1)] != "0")
				{
					note = note + Strings.Chr(Convert.ToInt32(_receiveBuff[totalOffset + (i - 1)], 16)).ToString();
				}
			}
			//  if we have not note the note
			if ((meas[measCount].getValue(int.Parse(codeNo[0])) == null))
			{
				meas[measCount].Values[valueCount] = new MeasurementValue();
				meas[measCount].Values[valueCount].Code = int.Parse(codeNo[0]);
				meas[measCount].Values[valueCount].Value = note;
				valueCount = valueCount + 1;
			}
			else
			{
				if (meas[measCount].getValue(int.Parse(codeNo[0])).CompareTo(note) < 0)
				{
					meas[measCount].setValue(int.Parse(codeNo[0]), note);
				}
			}
		}



		/// <summary>
		/// Runs per serial event and acts on the current state. Before counting, it waits for 0x11
		/// chunks and the start sequence. While counting, it stores and echoes each chunk. At count
		/// 28159 it answers with the checksum, and at 28160 it checks the final reply. Once
		/// DownloadFinished is set, events are ignored.
		/// </summary>
		protected override void DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			if (((e.EventType == SerialData.Eof) || DownloadFinished))
			{
				return;
			}
			_inBuff = ((PelsalioPort)sender).ReadExisting();
			LastReceipTime = DateTime.Now.Ticks;

			// The first 0x11 chunk is only counted; the second sends the download command, and
			// later ones do nothing because the count is past 2.
			if ((!_startCounting && _inBuff == "\u0011"))
			{
				_bofCount++;
				if ((_bofCount == 2))
				{
					// Send download command -> AWE0?$70
					((PelsalioPort)sender).Write("AWE0?$70\r");
					return;
				}
			}
			else if ((!_startCounting && _inBuff == "N" && _bofCount > 0))
			{
				// An "N" after at least one 0x11 ends the download as failed, with state "2105".
				_eventArgs.StateMessage = "2105";
				((PelsalioPort)sender).Close();
				DownloadSuccessFull = false;
				DownloadFinished = true;
				return;
			}
			else if (!_startCounting && (_inBuff.IndexOf("Y") > -1 || _inBuff.IndexOf("0") > -1 || _inBuff.IndexOf("$") > -1 || _inBuff.IndexOf("A") > -1 || _inBuff.IndexOf("D") > -1 || _inBuff.IndexOf("\r") > -1) && _bofCount > 0)
			{
				// Chunks are joined because ReadExisting may split or merge the sequence; counting
				// starts only when the joined text equals "Y0$AD\r" exactly.
				_startCountingCheck = _startCountingCheck + _inBuff;
				if (_startCountingCheck == "Y0$AD\r")
				{
					_startCounting = true;
					_bitsSend = 0;
				}
				return;
			}
			else if (_bitsSend == 28159)
			{
				// Echoes this chunk followed by the low byte of the checksum, taken from the last
				// two hex digits: a sum of 0x1A3F5 gives "f5", byte 245. This chunk is not stored.
				string cksms = Convert.ToString(_checkSum, 16);
				int checksum = Convert.ToInt32(cksms.Substring(cksms.Length - 2), 16);
				((PelsalioPort)sender).Write(_inBuff + Strings.Chr(checksum));
				_bitsSend = _bitsSend + 1;
				return;
			}
			else if (_bitsSend == 28160)
			{
				// Success needs the reply's first character to be '>' (code 62); ReceivedData then
				// takes the collected hex text. Any other reply closes the port with state "2101".
				if (Strings.Asc(_inBuff) == 62)
				{
					ReceivedData = _receivedText.ToString();
					((PelsalioPort)sender).Close();
					DownloadSuccessFull = true;
					DownloadFinished = true;
				}
				else
				{
					((PelsalioPort)sender).Close();
					_eventArgs.StateMessage = "2101";
					DownloadSuccessFull = false;
					DownloadFinished = true;
				}
				return;
			}
			if (_startCounting)
			{
				try
				{
					// Stores the code of the chunk's first character as lowercase hex, so 0x0A
					// becomes "a". A failure here is swallowed, and the chunk is still echoed and
					// counted.
					_receiveBuff[_bitsSend] = Convert.ToString(Strings.Asc(_inBuff), 16);
					_receivedText.Append(_receiveBuff[_bitsSend] + "\r");
				}
				catch
				{
				}
				((PelsalioPort)sender).Write(_inBuff);
				_bitsSend = _bitsSend + 1;
				// The checksum covers bytes 0 to 28158; the byte count check comes after the
				// increment, so the byte that makes the count 28159 is still summed.
				if ((_bitsSend <= 28159))
				{
					_checkSum = _checkSum + Strings.Asc(_inBuff);
				}
				//enumeration of the bytes received
				_eventArgs.Length = _bitsSend;
			}
		}

		/// <summary>
		/// Five '\r'-separated fields: port and name, then date/time, memory use and measurement
		/// count only when the name contains "PSI", otherwise empty fields.
		/// </summary>
		public override string ToString()
		{
			return DeviceInfo.DevicePortNo + "\r" +
								DeviceInfo.DeviceName + "\r" +
								((DeviceInfo.DeviceName.IndexOf("PSI") < 0) ? "" : DeviceInfo.DeviceDateTime) + "\r" +
								((DeviceInfo.DeviceName.IndexOf("PSI") < 0) ? "" : DeviceInfo.MemoryUse) + "\r" +
								((DeviceInfo.DeviceName.IndexOf("PSI") < 0) ? "" : DeviceInfo.MeasurementCount);
		}
		#endregion
	}


}
