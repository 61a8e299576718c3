/*
 * Drives a Profitest MBase tester over a serial port: it finds the port and baud rate, reads
 * identity details, downloads the tester's XML database and turns it into a tree of measurement
 * items, and sends such a tree back as XML. SearchDevice opens the port at the fastest rate that
 * answers and leaves it open, so Detect, UploadResults and DownloadMeasurements send their
 * commands on that port and close it with CleanUpPort in their finally blocks. speedcounter, set
 * by SearchDevice, picks both the baud rate and the wait after each command for the rest of the
 * exchange. Download and parsing are separate steps: DownloadMeasurements stores raw text in
 * ReceivedData, and ProcessDownloadedData parses such text into MeasuredDataItems and
 * ReadInSelectionLists. Command replies are judged by a leading "0" status.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading;
using System.Xml;

namespace Selvivo.Instruments
{
    [Description("Gossen Metrawatt - Profitest MBase")]
	public class GMProfitestMBase : Instrument, IUploadResult, IDownloadMeasurements, IDownloadMeasurementsRS232, IDetectDevice
	{
		#region variable and declaration

		public event DeviceUploadingEventHandler DeviceUploading;
		public event DeviceUploadingFinishedEventHandler DeviceUploadingFinished;
		/// <summary>
		/// The baud rates are in ascending order. SearchDevice tries them from the last entry down,
		/// so 115200 is tried first and 9600 last.
		/// </summary>
		protected string[] baud = { "9600", "19200", "38400", "115200" };
		/// <summary>
		/// This is the index into both baud and threadsleeptime, left by SearchDevice on the rate
		/// that answered. The two arrays must keep the same length and order.
		/// </summary>
		protected int speedcounter = 0;
		/// <summary>
		/// Milliseconds to wait after each command before reading, one per baud entry: 400 at 9600
		/// and 200 at the faster rates.
		/// </summary>
		protected int[] threadsleeptime = { 400, 200, 200, 200 };
		/// <summary>
		/// A type reply containing any of these substrings counts as a supported device.
		/// </summary>
		protected List<string> DetectDeviceType = new List<string> { "MBASE" };
		private bool UploadCompleted;
		
		/// <summary>
		/// Rebuilt from the SELECTIONLISTS element on each ProcessDownloadedData call.
		/// </summary>
		public List<ReadInSelectionList> ReadInSelectionLists;
		
		
		#endregion // variable and declaration

		#region contructor

		/// <summary>
		/// Registers the six item kinds with AutoID values 1 to 6, which must match the cases in
		/// GetInstanceOf. Also registers the two import file types, both read as UTF-8.
		/// </summary>
		public GMProfitestMBase()
		{
			this.DeviceBrand = InstrumentBrands.GossenMetrawatt;
			this.DeviceType = "PROFI-MBASE";
			this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(1, "Customer", typeof(CustomerMeasurementDataItem)));
			this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(2, "Building", typeof(BuildingMeasurementDataItem)));
			this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(3, "Distribution cabinet", typeof(DistributionCabinetMeasurementDataItem)));
			this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(4, "RCD", typeof(RCDMeasurementDataItem)));
			this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(5, "Circuit", typeof(CircuitMeasurementDataItem)));
			this.SupportedMeasuredDataItemTypes.Add(new MeasuredDataItemType(6, "Electrical equipment", typeof(ElectricalEquipmentMeasurementDataItem)));

			this.SupportedImportFileExtensions.Add(new SupportedImportFileExtension("Xml files", "xml", System.Text.Encoding.UTF8));
			this.SupportedImportFileExtensions.Add(new SupportedImportFileExtension("Electric Testing Center files", "etc", Encoding.UTF8));
			this.MeasuredDataItems = new List<IMeasurementDataItem>();
		}
		#endregion // contructor

		/// <summary>
		/// Creates an empty item of the kind whose AutoID is given, using the constructor's
		/// numbering; an unknown id yields null. Passing the parent to the item's constructor adds
		/// the item to that parent's Childs. A parent that is not a MeasurementDataItem becomes
		/// null through the as cast, so the item stays detached.
		/// </summary>
		public override IMeasurementDataItem GetInstanceOf(MeasuredDataItemType measureddataitemtype, IMeasurementDataItem parent)
		{
			IMeasurementDataItem measurementdataitem = null;
			switch (measureddataitemtype.AutoID)
			{
				case 1:
					measurementdataitem = new CustomerMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
					break;
				case 2:
					measurementdataitem = new BuildingMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
					break;
				case 3:
					measurementdataitem = new DistributionCabinetMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
					break;
				case 4:
					measurementdataitem = new RCDMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
					break;
				case 5:
					measurementdataitem = new CircuitMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
					break;
				case 6:
					measurementdataitem = new ElectricalEquipmentMeasurementDataItem(this, "", "", parent as MeasurementDataItem, "");
					break;
				default:
					measurementdataitem = null;
					break;
			}
			return measurementdataitem;
		}


		#region detect device and upload result


		#region detect device

		/// <summary>
		/// Tries each port from GetPortNames in order and stops at the first where Detect(portname)
		/// succeeds, so DeviceInfo then describes that port. An interruption between ports ends the
		/// scan with false. With no ports at all, a failed scan-finished event is still raised so
		/// listeners learn the scan is over. Any exception also yields false, and IsBusy is cleared
		/// in every case.
		/// </summary>
		public bool Detect()
		{
			bool result = true;
			try
			{
				ResetInterrupt();
				IsBusy = true;
				string[] portnames = GetPortNames();

				if (portnames == null)
				{
					return false;
				}
				for (int i = 0; i < portnames.Length; i++)
				{
					if (Detect(portnames[i]))
					{
						return true;
					}
					if (IsInterrupted)
					{
						HandleInterrupt();
						onDetectionInterrupt();
						result = false;
						break;
					}
				}
				if (portnames.Length == 0)
				{
					onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", null));
				}
				// Reached only when no port answered or the scan was interrupted.
				result = false;
			}

			catch
			{
				result = false;
			}
			finally
			{
				IsBusy = false;
			}
			return result;
		}

		/// <summary>
		/// Determines is a valid instrument is attached to the given port.
		/// </summary>
		/// <param name="portname">The port to check</param>
		/// <returns>Is a valid device attached?</returns>
		public bool Detect(string portname)
		{
			bool result = false;
			ResetInterrupt();
			try
			{
				IsBusy = true;
				
				// With events enabled, SearchDevice raises its own scanning events and leaves the
				// port open at the detected rate. The four identity queries below therefore run on
				// that open port, and CleanUpPort in the finally block closes it.
				if (SearchDevice(portname, true))
				{
					Application.DoEvents();
					if (IsInterrupted)
					{
						HandleInterrupt();
						onDetectionInterrupt();
						return false;
					}
					string[] s = new string[4];
					//Brand
					port.WriteLine("IDN:GET:MANUFACTURER");
					// Each query waits the delay for the detected rate, then reads whatever has
					// arrived. No bytes at all counts as no answer, and a reply not starting with
					// "0;" counts as a refused query.
					Thread.Sleep(threadsleeptime[speedcounter]);

					if (port.BytesToRead == 0)
					{
						throw new Exception(Resources.Messages.S2118);
					}
					s[0] = port.ReadExisting();
					if (!s[0].StartsWith("0;"))
					{
						throw new Exception(string.Format(Resources.Messages.S2119, Resources.Messages.Detect_Manufacturer));
					}

					//Type
					port.WriteLine("IDN:GET:TYPE");
					Thread.Sleep(threadsleeptime[speedcounter]);
					
					if (port.BytesToRead == 0)
					{
						throw new Exception(Resources.Messages.S2118);
					}

					s[1] = port.ReadExisting();
					if (!s[1].StartsWith("0;"))
					{
						throw new Exception(string.Format(Resources.Messages.S2119, Resources.Messages.Detect_Type));
					}

					//Serial no
					port.WriteLine("IDN:GET:SERIALNO");
					Thread.Sleep(threadsleeptime[speedcounter]);

					if (port.BytesToRead == 0)
					{
						throw new Exception(Resources.Messages.S2118);
					}

					s[2] = port.ReadExisting();
					if (!s[2].StartsWith("0;"))
					{
						throw new Exception(string.Format(Resources.Messages.S2119, Resources.Messages.Detect_SerialNo));
					}

					//Date
					port.WriteLine("SYS:GET:DATE");
					Thread.Sleep(threadsleeptime[speedcounter]);

					if (port.BytesToRead == 0)
					{
						throw new Exception(Resources.Messages.S2118);
					}

					s[3] = port.ReadExisting();
					if (!s[3].StartsWith("0;"))
					{
						throw new Exception(string.Format(Resources.Messages.S2119, Resources.Messages.Detect_Date));
					}

					// Each value is the text after the first semicolon, with newlines turned into
					// spaces and the result trimmed. For example, "0;ABC 123\n" gives "ABC 123".
					DeviceInfo.DevicePortNo = portname;
					DeviceInfo.DeviceBrand = s[0].Substring(s[0].IndexOf(";") + 1).Replace('\n', ' ').Trim();
					DeviceInfo.DeviceType = s[1].Substring(s[1].IndexOf(";") + 1).Replace('\n', ' ').Trim();
					DeviceInfo.DeviceSerialNo = s[2].Substring(s[2].IndexOf(";") + 1).Replace('\n', ' ').Trim();
					DeviceInfo.DeviceDateTime = s[3].Substring(s[3].IndexOf(";") + 1).Replace('\n', ' ').Trim();
					result = true;
				}
				else
				{
					result = false;
				}
				if (!result)
				{
					// Turns a port where SearchDevice found no tester into an exception, so the
					// failure path below carries a reason in LastException.
					throw new Exception(Resources.Messages.S2104);
				}
			}
			catch (Exception ex)
			{
				LastException = ex;
				result = false;
			}
			finally
			{
				IsBusy = false;
				CleanUpPort();
				// baud[speedcounter] is read only on success, when SearchDevice stopped on a valid
				// index. The early return on interruption also passes through here and reports
				// failure. Listeners get this outcome in addition to the one SearchDevice already
				// raised.
				if (result)
				{
					onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(true, portname, baud[speedcounter], null));
				}
				else
				{
					onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(false, "", "", LastException));
				}
			}
			return result;
		}

		#endregion // detect device
		
		#region upload result



		/// <summary>
		/// Raised only when something subscribes.
		/// </summary>
		protected void OnDeviceUploading(int current, int total)
		{
			if (DeviceUploading != null)
			{
				DeviceUploading(this, new DeviceUploadingEventArgs(current, total));
			}
		}

		/// <summary>
		/// Suppressed after an interruption, so an aborted upload raises no finished event even
		/// though UploadResults' finally block calls this.
		/// </summary>
		protected void OnDeviceUploadingFinished(bool successful, int total, Exception ex)
		{
			if (DeviceUploadingFinished != null && !IsInterrupted)
			{
				DeviceUploadingFinished(this, new DeviceUploadingFinishedEventArgs(successful, total, ex));
			}
		}

		/// <summary>
		/// Uploads the results to the given port.
		/// </summary>
		/// <param name="PortName">The port name.</param>
		/// <param name="data">A list with IMeasurementDataItem</param>
		public void UploadResults(string PortName, List<object> data)
		{
			// Only the first element's type is checked. An empty list, or one whose first element
			// is not a measurement item, is reported as a failed upload without touching the port.
			if (data.Count == 0)
			{
				OnDeviceUploadingFinished(false, 0, new Exception(Resources.Messages.S2108));
				return;
			}
			if (!(data[0] is IMeasurementDataItem))
			{
				OnDeviceUploadingFinished(false, 0, new Exception(Resources.Messages.S2108));
				return;
			}

			// Wraps the items in the PROFITEST_M and DATABASE elements.
			string xml = "<?xml version =\"1.0\" encoding =\"utf-8\" standalone =\"yes\"?>" + Environment.NewLine + "<PROFITEST_M >" + Environment.NewLine + "<DATABASE>" + Environment.NewLine;
			// Only system roots are serialised. A root's GetXMLTag emits its children's tags, each
			// of which includes its own children, so one root yields its whole tree without a tag
			// of its own.
			List<object> roots = data.FindAll(obj => (obj as IMeasurementDataItem).IsSystemRoot);
			foreach (IMeasurementDataItem root in roots)
			{
				xml += root.GetXMLTag();
			}
			xml += "</DATABASE>" + Environment.NewLine + "</PROFITEST_M>";
			UploadResults(PortName, xml);
		}

		/// <summary>
		/// Uploads the results to the given port
		/// </summary>
		/// <param name="PortName">The port name</param>
		/// <param name="xml">A string of xml api elements to store</param>
		public void UploadResults(string PortName, string xml)
		{
			ResetInterrupt();
			LastException = null;
			bool result = false;
			int count = 0;
			try
			{
				IsBusy = true;
				if (!SearchDevice(PortName))
				{
					throw new Exception(Resources.Messages.S2104);
				}
				IsBusy = true;
				ReceipTimer.Interval = 1000; // Timeout for receiving the response.
				ReceipTimer.Enabled = true;
				// While request is true, XML:SET:DATABASE is resent on each pass until a reply
				// starting with "0" is read. The break then leaves the loop with request false,
				// which is what allows the XML lines to be sent.
				bool request = true;
				do
				{
					Application.DoEvents();
					if (IsInterrupted)
					{
						HandleInterrupt();
						onDetectionInterrupt();
						return;
					}
					if (UploadCompleted)
					{
						break;
					}
					if (request)
					{
						port.WriteLine("XML:SET:DATABASE");
						Thread.Sleep(threadsleeptime[speedcounter]);
					}
					StringBuilder builder = new StringBuilder();
					if (port.BytesToRead > 0)
					{
						while (port.BytesToRead > 0)
						{
							byte[] buf = new byte[port.BytesToRead];
							port.Read(buf, 0, buf.Length);
							builder.Append(Encoding.UTF8.GetChars(buf));
							// Progress is reported only when the running length lands exactly on a
							// multiple of 500, such as 1000 but not 1001.
							if (builder.Length % 500 == 0)
							{
								onReceivingData(new InstrumentEventArgs(builder.Length));
							}
							Application.DoEvents();
							if (IsInterrupted)
							{
								HandleInterrupt();
								onDetectionInterrupt();
								return;
							}
						}
						if (request && builder.ToString().StartsWith("0"))
						{
							request = false;
							break;
						}
						LastReceipTime = DateTime.Now.Ticks;
					}
				}
				while (request);

				if (!request)
				{
					// The XML is sent one line at a time, with both \r and \n as split points and
					// blank lines dropped. Its line breaks therefore decide how many lines the
					// tester receives.
					string[] lines = xml.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					int current = 1;
					foreach (string line in lines)
					{
						Application.DoEvents();
						if (IsInterrupted)
						{
							HandleInterrupt();
							onUploadInterrupt();
							return;
						}
						port.WriteLine(line);
						if (current % 10 == 0)	// Once every 10 lines.
						{
							// Reports current out of the total, e.g. 10 of 37, 20 of 37, 30 of 37;
							// the last partial block of lines is not reported.
							OnDeviceUploading(current, lines.Length);
						}
						current++;
					}
				}
				// Asks how many lines the tester stored. A reply "0;37" gives success and a count
				// of 37; a reply without a number after the semicolon makes int.Parse throw, which
				// turns the upload into a failure.
				port.WriteLine("XML:GET:LINES");
				Thread.Sleep(threadsleeptime[speedcounter]);
				string resp = port.ReadExisting();
				result = resp.StartsWith("0;");
				count = int.Parse(resp.Substring(resp.IndexOf(";") + 1));
			}
			catch (Exception ex)
			{
				LastException = ex;
				result = false;
			}
			finally
			{
				// Interrupted returns inside the try also pass through here and close the port.
				// Their finished event is then dropped by OnDeviceUploadingFinished.
				IsBusy = false;
				CleanUpPort();
				if (result)
				{
					OnDeviceUploadingFinished(result, count, null);
				}
				else
				{
					OnDeviceUploadingFinished(result, 0, LastException);
				}
			}
		}

		protected void HandleInterrupt()
		{
			return;

		}
		#endregion // upload result



		

		/// <summary>
		/// Determines the baudrate and searches for a connecting.
		/// </summary>
		/// <param name="PortName">The port to search to.</param>
		/// <returns>Did the search succeed?</returns>
		private bool SearchDevice(string PortName)
		{
			// Searches without raising scanning events. Upload and download use this and report
			// through their own events.
			return SearchDevice(PortName, false);
		}
		
		
		
		/// <summary>
		/// Determines the baudrate and searches for a connecting.
		/// </summary>
		/// <param name="PortName">The port to search to.</param>
		/// <returns>Did the search succeed?</returns>
		private bool SearchDevice(string PortName, bool enableevents)
		{
			// Counts baud attempts for the scanning event, so listeners see 1 at 115200, 2 at
			// 38400 and so on.
			int usecount = 0;
			bool result = false;
			LastException = null;
			try
			{
				IsBusy = true;
				
				#region determine baudrate
				// Starts at the highest rate and steps down. The loop ends either by break,
				// leaving speedcounter on the rate that answered, or by running down to -1; in
				// that case result is false and baud is not indexed below.
				speedcounter = baud.Length - 1;
				while (speedcounter >= 0)
				{
					Application.DoEvents();
					if (IsInterrupted)
					{
						HandleInterrupt();
						onDetectionInterrupt();
						return false;
					}
					usecount++;
					result = false;
					if (enableevents)
					{
						onScanningDevice(new ScanningDeviceEventArgs(PortName, baud[speedcounter], usecount));
					}
					// A port that rejects the baud rate itself is skipped and the next lower rate
					// is tried. Any other open failure ends the search.
					if (!initialisePort(PortName, baud[speedcounter], Handshake.None, Parity.None, 8, StopBits.One, 1))
					{
						if (LastException != null && LastException.GetType() == typeof(ArgumentOutOfRangeException) && (((ArgumentOutOfRangeException)LastException).ParamName.Equals("Baudrate", StringComparison.OrdinalIgnoreCase)))
						{
							// we ignore an unsupported baudrate by the port, 
							// a real port doesn't have every baud rate
							LastException = null;
						}
						else
						{
							throw new Exception(Resources.Messages.S2106);
						}
					}
					else
					{
						port.WriteLine("IDN:GET:TYPE");
						Thread.Sleep(threadsleeptime[speedcounter]);
						// No reply, or one not starting with "0;", moves on to the next lower
						// rate. A well-formed reply whose type matches no DetectDeviceType entry
						// stops the search at once instead of trying slower rates.
						if (port.BytesToRead > 0)
						{
							string resp = port.ReadExisting();
							if (resp.StartsWith("0;"))
							{
								resp = resp.Substring(resp.IndexOf(";") + 1).Replace('\n', ' ').Trim();
								foreach (string detectdevicetype in DetectDeviceType)
								{
									if (resp.Contains(detectdevicetype))
									{
										result = true;
										break;
									}
								}

								if (!result)
								{
									throw new Exception(Resources.Messages.S2112);
								}

								if (result)
								{
									break;
								}
							}
						}
					}
					speedcounter = speedcounter - 1;
				}
				#endregion
			}
			catch (Exception ex)
			{
				LastException = ex;
				result = false;
			}
			// The port is left as it is here; callers close it with CleanUpPort once their
			// exchange is done.
			if (enableevents)
			{
				if (result)
				{
					onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(result, PortName, baud[speedcounter], LastException));
				}
				else
				{
					onScanningDeviceFinished(new ScanningDeviceFinishedEventArgs(result, "", "", LastException));
				}
			}
			IsBusy = false;
			return result;
		}

		#endregion

		#region interface IDownloadMeasurements
		/// <summary>
		/// Ignores the object type, field specs and download type, and downloads the whole tester
		/// database.
		/// </summary>
		public override void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
		{
			DownloadMeasurements(PortName);
		}
		/// <summary>
		/// Downloads the tester's XML database into ReceivedData without parsing it.
		/// DownloadFinished and DownloadSuccessFull are reset first and set again in the finally
		/// block. That block also calls DownloadComplete on success, failure and interruption
		/// alike.
		/// </summary>
		public void DownloadMeasurements(string PortName)
		{
			this.DownloadType = DownloadTypes.Measurements;
			ResetInterrupt();
			bool result = true;
			IsBusy = true;
			DownloadFinished = false;
			DownloadSuccessFull = false;
			LastException = null;
			DeviceInfo.DevicePortNo = PortName;

			try
			{
				if (!SearchDevice(PortName))
				{
					// SearchDevice stores its failure in LastException, which is rethrown here; a port
					// where nothing answered leaves none, and that is reported as no tester found.
					throw LastException ?? new Exception(Resources.Messages.S2104);
				}
				IsBusy = true;
				ReceipTimer.Interval = 1000; // Timeout for receiving the response.
				ReceipTimer.Enabled = true;
				// Collects every byte received after XML:GET:ALL, including the status prefix,
				// until the closing PROFITEST_M tag appears.
				StringBuilder builder = new StringBuilder();
				bool firstrequest = true;

				do
				{
					Application.DoEvents();
					if (IsInterrupted)
					{
						HandleInterrupt();
						result = false;
						DownloadSuccessFull = false;
						DownloadFinished = true;

						
						// Returning here still runs the finally block, which closes the port,
						// marks the download failed and calls DownloadComplete.
						return;
					}
					if (DownloadFinished)
					{
						break;
					}
					// XML:GET:ALL is resent on each pass until a reply beginning with "0" arrives;
					// after that the loop only keeps reading.
					if (firstrequest)
					{
						port.WriteLine("XML:GET:ALL");
						Thread.Sleep(threadsleeptime[speedcounter]);
					}
					if (port.BytesToRead > 0)
					{
						while (port.BytesToRead > 0)
						{
							byte[] buf = new byte[port.BytesToRead];
							port.Read(buf, 0, buf.Length);
							builder.Append(Encoding.UTF8.GetChars(buf));
							if (builder.Length % 500 == 0)
							{
								onReceivingData(new InstrumentEventArgs(builder.Length));
							}
							Application.DoEvents();
							if (IsInterrupted)
							{
								HandleInterrupt();
								result = false;
								DownloadSuccessFull = false;
								DownloadFinished = true;
								
								return;
							}
						}
						if (firstrequest && builder.ToString().StartsWith("0"))
						{
							firstrequest = false;
						}
						LastReceipTime = DateTime.Now.Ticks;
					}
				}
				while (!builder.ToString().Contains("</PROFITEST_M>"));
				if (builder.ToString() == "")
				{
					throw new Exception(Resources.Messages.S2100);
				}

				// Drops everything before the root element, such as the status reply, so
				// ReceivedData starts with the XML itself.
				ReceivedData = builder.ToString().Substring(builder.ToString().IndexOf("<PROFITEST"));
			}
			catch (Exception ex)
			{
				LastException = ex;
				result = false;
			}
			finally
			{
				IsBusy = false;
				CleanUpPort();
				if (result)
				{
					DownloadSuccessFull = true;
					DownloadFinished = true;
					
				}
				else
				{
					DownloadSuccessFull = false;
					DownloadFinished = true;
					
				}
				DownloadComplete();
			}
		}

		/// <summary>
		/// Ignores the object type and field specs, and parses the text as a Profitest document.
		/// </summary>
		public override bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs)
		{
			return ProcessDownloadedData(data);
		}

		/// <summary>
		/// Parses downloaded text into ReadInSelectionLists and a fresh MeasuredDataItems tree
		/// whose first entry is a system root holding the whole document. StateMessage gets "2108"
		/// for empty input and "2103" for text that is not valid XML. The finally block raises
		/// onProcessingComplete on every outcome, including the early returns. After an early
		/// return, MeasuredDataItems still holds its previous contents, so the reported counts come
		/// from those.
		/// </summary>
		public bool ProcessDownloadedData(string data)
		{
			bool result = false;
			try
			{
				IsBusy = true;

				_eventArgs.StateMessage = "";
				LastException = null;
				if (data == "")
				{
					_eventArgs.StateMessage = "2108";
					return false;
				}
				XmlDocument xmldoc = new XmlDocument();
				XmlNode selectionlists;
				XmlNode database;
				try
				{
					// Text before the PROFITEST_M element, such as a status reply, is cut off.
					// Text without that element makes Substring throw, which is reported as
					// invalid XML.
					data = data.Substring(data.IndexOf("<PROFITEST_M"));
					xmldoc.LoadXml(data);
				}
				catch (Exception ex)
				{
					LastException = ex;
					_eventArgs.StateMessage = "2103";
					LastException = new Exception(Resources.Messages.S2103 + " - " + ex.Message);
					return false;
				}

				//get the selectionslists
				selectionlists = xmldoc.GetElementsByTagName("SELECTIONLISTS")[0];
				//get the database
				database = xmldoc.GetElementsByTagName("DATABASE")[0];
				//fill the readInSelectionLists with
				ReadInSelectionLists = new List<ReadInSelectionList>();

				// Only the first SELECTIONLISTS and DATABASE elements are read. A document missing
				// either leaves a null node here; the resulting exception is caught below and
				// processing fails.
				foreach (XmlNode node in selectionlists.ChildNodes)
				{
					ProcessSelectionListNode(node, null);
				}

				MeasuredDataItems = new List<IMeasurementDataItem>();
				// The root goes in first because ProcessDataBaseNode attaches items with no parent
				// to MeasuredDataItems[0].
				MeasuredDataItems.Add(new SystemRootMeasurementDataItem(this, xmldoc.InnerXml));

				foreach (XmlNode database1 in database.ChildNodes)
				{
					ProcessDataBaseNode(database1, null, (MeasuredDataItems[0] as MeasurementDataItem), null);
				}
				new InstrumentEventArgs(0, MeasuredDataItems.Count, null);

				//new measurments array
				meas = new Measurement[MeasuredDataItems.Count];

				result = true;
			}
			catch (Exception ex)
			{
				LastException = ex;
				result = false;
			}
			finally
			{
				IsBusy = false;
				_eventArgs.DownloadSuccessFull = result;
				_eventArgs.Length = MeasuredDataItems.Count;
				_eventArgs.MeasurementCount = MeasuredDataItems.Count;
				onProcessingComplete(_eventArgs);
			}
			return result;
		}

		/// <summary>
		/// Each top-level entry, passed with a null parent, creates a selection list from its id
		/// and txt attributes. Every descendant node, at any depth, adds a value to that same
		/// top-level list, because the list is passed down unchanged.
		/// </summary>
		void ProcessSelectionListNode(XmlNode n, ReadInSelectionList parent)
		{
			if (parent == null)
			{
				parent = new ReadInSelectionList((n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"));
				ReadInSelectionLists.Add(parent);
			}
			else
			{
				parent.Values.Add(new ReadInSelectionListValue(parent.ID, (n as XmlElement).GetAttribute("txt"), (n as XmlElement).GetAttribute("txt")));
			}

			if (!n.HasChildNodes)
			{
				return;
			}

			foreach (XmlNode nchild in n.ChildNodes)
			{
				ProcessSelectionListNode(nchild, parent);
			}
		}

		/// <summary>
		/// Walks the DATABASE subtree depth-first. Each structural element becomes an item attached
		/// to the current parent item, then serves as the parent for its descendants, and the
		/// current measurement is cleared. A MEASUREMENT attaches to the current item and becomes
		/// the target for the PARAMETER, RESULT and VERIFICATION elements below it. Elements with
		/// other names add nothing, but their children are still visited with the same context.
		/// </summary>
		private void ProcessDataBaseNode(XmlNode n, XmlNode parent, MeasurementDataItem parentitem, ReadInMeasurement measurement)
		{
			// Raised once per visited node with the current item count, as a progress signal.
			onProcessingData(new InstrumentEventArgs(0, MeasuredDataItems.Count, null));
			ReadInMeasurement m;
			ReadInMeasurementParameter p;
			ReadInMeasurementValue v;
			ReadInMeasurementVerification vf;
			switch (n.Name)
			{
				case "CUSTOMER":
					MeasuredDataItems.Add(new CustomerMeasurementDataItem(this, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"), parentitem ?? (MeasuredDataItems[0] as MeasurementDataItem), n.OuterXml));
					// The item just added is last in the list and becomes the parent for this
					// node's children. Its constructor set ParentItem, so it is already in the
					// parent's Childs.
					parentitem = (MeasuredDataItems[MeasuredDataItems.Count - 1] as MeasurementDataItem);
					measurement = null;
					parentitem.SetProperties(n);
					break;
				case "BUILDING":
					MeasuredDataItems.Add(new BuildingMeasurementDataItem(this, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"), parentitem ?? (MeasuredDataItems[0] as MeasurementDataItem), n.OuterXml));
					parentitem = (MeasuredDataItems[MeasuredDataItems.Count - 1] as MeasurementDataItem);
					measurement = null;
					parentitem.SetProperties(n);
					break;
				case "DISTRIBUTIONCABINET":
					MeasuredDataItems.Add(new DistributionCabinetMeasurementDataItem(this, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"), parentitem ?? (MeasuredDataItems[0] as MeasurementDataItem), n.OuterXml));
					parentitem = (MeasuredDataItems[MeasuredDataItems.Count - 1] as MeasurementDataItem);
					measurement = null;
					parentitem.SetProperties(n);
					break;
				case "RCD":
					MeasuredDataItems.Add(new RCDMeasurementDataItem(this, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"), parentitem ?? (MeasuredDataItems[0] as MeasurementDataItem), n.OuterXml));
					parentitem = (MeasuredDataItems[MeasuredDataItems.Count - 1] as MeasurementDataItem);
					measurement = null;
					parentitem.SetProperties(n);
					break;
				case "CIRCUIT":
					MeasuredDataItems.Add(new CircuitMeasurementDataItem(this, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"), parentitem ?? (MeasuredDataItems[0] as MeasurementDataItem), n.OuterXml));
					parentitem = (MeasuredDataItems[MeasuredDataItems.Count - 1] as MeasurementDataItem);
					measurement = null;
					parentitem.SetProperties(n);
					break;
				case "ELECTRICALEQUIPMENT":
					MeasuredDataItems.Add(new ElectricalEquipmentMeasurementDataItem(this, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("txt"), parentitem ?? (MeasuredDataItems[0] as MeasurementDataItem), n.OuterXml));
					parentitem = (MeasuredDataItems[MeasuredDataItems.Count - 1] as MeasurementDataItem);
					measurement = null;
					parentitem.SetProperties(n);
					break;
				case "MEASUREMENT":
					// Measurements found directly under the database get one new placeholder item
					// each. The placeholder is added to MeasuredDataItems and so counts toward the
					// reported totals.
					if (parentitem == null || parentitem != null && parentitem.IsSystemRoot)
					{
						//Geen parent dus maak nep object aan
						parentitem = new ElectricalEquipmentMeasurementDataItem(this, "DUMMY", "DUMMY", MeasuredDataItems[0] as MeasurementDataItem, "");
						MeasuredDataItems.Add(parentitem);
					}
					m = new ReadInMeasurement(parentitem, (n as XmlElement).GetAttribute("id"), (n as XmlElement).GetAttribute("type"), (n as XmlElement).GetAttribute("txt"), n.OuterXml);
					m.SetProperties(n);
					parentitem.Measurements.Add(m);
					measurement = m;
					break;
				case "PARAMETER":
					// These elements belong to a measurement. One found outside any MEASUREMENT
					// throws, which aborts the whole walk and makes ProcessDownloadedData return
					// false.
					if (parentitem == null || measurement == null || (parentitem != null && parentitem.IsSystemRoot))
					{
						throw new Exception("Measurement parameter can't be root item!");
					}
					p = new ReadInMeasurementParameter(measurement, (n as XmlElement).GetAttribute("selectionlist"), n.OuterXml);
					p.SetProperties(n);
					measurement.Parameters.Add(p);
					break;
				case "RESULT":
					if (parentitem == null || measurement == null || (parentitem != null && parentitem.IsSystemRoot))
					{
						throw new Exception("Measurement value can't be root item!");
					}
					v = new ReadInMeasurementValue(measurement, (n as XmlElement).GetAttribute("variable"), n.OuterXml);
					v.SetProperties(n);
					measurement.Values.Add(v);
					break;
				case "VERIFICATION":
					if (parentitem == null || measurement == null || (parentitem != null && parentitem.IsSystemRoot))
					{
						throw new Exception("Measurement verification can't be root item!");
					}
					vf = new ReadInMeasurementVerification(measurement, (n as XmlElement).GetAttribute("variable"), n.OuterXml);
					vf.SetProperties(n);
					measurement.Verifications.Add(vf);
					break;
			}

			if (!n.HasChildNodes)
			{
				return;
			}
			// Children receive the parent item and measurement as updated above. For CUSTOMER >
			// BUILDING > CIRCUIT > MEASUREMENT > RESULT, the building joins the customer, the
			// measurement the circuit, and the result that measurement.
			foreach (XmlNode nchild in n.ChildNodes)
			{
				ProcessDataBaseNode(nchild, n, parentitem, measurement);
			}
		}


		#endregion

		/// <summary>
		/// Summarises the identity read by Detect, one field per line.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Port: {0}" + Environment.NewLine + "Brand: {1}" + Environment.NewLine + "Type: {2}" + Environment.NewLine + "Serial no: {3}" + Environment.NewLine + "Date : {4}", DeviceInfo.DevicePortNo, DeviceInfo.DeviceBrand, DeviceInfo.DeviceType, DeviceInfo.DeviceSerialNo, DeviceInfo.DeviceDateTime);
		}
	}
}
