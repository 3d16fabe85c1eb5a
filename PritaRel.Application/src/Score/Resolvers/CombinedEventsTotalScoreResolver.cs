/*
 * Builds team totals for the two cup discipline classes. Each result is paired with its discipline
 * and grouped by category class and club and team identity, and the group's best results are
 * summed. Within each category, teams are sorted by descending score, and ties are broken by
 * comparing their placing-count vectors with VectorComparer in descending order. Teams are then
 * numbered from 1 within each category. All work is synchronous, so the result is returned as an
 * already completed task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Common;
using PritaRel.Shared.Comparers;

namespace PritaRel.Application.Score.Resolvers
{
    internal class CombinedEventsTotalScoreResolver : ITotalScoreResolver
    {
        public Task<IEnumerable<TotalScoreResolverOutput>> ResolveAsync(TotalScoreResolverInput input)
        {
            var groups = input
                .Disciplines
                .Where(x => x.DisciplineClassId == GlobalConstants.RadioCupDisciplineClassId ||
                            x.DisciplineClassId == GlobalConstants.IntermediateSchoolCupDisciplineClassId)
                .SelectMany(d => d.Results.Select(r => new { Discipline = d, Result = r }))
                .GroupBy(x => new {x.Discipline.CategoryClassId, x.Result.ClubAbbreviation, x.Result.ClubTitle, x.Result.ClubCountry, x.Result.Team})
                .Select(group =>
                {
                    var output = new TotalScoreResolverOutput
                    {
                        CategoryClassIds = new[] { group.Key.CategoryClassId },
                        ClubAbbreviation = group.Key.ClubAbbreviation,
                        ClubTitle = group.Key.ClubTitle,
                        ClubCountry = group.Key.ClubCountry,
                        Team = group.Key.Team,
                        Score = group.Sum(x => x.Result.BestResult)
                    };

                    return new
                    {
                        output,
                        orders = ResolverUtils.MakeOrdersVector(group.Select(x => x.Result.Order ?? 0).ToArray())
                    };
                })
                .OrderBy(x => x.output.CategoryClassIds.First())
                .ThenByDescending(x => x.output.Score)
                .ThenByDescending(x => x.orders, new VectorComparer())
                .GroupBy(x => x.output.CategoryClassIds.First())
                .Select(x => x.AsEnumerable())
                .ToList();


            groups.ForEach(x =>
            {
                // The counter restarts for each category, so every category's ranking starts at 1.
                var order = 0;
                foreach (var val in x)
                {
                    val.output.Order = ++order;
                }
            });

            // Categories come out in ascending id order, keeping the score ranking inside each
            // one.
            return Task.FromResult(groups.SelectMany(x => x).Select(x => x.output));
        }
    }
}
