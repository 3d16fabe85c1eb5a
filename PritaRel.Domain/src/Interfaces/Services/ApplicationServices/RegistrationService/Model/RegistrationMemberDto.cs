/*
 * Carries one member of a registration in flat form. Participant, personal and club fields sit
 * side by side, with no links to entities.
 */
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model
{
    /// <summary>
    /// One participant of a registration; for a relay, Order is the running order.
    /// </summary>
    public class RegistrationMemberDto
    {
        public int ParticipantId { get; set; }

        /// <summary>
        /// Follows RegistrationParticipant.Order: 0 for a single entry, and the leg number (1, 2,
        /// ...) in a relay.
        /// </summary>
        public int Order { get; set; }

        public int Bib { get; set; }

        public long Ean { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public System.DateTime? BirthDate { get; set; }

        public Sex Sex { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public bool IsGuest { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        /// <summary>
        /// As in AthleteDto, IsRegistered marks a person of the federation database, and IsGuest is
        /// a separate flag.
        /// </summary>
        public bool IsRegistered { get; set; }
    }
}
