/*
 * Contract for downloading one named file, with a settable extension.
 */
namespace Selvivo.Instruments
{
    public interface IDownloadFile
    {
        void DownloadFile(string filename);
        string Extension { get; set; }
    }
}
