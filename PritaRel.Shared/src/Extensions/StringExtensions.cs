using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace PritaRel.Shared.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Letters that carry no combining mark to strip, folded as Lucene's ASCIIFoldingFilter does.
        /// </summary>
        private static readonly IDictionary<char, string> Foldings = new Dictionary<char, string>
        {
            { 'ł', "l" }, { 'Ł', "L" }, { 'đ', "d" }, { 'Đ', "D" }, { 'ø', "o" }, { 'Ø', "O" },
            { 'ħ', "h" }, { 'Ħ', "H" }, { 'ı', "i" }, { 'ß', "ss" }, { 'æ', "ae" }, { 'Æ', "AE" },
            { 'œ', "oe" }, { 'Œ', "OE" }, { 'þ', "th" }, { 'Þ', "TH" }, { 'ð', "d" }, { 'Ð', "D" }
        };

        /// <summary>
        /// "ActiveRaceChanged" becomes "active-race-changed".
        /// </summary>
        public static string KebabCase(this string value)
        {
            var words = Regex.Replace(value, "([A-Z]+)([A-Z][a-z])", "$1-$2");
            words = Regex.Replace(words, "([a-z0-9])([A-Z])", "$1-$2");
            return words.ToLowerInvariant();
        }

        /// <summary>
        /// "Šťastný" becomes "Stastny": accents are dropped and letters such as ł or ø are written in
        /// ASCII, like the folding of the search index.
        /// </summary>
        public static string RemoveDiacritics(this string value)
        {
            var builder = new StringBuilder(value.Length);
            foreach (var c in value.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }

                if (Foldings.TryGetValue(c, out var folded))
                {
                    builder.Append(folded);
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// MD5 of the UTF-8 text, as upper-case hex digits.
        /// </summary>
        public static string GetHash(this string value)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(value))).ToUpperInvariant();
            }
        }

        /// <summary>
        /// SHA-256 of the UTF-8 text, as lower-case hex digits.
        /// </summary>
        public static string ComputeSha256Hash(this string value)
        {
            using (var sha256 = SHA256.Create())
            {
                return ToHex(sha256.ComputeHash(Encoding.UTF8.GetBytes(value)));
            }
        }

        private static string ToHex(IEnumerable<byte> bytes)
        {
            return string.Concat(bytes.Select(x => x.ToString("x2")));
        }
    }
}
