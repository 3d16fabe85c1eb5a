/*
 * Picks score resolvers: the current ones asynchronously, or a total resolver for an explicit
 * type.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Score;

namespace PritaRel.Application.Score
{
    internal interface IScoreResolverManager : IApplicationService
    {
        Task<IScoreResolver> GetScoreResolverAsync();

        Task<ITotalScoreResolver> GetTotalScoreResolverAsync();

        ITotalScoreResolver GetTotalScoreResolver(ScoreResolverType type);
    }
}
