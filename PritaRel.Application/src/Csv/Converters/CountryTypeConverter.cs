/*
 * Reads a country-code CSV field. Empty or null input returns null without validation. Any other
 * input is uppercased and returned only if IValidationService.IsCountryValid accepts it; otherwise
 * a DomainException is thrown.
 */
using System;
using PritaRel.Application.Utils;
using PritaRel.Domain.Exceptions;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Microsoft.Extensions.Localization;

namespace PritaRel.Application.Csv.Converters
{
    internal class CountryTypeConverter : ITypeConverter
    {
        private readonly IStringLocalizer<SharedResource> _stringLocalizer;
        private readonly IValidationService _validationService;

        public CountryTypeConverter(IStringLocalizer<SharedResource> stringLocalizer, IValidationService validationService)
        {
            _stringLocalizer = stringLocalizer;
            _validationService = validationService;
        }

        #region ITypeConverter Members

        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            throw new NotImplementedException();
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            if (String.IsNullOrEmpty(text))
                return null;

            // Uppercasing uses the current culture and happens before validation, so "abc" and
            // "ABC" are both checked as, and returned as, "ABC".
            text = text.ToUpper();
            if (!_validationService.IsCountryValid(text))
            {
                // Carries an English message with the row and a localized one formatted with the
                // code, the row and CurrentIndex plus one.
                throw new DomainException($"Invalid country code at row '{row.Context?.Row}'!",
                    string.Format(_stringLocalizer["CSV_INVALID_COUNTRY_CODE_ERROR"], text, row.Context?.Row, row.Context?.CurrentIndex + 1));
            }
            else
                return text;
        }

        #endregion
    }
}
