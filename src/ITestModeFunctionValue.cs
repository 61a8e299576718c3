/*
 * Lowest level of the test hierarchy: an ID, a description and an active flag.
 */
namespace Selvivo.Instruments
{
    public interface ITestModeFunctionValue
    {
        string ID { get; }
        string Descr { get; }
        bool IsActive { get; set; }
    }
}
