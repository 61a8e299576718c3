/*
 * Serves as the shared base for measurement instruments that talk over a serial port. It opens and
 * reads the port, watches a download with three Windows Forms timers, and reports progress and
 * results through events. The timers start disabled. Once enabled, the reaction timer fails a
 * download if nothing ever arrives, and the receipt timer fails it if input stops. The refresh
 * timer reports progress and, for a listed set of types, calls DownloadComplete once the finished
 * flag is set. DownloadComplete stops the timers, renews the port, and then either raises the
 * interrupt event or processes ReceivedData; the file also holds the layout-table lookup, the
 * import-file filter types and a static detection scan.
 */
using System;
using System.Runtime;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Collections;
using System.Data;
using System.Linq;
using Selvivo.Instruments.Resources;

namespace Selvivo.Instruments
{
	public abstract class Instrument
	{

		public enum InstrumentBrands
		{
			GossenMetrawatt = 0,
			Megger = 1,
			NieafSmitt = 2,
			ChauvinArnoux = 3,
			Metrel = 4,
			Fluke = 5
		}
		public enum DownloadTypes
		{
			RawData = 1,
			Measurements = 2
		}

		/// <summary>
		/// Fires every second and fails the download with state 2110 if no receipt time has been
		/// recorded yet.
		/// </summary>
		private System.Windows.Forms.Timer _reactionTimer;
		/// <summary>
		/// Fires every second and fails the download with state 2111 once the last receipt is older
		/// than one interval.
		/// </summary>
		private System.Windows.Forms.Timer _receipTimer;
		/// <summary>
		/// Fires every 100 ms to push progress through ReceivingData and to finish downloads for
		/// the listed types.
		/// </summary>
		private System.Windows.Forms.Timer _refreshTimer;
		/// <summary>
		/// Ticks of DateTime.Now when data last arrived; 0 means nothing has arrived, which both
		/// watchdog timers rely on.
		/// </summary>
		private Int64 _lastReceipTimeStamp;
		private Int64 _reactionTimeStamp;
		private DataTable _tablelayout;
		private bool _finished;
		private bool _result;
		/// <summary>
		/// Measurements is the default until a caller changes it through DownloadType.
		/// </summary>
		private DownloadTypes _downloadType = DownloadTypes.Measurements;
		private string _fieldSpecs;

		private Measurement.ObjectTypes _objectType;

		protected PelsalioPort port;

		public event EventHandler DetectionInterrupted;
		public event EventHandler DownloadInterrupted;
		public event EventHandler UploadInterrupted;

		/// <summary>
		/// Detection differs from the other two interrupt handlers: it also stores LastException
		/// with the S2120 message. All three reset the port first, so listeners never see the old
		/// port still open.
		/// </summary>
		protected void onDetectionInterrupt()
		{
			CleanUpPort();
			_eventArgs.StateMessage = "2120";
			_lastexception = new Exception(Messages.S2120);
			if (DetectionInterrupted != null)
			{
				DetectionInterrupted(this, new EventArgs() { });
			}
		}
		protected void onDownloadInterrupt()
		{
			CleanUpPort();
			_eventArgs.StateMessage = "2120";
			if (DownloadInterrupted != null)
			{
				DownloadInterrupted(this, new EventArgs() { });
			}
		}
		protected void onUploadInterrupt()
		{
			CleanUpPort();

			_eventArgs.StateMessage = "2120";
			if (UploadInterrupted != null)
			{
				UploadInterrupted(this, new EventArgs() { });
			}
		}

		protected DownloadTypes DownloadType
		{
			get
			{
				return _downloadType;
			}
			set
			{
				_downloadType = value;
			}
		}
		protected Measurement.ObjectTypes ObjectType
		{
			get
			{
				return _objectType;
			}
			set
			{
				_objectType = value;
			}
		}
		protected string FieldSpecs
		{
			get
			{
				return _fieldSpecs;
			}
			set
			{
				_fieldSpecs = value;
			}
		}
		protected System.Windows.Forms.Timer ReactionTimer
		{
			get
			{
				return _reactionTimer;
			}
		}
		protected System.Windows.Forms.Timer ReceipTimer
		{
			get
			{
				return _receipTimer;
			}
		}
		protected System.Windows.Forms.Timer RefreshTimer
		{
			get
			{
				return _refreshTimer;
			}
		}
		protected Int64 LastReceipTime
		{
			get
			{
				return _lastReceipTimeStamp;
			}
			set
			{
				_lastReceipTimeStamp = value;
			}
		}
		protected Int64 ReactionTime
		{
			get
			{
				return _reactionTimeStamp;
			}
			set
			{
				_reactionTimeStamp = value;
			}
		}
		protected bool DownloadFinished
		{
			get
			{
				return _finished;
			}
			set
			{
				_finished = value;
			}
		}
		protected bool DownloadSuccessFull
		{
			get
			{
				return _result;
			}
			set
			{
				_result = value;
			}
		}

