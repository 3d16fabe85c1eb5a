/*
 * Controls which race is the active one and exposes that race's settings. Lookups find the race by
 * its IsActive flag and throw ActiveRaceUndefinedException when none is set. Switching the active
 * race clears every active flag, sets the new one, saves, turns off automatic result sending and
 * then broadcasts a SignalR message to all clients. The race-setting methods always work on the
 * active race.
 */
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Hubs;
using PritaRel.Application.Services.ApplicationSettingsService.Models;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using AutoMapper;

namespace PritaRel.Application.Services.ActiveRaceService
{
    internal class ActiveRaceService : IActiveRaceService, IApplicationService
    {
        /// <summary>
        /// Injected twice as the same interface: this field handles race lookup and activation,
        /// while the second one saves race-setting updates.
        /// </summary>
        private readonly IUserEntityRepository _repository;
        private readonly IAutoSendResultsService _autoSendResultsService;
        private readonly IHubContext<ActiveRaceChangedHub> _activeRaceChangedHubContext;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IMapper _mapper;

        public ActiveRaceService (
            IUserEntityRepository repository,
            IAutoSendResultsService autoSendResultsService,
            IHubContext<ActiveRaceChangedHub> activeRaceChangedHubContext,
            IUserEntityRepository userEntityRepository,
            IMapper mapper)
        {
            _repository = repository;
            _autoSendResultsService = autoSendResultsService;
            _activeRaceChangedHubContext = activeRaceChangedHubContext;
            _userEntityRepository = userEntityRepository;
            _mapper = mapper;
        }

        /// <inheritdoc />
        public Task<bool> HasActiveRaceAsync () => _repository.AnyAsync<Race>(x => x.IsActive);

        /// <inheritdoc />
        public async Task<Race> GetActiveRaceAsync ()
        {
            // Loads Disciplines and RaceSetting eagerly so that callers such as
            // GetRaceSettingAsync can use race.RaceSetting straight from the result.
            var race = await _repository.FirstOrDefaultAsync<Race>(x => x.IsActive, x => x
                .Include(i => i.Disciplines)
                .Include(i => i.RaceSetting));
            if (race is null)
            {
                throw new ActiveRaceUndefinedException();
            }

            return race;
        }

        /// <inheritdoc />
        public async Task<Race> GetActiveRaceAsync (System.Func<IQueryable<Race>, IQueryable<Race>> includes)
        {
            // The caller's function shapes the query, for example by adding Include calls, in
            // place of the fixed includes used by the overload above.
            var race = await _repository.FirstOrDefaultAsync(x => x.IsActive, includes);
            if (race is null)
            {
                throw new ActiveRaceUndefinedException();
            }

            return race;
        }

        /// <inheritdoc />
        public async Task<RaceDto> SetActiveRaceAsync (int raceId)
        {
            // Clears every race currently flagged active, not just one, so that after the save the
            // only race flagged active is raceId. If raceId is already active, it is cleared and
            // then set again in the same save.
            var races = await _repository.QueryAsync<Race>(x => x.IsActive);
            foreach (Race activeRace in races)
            {
                activeRace.IsActive = false;
            }

            Race race = await _repository.GetAsync<Race>(raceId);
            race.IsActive = true;
            // One save persists both the cleared flags and the new active flag together.
            await _repository.SaveChangesAsync();
            // Any automatic result sending left over from the previous race is switched off. It is
            // not turned back on here.
            _autoSendResultsService.SetAutoSendResultsEnabled(false);
            // Clients are told only after the save, so when they react and reload, they read the
            // new active race.
            await _activeRaceChangedHubContext.Clients.All.SendAsync(ActiveRaceChangedHub.ActiveRaceChangedMethod);
            return _mapper.Map<RaceDto>(race);
        }

        /// <inheritdoc />
        public Task NotifyActiveRaceRemovedAsync () => _activeRaceChangedHubContext.Clients.All.SendAsync(ActiveRaceChangedHub.ActiveRaceRemovedMethod);

        /// <inheritdoc />
        public async Task<RaceSettingDto> GetRaceSettingAsync ()
        {
            Race race = await GetActiveRaceAsync();
            return _mapper.Map<RaceSettingDto>(race.RaceSetting);
        }

        /// <inheritdoc />
        public async Task UpdateRaceSettingAsync (RaceSettingUpdateDto raceSetting)
        {
            Race race = await GetActiveRaceAsync();
            // Copies the update DTO onto the loaded RaceSetting entity, using the mapping in this
            // folder's MapperProfile, so that the save writes the changes to that existing row.
            _mapper.Map(raceSetting, race.RaceSetting);
            await _userEntityRepository.SaveChangesAsync();
        }
    }
}
