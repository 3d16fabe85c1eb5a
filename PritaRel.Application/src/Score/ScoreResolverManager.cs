/*
 * Picks the score resolvers for the scoring type set in the application settings. It uses Autofac
 * keyed indexes filled by the score Module. The async getters look up the current type on every
 * call, so a settings change takes effect on the next call without restarting anything.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Extensions;
using PritaRel.Domain.Interfaces;
using JetBrains.Annotations;
using MoreLinq;
using Autofac.Features.Indexed;
using PritaRel.Domain.Score;

namespace PritaRel.Application.Score
{
    /// <inheritdoc />
    [UsedImplicitly]
    internal class ScoreResolverManager : IScoreResolverManager, IApplicationService
    {
        /// <summary>
        /// Key-to-implementation lookups. Indexing with a type that has no registration for that
        /// interface fails at lookup time rather than at construction.
        /// </summary>
        private readonly IIndex<ScoreResolverType, IScoreResolver> _scoreResolvers;
        private readonly IIndex<ScoreResolverType, ITotalScoreResolver> _totalScoreResolvers;
        private readonly IScoreResolverSettingsService _scoreResolverSettingsService;

        public ScoreResolverManager (IIndex<ScoreResolverType, IScoreResolver> scoreResolvers, IIndex<ScoreResolverType, ITotalScoreResolver> totalScoreResolvers, IScoreResolverSettingsService scoreResolverSettingsService)
        {
            _scoreResolvers = scoreResolvers;
            _totalScoreResolvers = totalScoreResolvers;
            _scoreResolverSettingsService = scoreResolverSettingsService;
        }

        public async Task<IScoreResolver> GetScoreResolverAsync ()
        {
            // Reads the setting fresh on every call, so a resolver obtained earlier can be out of
            // date after the setting changes.
            ScoreResolverType currentResolverType = await _scoreResolverSettingsService.GetCurrentScoreResolverAsync();
            return _scoreResolvers[currentResolverType];
        }

        public async Task<ITotalScoreResolver> GetTotalScoreResolverAsync ()
        {
            ScoreResolverType currentResolverType = await _scoreResolverSettingsService.GetCurrentScoreResolverAsync();
            return _totalScoreResolvers[currentResolverType];
        }

        /// <summary>
        /// Skips the settings lookup and uses the caller's type directly, for example when totals
        /// must be computed for a type other than the current one.
        /// </summary>
        public ITotalScoreResolver GetTotalScoreResolver (ScoreResolverType type)
        {
            return _totalScoreResolvers[type];
        }
    }
}
