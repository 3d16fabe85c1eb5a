/*
 * Computes combined-events points for each result of a discipline from three constants A, B and C,
 * which are looked up by discipline class and sex. ResolveAsync skips disciplines outside combined
 * events and then passes each result to ComputeScoreAsync. That method picks a formula by
 * discipline type: runs and relays use A·(B−T)^C on the time, long jump and pole vault use
 * A·(M·multiplier−B)^C, and other events use A·(M−B)^C. Run scoring also reads application
 * settings to see whether a timing camera is set, and adds a fixed amount to hand times when it is
 * not.
 */
using System;
using PritaRel.Application.Helpers;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Helpers;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Domain.Services.DomainServices;
using PritaRel.Domain.Utils;
using PritaRel.Shared.Services;
using System.Threading.Tasks;
using PritaRel.Application.Score.Models;

namespace PritaRel.Application.Score.Resolvers
{
    /// <summary>
    /// Provides methods for resolving score when using IAAF combined events table.
    /// </summary>
    [ScoreResolverDescription("Bodovací tabulky IAAF")]
    internal class CombinedEventsScoreResolver : IScoreResolver
    {
        private readonly ICombinedEventsDeclarations _combinedEventsDeclarations;
        private readonly IApplicationSettingsDomainService _applicationSettingsDomainService;
        private readonly ILocalizationService _localizationService;

        public CombinedEventsScoreResolver(ICombinedEventsDeclarations combinedEventsDeclarations, IApplicationSettingsDomainService applicationSettingsDomainService, ILocalizationService localizationService)
        {
            _combinedEventsDeclarations = combinedEventsDeclarations;
            _applicationSettingsDomainService = applicationSettingsDomainService;
            _localizationService = localizationService;
        }

        /// <inheritdoc/>
        public ScoreResolverOptions GetOptions()
        {
            return new ScoreResolverOptions();
        }

        /// <inheritdoc/>
        public async Task ResolveAsync(ScoreResolverDisciplineInput input)
        {
            // Disciplines outside combined events are left untouched, so their results keep
            // whatever Score they already had.
            if (!input.IsCombinedEventsMember)
            {
                return;
            }
            var constants = _combinedEventsDeclarations.GetCombinedEventsConstants(input.DisciplineClassId, input.Sex);
            // With no constants for this class and sex there is nothing to score, so the results
            // are again left unchanged.
            if (constants == null)
            {
                return;
            }
            // Results are scored one after another, and for run types each call fetches the
            // application settings again.
            foreach (var result in input.Results)
            {
                await ComputeScoreAsync(result, constants, input.DisciplineType, input.TrackLength);
            }
        }

        /// <inheritdoc/>
        public async Task ComputeScoreAsync(ScoreResolverResultInput result, CombinedEventsConstants constants, DisciplineType disciplineType, int? trackLength)
        {
            decimal score;
            if (disciplineType.IsRunType() || DisciplineClass.IsDisciplineTypeRelay(disciplineType))
            {
                var applicationSettings = await _applicationSettingsDomainService.GetApplicationSettingsAsync();
                var hasCamera = applicationSettings.CameraType != Domain.Enums.CameraType.None;
                var bestResult = ResultConverter.RoundMillisecondsToHundredths(result.BestResult);
                score = ComputeScoreRunRelay(bestResult, constants, hasCamera, trackLength.GetValueOrDefault());
            }
            else if (disciplineType == DisciplineType.LongJump || disciplineType == DisciplineType.PoleVault)
            {
                score = ComputeScoreLongJumpPoleVault(result.BestResult, constants);
            }
            else
            {
                score = ComputeScoreOther(result.BestResult, constants);
            }

            // Only scores from 0 to 1500 inclusive are kept, truncated toward zero, so 812.9
            // becomes 812; any other value, such as 1600, becomes null.
            result.Score = score >= 0 && score <= 1500
                ? (decimal?)(int)score
                : null;
        }

        private decimal ComputeScoreRunRelay(decimal? bestResult, CombinedEventsConstants constants, bool hasCamera, int trackLength)
        {
            // The best result is divided by 1000, so 12340 becomes 12.34, and a missing result
            // counts as 0.
            var res = (bestResult ?? 0.0m) / 1000.0m;

            // Without a camera, times get a fixed addition: 0.24 when the track is shorter than
            // 400, and 0.14 when it is exactly 400. A missing track length has already become 0,
            // so it takes the 0.24 branch, and longer tracks get nothing.
            if (!hasCamera)
            {
                if (trackLength < 400)
                {
                    res += 0.24m;
                }
                else if (trackLength == 400)
                {
                    res += 0.14m;
                }
            }

            double n = Math.Pow((double)(constants.ConstB - res), (double)constants.ConstC);
            // A negative base with a fractional exponent makes Math.Pow return NaN, for example a
            // time greater than B, so the score falls to 0 instead of failing.
            if (double.IsNaN(n))
            {
                n = 0.0;
            }
            return constants.ConstA * (decimal)n;
        }

        private decimal ComputeScoreLongJumpPoleVault(decimal? bestResult, CombinedEventsConstants constants)
        {
            // The result is multiplied by 100 only when the build culture is cs-CZ, so 7.50
            // becomes 750 there and stays 7.50 elsewhere.
            var multiplier = _localizationService.GetBuildCultureName() == "cs-CZ" ? 100.0m : 1.0m;
            double n = Math.Pow((double)((bestResult ?? 0.0m) * multiplier - constants.ConstB), (double)constants.ConstC);
            if (double.IsNaN(n))
            {
                n = 0f;
            }
            return constants.ConstA * (decimal)n;
        }

        private decimal ComputeScoreOther(decimal? bestResult, CombinedEventsConstants constants)
        {
            // The same NaN rule as in the run formula applies: a result below B with a fractional
            // C gives a score of 0.
            double n = Math.Pow((double)((bestResult ?? 0.0m) - constants.ConstB), (double)constants.ConstC);
            if (double.IsNaN(n))
            {
                n = 0f;
            }
            return constants.ConstA * (decimal)n;
        }
    }
}
