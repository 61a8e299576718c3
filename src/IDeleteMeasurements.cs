/*
 * Contract for deleting measurements through a named port, returning a bool.
 */
namespace Selvivo.Instruments
{
    public interface IDeleteMeasurements
    {

        bool DeleteMeasurements(string portname);
    }
}
