using System;
using System.Collections.Generic;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Result of a single record as the Nieaf parsers set it.
    /// </summary>
    public enum EnumResult
    {
        FAIL = 0,
        OK = 1
    }

    /// <summary>
    /// Base of every record parser. The driver creates the Measurement, puts one raw record into
    /// meas.Data and calls Process, which fills values, result, date and object fields.
    /// </summary>
    internal abstract class InstrumentProtocol
    {
        /// <summary>
        /// Position or label index of a record value to the MeasurementValue code; -1 skips the value.
        /// </summary>
        protected internal int[] codes;

        protected InstrumentProtocol()
        {
        }

        /// <summary>
        /// Parses the record in meas.Data; false when the record can't be used.
        /// </summary>
        protected internal abstract bool Process(Measurement meas, string fieldSpecs);

        /// <summary>
        /// Sets meas.Result from the status bits and values of a record.
        /// </summary>
        protected internal abstract void setMeasurementResult(Measurement meas, int[] BB, string[] values);

        /// <summary>
        /// Bits of a value, least significant first, at least 8 entries.
        /// </summary>
        public static int[] Dec2Bin(long value)
        {
            List<int> bits = new List<int>();
            while (value > 0 || bits.Count < 8)
            {
                bits.Add((int)(value & 1));
                value >>= 1;
            }
            return bits.ToArray();
        }
    }
}
