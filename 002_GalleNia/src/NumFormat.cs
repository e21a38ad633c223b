/*
 * Formats and parses numbers with the invariant culture, so the decimal separator is always a dot
 * whatever the user's locale. The formatting helpers are extension methods on double and float.
 */
using System;

namespace GalleNia
{
    static class NumFormat
    {
        internal static IFormatProvider NumFmtProvider
        {
            get
            {
                return System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
            }
        }

        /// <summary>
        /// The pattern is built from the precision. Precision 3 gives "{0:0.000}", so 3.14159
        /// prints as 3.142. A precision of zero or less prints a whole number.
        /// </summary>
        internal static string FormatDouble(this double value, int precision)
        {
            if (precision > 0)
            {
                string format = "{0:0." + new string('0', precision) + "}";
                return string.Format(NumFmtProvider, format, value);
            }
            return string.Format(NumFmtProvider, "{0:0}", value);
        }

        /// <summary>
        /// The float is widened to double and then formatted the same way.
        /// </summary>
        internal static string FormatDouble(this float value, int precision) => FormatDouble((double)value, precision);

        /// <summary>
        /// NumberStyles.Any also accepts signs, thousands separators and exponents. Input that
        /// cannot be parsed returns 0.0, the same value a real zero returns.
        /// </summary>
        internal static double ParseDouble(string fmtValue)
        {
            double value;
            if (!double.TryParse(fmtValue, System.Globalization.NumberStyles.Any, NumFmtProvider, out value))
            {
                value = 0.0;
            }
            return value;
        }
    }
}
