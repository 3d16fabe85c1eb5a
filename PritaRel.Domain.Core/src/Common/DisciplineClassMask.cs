/*
 * Converts between time masks written with # placeholders and TimeSpan values. GetTimeFormat maps
 * each known mask to a custom TimeSpan format string, and Format and Parse apply it.
 */
using System;
using System.Globalization;

namespace PritaRel.Domain.Core.Common
{
    [Obsolete]
    public static class DisciplineClassMask
    {
        /// <summary>
        /// Masks not listed here return null.
        /// </summary>
        public static string GetTimeFormat(string mask)
        {
            switch (mask)
            {
                case "##.##":
                    // Custom formats print only the components they name, so with this mask a time
                    // of 1 minute 5.3 seconds formats as "05.30".
                    return @"ss\.ff";
                case "##.#":
                    return @"ss\.f";
                case "##:##":
                    return @"mm\:ss";
                case "##:##.##":
                    return @"mm\:ss\.ff";
                case "##:##.#":
                    return @"mm\:ss\.f";
                case "#.##":
                    return @"s\.ff";
                case "#:##":
                    return @"m\:ss";
                case "#:##.##":
                    return @"m\:ss\.ff";
                case "#:##.#":
                    return @"m\:ss\.f";
                case "#:##:##":
                    return @"h\:mm\:ss";
                case "#:##:#":
                    return @"h\:mm\:s";
                case "#:##:##.#":
                    return @"h\:mm\:ss\.f";
                default:
                    return null;
            }
        }

        public static string Format(string mask, TimeSpan value)
        {
            return value.ToString(GetTimeFormat(mask));
        }

        public static TimeSpan Parse(string mask, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return TimeSpan.Zero;
            }

            // Allows a decimal comma, for example "12,34" becomes "12.34" and parses under mask
            // "##.##" as 12.34 seconds.
            value = value.Replace(',', '.');

            if (TimeSpan.TryParseExact(value, GetTimeFormat(mask), CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            // Text that does not fit the format also gives zero, so a caller cannot tell bad input
            // from a zero time.
            return TimeSpan.Zero;
        }
    }
}
