using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.Services.ApplicationSettingsService.Models
{
    /// <summary>
    /// The same shape is used to read tracks and to update them. Only Order is taken on update.
    /// </summary>
    public class TrackDto
    {
        /// <summary>
        /// Picks the track that UpdateTrackAsync loads and changes.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        ///     Track or Pole.
        /// </summary>
        public TrackType TrackType { get; set; }

        /// <summary>
        ///     Relative position number.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        ///     Absolute track number. (Not an id or a reference to id. It is and independent number.)
        /// </summary>
        public int TrackNumber { get; set; }
    }
}
