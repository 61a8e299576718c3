/*
 * Contract to download test codes from a port and signal completion.
 */
namespace Selvivo.Instruments
{
    public interface IDownloadTestCode
    {
        void DownloadTestCodes(string portname);
        
        void TestCodesDownloadComplete();        
    }
}
