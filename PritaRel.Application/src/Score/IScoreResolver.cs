/*
 * Per-discipline score calculation that also exposes its own options.
 */
using System.Threading.Tasks;
using PritaRel.Application.Score.Models;

namespace PritaRel.Application.Score
{
    internal interface IScoreResolver
    {
        ScoreResolverOptions GetOptions();

        Task ResolveAsync(ScoreResolverDisciplineInput input);
    }
}
