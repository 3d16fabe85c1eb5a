/*
 * Counts of disciplines, registrations and participants produced by a race import.
 */
namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public class RaceImportResult
    {
        public int DisciplinesCount { get; set; }
        public int RegistrationsCount { get; set; }
        public int ParticipantsCount { get; set; }
    }
}
