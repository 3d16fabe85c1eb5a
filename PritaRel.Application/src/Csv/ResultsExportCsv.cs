/*
 * Defines the flat row written by the results export and a writer that emits it through an
 * explicit class map. Because no member has an Index, columns follow the order of the Map calls,
 * and headers default to the property names.
 */
using CsvHelper.Configuration;

namespace PritaRel.Application.Csv
{
    public class ResultCsvExport
    {
        public int Id { get; set; }

        public int DisciplineId { get; set; }

        public string DisciplineClass { get; set; }

        public string DisciplineCategory { get; set; }

        public string DisciplinePhase { get; set; }

        /// <summary>
        /// A null Order is written as an empty field.
        /// </summary>
        public int? Order { get; set; }

        public int Bib { get; set; }

        public int Track { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public string Team { get; set; }

        public decimal? BestResult { get; set; }

        public string BestResultFormatted { get; set; }

        public decimal? Score { get; set; }

        public decimal? BestWind { get; set; }

        public string Record { get; set; }

        public string Qualify { get; set; }
    }

    internal class ResultsExportCsvWriter : BaseCsvWriter<ResultCsvExport>
    {
        /// <summary>
        /// The map is handed to the base constructor, which registers it before any write.
        /// </summary>
        public ResultsExportCsvWriter() : base(new ExportResultCsvClassMap())
        {
        }

        private sealed class ExportResultCsvClassMap : ClassMap<ResultCsvExport>
        {
            public ExportResultCsvClassMap()
            {
                // Column order comes from these calls, not from the property declarations. For
                // example, ClubTitle is written before ClubAbbreviation even though it is declared
                // after it.
                Map(x => x.Id);
                Map(x => x.DisciplineId);
                Map(x => x.DisciplineClass);
                Map(x => x.DisciplineCategory);
                Map(x => x.DisciplinePhase);
                Map(x => x.Order);
                Map(x => x.Bib);
                Map(x => x.Track);
                Map(x => x.LastName);
                Map(x => x.FirstName);
                Map(x => x.ClubTitle);
                Map(x => x.ClubAbbreviation);
                Map(x => x.Team);
                Map(x => x.BestResult);
                Map(x => x.BestResultFormatted);
                Map(x => x.Score);
                Map(x => x.BestWind);
                Map(x => x.Record);
                Map(x => x.Qualify);
            }
        }
    }
}
