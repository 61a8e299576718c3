namespace Selvivo.Instruments
{
    /// <summary>
    /// A tester that is read over a serial line: the download and the parse of Instrument.
    /// </summary>
    public interface IDownloadMeasurementsRS232
    {
        void DownloadMeasurements(Measurement.ObjectTypes objectType, string PortName, string fieldSpecs, Instrument.DownloadTypes downloadType);
        bool ProcessDownloadedData(Measurement.ObjectTypes objectType, string data, string fieldSpecs);
    }
}
