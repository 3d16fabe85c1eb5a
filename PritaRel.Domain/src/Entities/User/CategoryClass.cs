using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Age/sex category from the catalogue; the Id is given by the catalogue, not generated.
    /// </summary>
    public class CategoryClass : IEntity
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string DescriptionEn { get; set; }
        public string ShortDescription { get; set; }
        public string ShortDescriptionEn { get; set; }
        public Sex Sex { get; set; }
        public ICollection<Discipline> Disciplines { get; set; }
        public ICollection<ScoreConfiguration> ScoreConfigurations { get; set; }
        public ICollection<TotalScoreCategoryGroupCategoryClass> TotalScoreCategoryGroups { get; set; }
    }
}
