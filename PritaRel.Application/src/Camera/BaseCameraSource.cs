using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Camera
{
    /// <summary>
    /// Common parsing of the values camera files hold: numbers, wind, times as text or in
    /// milliseconds, and the discipline text written into start lists.
    /// </summary>
    internal abstract class BaseCameraSource : ICameraSource
    {
        public abstract Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports);

        public abstract Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines);

        /// <summary>
        /// Discipline, category, phase and phase order separated by spaces, empty parts left out,
        /// e.g. "100 m Men Final 2".
        /// </summary>
        protected string MakeDisciplineDescriptionText(Discipline discipline)
        {
            return string.Join(" ", new[]
                {
                    discipline.DisciplineClass.Description,
                    discipline.CategoryClass.Description,
                    discipline.PhaseClass.Description,
                    discipline.PhaseOrder
                }
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => x.Trim()));
        }

        /// <summary>
        /// An empty or non-numeric field gives 0, which the import reads as "not given".
        /// </summary>
        protected int ParseInt(string value)
        {
            return int.TryParse(value?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;
        }

        /// <summary>
        /// The signed number in the text, with a dot or a comma as decimal separator; a unit such
        /// as " m/s" is ignored. No number gives null. For example "+1,2 m/s" gives 1.2.
        /// </summary>
        protected decimal? ParseWind(string value)
        {
            return value.ParseWind();
        }

        /// <summary>
        /// A time written as seconds, m:ss.ff or h:mm:ss.ff; any other text (DNS, DNF, ...) gives
        /// null.
        /// </summary>
        protected TimeSpan? ParseBestResult(string value)
        {
            return value.ParseBestResult();
        }

        /// <summary>
        /// A time given as a whole number of milliseconds, e.g. "10234" is 10.234 s.
        /// </summary>
        protected TimeSpan? ParseBestResultMilliseconds(string value)
        {
            return long.TryParse(value?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long milliseconds)
                ? TimeSpan.FromTicks(milliseconds * TimeSpan.TicksPerMillisecond)
                : (TimeSpan?)null;
        }
    }

    /// <summary>
    /// Parsing of camera and imported result texts, shared by the camera sources and the result
    /// import.
    /// </summary>
    internal static class CameraValueParser
    {
        private static readonly Regex TimeRegex = new Regex(@"^(?:(?:(?'Hours'\d+):)?(?'Minutes'\d+):)?(?'Seconds'\d+(?:[\.,]\d+)?)$");
        private static readonly Regex WindRegex = new Regex(@"[+-]?\d+(?:[\.,]\d+)?");

        public static TimeSpan? ParseBestResult(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            Match match = TimeRegex.Match(value.Trim());
            if (!match.Success)
            {
                return null;
            }

            decimal seconds = decimal.Parse(match.Groups["Seconds"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
            int minutes = match.Groups["Minutes"].Success ? int.Parse(match.Groups["Minutes"].Value, CultureInfo.InvariantCulture) : 0;
            int hours = match.Groups["Hours"].Success ? int.Parse(match.Groups["Hours"].Value, CultureInfo.InvariantCulture) : 0;

            return TimeSpan.FromTicks((long)((hours * 3600 + minutes * 60 + seconds) * TimeSpan.TicksPerSecond));
        }

        public static decimal? ParseWind(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            Match match = WindRegex.Match(value);
            return match.Success
                ? decimal.Parse(match.Value.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture)
                : (decimal?)null;
        }
    }
}
