namespace Selvivo.Instruments
{
    /// <summary>
    /// Stage of a download that a driver reports in InstrumentEventArgs.Length while it processes.
    /// </summary>
    public static class InstrumentState
    {
        public const int Processing = 0;
        public const int Processed = 0;
    }
}
