/*
 * Holds a race participant as settable properties: the personal fields Athlete also has, plus a
 * Bib and an IsHost flag. The club abbreviation, title and country are kept as text on the
 * participant instead of a link to Club, so a later change to a Club row does not reach them.
 */
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Database;
using System;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Athlete taking part in the race, with the club data copied onto it.
    /// </summary>
    public class Participant : IEntity
    {
        public int Id { get; set; }
        public int? ExternalDatabaseId { get; set; }
        public long Ean { get; set; }
        public int Bib { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public Sex Sex { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public bool Foreigner { get; set; }
        public bool IsHost { get; set; }
        public string ClubAbbreviation { get; set; }
        public string ClubTitle { get; set; }
        public string ClubCountry { get; set; }
        /// <summary>
        /// A participant can sit in several registrations. For example, it may have a single entry
        /// with Order 0 and also run a relay leg with Order 2.
        /// </summary>
        public ICollection<RegistrationParticipant> RegistrationParticipants { get; set; }
    }
}
