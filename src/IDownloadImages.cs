/*
 * Contract exposing a settable temporary location string for images.
 */
namespace Selvivo.Instruments
{
    public interface IDownloadImages
    {
        string TemporaryImageLocation { get; set; }
    }
}
