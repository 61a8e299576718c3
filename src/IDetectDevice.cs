/*
 * Contract for detecting a device, with or without a port name.
 */
namespace Selvivo.Instruments
{
    public interface IDetectDevice
    {
        bool Detect();
        bool Detect(string portname);
    }
}
