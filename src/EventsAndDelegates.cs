/*
 * Declares the delegates for the uploading, scanning and receiving events, each taking a sender
 * and its own event-args type, plus an upload result enum.
 */
namespace Selvivo.Instruments
{
    public delegate void DeviceUploadingFinishedEventHandler(object sender, DeviceUploadingFinishedEventArgs e);
    public delegate void DeviceUploadingEventHandler(object sender, DeviceUploadingEventArgs e);
    public delegate void ScanningDeviceFinishedEventHandler(object sender, ScanningDeviceFinishedEventArgs e);
    public delegate void ScanningDeviceEventHandler(object sender, ScanningDeviceEventArgs e);
    public delegate void ReceivingEventHandler(object sender, InstrumentEventArgs e);
    /// <summary>
    /// None is the first member, so an unset EULResult defaults to None.
    /// </summary>
    public enum EULResult { None, Ok, Failed };
}
