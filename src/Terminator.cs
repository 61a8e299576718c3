namespace Selvivo.Instruments
{
    /// <summary>
    /// Line end characters of the serial protocols.
    /// </summary>
    public static class Terminator
    {
        public const char Cr = '\r';
        public const char Lf = '\n';
    }
}