		/// <summary>
		/// Holds the last failure, whether it comes from a port open, a timeout or an interrupt; it
		/// is replaced each time, not cleared on success.
		/// </summary>
		private System.Exception _lastexception;
		public System.Exception LastException
		{
			get
			{
				return _lastexception;
			}
			internal set
			{
				_lastexception = value;
			}
		}

		/// <summary>
		/// Turns a call to Interrupt into a flag set on the next tick, 10 ms later on the UI
		/// message loop.
		/// </summary>
		private System.Windows.Forms.Timer _interrupttimer;

		private bool _interrupt;

		internal bool IsInterrupted
		{
			get
			{
				return _interrupt;
			}
		}
		/// <summary>
		/// Only arms the timer, so IsInterrupted stays false until that timer ticks; code polling
		/// the flag sees the request a little later.
		/// </summary>
		public void Interrupt()
		{
			_interrupttimer.Enabled = true;
		}
		private void _interrupttimer_Tick(object sender, EventArgs e)
		{
			_interrupt = true;
		}
		/// <summary>
		/// Clears the flag and stops the timer only if an interrupt was actually raised; a pending,
		/// not yet ticked request is left armed.
		/// </summary>
		internal void ResetInterrupt()
		{
			if (_interrupt)
			{
				_interrupt = false;
				_interrupttimer.Enabled = false;
			}
		}
		protected void ResetDownloadStatusses()
		{
			DownloadFinished = false;
			DownloadSuccessFull = false;
		}

		/// <summary>
		/// Requires a Windows Forms message loop, because the System.Windows.Forms.Timer ticks are
		/// delivered through it. Every construction also parses the layout table, so
		/// DetectInstrument and SupportedDevices pay that cost for each instance they create.
		/// </summary>
		public Instrument()
		{
      _reactionTimer = new System.Windows.Forms.Timer();
			_reactionTimer.Enabled = false;
			_reactionTimer.Tick += new EventHandler(reactionTimer_Tick);
			_reactionTimer.Interval = 1000;
      _receipTimer = new System.Windows.Forms.Timer();
			_receipTimer.Enabled = false;
			_receipTimer.Tick += new EventHandler(receipTimer_Tick);
			_receipTimer.Interval = 1000;
      _refreshTimer = new System.Windows.Forms.Timer();
			_refreshTimer.Enabled = false;
			_refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
			_refreshTimer.Interval = 100;

			_interrupttimer = new System.Windows.Forms.Timer();
			_interrupttimer.Tick += new EventHandler(_interrupttimer_Tick);
			// The interrupt timer is not enabled here; Interrupt turns it on.
			_interrupttimer.Interval = 10;

			port = new PelsalioPort();

			_tablelayout = LoadTable("tblTesterLayout", MeasurementDevice.tblTesterLayout);
		}

		private string _receivedData;

		private DeviceInfo _device = new DeviceInfo();

		/// <summary>
		/// Filled by subclasses; stays null until something assigns it.
		/// </summary>
		protected List<IMeasurementDataItem> _measureddataitems;
		private bool _isbusy;
		private List<MeasuredDataItemType> _supportedmeasureddataitemtypes = new List<MeasuredDataItemType>();
		private SupportedImportFileExtensions _supportedimportfileextensions = new SupportedImportFileExtensions();

