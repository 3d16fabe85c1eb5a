/*
 * Declares access to the ApplicationSettings entity and to its tracks, filtered by a TrackType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IApplicationSettingsDomainService : IDomainService
    {
        Task<ApplicationSettings> GetApplicationSettingsAsync();

        /// <summary>
        /// The settings are named by an int id, so a caller passes an id alongside the track type.
        /// </summary>
        Task<IEnumerable<Track>> GetTracksAsync(int applicationSettingsId, TrackType trackType);
    }
}
