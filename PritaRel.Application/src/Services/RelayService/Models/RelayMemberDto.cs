/*
 * Carries one relay member's personal and club details, tied to a registration and a participant.
 */
using PritaRel.Domain.Enums;
using System;

namespace PritaRel.Application.Services.RelayService.Models
{
    public class RelayMemberDto
    {
        public int RegistrationId { get; set; }

        public int ParticipantId { get; set; }

        public int Bib { get; set; }

        public long Ean { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Nullable, so a member may have no birth date.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        public Sex Sex { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        /// <summary>
        /// Position of this member within the relay.
        /// </summary>
        public int Order { get; set; }
    }
}