		public Instrument.InstrumentBrands DeviceBrand
		{
			get
			{
				return _devicebrand;
			}
			set
			{
				_devicebrand = value;
			}
		}
		public List<IMeasurementDataItem> MeasuredDataItems
		{
			get
			{
				return _measureddataitems;
			}
			internal set
			{
				_measureddataitems = value;
			}
		}
		public SystemRootMeasurementDataItem SystemRootDataItem
		{
			get
			{
				// Creates a new root item on each read, so two reads do not return the same
				// object.
				return new SystemRootMeasurementDataItem(this, "");
			}
		}
		public virtual List<MeasuredDataItemType> SupportedMeasuredDataItemTypes
		{
			get
			{
				return _supportedmeasureddataitemtypes;
			}
		}
		public bool IsBusy
		{
			get
			{
				return _isbusy;
			}
			internal set
			{
				_isbusy = value;
			}
		}
		/// <summary>
		/// The base knows no item types and returns null; subclasses override it for the types they
		/// list in SupportedMeasuredDataItemTypes.
		/// </summary>
		public virtual IMeasurementDataItem GetInstanceOf(MeasuredDataItemType measureddataitemtype, IMeasurementDataItem parent)
		{
			return null;
		}
		public SupportedImportFileExtensions SupportedImportFileExtensions
		{
			get
			{
				return _supportedimportfileextensions;
			}
			internal set
			{
				_supportedimportfileextensions = value;
			}
		}

		public virtual Encoding TextEncoding
    {
      get
      {
        // Subclasses override this when their files use another encoding; initialisePort sets
        // Encoding.Default on the port no matter what this returns.
        return Encoding.Default;
      }
    }

		public Measurement[] Measurements
		{
			get
			{
				// Returns the live array, not a copy, so callers see later changes.
				return meas;
			}
		}
		public int MeasurementCount
		{
			get
			{
				return _iCount;
			}
			set
			{
				_iCount = value;
			}
		}
		public int MeasurementReject
		{
			get
			{
				return _iReject;
			}
			set
			{
				_iReject = value;
			}
		}
		public string ReceivedData
		{
			get
			{
				return _receivedData;
			}
			set
			{
				_receivedData = value;
			}
		}

    #region Reacting On Events
    protected virtual void DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// Only sets a flag; reading the bytes is left to whoever polls dataReceivedTrigger.
			this.dataReceivedTrigger = true;
		}
    /// <summary>
    /// A serial error ends the download as failed with state 2109 and closes the port.
    /// DownloadComplete is not called here, so event listeners learn of it only through the timers
    /// or polling.
    /// </summary>
    protected virtual void ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
    {
			_eventArgs.StateMessage = "2109";

			this.DownloadFinished = true;
			this.DownloadSuccessFull = false;


      this.port.Close();
    }
    #endregion

