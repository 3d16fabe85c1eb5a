/*
 * Ranks combined-events results downward, giving the best performer as many points as there are
 * results and sharing averaged points among ties.
 */
using System.Threading.Tasks;
using PritaRel.Application.Score.Resolvers;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.Score.Resolvers
{
    [ScoreResolverDescription("Podle počtu účastníků v disciplíně sestupně")]
    internal class ParticipantCountsDescendingScoreResolver : ParticipantCountsScoreResolverBase
    {
        public override Task ResolveAsync(Models.ScoreResolverDisciplineInput input)
        {
            ResolveScore(input, descending: true);
            return Task.CompletedTask;
        }
    }
}
