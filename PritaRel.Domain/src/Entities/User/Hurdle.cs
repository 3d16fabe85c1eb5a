using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Hurdle height for a discipline class, category and season type.
    /// </summary>
    public class Hurdle : IEntity
    {
        public int Id { get; set; }
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public SeasonType SeasonType { get; set; }
        public int Height { get; set; }
    }
}