    #region Device Detection
    #region Creating a Record raw data to measurementdevice data
    public virtual bool CreateMeasurementDeviceTypeFieldValues(ref Measurement meas)
    {
      throw new Exception("The method or operation is not implemented.");
		}
		#endregion
    #region Downloading Measurements from the Measurement Device Code
    public virtual void DownloadMeasurements(Selvivo.Instruments.Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, DownloadTypes downloadType)
    {
      throw new Exception("The method or operation is not implemented.");
		}
		public virtual bool ProcessDownloadedData(Selvivo.Instruments.Measurement.ObjectTypes objectType, string data, string fieldSpecs)
    {
      throw new Exception("The method or operation is not implemented.");
		}
		/// <summary>
		/// Progress is raised only when _eventArgs.Length is non-zero. Type.GetType with a bare
		/// full name resolves only types reachable from this assembly or mscorlib and returns null
		/// otherwise, so unmatched types never compare equal. Other types must call
		/// DownloadComplete themselves.
		/// </summary>
		protected virtual void refreshTimer_Tick(object sender, EventArgs e)
		{
			if (_eventArgs.Length > 0)
			{
				onReceivingData(_eventArgs);
			}

			if (this._finished)
			{
				if (this.GetType() == System.Type.GetType("Selvivo.Instruments.MeggerPAT4E") ||
					this.GetType() == System.Type.GetType("Selvivo.Instruments.ProfitestC") ||
					this.GetType() == System.Type.GetType("Selvivo.Instruments.GeohmC") ||
					this.GetType() == System.Type.GetType("Selvivo.Instruments.MetrisoC") ||
          this.GetType() == System.Type.GetType("Selvivo.Instruments.NieafCMBS") ||
          this.GetType() == System.Type.GetType("Selvivo.Instruments.Profitest204"))
				{
					this.RefreshTimer.Enabled = false;
					this.ReceipTimer.Enabled = false;
					this.ReactionTimer.Enabled = false;
					this.DownloadComplete();
				}
			}
		}
		protected virtual void receipTimer_Tick(object sender, EventArgs e)
    {
      // Tick difference against a limit of 10,000,000 ticks per second. With Interval 1000, the
      // integer division gives 1, so the limit is 1 s; an interval below 1000 would give 0.
      if ((DateTime.Now.Ticks - _lastReceipTimeStamp) > (10000000 * (_receipTimer.Interval / 1000)) && _lastReceipTimeStamp != 0 && !this._finished)
      {
        this._finished = true;
        this._result = false;
				_lastexception = new Exception(Messages.S2111);
				_eventArgs.StateMessage = "2111";
        this.DownloadComplete();
      }
    }
    protected virtual void reactionTimer_Tick(object sender, EventArgs e)
    {
      // Fires only if no byte was ever stamped, so once one receipt is recorded the reaction check
      // is done for good.
      if (_lastReceipTimeStamp == 0 && !this._finished)
      {
        this._finished = true;
        this._result = false;
				_lastexception = new Exception(Messages.S2110);
				_eventArgs.StateMessage = "2110";
        this.DownloadComplete();
      }
    }
    /// <summary>
    /// Timers stop and the port is renewed before anything else, so event handlers may start a new
    /// transfer. An interrupt overrides any result and raises only DownloadInterrupted.
    /// </summary>
    protected virtual void DownloadComplete()
    {
      _refreshTimer.Enabled = false;
      _receipTimer.Enabled = false;
      _reactionTimer.Enabled = false;
      
      CleanUpPort();
      
      if (this.IsInterrupted)
			{
				onDownloadInterrupt();
				return;
			}

			if (this._finished && this._result)
			{
				// DownloadMeasurementsComplete listeners see DownloadSuccessFull as true here,
				// before processing; the processing result then overwrites it.
				_eventArgs.DownloadSuccessFull = this._result;
				onDownloadMeasurementsComplete(_eventArgs);

        // Types implementing IDownloadMeasurements parse ReceivedData through that interface and
        // get no ProcessingComplete event from here. Other types use the virtual
        // ProcessDownloadedData, which throws unless overridden.
        if (this is IDownloadMeasurements)
        {
          _eventArgs.DownloadSuccessFull = (this as IDownloadMeasurements).ProcessDownloadedData(this.ReceivedData);
        }
        else
        {
          _eventArgs.DownloadSuccessFull = this.ProcessDownloadedData(this.ObjectType, this.ReceivedData, this.FieldSpecs);
        }

        // Reports the array length, which is 400 unless a subclass replaces meas, not the count of
        // filled entries.
        _eventArgs.MeasurementCount = this.meas.Length;
        if (!(this is IDownloadMeasurements))
        {
          onProcessingComplete(_eventArgs);
        }
        
      }
      else
      {
        onDownloadMeasurementsComplete(_eventArgs);
        _eventArgs.DownloadSuccessFull = false;
      }
    }
    #endregion
    #region Uploading Measurements to the Measurement Device 
    public virtual bool UploadMeasurements(Object objects, string portName)
		{
			return false;
		}
    #endregion
    #endregion
    #region Public Members
    public static Instrument DetectInstrument()
    {
      // Candidates are tried in this order, and the first whose Detect returns true wins.
      // Candidates not implementing IDetectDevice are skipped, and null means none answered.
      Instrument[] detectableDevices = new Instrument[] { new Secutest(), new SecutestSIII(), new Profitest(), new ProfitestBC(), new ProfitestTE(), new ProfitestC(), new GeohmC(), new MetrisoC(), new CA6115N(), new MetrelEurotestXE() };
      for (int i = 0; i < detectableDevices.Length; i++)
        if (detectableDevices[i] is IDetectDevice && (detectableDevices[i] as IDetectDevice).Detect())
        {
          return detectableDevices[i];
        }
      return null;
    }
		#endregion

    #region Devices
    public DeviceInfo DeviceInfo
    {
      get
      {
        return this._device;
      }
    }
    public string DeviceType { get; set; }
    
