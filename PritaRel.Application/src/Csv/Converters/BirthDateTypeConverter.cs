/*
 * Converts a CSV birth-date field for CsvHelper reading. A bare year becomes the first of January
 * of that year. Any other value must be an exact yyyy-MM-dd date. Anything else raises a
 * DomainException with a localized message.
 */
using System;
using PritaRel.Domain.Exceptions;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Microsoft.Extensions.Localization;

namespace PritaRel.Application.Csv.Converters
{
    internal class BirthDateTypeConverter : ITypeConverter
    {
        private readonly IStringLocalizer<SharedResource> _stringLocalizer;

        public BirthDateTypeConverter(IStringLocalizer<SharedResource> stringLocalizer)
        {
            _stringLocalizer = stringLocalizer;
        }

        #region ITypeConverter Members

        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            throw new NotImplementedException();
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            // Support primarily year value:
            if (Int32.TryParse(text, out int year) && year >= DateTime.MinValue.Year && year <= DateTime.MaxValue.Year)
            {
                // Convert year to DateTime
                return new DateTime(year, 1, 1);
            }
            else if (DateTime.TryParseExact(text, "yyyy-MM-dd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out DateTime birthDate))
            {
                return birthDate;
            }

            // The localized text gets the row number and CurrentIndex plus one; when Context is
            // null, both arguments are null.
            throw new DomainException("Cannot convert year!",
                string.Format(_stringLocalizer["CSV_INVALID_BIRTH_DATE_ERROR"], row.Context?.Row, row.Context?.CurrentIndex + 1));
        }

        #endregion
    }
}
