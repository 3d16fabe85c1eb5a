/*
 * Reads a numeric CSV field as a Sex value: the text must parse as a byte that is a defined Sex
 * member, otherwise a DomainException is thrown.
 */
using System;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Exceptions;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Microsoft.Extensions.Localization;

namespace PritaRel.Application.Csv.Converters
{
    internal class SexTypeConverter : ITypeConverter
    {
        private readonly IStringLocalizer<SharedResource> _stringLocalizer;

        public SexTypeConverter(IStringLocalizer<SharedResource> stringLocalizer)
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
            // Letters, negative numbers and values above 255 fail byte.TryParse, while an in-range
            // number that is not defined in Sex fails Enum.IsDefined; both cases reach the throw
            // below.
            if (byte.TryParse(text, out byte sex) && Enum.IsDefined(typeof(Sex), sex))
            {
                return (Sex)sex;
            }

            // The localized message's placeholders get the row and CurrentIndex plus one.
            throw new DomainException("Cannot convert sex value!",
                string.Format(_stringLocalizer["CSV_INVALID_SEX_VALUE_ERROR"], row.Context.Row, row.Context.CurrentIndex + 1));
        }

        #endregion
    }
}
