/*
 * Lists the available score resolvers and reads or changes which one is current.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.Score.Models;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Score;

namespace PritaRel.Application.Score
{
    public interface IScoreResolverSettingsService : IApplicationService
    {
        IEnumerable<ScoreResolverInfo> GetAvailableScoreResolvers();

        Task<ScoreResolverType> GetCurrentScoreResolverAsync();

        Task SetCurrentScoreResolverAsync(ScoreResolverType scoreResolverType);
    }
}
