using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Group of categories whose scores are totalled together in a race.
    /// </summary>
    public class TotalScoreCategoryGroup : IEntity
    {
        public int Id { get; set; }
        public int RaceId { get; set; }
        public Race Race { get; set; }
        public ICollection<TotalScoreCategoryGroupCategoryClass> CategoryClasses { get; set; }
    }
}
