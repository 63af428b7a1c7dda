/*
 * Formats values in the invariant culture, and drops digit grouping when an explicit format string
 * is given.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace AltaLia.Prro.Documents.Utils
{
    internal static class FormatExtension
    {
        private static IFormatProvider _invariantProvider;

        public static IFormatProvider InvariantProvider =>
            _invariantProvider ??= CreateProvider();
        
        /// <summary>
        /// For 1234.5, the format "N2" gives "1234.50" rather than "1,234.50"; with no format,
        /// invariant interpolation gives "1234.5".
        /// </summary>
        public static string ToStringInvariant<T>(this T obj, string format = null)
        {
            if (format != null)
                return string.Format(InvariantProvider, $"{{0:{format}}}", obj);

            return FormattableString.Invariant($"{obj}");
        }

        private static IFormatProvider CreateProvider()
        {
            // The clone is needed because the shared invariant culture is read-only, and setting
            // its separator would throw.
            var culture = (CultureInfo) CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberGroupSeparator = "";
            return culture.NumberFormat;
        }
    }
}
