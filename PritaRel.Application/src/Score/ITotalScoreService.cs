/*
 * Returns total scores for the given set of discipline IDs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Score
{
    public interface ITotalScoreService : IApplicationService
    {
        Task<IEnumerable<TotalScore>> GetTotalScoreAsync(IEnumerable<int> disciplineIds);
    }
}
