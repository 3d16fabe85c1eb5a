using System;
using System.Globalization;
using System.Linq;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Utils
{
    /// <summary>
    /// Layout of a result mask such as "##.##", "#:##.##" or "#:##:##": how many ':' separated
    /// parts lead the seconds, and how many decimals follow the '.'.
    /// </summary>
    public class TimeFormatInfo
    {
        public int Separators { get; set; }
        public int Decimals { get; set; }
    }

    /// <summary>
    /// Converts results between the stored value and the text written with the discipline class
    /// mask (Mask with a camera, MaskWithoutCamera without one). Timed disciplines (runs, relays,
    /// race walking) store milliseconds: "10.23" is 10230 and "1:05.43" is 65430. Measured
    /// disciplines store the number as written in the mask's unit: "7.45" is 7.45.
    /// </summary>
    public static class ResultConverter
    {
        /// <summary>
        /// Stored value to text. Times are rounded up to the precision of the mask, so 10234 ms
        /// with "##.##" is "10.24"; measures are cut to the mask's decimals.
        /// </summary>
        public static string ConvertFrom(decimal value, DisciplineClass disciplineClass, bool withCamera)
        {
            var format = GetTimeFormatInfo(GetMask(disciplineClass, withCamera));

            if (IsTimed(disciplineClass))
            {
                var factor = Pow10(3 - Math.Min(format.Decimals, 3));
                var milliseconds = Math.Ceiling(value / factor) * factor;
                return FormatTime(milliseconds, format.Separators, format.Decimals);
            }

            var scale = Pow10(format.Decimals);
            return (Math.Truncate(value * scale) / scale).ToString("F" + format.Decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Time to the thousandth as the camera gave it, in the layout of the camera mask, e.g.
        /// 10234 ms is "10.234". Measures are written as with ConvertFrom.
        /// </summary>
        public static string ConvertFromAccurate(decimal value, DisciplineClass disciplineClass)
        {
            if (!IsTimed(disciplineClass))
            {
                return ConvertFrom(value, disciplineClass, true);
            }

            var format = GetTimeFormatInfo(GetMask(disciplineClass, true));
            return FormatTime(value, format.Separators, 3);
        }

        /// <summary>
        /// Text to stored value; a comma counts as the decimal point. Empty text, or text that
        /// is not a time or a number, gives null.
        /// </summary>
        public static decimal? ConvertTo(string text, DisciplineClass disciplineClass, bool withCamera)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            if (IsTimed(disciplineClass))
            {
                return ParseMilliseconds(text);
            }

            return decimal.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var value)
                ? value
                : (decimal?)null;
        }

        /// <summary>
        /// Time text written with the given mask to milliseconds, e.g. "1.5" with "##.#" is 1500.
        /// Text that is not a time gives 0.
        /// </summary>
        public static decimal ConvertToMilliseconds(string text, TimeFormatInfo format)
        {
            var milliseconds = ParseMilliseconds(text);
            if (!milliseconds.HasValue)
            {
                return 0;
            }

            var factor = Pow10(3 - Math.Min(format.Decimals, 3));
            return Math.Round(milliseconds.Value / factor, MidpointRounding.AwayFromZero) * factor;
        }

        public static TimeFormatInfo GetTimeFormatInfo(string mask)
        {
            mask = mask ?? string.Empty;
            var point = mask.LastIndexOf('.');

            return new TimeFormatInfo
            {
                Separators = mask.Count(x => x == ':'),
                Decimals = point < 0 ? 0 : mask.Length - point - 1
            };
        }

        /// <summary>
        /// Milliseconds to the nearest hundredth of a second, e.g. 10234 is 10230.
        /// </summary>
        public static decimal RoundMillisecondsToHundredths(decimal milliseconds)
        {
            return Math.Round(milliseconds / 10, MidpointRounding.AwayFromZero) * 10;
        }

        public static decimal FromTimeSpan(TimeSpan time)
        {
            return (decimal)time.Ticks / TimeSpan.TicksPerMillisecond;
        }

        private static bool IsTimed(DisciplineClass disciplineClass)
        {
            return disciplineClass.DisciplineType.IsRunType() || disciplineClass.DisciplineType.IsRelayType();
        }

        private static string GetMask(DisciplineClass disciplineClass, bool withCamera)
        {
            return withCamera
                ? disciplineClass.Mask ?? disciplineClass.MaskWithoutCamera
                : disciplineClass.MaskWithoutCamera ?? disciplineClass.Mask;
        }

        private static decimal? ParseMilliseconds(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            var parts = text.Trim().Replace(',', '.').Split(':');
            decimal seconds = 0;

            for (var i = 0; i < parts.Length; i++)
            {
                var isLast = i == parts.Length - 1;
                var style = isLast ? NumberStyles.AllowDecimalPoint : NumberStyles.None;

                if (!decimal.TryParse(parts[i], style, CultureInfo.InvariantCulture, out var part)
                    || (!isLast && part != Math.Truncate(part)))
                {
                    return null;
                }

                seconds = seconds * 60 + part;
            }

            // Dividing by 1.000... drops the trailing zeros the parse kept, so "10.23" is 10230.
            return seconds * 1000 / 1.000000000000000000000000000000000m;
        }

        private static string FormatTime(decimal milliseconds, int separators, int decimals)
        {
            var scale = Pow10(decimals);
            var totalUnits = (long)Math.Truncate(milliseconds * scale / 1000);
            var fraction = totalUnits % (long)scale;
            var totalSeconds = totalUnits / (long)scale;

            var parts = new long[separators + 1];
            for (var i = separators; i > 0; i--)
            {
                parts[i] = totalSeconds % 60;
                totalSeconds /= 60;
            }
            parts[0] = totalSeconds;

            var text = string.Join(":", parts.Select((x, i) => i == 0
                ? x.ToString(CultureInfo.InvariantCulture)
                : x.ToString("00", CultureInfo.InvariantCulture)));

            return decimals > 0
                ? text + "." + fraction.ToString(new string('0', decimals), CultureInfo.InvariantCulture)
                : text;
        }

        private static decimal Pow10(int exponent)
        {
            decimal result = 1;
            for (var i = 0; i < exponent; i++)
            {
                result *= 10;
            }
            return result;
        }
    }
}
