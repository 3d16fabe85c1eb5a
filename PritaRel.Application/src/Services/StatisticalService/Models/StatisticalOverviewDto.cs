/*
 * Shapes a statistical summary: counts of participants and of starts split by sex, counts of
 * disciplines split into male, female and mixed, and per-category counts that give each category's
 * id, description and total.
 */
using System.Collections.Generic;

namespace PritaRel.Application.Services.StatisticalService.Models
{
    public class ParticipantsCount
    {
        public int Males { get; set; }
        public int Females { get; set; }
    }

    public class DisciplinesCount
    {
        public int Males { get; set; }
        public int Females { get; set; }
        public int Mixed { get; set; }
    }

    public class CountByCategory
    {
        public string CategoryDescription { get; set; }

        public int CategoryId { get; set; }

        public int Count { get; set; }
    }

    public class StatisticalOverviewDto
    {
        public ParticipantsCount ParticipantsCount { get; set; }

        /// <summary>
        /// Starts reuse the ParticipantsCount shape, so they are likewise split only into males and
        /// females.
        /// </summary>
        public ParticipantsCount StartsCount { get; set; }

        public DisciplinesCount DisciplinesCount { get; set; }

        public IEnumerable<CountByCategory> ParticipantsByCategoryCount { get; set; }

        public IEnumerable<CountByCategory> StartsByCategoryCount { get; set; }
    }
}
