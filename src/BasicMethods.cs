using System;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Helpers for the binary records of the testers.
    /// </summary>
    public static class BasicMethods
    {
        /// <summary>
        /// A 16-bit word from its low and high byte.
        /// </summary>
        public static ushort MAKEWORD(byte low, byte high)
        {
            return (ushort)(low | (high << 8));
        }

        /// <summary>
        /// A 32-bit word from its low and high word.
        /// </summary>
        public static uint MAKEDWORD(ushort low, ushort high)
        {
            return (uint)(low | (high << 16));
        }

        /// <summary>
        /// The IEEE-754 single whose bits are given as a binary digit string (leading zeros may be missing).
        /// </summary>
        public static float StringToFloat(string bits)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(bits, 2)), 0);
        }
    }
}
