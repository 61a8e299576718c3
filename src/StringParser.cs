using System;
using System.Globalization;

namespace Selvivo.Instruments
{
    /// <summary>
    /// Parses numbers and dates read from a tester. Callers put the current culture's decimal
    /// separator into the text first; a text in the invariant form is taken as well.
    /// </summary>
    public static class StringParser
    {
        /// <summary>
        /// The decimal separator of the current culture.
        /// </summary>
        public static string NumberDecimalSeparator
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        public static double ParseDouble(string text)
        {
            double value;
            if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value))
                return value;
            return double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        }

        public static double ParseFloat(string text)
        {
            return ParseDouble(text);
        }

        public static DateTime ParseDateTime(string text)
        {
            DateTime value;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
                return value;
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