    public static List<Instrument> SupportedDevices()
    {
      // Builds new instances on every call, each with its own timers, port and parsed layout
      // table.
      return new List<Instrument>()
      {
        new Profitest(),
        new ProfitestBC(),
        new ProfitestTE(),
        new ProfitestC(),
        new GeohmC(),
        new MetrisoC(),
        new GMProfitestMBase(),
        new GMProfitestIntro(),
        new GMProfitestMxtra(),
        new GMProfitestMTech(),
        new GMProfitestMTechPlus(),

        new Secutest(),
        new SecutestSIII(),

        new Profitest204(),

        new SecutestNL10(),
        new SecutestNLW(),

        new C3ProfitestBC(),
        new GMSecutestBase10(),
        new GMSecutestPro(),

        new MeggerPAT4E(),
        new MeggerPAT410(),
        new NieafCMBS(),
        new NieafELTS(),
        new NieafERTS(),
        new NieafIRTS(),
        new NieafRCTS(),
        new NieafMultiPatPlus(),
        new NieafPAT3140S(),
        new NieafMT624S(),
        new NieafPAT3140S_v2(),
				new NieafSafetyPAT3140(),
				new NieafEazyPAT(),
				new NieafEazyPAT3140Usb(),

				new CA6115N(),

				new MetrelAlphaGT(),
				new MetrelAlphaGTLite(),
				new MetrelAlphaGTPro(),
				new MetrelBetaGT(),
				new MetrelEurotestXE(),
				new MetrelEurotestXA(),
				new MetrelSigmaGT(),
				new MetrelMultiservicerXA(),
				new MetrelOmagePATPlus(),
				new MetrelOmegaGTXA(),
				new MetrelDeltaGT(),

				new Fluke6500(),
				new Fluke6500II()

			};
    }
    #endregion

    public event ScanningDeviceEventHandler ScanningDevice;
    public event ScanningDeviceFinishedEventHandler ScanningDeviceFinished;
    public event ReceivingEventHandler ReceivingData;
    public event ReceivingEventHandler ReceivingComplete;
    public event ReceivingEventHandler ProcessingData;
    public event ReceivingEventHandler ProcessingComplete;
    public event ReceivingEventHandler DownloadMeasurementsComplete;

    private Instrument.InstrumentBrands _devicebrand;
    internal ArrayList _receivedBytes;

    /// <summary>
    /// A single args object shared by the timers and DownloadComplete; its StateMessage keeps the
    /// last code set (2109, 2110, 2111 or 2120) until overwritten.
    /// </summary>
    protected InstrumentEventArgs _eventArgs = new InstrumentEventArgs();
    protected Measurement[] meas = new Measurement[400];
		protected bool dataReceivedTrigger;
		protected int _iCount, _iReject;

		#region Object Overrides
		public override string ToString()
    {
      return _device.DeviceName;
    }
		#endregion
    protected virtual void onScanningDevice(ScanningDeviceEventArgs e)
    {
      if (this.ScanningDevice != null)
      {
        this.ScanningDevice(this, e);
      }
    }
    /// <summary>
    /// Swallows the finished event while an interrupt is set, so an interrupted scan reports no
    /// result.
    /// </summary>
    protected virtual void onScanningDeviceFinished(ScanningDeviceFinishedEventArgs e)
    {
      if (this.ScanningDeviceFinished != null && !this.IsInterrupted)
      {
        this.ScanningDeviceFinished(this, e);
      }
    }
    protected virtual void onReceivingData(InstrumentEventArgs e)
    {
      if (this.ReceivingData != null)
      {
        this.ReceivingData(this, e);
      }
    }
    protected virtual void onProcessingData(InstrumentEventArgs e)
    {
      if (this.ProcessingData != null)
      {
        this.ProcessingData(this, e);
      }
    }
    protected virtual void onProcessingComplete(InstrumentEventArgs e)
    {
      if (this.ProcessingComplete != null)
      {
        this.ProcessingComplete(this, e);
      }
    }
    protected virtual void onReceivingComplete(InstrumentEventArgs e)
    {
      if (this.ReceivingComplete != null)
      {
        this.ReceivingComplete(this, e);
      }
    }
    protected virtual void onDownloadMeasurementsComplete(InstrumentEventArgs e)
    {
      if (this.DownloadMeasurementsComplete != null)
      {
        this.DownloadMeasurementsComplete(this, e);
      }
    }

    #region Interaction with the physical port

