using PritaRel.Domain.Interfaces.Database;
using DateTime = global::System.DateTime;

namespace PritaRel.Domain.Entities.System
{
    /// <summary>
    /// Export state of one race: first export time (Toc), last export time (Tom) and the hash of
    /// the last exported data.
    /// </summary>
    public class ExportMetadata : IEntity
    {
        public int Id { get; set; }
        public int RaceId { get; set; }
        public DateTime Toc { get; set; }
        public DateTime Tom { get; set; }
        public string LastUpdateHash { get; set; }
    }
}
