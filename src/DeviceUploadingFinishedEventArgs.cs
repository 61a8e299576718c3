/*
 * Reports the end of an upload: whether it succeeded, how many items it covered, any exception,
 * and optionally the rejected uploads, each paired with its reason in a RejectedUpload.
 */
using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public class DeviceUploadingFinishedEventArgs : EventArgs
    {
        private bool _successful;
        private int _totalcount;
        private Exception _exception;
        private List<RejectedUpload> _skipped;

        public DeviceUploadingFinishedEventArgs(bool successful, int totalcount, Exception exception)
        {
            _successful = successful;
            _totalcount = totalcount;
            _exception = exception;
        }

        /// <summary>
        /// Chains to the three-argument constructor, then adds the rejected list. With the shorter
        /// constructor, Skipped stays null rather than an empty list.
        /// </summary>
        public DeviceUploadingFinishedEventArgs(bool successful, int totalcount, Exception exception, List<RejectedUpload> skipped)
            : this(successful, totalcount, exception)
        {
            _skipped = skipped;
        }

        public bool Successful
        {
            get { return _successful; }
        }

        public int TotalCount
        {
            get { return _totalcount; }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public List<RejectedUpload> Skipped
        {
            get { return _skipped; }
        }
    }
}
