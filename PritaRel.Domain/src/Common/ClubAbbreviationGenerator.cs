using System.Globalization;

namespace PritaRel.Domain.Common
{
    /// <summary>
    /// Abbreviations for clubs created without one: "AK" and a four-digit number padded with
    /// zeros ("AK0001", "AK0002", ...), six characters like the Abbreviation column allows, so they
    /// sort correctly as text.
    /// </summary>
    public static class ClubAbbreviationGenerator
    {
        private const string Prefix = "AK";
        private const string NumberFormat = "0000";

        public const string Pattern = @"^AK\d{4}$";

        /// <summary>
        /// The first abbreviation when there is none yet, else the next one after the last, e.g.
        /// "AK0041" gives "AK0042".
        /// </summary>
        public static string GenerateOrIncrement(string lastAbbreviation)
        {
            var number = 0;

            if (!string.IsNullOrEmpty(lastAbbreviation))
            {
                number = int.Parse(lastAbbreviation.Substring(Prefix.Length), CultureInfo.InvariantCulture);
            }

            return Prefix + (number + 1).ToString(NumberFormat, CultureInfo.InvariantCulture);
        }
    }
}
