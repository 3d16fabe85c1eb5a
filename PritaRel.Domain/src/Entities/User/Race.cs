/*
 * Holds one meeting as settable properties. Its disciplines, qualification rules, score scales and
 * total score groups are held as collections. There are two race-type fields: the nullable int
 * RaceType here, and the RaceType enum on RaceSetting, which shares the race's Id.
 */
using PritaRel.Domain.Interfaces.Database;
using System;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// A meeting. RaceType is the race-type id of the federation database; the kind of scoring is
    /// in RaceSetting.
    /// </summary>
    public class Race : IEntity
    {
        public int Id { get; set; }
        public int? ExternalDatabaseId { get; set; }
        public string Title { get; set; }
        public string Venue { get; set; }
        public string Organiser { get; set; }
        /// <summary>
        /// OpenDate always has a value. CloseDate and both registration dates are nullable and can
        /// be left empty.
        /// </summary>
        public DateTime OpenDate { get; set; }
        public DateTime? CloseDate { get; set; }
        public DateTime? RegistrationOpenDate { get; set; }
        public DateTime? RegistrationCloseDate { get; set; }
        public int Season { get; set; }
        /// <summary>
        /// Defaults to Outdoor (0) when not set. Hurdle heights are also kept per SeasonType.
        /// </summary>
        public SeasonType SeasonType { get; set; }
        public int? RaceType { get; set; }
        public string RaceTypeDescription { get; set; }
        public string Note { get; set; }
        public string RaceDirector { get; set; }
        public string ChiefReferee { get; set; }
        public int? ChiefRefereeId { get; set; }
        public string TechnicalDelegate { get; set; }
        public string ResultsProcessedBy { get; set; }
        public string ResultsProcessedByPhoneNumber { get; set; }
        public int? CertifiedCamera { get; set; }
        public int? CertifiedWindspeedRuns { get; set; }
        public int? CertifiedWindspeedJumps { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsStatistic { get; set; }
        /// <summary>
        /// RaceSetting uses this race's Id as its own Id, so a race has at most one setting. It may
        /// be null.
        /// </summary>
        public RaceSetting RaceSetting { get; set; }
        /// <summary>
        /// Each discipline points back here through its RaceId. QualificationSettings,
        /// ScoreConfigurations and TotalScoreCategoryGroups link back the same way.
        /// </summary>
        public ICollection<Discipline> Disciplines { get; set; }
        public ICollection<QualificationSettings> QualificationSettings { get; set; }
        public ICollection<ScoreConfiguration> ScoreConfigurations { get; set; }
        public ICollection<TotalScoreCategoryGroup> TotalScoreCategoryGroups { get; set; }
    }
}
