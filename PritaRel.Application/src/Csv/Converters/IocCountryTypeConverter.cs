/*
 * Follows the same rules as CountryTypeConverter: null for empty input, then uppercasing, then a
 * DomainException when the code is rejected. The difference is that acceptance is decided by
 * IIocValidationService.IsCountryValid.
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
    internal class IocCountryTypeConverter : ITypeConverter
    {
        private readonly IStringLocalizer<SharedResource> _stringLocalizer;
        private readonly IIocValidationService _validationService;

        public IocCountryTypeConverter(IStringLocalizer<SharedResource> stringLocalizer, IIocValidationService validationService)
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

            // The code is uppercased with the current culture before validation, so mixed-case
            // input is checked and returned in upper case.
            text = text.ToUpper();
            if (!_validationService.IsCountryValid(text))
            {
                // The localized message receives the uppercased code, the row, and CurrentIndex
                // plus one; a null Context makes the last two null.
                throw new DomainException($"Invalid country code at row '{row.Context?.Row}'!",
                    string.Format(_stringLocalizer["CSV_INVALID_COUNTRY_CODE_ERROR"], text, row.Context?.Row, row.Context?.CurrentIndex + 1));
            }
            else
                return text;
        }

        #endregion
    }
}
