/*
 * Flat row of settable properties for registration reports, combining one registration's track,
 * seed and team data with its discipline, participant, club and relay fields; it has no behavior.
 */
using PritaRel.Domain.Enums;
using MediatR;
using System;

namespace PritaRel.Application.Models.Reporting
{
    public class ReportRegistrationDto
    {
        public int Id { get; set; }

        public int DisciplineId { get; set; }

        public int ParticipantId { get; set; }

        public int Track { get; set; }

        /// <summary>
        /// SeasonBest and Handicap are strings, so they are carried as text rather than as parsed
        /// values.
        /// </summary>
        public string SeasonBest { get; set; }

        public string Handicap { get; set; }

        public string Team { get; set; }

        public bool OutOfCompetition { get; set; }

        public string DisciplineCategoryClassDescription { get; set; }

        public string DisciplineCategoryClassShortDescription { get; set; }

        public string DisciplineClassDescription { get; set; }

        public string DisciplineClassShortDescription { get; set; }

        /// <summary>
        /// Written with its full namespace because the file imports Domain.Enums but not
        /// Domain.Entities.User.
        /// </summary>
        public Domain.Entities.User.DisciplineType DisciplineClassDisciplineType { get; set; }

        public int DisciplineClassSort { get; set; }

        public string DisciplinePhaseClassDescription { get; set; }

        public DateTime DisciplineStart { get; set; }

        public string DisciplinePhaseOrder { get; set; }

        public string DisciplineNote { get; set; }

        public int Bib { get; set; }

        /// <summary>
        /// Ean is a long, which leaves room for numbers beyond the int range used by Bib.
        /// </summary>
        public long Ean { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Nullable, so a participant may carry no birth date.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        public Sex Sex { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public bool IsHost { get; set; }

        public bool Foreigner { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        /// <summary>
        /// For relay rows, RelayMembers and RelayTeamLabel hold the members and the label as plain
        /// strings.
        /// </summary>
        public bool IsRelay { get; set; }

        public string RelayMembers { get; set; }

        public string RelayTeamLabel { get; set; }
    }
}
