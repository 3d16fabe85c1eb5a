/*
 * Inputs for domain-level registration work. One creates a registration from a loaded Athlete
 * entity rather than an id. The other two name a participant within a registration, either to act
 * on it or to move it to a given Order position.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;

#region Using directives


#endregion

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public class CreateRegistrationFastInput
    {
        public Athlete Athlete { get; set; }
        public bool IsGuest { get; set; }

        public int Bib { get; set; }
        public int Track { get; set; }

        public string SeasonBest { get; set; }
        public string PersonalBest { get; set; }
        public string Handicap { get; set; }

        public string Team { get; set; }
        public bool OutOfCompetition { get; set; }

        public string RelayTeamLabel { get; set; } // zadává se společně pro celou štafetu (asi zbytečné atributy u ostatních registrací)

        public ResultImport Result { get; set; }
    }

    public class RelayMemberInput
    {
        public int RegistrationId { get; set; }

        public int ParticipantId { get; set; }
    }

    public class MoveRelayMemberInput
    {
        public int RegistrationId { get; set; }

        public int ParticipantId { get; set; }

        /// <summary>
        /// An Order value; a registration's participants are sorted by Order when the first or last
        /// one is picked.
        /// </summary>
        public int Order { get; set; }
    }
}
