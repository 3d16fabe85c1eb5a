/*
 * Reads result rows with two columns: the track at position 0, parsed with the invariant culture,
 * and the best result at position 1, where an empty field becomes null.
 */
using PritaRel.Application.Services;
using CsvHelper.Configuration;
using System.Globalization;

namespace PritaRel.Application.Csv
{
    internal sealed class ResultCsvSchemaMap : ClassMap<ResultCsvImport>
    {
        public ResultCsvSchemaMap()
        {
            Map(x => x.Track).Index(0).TypeConverterOption.CultureInfo(CultureInfo.InvariantCulture);
            Map(x => x.BestResult).Index(1).Default(null);
        }
    }

    internal class ResultsImportCsvReader : BaseCsvReader<ResultCsvImport>
    {
        public ResultsImportCsvReader()
        {
            // The generic overload lets CsvHelper create the map itself, because the map needs no
            // dependencies.
            Configuration.RegisterClassMap<ResultCsvSchemaMap>();
        }
    }
}
