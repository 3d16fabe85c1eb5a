/*
 * Flat row of settable properties for result reports, with no behavior. It holds one result's
 * rank, marks, wind, score, record, reaction time and qualification, the discipline and
 * participant it belongs to, and up to twenty trial slots with matching wind slots.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using MediatR;
using System;

namespace PritaRel.Application.Models.Reporting
{
    public class ReportResultDto
    {
        public int Id { get; set; }

        /// <summary>
        /// Order, OrderInternal and OrderHelp are nullable ints, so each rank may be absent
        /// independently of the others.
        /// </summary>
        public int? Order { get; set; }

        public int? OrderInternal { get; set; }

        public int? OrderHelp { get; set; }

        /// <summary>
        /// Nullable bool, so it has three states: true, false or not set.
        /// </summary>
        public bool? OrderHelpEquality { get; set; }        

        /// <summary>
        /// BestResult and NetResult are strings, while BestWind, Score and ReactionTime are
        /// nullable decimals; ReactionTimeFormatted holds the reaction time as text beside its
        /// numeric value.
        /// </summary>
        public string BestResult { get; set; }

        public string NetResult { get; set; }        

        public decimal? BestWind { get; set; }

        /// <summary>
        /// Written with its full namespace, which pins it to the Domain.Entities.User type even
        /// though Domain.Enums is also imported.
        /// </summary>
        public PritaRel.Domain.Entities.User.ResultType ResultType { get; set; }

        public decimal? Score { get; set; }

        public string Record { get; set; }

        public decimal? ReactionTime { get; set; }

        public string ReactionTimeFormatted { get; set; }

        public string Qualify { get; set; }

        public string DQRule { get; set; }

        /// <summary>
        /// DisciplineClassId and DisciplineCategoryClassId identify the class and the category; the
        /// Description and ShortDescription pairs beside them carry their display text.
        /// </summary>
        public int DisciplineClassId { get; set; }

        public DateTime DisciplineStart { get; set; }

        public string DisciplineClassDescription { get; set; }

        public string DisciplineClassShortDescription { get; set; }

        public DisciplineType DisciplineClassDisciplineType { get; set; }

        public int DisciplineCategoryClassId { get; set; }

        public string DisciplineCategoryClassDescription { get; set; }

        public string DisciplineCategoryClassShortDescription { get; set; }

        public string DisciplinePhaseClassDescription { get; set; }

        public string DisciplinePhaseOrder { get; set; }

        /// <summary>
        /// Nullable, so a discipline may carry no wind value; DisciplineIsOfficialResults is a
        /// plain bool and always has a value.
        /// </summary>
        public decimal? DisciplineWind { get; set; }

        public bool DisciplineIsOfficialResults { get; set; }

        public string DisciplineNoteResult { get; set; }

        public int DisciplineId { get; set; }

        public int ParticipantId { get; set; }

        public int Track { get; set; }

        public string Team { get; set; }

        public bool OutOfCompetition { get; set; }

        public bool IsRelay { get; set; }

        public string RelayMembers { get; set; }

        public string RelayTeamLabel { get; set; }

        public int Bib { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime? BirthDate { get; set; }

        public string Country { get; set; }

        public bool IsHost { get; set; }

        public bool Foreigner { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        /// <summary>
        /// Trial1 to Trial20 are fixed columns rather than a collection, so a row holds at most
        /// twenty trials, and any slot not set stays null.
        /// </summary>
        public string Trial1 { get; set; }

        public string Trial2 { get; set; }

        public string Trial3 { get; set; }

        public string Trial4 { get; set; }

        public string Trial5 { get; set; }

        public string Trial6 { get; set; }

        public string Trial7 { get; set; }

        public string Trial8 { get; set; }

        public string Trial9 { get; set; }

        public string Trial10 { get; set; }

        public string Trial11 { get; set; }

        public string Trial12 { get; set; }

        public string Trial13 { get; set; }

        public string Trial14 { get; set; }

        public string Trial15 { get; set; }

        public string Trial16 { get; set; }

        public string Trial17 { get; set; }

        public string Trial18 { get; set; }

        public string Trial19 { get; set; }

        public string Trial20 { get; set; }

        /// <summary>
        /// Wind1 to Wind20 are nullable decimals numbered like the trial columns, so each trial
        /// slot has a wind slot of the same number, and that wind slot may be empty.
        /// </summary>
        public decimal? Wind1 { get; set; }

        public decimal? Wind2 { get; set; }

        public decimal? Wind3 { get; set; }

        public decimal? Wind4 { get; set; }

        public decimal? Wind5 { get; set; }

        public decimal? Wind6 { get; set; }

        public decimal? Wind7 { get; set; }

        public decimal? Wind8 { get; set; }

        public decimal? Wind9 { get; set; }

        public decimal? Wind10 { get; set; }

        public decimal? Wind11 { get; set; }

        public decimal? Wind12 { get; set; }

        public decimal? Wind13 { get; set; }

        public decimal? Wind14 { get; set; }

        public decimal? Wind15 { get; set; }

        public decimal? Wind16 { get; set; }

        public decimal? Wind17 { get; set; }

        public decimal? Wind18 { get; set; }

        public decimal? Wind19 { get; set; }

        public decimal? Wind20 { get; set; }
    }
}
