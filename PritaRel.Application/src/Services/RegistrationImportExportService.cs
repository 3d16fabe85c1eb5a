/*
 * Data shapes for CSV import: a registration row with athlete, club and entry details, a pairing
 * of an athlete id with such a row, and a track number with its best result kept as text.
 */
namespace PritaRel.Application.Services
{
    internal class RegistrationCsvImport
    {
        public string Club { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public System.DateTime? BirthDate { get; set; }
        public Domain.Enums.Sex Sex { get; set; }
        public int? Bib { get; set; }
        public string SeasonBest { get; set; }
        /// <summary>
        /// Track is optional on a registration row but required in ResultCsvImport.
        /// </summary>
        public int? Track { get; set; }
        public string Country { get; set; }
    }

    internal class AthleteRegistrationCsvImport
    {
        public int AthleteId { get; set; }
        public RegistrationCsvImport RegistrationCsvImport { get; set; }
    }

    internal class ResultCsvImport
    {
        public int Track { get; set; }
        public string BestResult { get; set; }
    }
}
