/*
 * Ranks combined-events results from 1 point for the best performer upward, with tied results
 * sharing the average of their places' points.
 */
using System.Threading.Tasks;
using PritaRel.Application.Score.Resolvers;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.Score.Resolvers
{
    [ScoreResolverDescription("Podle počtu účastníků v disciplíně vzestupně")]
    internal class ParticipantCountsAscendingScoreResolver : ParticipantCountsScoreResolverBase
    {
        public override Task ResolveAsync(Models.ScoreResolverDisciplineInput input)
        {
            ResolveScore(input, descending: false);
            return Task.CompletedTask;
        }
    }
}
