/*
 * Reports, for each registration an import handles, the registration, its track, the bib and names
 * of its first participant, and an error code.
 */
using PritaRel.Application.Services.ParticipantService.Model;
using AutoMapper;

namespace PritaRel.Application.Services.ResultsImportService.Models
{
    public class ImportDisciplineResultsOutput
    {
        /// <summary>
        /// This is filled with the registration's Id, not a participant's.
        /// </summary>
        public int ParticipantId { get; set; }

        public int Track { get; set; }

        public int Bib { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public ImportDisciplineResultsErrorCode ErrorCode { get; set; }
    }


}
