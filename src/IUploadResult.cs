/*
 * Contract for uploading result objects through a port, with events for uploading, finishing and
 * interruption.
 */
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    public interface IUploadResult
    {
        /// <summary>
        /// results is a List&lt;object&gt;, so implementers must check each item's type.
        /// </summary>
        void UploadResults(string portname, List<object> results);
        event DeviceUploadingEventHandler DeviceUploading;
        event DeviceUploadingFinishedEventHandler DeviceUploadingFinished;
        event System.EventHandler UploadInterrupted;
    }
}
