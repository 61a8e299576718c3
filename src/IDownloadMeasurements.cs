/*
 * Contract to download measurements from a port and process data text.
 */
namespace Selvivo.Instruments
{
    public interface IDownloadMeasurements
    {
        void DownloadMeasurements(string portname);
        bool ProcessDownloadedData(string data);
    }
}