    /// <summary>
    /// Errors while flushing or closing are ignored. The finally block always installs a new
    /// PelsalioPort, so afterwards port is never null and never open.
    /// </summary>
    protected void CleanUpPort()
    {
      try
      {
        if (this.port != null && this.port.IsOpen)
        {
          this.port.DiscardOutBuffer();
          this.port.DiscardInBuffer();
          this.port.Close();
        }
      }
      catch{}
      finally
      {
        this.port = null;
        this.port = new PelsalioPort();
      }
    }
    /// <summary>
    /// An open port is flushed and closed before its settings change. An empty baudRate keeps the
    /// port's current rate. A threshold of 0 becomes 1, so every byte can raise a receive event. On
    /// a failed open, the exception goes to LastException and the method returns false.
    /// </summary>
    protected bool initialisePort(string portName, string baudRate, Handshake handshake, Parity parity, int databits, StopBits stopBits, int receivedBytesThreshold)
    {
      if (this.port.IsOpen)
      {
        this.port.DiscardInBuffer();
        this.port.DiscardOutBuffer();
        this.port.Close();
      }

      this.port.PortName = portName;
      if (baudRate != "")
      {
        this.port.BaudRate = int.Parse(baudRate);
      }

      this.port.Handshake = handshake;

      this.port.Parity = parity;
      this.port.DataBits = databits;

      this.port.StopBits = stopBits;
      this.port.ReceivedBytesThreshold = receivedBytesThreshold == 0 ? 1 : receivedBytesThreshold;

      this.port.WriteTimeout = 500;
      
      this.port.Encoding = Encoding.Default;
      try
      {
        this.port.Open();
        return true;
      }
      catch (Exception ex)
      {
				LastException = ex;
        return false;
      }
    }
    protected string getInstrumentValue(string[] commands, string finished, bool events)
    {
      // Defaults: wait 1.0 s for a first byte, accept 0.2 s of silence as the end, and require the
      // finished marker.
      return this.getInstrumentValue(commands, finished, events, 1.0, 0.2, true);
    }
    protected string getInstrumentValue(string[] commands, string finished, bool events, double reactionTime, double timeOut)
    {
      return this.getInstrumentValue(commands, finished, events, reactionTime, timeOut, true);
    }
    /// <summary>
    /// Sends each command in turn and returns the first reply that meets the end rule. It returns
    /// null if the port was closed on entry, and "" when no command got a usable reply or any
    /// exception occurred.
    /// </summary>
    protected string getInstrumentValue(string[] commands, string finished, bool events, double reactionTime, double timeOut, bool canBeFound)
    {
      InstrumentEventArgs e = new InstrumentEventArgs();
      Int64 startTime;
      Int64 receipTime;
      StringBuilder sb = new StringBuilder();
			bool commandFound = false;
			bool isFound = false;
      try
      {
      if (!this.port.IsOpen)
      {
        return null;
      }
      for (int idx = 0; idx < commands.Length; idx++)
      {
        // The port is cycled before each command, and the reply buffers are reset so that a reply
        // never mixes with the previous one.
        this.port.Close();
        DateTime dt = DateTime.Now;
        startTime = dt.Ticks;
        do
        {
          dt = DateTime.Now;
        } while (dt.Ticks - startTime > (10 * 100000));
        this.port.Open();
        dt = DateTime.Now;
        startTime = dt.Ticks;
        do
        {
          dt = DateTime.Now;
        } while (dt.Ticks - startTime > (10 * 100000));
        
        sb.Remove(0, sb.Length);
        // Reset per command, so after a return it holds only the bytes of the reply that was
        // returned.
        _receivedBytes = new ArrayList();

        isFound = false;
				commandFound = false;
				receipTime = 0;

        dt = DateTime.Now;
        startTime = dt.Ticks;

        this.port.Write(commands[idx]);
        
        while (!commandFound && !isFound)
        {
          // An interrupt marks the download finished and failed and leaves the wait for this
          // command.
          if (this.IsInterrupted)
          {
            this.DownloadSuccessFull = false;
            this.DownloadFinished = true;
            break;
          }
          
          if (this.port.BytesToRead > 0)
          {
            while (this.port.BytesToRead > 0)
            {
              int tReceivedByte = this.port.ReadByte();
              _receivedBytes.Add(tReceivedByte);

              sb.Append((char)tReceivedByte);
              // Any arriving byte clears the quiet-time stamp, so the silence timeout counts only
              // from the last byte.
              receipTime = 0;

              e.Length = sb.Length;
              // With events on, progress is raised at each multiple of 500 characters, for example
              // at lengths 500 and 1000.
              if (((e.Length % 500) == 0) & events)
              {
                this.onReceivingData(e);
              }
            }
            receipTime = 0;
          }
          else if (this.port.BytesToRead == 0 && sb.Length != 0 && receipTime == 0)
          {
            DateTime dtReceip = DateTime.Now;
            receipTime = dtReceip.Ticks;
          }
          

          if (canBeFound)
          {
            if (sb.Length > 10)
            {
              // A reply counts as complete once it exceeds 10 characters, contains the finished
              // text, and has a carriage return at index 10 or later.
              isFound = (sb.ToString().IndexOf(finished) > -1) && (sb.ToString().IndexOf('\r', 10) > -1);
            }
          }
          
          // No reply within reactionTime seconds gives up on this command. With 1.0, the limit is
          // 10,000,000 ticks, or 1 s. The continue keeps the next line from resetting the flag to
          // false while receipTime is 0.
          if (sb.Length == 0)
          {
            DateTime dtReaction = DateTime.Now;
            if ((dtReaction.Ticks - startTime) > (reactionTime * 10 * 1000000))
            {
              commandFound = true;
              continue;
            }
          }
          
          
          DateTime dtTimeOut = DateTime.Now;
          // Ends the wait once the silence exceeds timeOut seconds; 0.2 gives 2,000,000 ticks.
          commandFound = (receipTime != 0 && (dtTimeOut.Ticks - receipTime) > (timeOut * 10 * 1000000));
        }

        // Without a marker requirement, any received text is accepted after the silence; otherwise
        // an unmarked reply is dropped and the next command is tried.
        if (isFound || (!canBeFound && sb.Length > 0))
        {
					if (events)
					{
						this.onReceivingComplete(new InstrumentEventArgs());
					}
          return sb.ToString();
        }
      }
      }
      catch { }
      return "";
    }
    /// <summary>
    /// Keeps only names whose part after the first three characters is all digits. For example,
    /// "COM3" and "COM12" are kept, while a name with letters after the prefix is dropped.
    /// </summary>
    public static string[] GetPortNames()
    {
      List<string> ports = new List<string>();
      foreach (string port in SerialPort.GetPortNames())
      {
        string portNumber = port.Substring(3);
        char[] tBytes = portNumber.ToCharArray();
        bool result = true;
        foreach (char b in tBytes)
        {
          if (!char.IsDigit(b))
            result = false;
        }
        if (result)
          ports.Add(port);
      }
      return ports.ToArray();
    }
    #endregion

