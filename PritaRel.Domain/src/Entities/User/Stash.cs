using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Key/value store for small values kept by the application.
    /// </summary>
    public class Stash : IEntity
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
