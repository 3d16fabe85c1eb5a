/*
 * Reads and updates the single application settings record and the tracks that belong to it. The
 * record itself comes from the domain service. Tracks are queried by settings id and TrackType and
 * written through the user repository. Counting, listing and resizing all filter by track type, so
 * resizing one type leaves tracks of the other type untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Services.ApplicationSettingsService.Models;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using AutoMapper;

namespace PritaRel.Application.Services.ApplicationSettingsService
{
    internal class ApplicationSettingsService : IApplicationSettingsService, IApplicationService
    {
        private readonly IApplicationSettingsDomainService _applicationSettingsDomainService;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IMapper _mapper;

        public ApplicationSettingsService (
            IApplicationSettingsDomainService applicationSettingsDomainService,
            IUserEntityRepository userEntityRepository,
            IMapper mapper)
        {
            _applicationSettingsDomainService = applicationSettingsDomainService;
            _userEntityRepository = userEntityRepository;
            _mapper = mapper;
        }

        /// <inheritdoc />
        public async Task<ApplicationSettingsDto> GetApplicationSettingsAsync ()
        {
            ApplicationSettings applicationSettings = await _applicationSettingsDomainService.GetApplicationSettingsAsync();
            return _mapper.Map<ApplicationSettingsDto>(applicationSettings);
        }

        /// <inheritdoc />
        public async Task<IEnumerable<TrackDto>> GetTracksAsync (TrackType trackType)
        {
            ApplicationSettingsDto settings = await GetApplicationSettingsAsync();
            // Compares both enums as ints, so the filter depends only on their underlying values.
            // Results come back sorted by TrackNumber.
            var tracks = _userEntityRepository.Query<Track>(x => x.ApplicationSettingsId == settings.Id && (int) x.TrackType == (int) trackType)
                .OrderBy(x => x.TrackNumber).AsQueryable();
            // Mapping the query to the DTO list runs it.
            return _mapper.Map<IEnumerable<TrackDto>>(tracks);
        }

        /// <inheritdoc />
        public async Task<int> GetTracksCountAsync (TrackType trackType)
        {
            ApplicationSettingsDto settings = await GetApplicationSettingsAsync();
            return await _userEntityRepository.CountAsync<Track>(x => x.ApplicationSettingsId == settings.Id && (int) x.TrackType == (int) trackType);
        }

        /// <inheritdoc />
        public async Task ChangeTrackCountAsync (int newCount, TrackType trackType)
        {
            ApplicationSettingsDto settings = await GetApplicationSettingsAsync();
            // Materialized once so that the count and Skip below work on the same snapshot.
            var tracks = (await _applicationSettingsDomainService.GetTracksAsync(settings.Id, trackType)).ToArray();
            int currentCount = tracks.Count();
            if (newCount < currentCount)
            {
                // Removes the tracks after the first newCount, in the order the domain service
                // returned them. For example, with 8 tracks and newCount 6, the last two returned
                // are deleted.
                IEnumerable<Track> tracksToDelete = tracks.Skip(newCount);
                _userEntityRepository.RemoveRange(tracksToDelete);
                await _userEntityRepository.SaveChangesAsync();
                return;
            }

            // When the count is unchanged, nothing is written.
            if (newCount > currentCount)
            {
                int countChange = newCount - currentCount;
                // New numbers continue from the current count, not from the highest existing
                // TrackNumber. For example, with 6 tracks and newCount 8, countChange is 2 and the
                // new tracks are numbered 7 and 8, each with Order 0.
                int firstTrackNumber = currentCount;
                var tracksToAdd = new List<Track>();
                for (var i = 1; i <= countChange; i++)
                {
                    tracksToAdd.Add(new Track
                    {
                        ApplicationSettingsId = settings.Id,
                        TrackType = trackType,
                        TrackNumber = firstTrackNumber + i,
                        Order = 0
                    });
                }

                await _userEntityRepository.CreateRangeAsync(tracksToAdd);
                await _userEntityRepository.SaveChangesAsync();
            }
        }

        /// <inheritdoc />
        public async Task UpdateApplicationSettingsAsync (ApplicationSettingsUpdateDto applicationSettings)
        {
            ApplicationSettings settings = await _applicationSettingsDomainService.GetApplicationSettingsAsync();
            // Overwrites every mapped field of the tracked entity, including a null
            // LastAthletesImport, and then saves it.
            _mapper.Map(applicationSettings, settings);
            await _userEntityRepository.SaveChangesAsync();
        }

        /// <inheritdoc />
        public async Task UpdateTrackAsync (TrackDto track)
        {
            Track settingsTrack = await _userEntityRepository.GetAsync<Track>(track.Id);
            // Only Order is copied. TrackType and TrackNumber in the DTO are ignored.
            settingsTrack.Order = track.Order;
            await _userEntityRepository.SaveChangesAsync();
        }

        /// <inheritdoc />
        public async Task<bool> HasCurrentSeasonAsync ()
        {
            ApplicationSettings applicationSettings = await _applicationSettingsDomainService.GetApplicationSettingsAsync();
            // True only when the stored season equals the current year on the server's local
            // clock.
            return applicationSettings.Season == System.DateTime.Now.Year;
        }
    }
}