    #region Miscellaneous Code
    /// <summary>
    /// Adds the character codes and returns the last two hex digits of the sum. For example, "AB"
    /// gives 65+66=131, which is 0x83, so the result is "83".
    /// </summary>
    protected string createChecksum(string val)
    {
      int checksum = 0;
			char[] checkinputch = val.ToCharArray();
			for (int i = 0; i < checkinputch.Length; i++)
			{
				checksum = checksum + Microsoft.VisualBasic.Strings.Asc(checkinputch[i].ToString());
			}
			return checksum.ToString("X").Substring(checksum.ToString("X").Length - 2, 2);
    }
    #endregion

    #region Instrument Layout Table 

    /// <summary>
    /// Parses semicolon-separated text. The first line fixes the column count, named Field0 to
    /// FieldN-1, and is also stored as a data row. A later line with more fields than the first
    /// throws, and the catch then returns an empty table named Empty; shorter lines leave the
    /// remaining columns empty.
    /// </summary>
    private DataTable LoadTable(string tablename, string s)
    {
      MemoryStream layoutStream = new MemoryStream();
      StreamWriter writer = new StreamWriter(layoutStream);
      writer.Write(s);
      writer.Flush();
      layoutStream.Position = 0;
      DataTable layoutTable = new DataTable(tablename);
      StreamReader layout = new StreamReader(layoutStream);
      try
      {
      string[] layoutFields = layout.ReadLine().Split(";".ToCharArray());
      for (int LineIndex = 0; LineIndex < layoutFields.Length; LineIndex++)
      {
        layoutTable.Columns.Add(new DataColumn("Field" + LineIndex.ToString()));
      }
      DataRow layoutRow = layoutTable.NewRow();
      for (int LineIndex = 0; LineIndex < layoutFields.Length; LineIndex++)
      {
        layoutRow[LineIndex] = layoutFields[LineIndex].ToString();
      }
      layoutTable.Rows.Add(layoutRow);
      while (layout.Peek() != -1)
      {
        layoutFields = layout.ReadLine().Split(";".ToCharArray());
        layoutRow = layoutTable.NewRow();
        for (int LineIndex = 0; LineIndex < layoutFields.Length; LineIndex++)
        {
          layoutRow[LineIndex] = layoutFields[LineIndex].ToString();
        }
        layoutTable.Rows.Add(layoutRow);
      }
      return layoutTable;
      }
      catch
      {
        return new DataTable("Empty");
      }
      finally
      {
      layout.Close();
      }
    }
    public DataTable TableLayOut
    {
      get
      {
        return _tablelayout;
      }
    }
    /// <summary>
    /// Looks up the row whose Field0 equals id. If there is no match or more than one, the id
    /// itself is returned as text. Otherwise Field5 is returned with one leading and one trailing
    /// quote removed, so "Insulation" in quotes becomes Insulation. Any exception, such as a table
    /// without these columns, yields "".
    /// </summary>
    public string GetLayOutItem(int id)
    {
      string result = "";
      try
      {
        DataRow[] rows = TableLayOut.Select("[Field0]='" + id.ToString() + "'");
        if (rows == null || rows.Length > 1 || rows.Length == 0)
        {
          result = id.ToString();
        }
        else
        {
          result = rows[0]["Field5"].ToString();
          if (result.StartsWith("\""))
          {
            result = result.Substring(1);
          }
          if (result.EndsWith("\""))
          {
						result = result.Substring(0, result.Length - 1);
          }
        }
      }
      catch
      {
      }
      return result;
    }
    #endregion

	}
	/// <summary>
	/// Pairs a numeric id and a description with the item class to create; the internal constructor
	/// keeps creation inside this assembly.
	/// </summary>
	public class MeasuredDataItemType
	{
		private int _autoid;
		private string _descr;
		private Type _type;
		internal MeasuredDataItemType(int autoid, string descr, Type type)
		{
			_autoid = autoid;
			_descr = descr;
			_type = type;
		}
		public int AutoID
		{
			get
			{
				return _autoid;
			}
		}
		public string Descr
		{
			get
			{
				return _descr;
			}
		}
		public Type Type
		{
			get
			{
				return _type;
			}
		}
	}
	public class SupportedImportFileExtensions : List<SupportedImportFileExtension>
	{
		#region Public Members

		/// <summary>
		/// Joins each entry's filter with "|" into a file dialog filter string; an empty list gives
		/// "".
		/// </summary>
		public string Filter
		{
			get
			{
				string _filter = "";
				foreach(SupportedImportFileExtension _filetype in this)
				{
					if(_filter != "")
					{
						_filter += "|";
					}
						_filter += _filetype.Filter;
				}
				return _filter;
			}
		}
		#endregion

		public SupportedImportFileExtensions()
			: base()
		{
		}
	}
	public class SupportedImportFileExtension
	{
		private string _fileextension = "";
		private string _filetypedescr = "";
		/// <summary>
		/// Encoding.Default is used unless the three-argument constructor supplies another.
		/// </summary>
		private Encoding _fileencoding = Encoding.Default;

		public SupportedImportFileExtension(string filetypedescr, string fileextension)
		{
			_filetypedescr = filetypedescr;
			_fileextension = fileextension;
		}
		public SupportedImportFileExtension(string filetypedescr, string fileextension, Encoding encoding) :
			this(filetypedescr, fileextension)
		{
			_fileencoding = encoding;
		}

		public string Filter
		{
			get
			{
				// Builds the description-and-pattern pair. For example, description "Data" and
				// extension "csv" give "Data (*.csv)|*csv".
				return this._filetypedescr + " (*." + this._fileextension + ")|*" + this._fileextension;
			}
		}
		public string FileExtension
		{
			get
			{
				return this._fileextension;
			}
		}
		public Encoding FileEncoding
		{
			get
			{
				return this._fileencoding;
			}
		}
	}
}
