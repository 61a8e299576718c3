namespace Selvivo.Instruments
{
    /// <summary>
    /// Values shared by the measuring devices.
    /// </summary>
    public static class UCMDevice
    {
        /// <summary>
        /// Results of a test, as Measurement.Result holds them.
        /// </summary>
        public static class TestResults
        {
            public const int Passed = 1;
        }
    }
}
