/*
 * Describes the data that a total score resolver takes and gives back. A race type carries a set
 * of disciplines, and each discipline has per-team or per-club results with an optional score and
 * order. The resolver combines these into one output row per team, which can span several
 * categories.
 */
using System;
using System.Collections.Generic;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces;
using JetBrains.Annotations;

namespace PritaRel.Application.Score
{
    /// <summary>
    /// Input of the total score resolver.
    /// </summary>
    internal class TotalScoreResolverInput
    {
        /// <summary>
        /// Type of race discipline.
        /// </summary>
        public RaceType RaceType { get; set; }

        /// <summary>
        /// The discipline results to calculate score for.
        /// </summary>
        public IEnumerable<TotalScoreResolverDiscipline> Disciplines { get; set; }
    }

    /// <summary>
    /// One discipline's results together with the identifiers and attributes a resolver can use to
    /// filter or group them: category, phase, official flag, discipline type and sex.
    /// </summary>
    internal class TotalScoreResolverDiscipline
    {
        public int DisciplineClassId { get; set; }

        public int CategoryClassId { get; set; }

        public int PhaseClassId { get; set; }

        /// <summary>
        /// A flag the resolver can use to decide whether this discipline counts.
        /// </summary>
        public bool IsOfficial { get; set; }

        public DisciplineType DisciplineType { get; set; }

        public Sex Sex { get; set; }

        public IEnumerable<TotalScoreResolverResult> Results { get; set; }
    }

    /// <summary>
    /// One team's or club's result within a discipline. BestResult is always present; Score and
    /// Order stay null until a resolver fills them in.
    /// </summary>
    internal class TotalScoreResolverResult
    {
        public decimal BestResult { get; set; }

        public decimal? Score { get; set; }

        public int? Order { get; set; }

        public string Team { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public string ClubCountry { get; set; }
    }

    /// <summary>
    /// One aggregated total-score row. Unlike TotalScore, it holds several category ids and a
    /// non-nullable Order.
    /// </summary>
    internal class TotalScoreResolverOutput
    {
        /// <summary>
        /// A collection, because one team's total can draw on disciplines from more than one
        /// category.
        /// </summary>
        public IEnumerable<int> CategoryClassIds { get; set; }

        public string Team { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public string ClubCountry { get; set; }

        public decimal? Score { get; set; }

        public int Order { get; set; }
    }
}
