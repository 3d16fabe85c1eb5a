/*
 * Flattens one result and the entrant behind it into a single object: several placing values,
 * performance held as strings next to numeric wind, score and reaction time, and the entrant's
 * bib, name, club and personal and seasonal bests. Nullable members may hold no value. Value-type
 * members such as Bib, Track and Ean always carry one and default to zero when unset.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using System;
using System.Collections.Generic;

namespace PritaRel.Application.Services.ResultService.Models
{
    public class ResultDto
    {
        public int Id { get; set; }

        public int? Order { get; set; }

        public int? OrderAdvance { get; set; }

        public int? OrderInternal { get; set; }

        public int? OrderHelp { get; set; }

        public bool? OrderHelpEquality { get; set; }

        public string BestResult { get; set; }

        public string Handicap { get; set; }

        public string NetResult { get; set; }

        /// <summary>
        /// This is a plain bool, so an unset adjustment reads as false, unlike the nullable
        /// OrderHelpEquality.
        /// </summary>
        public bool HasHandicapAdjustment { get; set; }

        public string BestResultAccurate { get; set; }

        public decimal? BestWind { get; set; }

        public ResultType ResultType { get; set; }

        public decimal? Score { get; set; }

        public string Record { get; set; }

        public decimal? ReactionTime { get; set; }

        public string Qualify { get; set; }

        public string DQRule { get; set; }

        public string RegularTrialValue { get; set; }

        public decimal? RegularTrialWind { get; set; }

        public DateTime? ResultDate { get; set; }

        public int DisciplineId { get; set; }

        public int Track { get; set; }

        public string Team { get; set; }

        public bool OutOfCompetition { get; set; }

        public int Bib { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public DateTime? BirthDate { get; set; }

        public long Ean { get; set; }

        public bool IsHost { get; set; }

        public bool Foreigner { get; set; }

        public bool IsRegistered { get; set; }

        public bool IsRelay { get; set; }

        /// <summary>
        /// Member entries use the registration service model and stand apart from the single
        /// FirstName and LastName fields.
        /// </summary>
        public IEnumerable<RegistrationMemberDto> RegistrationMembers { get; set; }

        public string RelayTeamLabel { get; set; }

        public string PersonalBest { get; set; }

        public string SeasonalBest { get; set; }
    }
}
