using System;
using System.Collections.Generic;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// A race with its disciplines, registrations and results as exchanged with the federation
    /// database: downloaded for import, and uploaded when registrations and results are exported.
    /// </summary>
    public class RaceImport
    {
        /// <summary>
        /// The race's id in the federation database.
        /// </summary>
        public int? ExternalDatabaseId { get; set; }

        public string ResultsProcessedBy { get; set; }
        public string ResultsProcessedByPhoneNumber { get; set; }
        public string RaceDirector { get; set; }
        public string ChiefReferee { get; set; }

        /// <summary>
        /// Ids of the certified devices in the federation database.
        /// </summary>
        public int? CertifiedCamera { get; set; }
        public int? CertifiedWindspeedRuns { get; set; }
        public int? CertifiedWindspeedJumps { get; set; }

        public IEnumerable<DisciplineImport> Disciplines { get; set; }
    }

    /// <summary>
    /// A discipline of an imported race. Id and MasterDisciplineId are ids of the source and only
    /// tie combined event members to their master within one import.
    /// </summary>
    public class DisciplineImport
    {
        public int Id { get; set; }
        public int? MasterDisciplineId { get; set; }
        public Guid Guid { get; set; }
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int PhaseClassId { get; set; }
        public string PhaseOrder { get; set; }
        public string NoteResult { get; set; }
        public decimal? Wind { get; set; }
        public int Day { get; set; }
        public DateTime Start { get; set; }
        public PoleVaultDeclarationImport PoleVaultDeclaration { get; set; }
        public IEnumerable<RegistrationImport> Registrations { get; set; }
    }

    /// <summary>
    /// A registration of an imported discipline; a relay has its members in running order.
    /// </summary>
    public class RegistrationImport
    {
        public int Track { get; set; }
        public string SeasonBest { get; set; }
        public string PersonalBest { get; set; }
        public string Team { get; set; }
        public bool OutOfCompetition { get; set; }
        public string RelayTeamLabel { get; set; }
        public ResultImport Result { get; set; }
        public IEnumerable<ParticipantImport> Participants { get; set; }
    }

    /// <summary>
    /// An athlete entered in a registration. Athletes of the federation database are given by
    /// ExternalDatabaseId; others by name, birth date and club.
    /// </summary>
    public class ParticipantImport
    {
        public int? ExternalDatabaseId { get; set; }
        public long Ean { get; set; }
        public int Bib { get; set; }
        public bool IsHost { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public Sex Sex { get; set; }
        public string Country { get; set; }
        public bool Foreigner { get; set; }
        public string ClubAbbreviation { get; set; }
        public string ClubTitle { get; set; }
    }

    /// <summary>
    /// A result as text: BestResult is written as the discipline shows it (time or distance) and
    /// Qualify is the qualification mark.
    /// </summary>
    public class ResultImport
    {
        public ResultType ResultType { get; set; }
        public string BestResult { get; set; }
        public bool WithCamera { get; set; }
        public decimal? BestWind { get; set; }
        public decimal? ReactionTime { get; set; }
        public int? Order { get; set; }
        public int? OrderInternal { get; set; }
        /// <summary>
        /// Set on export for a valid result that shares its order with another one.
        /// </summary>
        public bool OrderHelpEquality { get; set; }
        public decimal? Score { get; set; }
        public string Record { get; set; }
        public string Qualify { get; set; }
        public string DQRule { get; set; }
        public DateTime? Date { get; set; }
        public IEnumerable<TrialImport> Trials { get; set; }
    }

    /// <summary>
    /// One attempt of an imported result.
    /// </summary>
    public class TrialImport
    {
        public int Number { get; set; }
        public string Value { get; set; }
        public decimal? Wind { get; set; }
    }

    /// <summary>
    /// The bar heights declared for a pole vault or high jump discipline.
    /// </summary>
    public class PoleVaultDeclarationImport
    {
        public decimal Height1 { get; set; }
        public decimal Height2 { get; set; }
        public decimal Height3 { get; set; }
        public decimal Height4 { get; set; }
        public decimal Height5 { get; set; }
        public decimal Height6 { get; set; }
        public decimal Height7 { get; set; }
        public decimal Height8 { get; set; }
        public decimal Height9 { get; set; }
        public decimal Height10 { get; set; }
        public decimal Height11 { get; set; }
        public decimal Height12 { get; set; }
        public decimal Height13 { get; set; }
        public decimal Height14 { get; set; }
        public decimal Height15 { get; set; }
        public decimal Height16 { get; set; }
        public decimal Height17 { get; set; }
        public decimal Height18 { get; set; }
        public decimal Height19 { get; set; }
        public decimal Height20 { get; set; }
    }
}
