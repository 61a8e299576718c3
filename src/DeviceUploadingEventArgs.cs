/*
 * Carries the progress of an upload as read-only values: either a position and a total, optionally
 * with a skipped count, or a free-text message. Each constructor fills only its own fields and
 * leaves the rest at their defaults.
 */
using System;

namespace Selvivo.Instruments
{
    public class DeviceUploadingEventArgs : EventArgs
    {
        private int _currentitem;
        private int _totalcount;
        private int _skipped;
        private string _message;

        public DeviceUploadingEventArgs(int currentitem, int totalcount)
        {
            _currentitem = currentitem;
            _totalcount = totalcount;
        }

        public DeviceUploadingEventArgs(int currentitem, int totalcount, int skipped)
        {
            _currentitem = currentitem;
            _totalcount = totalcount;
            _skipped = skipped;
        }

        public DeviceUploadingEventArgs(string message)
        {
            _message = message;
        }

        /// <summary>
        /// A count-based instance never sets the message, so its null is returned as an empty
        /// string.
        /// </summary>
        public string Message
        {
            get { return _message == null ? "" : _message; }
        }

        public int CurrentItem
        {
            get { return _currentitem; }
        }

        public int TotalCount
        {
            get { return _totalcount; }
        }

        public int Skipped
        {
            get { return _skipped; }
        }
    }
}
