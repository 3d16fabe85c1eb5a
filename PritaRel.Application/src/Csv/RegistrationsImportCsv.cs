/*
 * Maps the nine registration columns by position, from 0 to 8, onto RegistrationCsvImport. Birth
 * date, sex and country use custom converters built with the string localizer, and the country
 * converter also uses the IOC validation service. The reader registers this map on the base
 * Configuration, where the base error callbacks look it up by type.
 */
using PritaRel.Application.Csv.Converters;
using PritaRel.Application.Services;
using PritaRel.Application.Utils;
using PritaRel.Domain.Interfaces;
using CsvHelper.Configuration;
using Microsoft.Extensions.Localization;
using System.Globalization;

namespace PritaRel.Application.Csv
{
    internal sealed class RegistrationCsvSchemaMap : ClassMap<RegistrationCsvImport>
    {
        public RegistrationCsvSchemaMap(IStringLocalizer<SharedResource> stringLocalizer, IIocValidationService validationService)
        {
            // Track and Bib are parsed with the invariant culture, whatever the current thread
            // culture is.
            Map(x => x.Track).Index(0).TypeConverterOption.CultureInfo(CultureInfo.InvariantCulture);
            // Default(null) makes an empty field produce null instead of going through conversion.
            Map(x => x.Bib).Index(1).TypeConverterOption.CultureInfo(CultureInfo.InvariantCulture).Default(null);
            Map(x => x.LastName).Index(2).Default(null);
            Map(x => x.FirstName).Index(3).Default(null);
            // Column 4, between its neighbours. Without an Index CsvHelper would look the column up
            // by the header name "BirthDate".
            Map(x => x.BirthDate).Index(4).TypeConverter(new BirthDateTypeConverter(stringLocalizer));
            Map(x => x.Sex).Index(5).TypeConverter(new SexTypeConverter(stringLocalizer));
            Map(x => x.Club).Index(6).Default(null);
            Map(x => x.SeasonBest).Index(7).Default(null);

            Map(x => x.Country)
                .Index(8)
                .TypeConverter(new IocCountryTypeConverter(stringLocalizer, validationService));
        }
    }

    internal class RegistrationsImportCsvReader : BaseCsvReader<RegistrationCsvImport>
    {
        public RegistrationsImportCsvReader(IStringLocalizer<SharedResource> stringLocalizer, IIocValidationService validationService)
        {
            // Runs after the base constructor has built Configuration, so the map is added to the
            // configuration whose callbacks report errors.
            Configuration.RegisterClassMap(new RegistrationCsvSchemaMap(stringLocalizer, validationService));
        }
    }
}
