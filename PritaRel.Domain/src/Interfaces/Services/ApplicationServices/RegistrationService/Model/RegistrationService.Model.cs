/*
 * Transfer shapes for registrations. There is input for registering an athlete by id and input for
 * an athlete given by name, sex, birth date, country and club. There is also output listing the
 * created registrations with a participant count, a flattened read model with optional relay
 * members, a variant with a group position, and a list filter.
 */
using System.Collections.Generic;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Models;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model
{
    public class CreateRegistrationInput
    {
        public int AthleteId { get; set; }

        public bool IsGuest { get; set; }

        /// <summary>
        /// Bib and Track are plain ints here, so creation always supplies a value, zero when unset.
        /// RegistrationDto holds them as nullable, so a registration that is read back may lack
        /// either.
        /// </summary>
        public int Bib { get; set; }

        public int Track { get; set; }

        /// <summary>
        /// Performances are kept as text, not as parsed numbers.
        /// </summary>
        public string SeasonBest { get; set; }

        public string PersonalBest { get; set; }

        public string Handicap { get; set; }

        public string Team { get; set; }

        public bool OutOfCompetition { get; set; }

        public string RelayTeamLabel { get; set; } // zadává se společně pro celou štafetu (asi zbytečné atributy u ostatních registrací)

        public ResultImport Result { get; set; }
    }

    public class CreateRegistrationsOutput
    {
        public IEnumerable<RegistrationDto> CreatedRegistrations { get; set; }
        public int CreatedParticipantsCount { get; set; }
    }

    public class CreateUnregisteredAthleteRegistrationInput
    {
        /// <summary>
        /// Optional here, unlike CreateRegistrationInput, where Bib is a required int.
        /// </summary>
        public int? Bib { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Sex Sex { get; set; }

        public System.DateTime? BirthDate { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// The club is given either as an id or by abbreviation and title; all three are optional.
        /// </summary>
        public int? ClubId { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }
    }

    public class RegistrationDto
    {
        public int Id { get; set; }

        public int DisciplineId { get; set; }

        public int? Track { get; set; }

        public string SeasonBest { get; set; }

        public string PersonalBest { get; set; }

        public string Handicap { get; set; }

        public string Team { get; set; }

        public bool OutOfCompetition { get; set; }

        /// <summary>
        /// Each registration points to one participant, whose personal and club data are copied
        /// into the fields below.
        /// </summary>
        public int ParticipantId { get; set; }

        public int? Bib { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public System.DateTime? BirthDate { get; set; }

        public Sex Sex { get; set; }

        public string Country { get; set; }

        public bool IsGuest { get; set; }

        /// <summary>
        /// A separate flag from Country; nothing here derives one from the other.
        /// </summary>
        public bool Foreigner { get; set; }

        public bool IsRegistered { get; set; }

        public bool IsMasterDisciplineMember { get; set; }

        public bool IsRelay { get; set; }

        /// <summary>
        /// Members of a relay registration, set by whoever builds the DTO alongside IsRelay.
        /// </summary>
        public IEnumerable<RegistrationMemberDto> RegistrationMembers { get; set; }

        public string RelayTeamLabel { get; set; }
    }

    /// <summary>
    /// Adds a position within a group to the registration read model.
    /// </summary>
    public class RegistrationGroupDto : RegistrationDto
    {
        public int GroupOrder { get; set; }
    }

    public class RegistrationsFilter
    {
        public bool OnlyUnregisteredParticipants { get; set; }

        public string SearchText { get; set; }
    }
}
