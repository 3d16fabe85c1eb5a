/*
 * Holds one athlete record as plain settable properties with no behaviour of its own. It is the
 * many side of Club: Club.Athletes lists the athletes whose Club points back to it.
 */
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Database;
using System;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Athlete of the federation database, linked to its club by (ClubId, ClubSeason, ClubNumber).
    /// </summary>
    public class Athlete : IEntity
    {
        public int Id { get; set; }
        public int? ExternalDatabaseId { get; set; }
        public long Ean { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// Left unset, Sex is Unknown (0), the value the Sex enum also uses for categories open to
        /// both sexes.
        /// </summary>
        public Sex Sex { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public bool Foreigner { get; set; }
        public bool TransferDeleted { get; set; }
        /// <summary>
        /// ClubSeason and ClubNumber mirror Club.Season and Club.Number of the club with this
        /// ClubId, so all three must change together when an athlete moves club.
        /// </summary>
        public int ClubId { get; set; }
        public int ClubSeason { get; set; }
        public int ClubNumber { get; set; }
        public int? ClubNumberHost { get; set; }
        public Club Club { get; set; }
    }
}
