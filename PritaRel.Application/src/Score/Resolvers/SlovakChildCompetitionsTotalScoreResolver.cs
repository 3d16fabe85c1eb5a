/*
 * Computes team total scores per category from official disciplines in the default, run or final
 * phases. Each result is paired with its discipline, grouped by category and club/team, and a
 * team's score sums its best two scores per discipline and phase, or its best single score for
 * relays. Teams are then ranked within each category by score, with ties broken by a vector built
 * from their placings, and get 1-based orders that restart per category.
 */
using PritaRel.Domain;
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities.User;
using PritaRel.Shared.Comparers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Score.Resolvers
{
    class SlovakChildCompetitionsTotalScoreResolver : ITotalScoreResolver
    {
        public Task<IEnumerable<TotalScoreResolverOutput>> ResolveAsync(TotalScoreResolverInput input)
        {
            var categoriesGroups = input.Disciplines
                .Where(x => x.PhaseClassId == GlobalConstants.DefaultPhaseClassId || x.PhaseClassId == GlobalConstants.PhaseClassRunId || x.PhaseClassId == GlobalConstants.PhaseClassFinalId)
                .Where(x => x.IsOfficial)
                .SelectMany(d => d.Results.Select(r => new DisciplineResultPair() { Discipline = d, Result = r }))
                .ToArray()
                .GroupBy(x => new { x.Discipline.CategoryClassId, x.Result.ClubAbbreviation, x.Result.ClubTitle, x.Result.ClubCountry, x.Result.Team })
                .Select(teamGroup =>
                {
                    // Results without a score are skipped. Because phase is part of the key, a
                    // discipline held in both run and final is counted twice. Example: individual
                    // scores 10, 8 and 7 give 18, while relay scores 12 and 9 give 12.
                    var score = teamGroup
                        .Where(x => x.Result.Score.HasValue)
                        .GroupBy(x => new { x.Discipline.DisciplineClassId, x.Discipline.CategoryClassId, x.Discipline.PhaseClassId })
                        .Sum(disciplineGroup =>
                        {
                            if(!DisciplineClass.IsDisciplineTypeRelay(disciplineGroup.First().Discipline.DisciplineType))
                                // The bigger score the better in competition settings
                                return SumHighest(disciplineGroup.Select(x => x.Result.Score.GetValueOrDefault()), 2);
                            else
                                // The bigger score the better in competition settings
                                return SumHighest(disciplineGroup.Select(x => x.Result.Score.GetValueOrDefault()), 1);
                        });

                    var output = new TotalScoreResolverOutput()
                    {
                        CategoryClassIds = new[] { teamGroup.Key.CategoryClassId },
                        ClubAbbreviation = teamGroup.Key.ClubAbbreviation,
                        ClubTitle = teamGroup.Key.ClubTitle,
                        ClubCountry = teamGroup.Key.ClubCountry,
                        Team = teamGroup.Key.Team,
                        Score = score,
                    };

                    // Uses every result in the team group, including unscored ones, and a missing
                    // order counts as 0.
                    var orders = ResolverUtils.MakeOrdersVector(teamGroup.Select(x => x.Result.Order.GetValueOrDefault()).ToArray());

                    return new Tuple<TotalScoreResolverOutput, int[]>(output, orders);
                })
                .OrderBy(x => x.Item1.CategoryClassIds.First())
                .ThenByDescending(x => x.Item1.Score)
                .ThenByDescending(x => x.Item2, new VectorComparer())
                .GroupBy(x => x.Item1.CategoryClassIds.First())
                .Select(x => x.AsEnumerable())
                .ToList();

            // Relies on the earlier sort, so the highest score gets order 1. Teams tied on both
            // score and vector still get distinct consecutive orders.
            categoriesGroups.ForEach(x => 
            {
                var order = 0;
                foreach (var t in x)
                {
                    t.Item1.Order = ++order;
                }
            });

            // Flattening keeps categories in ascending id order and teams in rank order within
            // each.
            return Task.FromResult(categoriesGroups.SelectMany(x => x).Select(x => x.Item1));
        }

        private decimal SumHighest(IEnumerable<decimal> values, int count)
        {
            // With fewer values than count, all of them are summed, and an empty sequence gives 0.
            return values.OrderByDescending(x => x).Take(count).Sum();
        }
    }
}
