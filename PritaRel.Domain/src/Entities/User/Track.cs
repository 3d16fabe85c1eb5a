using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Lane of the stadium, straight or curved, in the order lanes are filled.
    /// </summary>
    public class Track : IEntity
    {
        public int Id { get; set; }
        public int ApplicationSettingsId { get; set; }
        public ApplicationSettings ApplicationSettings { get; set; }
        public TrackType TrackType { get; set; }
        public int TrackNumber { get; set; }
        public int Order { get; set; }
    }
}
