/*
 * Two read-only event argument types for a device scan: the first reports each probed port, baud
 * rate and attempt number, and the second reports the outcome together with the port, baud rate
 * and an exception.
 */
using System;

namespace Selvivo.Instruments {
    public class ScanningDeviceEventArgs : System.EventArgs {
        string _portname;
        string _baudrate;
        int _attempt;
        /// <summary>
        /// The baud rate is carried as text, not as a number.
        /// </summary>
        public ScanningDeviceEventArgs(string portname, string baudrate, int attempt) {
            _portname = portname;
            _baudrate = baudrate;
            _attempt = attempt;
        }
        public string PortName {
            get { return _portname; }
        }
        public string BaudRate {
            get { return _baudrate; }
        }
        public int Attempt {
            get { return _attempt; }
        }
    }
    /// <summary>
    /// The raiser sets Exception independently of Successful, so either combination can occur.
    /// </summary>
    public class ScanningDeviceFinishedEventArgs : System.EventArgs {
        bool _successful;
        string _portname;
        string _baudrate;
        Exception _exception;
        public ScanningDeviceFinishedEventArgs(bool successful, string portname, string baudrate, Exception exception) {
            _successful = successful;
            _portname = portname;
            _baudrate = baudrate;
            _exception = exception;
        }
        public bool Successful {
            get { return _successful; }
        }
        public string PortName {
            get { return _portname; }
        }
        public string BaudRate {
            get { return _baudrate; }
        }
        public Exception Exception {
            get { return _exception; }
        }
    }
}
