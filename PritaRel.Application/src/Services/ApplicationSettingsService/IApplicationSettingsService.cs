namespace PritaRel.Application.Services.ApplicationSettingsService
{
    using PritaRel.Application.Services.ApplicationSettingsService.Models;
    using PritaRel.Domain.Entities.User;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for the app settings of the meet and the track counts per discipline
    /// type.
    /// </summary>
    public interface IApplicationSettingsService : IApplicationService
    {
        /// <summary>
        /// Vrati aktualni nastaveni aplikace
        /// </summary>
        Task<ApplicationSettingsDto> GetApplicationSettingsAsync();

        /// <summary>
        /// Vrati seznam drah pro zvolene disciplinu.
        /// </summary>
        Task<IEnumerable<TrackDto>> GetTracksAsync(TrackType trackType);

        /// <summary>
        /// Vrati pocet drah pro disciplinu.
        /// </summary>
        /// <param name="trackType">Pokud je disciplina default, pak se vracejí nastavení podle hodnoty IsRunningTrack</param>
        Task<int> GetTracksCountAsync(TrackType trackType);

        /// <summary>
        /// Zmeni pocet drah pro disciplinu
        /// </summary>
        Task ChangeTrackCountAsync(int newCount, TrackType trackType);

        /// <summary>
        /// Aktualizuje nastaveni aplikace
        /// </summary>
        Task UpdateApplicationSettingsAsync(ApplicationSettingsUpdateDto applicationSettings);

        /// <summary>
        /// Aktualizuje nastaveni drahy pro disciplinu
        /// </summary>
        Task UpdateTrackAsync(TrackDto track);

        /// <summary>
        /// Returns true if [is current season] [the specified season].
        /// </summary>
        /// <returns><c>true</c> if [is current season] [the specified season]; otherwise, <c>false</c>.</returns>
        Task<bool> HasCurrentSeasonAsync();
    }
}
