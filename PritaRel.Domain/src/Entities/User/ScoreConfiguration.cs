using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Score scale of a race for one category; Value holds the scale as text.
    /// </summary>
    public class ScoreConfiguration : IEntity
    {
        public int Id { get; set; }
        public int RaceId { get; set; }
        public Race Race { get; set; }
        public int CategoryClassId { get; set; }
        public CategoryClass CategoryClass { get; set; }
        public string Value { get; set; }
    }
}
