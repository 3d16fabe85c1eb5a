/*
 * Flat row of settable properties for diploma reports, holding discipline, athlete, club and relay
 * labels plus rank and best result, with no behavior.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using MediatR;
using System;

namespace PritaRel.Application.Models.Reporting
{
    public class ReportDiplomaDto
    {
        public DisciplineType DisciplineType { get; set; }

        public string DisciplineClassDescription { get; set; }

        public string CategoryClassDescription { get; set; }

        public DateTime DisciplineStart { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Nullable, so a row may carry no birth date.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        public Sex Sex { get; set; }

        public string Country { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public string RelayTeamLabel { get; set; }

        /// <summary>
        /// Nullable, so a row may carry no rank.
        /// </summary>
        public int? Order { get; set; }

        public string BestResult { get; set; }
    }
}
