/*
 * Transfer shapes for races. CreateRaceInput and UpdateRaceInput carry the fields a user edits.
 * RaceDto adds stored state such as season, activity, registration window, deletion, origin and
 * statistic flags. RaceFilter narrows a list by an opening-date range and search text. The update
 * input repeats the create fields plus the Id that selects the race to change.
 */
using System;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models
{
    public class CreateRaceInput
    {
        public SeasonType SeasonType { get; set; }

        public string Title { get; set; }

        public DateTime OpenDate { get; set; }

        /// <summary>
        /// Nullable, so a race can be stored without a closing date.
        /// </summary>
        public DateTime? CloseDate { get; set; }

        public string Venue { get; set; }

        public string Organiser { get; set; }

        public string ResultsProcessedBy { get; set; }

        public string ResultsProcessedByPhoneNumber { get; set; }
        
        public string Note { get; set; }

        public string RaceDirector { get; set; }

        /// <summary>
        /// The chief referee is given as free text and as an optional id; nothing here requires the
        /// two to agree.
        /// </summary>
        public string ChiefReferee { get; set; }
        
        public int? ChiefRefereeId { get; set; }
        
        public string TechnicalDelegate { get; set; }
        
        /// <summary>
        /// Nullable integers, left null when not supplied.
        /// </summary>
        public int? CertifiedCamera { get; set; }

        public int? CertifiedWindspeedRuns { get; set; }

        public int? CertifiedWindspeedJumps { get; set; }
    }

    public class RaceDto
    {
        public int Id { get; set; }

        /// <summary>
        /// Present on the DTO but absent from the create and update inputs, so callers do not set
        /// it directly.
        /// </summary>
        public int Season { get; set; }

        public SeasonType SeasonType { get; set; }

        public string Title { get; set; }

        public DateTime OpenDate { get; set; }

        public DateTime? CloseDate { get; set; }

        public string Venue { get; set; }

        public string Organiser { get; set; }

        /// <summary>
        /// Each bound of the registration window is optional.
        /// </summary>
        public DateTime? RegistrationOpenDate { get; set; }

        public DateTime? RegistrationCloseDate { get; set; }

        public bool IsActive { get; set; }

        public string ResultsProcessedBy { get; set; }

        public string ResultsProcessedByPhoneNumber { get; set; }

        public string Note { get; set; }

        public string RaceDirector { get; set; }

        public string ChiefReferee { get; set; }

        public int? ChiefRefereeId { get; set; }

        public string TechnicalDelegate { get; set; }
        
        /// <summary>
        /// A flag rather than a removal, so a deleted race can still appear in this shape.
        /// </summary>
        public bool IsDeleted { get; set; }
        
        public bool IsUserCreated { get; set; }

        public int? ExternalDatabaseId { get; set; }

        public bool IsStatistic { get; set; }
        
        public int? CertifiedCamera { get; set; }

        public int? CertifiedWindspeedRuns { get; set; }

        public int? CertifiedWindspeedJumps { get; set; }

        /// <summary>
        /// A nullable int with its description text beside it, unlike RaceSettingDto, which uses
        /// the RaceType enum.
        /// </summary>
        public int? RaceType { get; set; }

        public string RaceTypeDescription { get; set; }
    }

    public class RaceFilter
    {
        /// <summary>
        /// Optional lower and upper bounds on OpenDate.
        /// </summary>
        public DateTime? OpenDateFrom { get; set; }

        public DateTime? OpenDateTo { get; set; }

        public string SearchText { get; set; }
    }

    public class UpdateRaceInput
    {
        /// <summary>
        /// Selects the race to update; the create input has no Id.
        /// </summary>
        public int Id { get; set; }

        public SeasonType SeasonType { get; set; }

        public string Title { get; set; }

        public DateTime OpenDate { get; set; }

        public DateTime? CloseDate { get; set; }

        public string Venue { get; set; }

        public string Organiser { get; set; }

        public string ResultsProcessedBy { get; set; }

        public string ResultsProcessedByPhoneNumber { get; set; }
        
        public string Note { get; set; }

        public string RaceDirector { get; set; }

        public string ChiefReferee { get; set; }
        
        public int? ChiefRefereeId { get; set; }
        
        public string TechnicalDelegate { get; set; }
        
        public int? CertifiedCamera { get; set; }

        public int? CertifiedWindspeedRuns { get; set; }

        public int? CertifiedWindspeedJumps { get; set; }
    }
}
