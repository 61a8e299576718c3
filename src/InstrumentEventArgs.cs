using System;
using System.ComponentModel;

namespace Selvivo.Instruments {
    /// <summary>
    /// Carries download progress. Each constructor overload chains to the shorter one, so each
    /// added argument sets one more property.
    /// </summary>
    public class InstrumentEventArgs : System.EventArgs {
        // number of bytes downloaded
        private int _datalength;
        // number of measurements
        private int _icount;
        // current measurement
        private Measurement _curmeasurement;
        // download successful flag
        private bool _DownloadSuccessFull = false;
        // interrupted flag
        private bool _interrupted = false;
        // status message
        private string _statemessage = "";

        public InstrumentEventArgs() {
        }

        public InstrumentEventArgs(int length)
            : this() {
            Length = length;
        }
        public InstrumentEventArgs(int length, int count)
            : this(length) {
            MeasurementCount = count;
        }
        public InstrumentEventArgs(int length, int count, Measurement curMeasurement)
            : this(length, count) {
            CurrentMeasurement = curMeasurement;
        }
        /// <summary>
        /// Gets or sets the value whether instrument download was successful
        /// </summary>
        public bool DownloadSuccessFull {
            get { return _DownloadSuccessFull; }
            set { _DownloadSuccessFull = value; }
        }
        /// <summary>
        /// Same flag as DownloadSuccessFull, and setting either one changes both.
        /// </summary>
        [Description("Depreciated")]
        public bool DownloadSuccessful {
            get { return _DownloadSuccessFull; }
            set { _DownloadSuccessFull = value; }
        }
        /// <summary>
        /// Gets or sets the value whether the instrument download has interrupted by user
        /// </summary>
        public bool Interrupted {
            get {
                return _interrupted;
            }
            set {
                _interrupted = value;
            }
        }
        /// <summary>
        /// Gets or sets the state message
        /// </summary>
        public string StateMessage {
            get {
                return _statemessage;
            }
            set {
                _statemessage = value;
            }
        }
        /// <summary>
        /// Gets or sets the length of instrument downloaded data received
        /// </summary>
        public int Length {
            get { return _datalength; }
            set { _datalength = value; }
        }
        /// <summary>
        /// Gets or sets the measurement count
        /// </summary>
        public int MeasurementCount {
            get { return _icount; }
            set { _icount = value; }
        }
        /// <summary>
        /// Gets or sets the current measurement
        /// </summary>
        public Measurement CurrentMeasurement {
            get { return _curmeasurement; }
            set { _curmeasurement = value; }
        }
    }
}
