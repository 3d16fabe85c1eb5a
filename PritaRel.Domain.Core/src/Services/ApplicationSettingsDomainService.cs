/*
 * Loads the application settings through the user entity repository, creating and saving a default
 * row when none is found, and lists the tracks of a settings row filtered by track type and
 * ordered by track number. GetApplicationSettingsAsync falls back to CreateEmptySettingsAsync,
 * which checks for an existing row again before inserting.
 */
using System;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Domain.Core.Services
{
    internal class ApplicationSettingsDomainService : IApplicationSettingsDomainService
    {
        /// <summary>
        /// The only data access dependency; it serves both settings and tracks.
        /// </summary>
        private readonly IUserEntityRepository _userEntityRepository;

        /// <summary>
        /// ctor
        /// </summary>
        public ApplicationSettingsDomainService(IUserEntityRepository userEntityRepository)
        {
            _userEntityRepository = userEntityRepository;
        }

        /// <inheritdoc />
        public async Task<ApplicationSettings> GetApplicationSettingsAsync()
        {
            // Settings are treated as a single row: the first one found is used.
            var applicationSettings = await _userEntityRepository.FirstOrDefaultAsync<ApplicationSettings>();

            // A null result means no settings row exists yet, so defaults are created.
            if (applicationSettings == null)
                applicationSettings = await CreateEmptySettingsAsync();

            return applicationSettings;
        }

        private async Task<ApplicationSettings> CreateEmptySettingsAsync()
        {
            // Check again before creating, in case another caller inserted settings after the
            // first lookup, to avoid adding a second row.
            if (await _userEntityRepository.AnyAsync<ApplicationSettings>())
                return await _userEntityRepository.FirstAsync<ApplicationSettings>();

            // Defaults: Season is the current year of the local clock, no camera type, and sorting
            // out of competition is allowed.
            var applicationSettings = new ApplicationSettings()
            {
                Season = DateTime.Now.Year,
                CameraType = CameraType.None,
                AllowSortOutOfCompetition = true
            };
            // The new row is saved before it is returned, so a later lookup finds it.
            await _userEntityRepository.CreateAsync(applicationSettings);
            await _userEntityRepository.SaveChangesAsync();
            return applicationSettings;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Track>> GetTracksAsync(int applicationSettingsId, TrackType trackType) =>
            await _userEntityRepository.QueryAsync<Track>(x => x.ApplicationSettingsId == applicationSettingsId && x.TrackType == trackType, orderBy: x => x.OrderBy(o => o.TrackNumber));
    }
}
