/*
 * Join row linking a total score group to one category. It has no Id, so it is not an IEntity.
 */
namespace PritaRel.Domain.Entities.User
{
    public class TotalScoreCategoryGroupCategoryClass
    {
        public int TotalScoreCategoryGroupId { get; set; }
        public TotalScoreCategoryGroup TotalScoreCategoryGroup { get; set; }
        public int CategoryClassId { get; set; }
        public CategoryClass CategoryClass { get; set; }
    }
}
