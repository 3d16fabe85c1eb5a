namespace PritaRel.Application.Services.StatisticalService.Models
{
    /// <summary>
    /// Holds information about order count for a club.
    /// </summary>
    public class OrderCountsByClubOutput
    {
        /// <summary>
        /// Title and abbreviation identify the club that the order counts belong to.
        /// </summary>
        public string ClubTitle { get; set; }

        public string ClubAbbreviation { get; set; }

        /// <summary>
        /// Array containing information at which index is a order-count located by club.
        /// </summary>
        public int[] OrderCounts { get; set; }
    }
}
