/*
 * Holds the ranking logic shared by the participant-count resolvers. Results of a combined-events
 * member discipline are ranked by best result, and each place is turned into points. Tied results
 * get the average of the points their places would take. The options ask for the full discipline
 * input, including invalid results.
 */
using PritaRel.Application.Score.Models;
using PritaRel.Domain.Entities.User;
using MoreLinq;
using System.Linq;

namespace PritaRel.Application.Score.Resolvers
{
    internal abstract class ParticipantCountsScoreResolverBase : IScoreResolver
    {
        public abstract System.Threading.Tasks.Task ResolveAsync(ScoreResolverDisciplineInput input);

        public ScoreResolverOptions GetOptions()
        {
            return new ScoreResolverOptions
            {
                RequireFullDisciplineInput = true,
                IncludeInvalidResults = true
            };
        }

        protected void ResolveScore(ScoreResolverDisciplineInput input, bool descending)
        {
            // Results of disciplines outside combined events keep their existing scores.
            if (!input.IsCombinedEventsMember) { return; }

            // In run disciplines the lowest time ranks first, and in other disciplines the highest
            // mark does. Zero results and out-of-competition entries are left out and keep their
            // scores.
            var groups = DisciplineClass.IsDisciplineTypeRun(input.DisciplineType) ?
                input.Results
                    .Where(x => x.BestResult != decimal.Zero && !x.OutOfCompetition)
                    .OrderBy(x => x.BestResult)
                    .GroupBy(x => x.BestResult)
                    .ToArray() :
                input.Results
                    .Where(x => x.BestResult != decimal.Zero && !x.OutOfCompetition)
                    .OrderByDescending(x => x.BestResult)
                    .GroupBy(x => x.BestResult)
                    .ToArray();

            if (descending)
            {
                // Counting starts at the number of all results, including the ones left out. With
                // 5 results, two tied for first each get (5 + 4) / 2 = 4.5, and the next gets 3.
                // Points never drop below 0.
                decimal currentScore = input.Results.Count();
                foreach (var group in groups)
                {
                    var score = group
                        .Sum(_ => currentScore > 0 ? currentScore-- : 0);

                    score = score / group.Count();

                    group
                        .ForEach(x => x.Score = score);

                }
            }
            else
            {
                // Two results tied for first get (1 + 2) / 2 = 1.5 each, and the next result gets
                // 3.
                var currentScore = 1.0m;
                foreach (var group in groups)
                {
                    var score = group
                        .Sum(_ => currentScore > 0 ? currentScore++ : 0);

                    score = score / group.Count();

                    group
                        .ForEach(x => x.Score = score);
                }
            }

        }
    }
}
