using System;
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// An athlete found in the search index, with the club it belongs to.
    /// </summary>
    public class AthleteSearchResult
    {
        public int Id { get; set; }
        public long Ean { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int ClubId { get; set; }
        public string ClubAbbreviation { get; set; }
        public string ClubTitle { get; set; }
        public DateTime? BirthDate { get; set; }
        public Sex Sex { get; set; }
        /// <summary>
        /// The athlete comes from the federation database.
        /// </summary>
        public bool IsRegistered { get; set; }
        public bool TransferDeleted { get; set; }
    }

    /// <summary>
    /// Narrows an athlete search to the athletes of a club and the guests it hosts; applies only
    /// when both values are given.
    /// </summary>
    public class AthleteIndexSearchParameters
    {
        public int? ClubId { get; set; }
        public int? ClubNumberHost { get; set; }
    }
}
