using System;
using System.Collections.Generic;
using System.Globalization;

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

        /// <summary>
        /// Compares two readings by the number they start with, so "9.0" is smaller than "10.0" and
        /// "0.30 F" reads as 0.30; readings that do not start with a number compare as text.
        /// </summary>
        protected static int CompareReadings(string a, string b)
        {
            double x, y;
            if (TryParseReading(a, out x) && TryParseReading(b, out y))
                return x.CompareTo(y);
            return a.CompareTo(b);
        }

        private static bool TryParseReading(string value, out double number)
        {
            int n = 0;
            while (n < value.Length && (char.IsDigit(value[n]) || value[n] == '.' || value[n] == ','))
                n++;
            return double.TryParse(value.Substring(0, n).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
