/*
 * Lists the score resolvers that can be chosen, and reads or changes the one the active race uses.
 * Resolver instances come from an Autofac keyed index and are used only to read their
 * ScoreResolverDescription attribute as display text. The chosen type is stored on the active
 * race's RaceSetting and saved through the user entity repository.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using Autofac.Features.Indexed;
using System.Threading.Tasks;
using PritaRel.Application.Score.Models;
using PritaRel.Domain.Score;

namespace PritaRel.Application.Score
{
    /// <summary>
    /// Provides methods for accessing score resolver configuration.
    /// </summary>
    internal class ScoreResolverSettingsService : IScoreResolverSettingsService, IApplicationService
    {
        private readonly IIndex<ScoreResolverType, IScoreResolver> _scoreResolvers;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IUserEntityRepository _userEntityRepository;

        public ScoreResolverSettingsService(IIndex<ScoreResolverType, IScoreResolver> scoreResolvers, IActiveRaceService activeRaceService, IUserEntityRepository userEntityRepository)
        {
            _scoreResolvers = scoreResolvers;
            _activeRaceService = activeRaceService;
            _userEntityRepository = userEntityRepository;
        }

        /// <inheritdoc />
        public IEnumerable<ScoreResolverInfo> GetAvailableScoreResolvers()
        {
            // ToArray runs the lazy enumeration straight away, so each call resolves all four
            // resolvers from the index and reads their attributes.
            return EnumerateResolvers().ToArray();
        }

        /// <inheritdoc />
        public async Task<ScoreResolverType> GetCurrentScoreResolverAsync()
        {
            var activeRace = await _activeRaceService.GetActiveRaceAsync();
            return activeRace.RaceSetting.ScoreResolverType;
        }

        /// <inheritdoc />
        public async Task SetCurrentScoreResolverAsync(ScoreResolverType scoreResolverType)
        {
            var activeRace = await _activeRaceService.GetActiveRaceAsync();
            // The type is set on the loaded race object before SaveChangesAsync, which is the call
            // that writes it, so the two steps must stay in this order.
            activeRace.RaceSetting.ScoreResolverType = scoreResolverType;
            await _userEntityRepository.SaveChangesAsync();
        }

        private IEnumerable<ScoreResolverInfo> EnumerateResolvers()
        {
            // The list is fixed, so a resolver type not named here is never offered, even if it is
            // registered in the index.
            var types = new[]
            {
                ScoreResolverType.CombinedEvents,
                ScoreResolverType.SlovakChildCompetitions,
                ScoreResolverType.ParticipantCountsAscending,
                ScoreResolverType.ParticipantCountsDescending,
            };
            return types.Select(type => new ScoreResolverInfo
            {
                ResolverType = type,
                Description = GetResolverDescription(type),
            });
        }

        private string GetResolverDescription(ScoreResolverType type)
        {
            // A resolver class without the attribute gives a null description rather than an
            // error.
            return _scoreResolvers[type].GetType().GetCustomAttribute<ScoreResolverDescriptionAttribute>()?.Description;
        }
    }
}
