/*
 * Contract to download to a given path through a named port.
 */
namespace Selvivo.Instruments
{
    public interface IDownloadToPath
    {
        void DownloadToPath(string path, string port);
    }
}
