/*
 * Computes total score outputs from one total-score input.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Application.Score
{
    internal interface ITotalScoreResolver
    {
        Task<IEnumerable<TotalScoreResolverOutput>> ResolveAsync(TotalScoreResolverInput input);
    }
}
