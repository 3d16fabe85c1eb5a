/*
 * One row of a total-score table: a team or club with its category, its summed score and its
 * position.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

namespace PritaRel.Application.Score
{
    public class TotalScore
    {
        public int? CategoryClassId { get; set; }

        public int? CategoryTeamGroupId { get; set; }

        public string CategoryClassDescription { get; set; }

        public string Team { get; set; }

        public string ClubAbbreviation { get; set; }

        public string ClubTitle { get; set; }

        public string ClubCountry { get; set; }

        /// <summary>
        /// Nullable, so a row can exist without any computed score.
        /// </summary>
        public decimal? Score { get; set; }

        /// <summary>
        /// Position within the table.
        /// </summary>
        public int Order { get; set; }
    }
}
