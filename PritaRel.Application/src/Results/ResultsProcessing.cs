/*
 * Ranks athletics results into places for technical (field) events and track events.
 * FindOrderTechnical and FindOrderRun run a fixed pipeline. A sort wraps each result in an
 * OrderedResult carrying an OrderInternal tie key. FindEqualOrderHelp then fills OrderHelp, and
 * FindOrder turns both keys into Order. The trial-based methods hand ranking to separate trial
 * order classes and map the orders back to results by Id, while the absolute methods rank by
 * BestResult alone, with equal values sharing a place.
 */
namespace PritaRel.Application.Results
{
    using PritaRel.Domain.Common;
    using PritaRel.Domain.Entities.User;
    using MoreLinq;
    using System.Collections.Generic;
    using System.Linq;

    internal static class ResultsProcessing
    {
        /// <summary>
        /// When outOfCompetitionIsLast is true, the stable OrderBy on OutOfCompetition puts
        /// in-competition results first (false sorts before true), and TechnicalResultsComparer
        /// only orders within each block; otherwise the comparer alone decides.
        /// </summary>
        internal static OrderedResult[] SortTechnicalResults(Result[] results, bool outOfCompetitionIsLast = true)
        {
            results = outOfCompetitionIsLast
                ? results
                    .OrderBy(x => x.Registration.OutOfCompetition)
                    .ThenBy(x => x, new TechnicalResultsComparer(outOfCompetitionIsLast))
                    .ToArray()
                : results
                    .OrderBy(x => x, new TechnicalResultsComparer(outOfCompetitionIsLast))
                    .ToArray();

            // FindInternalOrder detects ties only between neighbouring results, so it needs this
            // sorted order.
            return FindInternalOrder(results, outOfCompetitionIsLast);
        }

        /// <summary>
        /// Ranks by BestResult descending, then by fewer 'x' marks in the last counted trial, then
        /// by fewer 'x' marks over all counted trials; results equal on all three keys share a
        /// place.
        /// </summary>
        internal static OrderedResult[] SortAllTechnicalResultsByTrials(Result[] results)
        {
            // Trials are read in Number order, skipping blank values and "xxx" in any case.
            // Example: trials "o", "xo", "xxx" make "xo" the last counted trial, giving
            // BestResultTrialsCount 1 and FailedCount 1.
            var groupedResults = results
                .Select(x => new
                {
                    BestResult = x.BestResult,
                    BestResultTrialsCount = x.Trials.OrderBy(t => t.Number).Where(t => !string.IsNullOrWhiteSpace(t.Value) && t.Value?.ToLower() != "xxx").LastOrDefault()?.Value?.ToCharArray().Where(c => c == 'x').Count() ?? 0,
                    FailedCount = x.Trials.OrderBy(t => t.Number).Where(t => !string.IsNullOrEmpty(t.Value) && t.Value?.ToLower() != "xxx").SelectMany(b => b.Value?.ToLower().ToCharArray()).Where(c => c == 'x').Count(),
                    Result = x,
                })
                .GroupBy(x => new { x.BestResult, x.BestResultTrialsCount, x.FailedCount })
                .OrderByDescending(x => x.Key.BestResult)
                .ThenBy(x => x.Key.BestResultTrialsCount)
                .ThenBy(x => x.Key.FailedCount);

            // position is the 1-based place given to every member of the current group.
            var position = 1;
            var flatResults = new List<OrderedResult>();
            foreach (var resultGroup in groupedResults)
            {
                // The lambda runs when AddRange enumerates it, before position advances, so the
                // whole group gets one place; it also writes that place into Result.Order.
                var resultsWithSameOrder = resultGroup
                    .Select(x =>
                    {
                        x.Result.Order = position;
                        return new OrderedResult
                        {
                            Order = position,
                            Result = x.Result
                        };
                    });

                flatResults.AddRange(resultsWithSameOrder);
                // Advancing by group size skips places, e.g. groups of two and one get 1, 1, 3.
                position += resultGroup.Count();
            }

            return flatResults.ToArray();
        }

        /// <summary>
        /// Same two-block sort as SortTechnicalResults, using RunResultsComparer.
        /// </summary>
        internal static OrderedResult[] SortRunResults(Result[] results, bool outOfCompetitionIsLast = true)
        {
            results = outOfCompetitionIsLast
                ? results
                    .OrderBy(x => x.Registration.OutOfCompetition)
                    .ThenBy(x => x, new RunResultsComparer(outOfCompetitionIsLast))
                    .ToArray()
                : results
                    .OrderBy(x => x, new RunResultsComparer(outOfCompetitionIsLast))
                    .ToArray();

            return FindInternalOrder(results, outOfCompetitionIsLast);
        }

        /// <summary>
        /// Wraps results in their given order and steps OrderInternal by 1000 each time BestResult
        /// differs from the neighbour before it. Example: 10.5, 10.5, 9.8 gives 1000, 1000, 2000.
        /// </summary>
        private static OrderedResult[] FindInternalOrder(Result[] results, bool outOfCompetitionIsLast)
        {
            var resultsHelp = results
                .Select(x => new OrderedResult { Result = x })
                .ToArray();

            // Lifted comparison treats null as equal to null, so leading results without
            // BestResult keep OrderInternal 0.
            decimal? prev = null;
            var order = 0;

            foreach (var result in resultsHelp)
            {
                if (prev != result.Result.BestResult)
                {
                    order += 1000;

                    prev = result.Result.BestResult;
                    result.OrderInternal = order;
                }
                else
                {
                    result.OrderInternal = order;
                    prev = result.Result.BestResult;
                }

                // The extra 1 keeps an out-of-competition result out of a tie group with an
                // in-competition result on the same step.
                if (outOfCompetitionIsLast && result.Result.Registration.OutOfCompetition)
                {
                    result.OrderInternal += 1;
                }

                // A non-Ok ResultType moves the result out of its tied group, and FindOrder
                // later leaves it unranked.
                if (result.Result.ResultType != ResultType.Ok)
                {
                    result.OrderInternal += 100 + (int)result.Result.ResultType;
                }
            }

            return resultsHelp;
        }

        /// <summary>
        /// Fills OrderHelp, the second key FindOrder uses to keep or split ties within one
        /// OrderInternal.
        /// </summary>
        internal static void FindEqualOrderHelp(OrderedResult[] orderedResults)
        {
            // Rezultati sa vazecim rezultatom za koje se moze odrediti drugi nivo redosleda
            var resultsForRankSecond = orderedResults.Where(x => x.Result.BestResult.HasValue && x.Result.ResultType == ResultType.Ok && x.OrderInternal.HasValue).ToArray();

            // This copy must come before the grouping below. The grouping numbers only tied
            // groups, meaning more than one member with the same OrderInternal, in which no member
            // already has an OrderHelp. Every member of the k-th such group gets OrderHelp k,
            // starting at 1, so those members share one place in FindOrder. Differing OrderHelp
            // values already set on Result split a tie instead.
            orderedResults.ForEach(x => x.OrderHelp = x.Result.OrderHelp);

            // Grupe sa istim OrderInternal bez zadatog OrderHelp dobijaju redni broj grupe kao OrderHelp
            MoreEnumerable.Index(resultsForRankSecond
                .GroupBy(x => x.OrderInternal)
                .Where(g => g.Count() > 1 && g.All(x => !x.OrderHelp.HasValue)))
                .ForEach(g => g.Value.ForEach(x => x.OrderHelp = g.Key + 1));
        }

        /// <summary>
        /// Only results with a value and ResultType Ok get Order. Others keep their previous
        /// Order. Within one OrderInternal, OrderHelp groups take consecutive places, and a group
        /// of size n advances the counter by n.
        /// </summary>
        internal static void FindOrder(OrderedResult[] orderedResults)
        {
            // order counts results already placed, so a shared place skips the following numbers.
            var order = 1;

            orderedResults
                .Where(x => x.Result.BestResult.HasValue && x.Result.ResultType == ResultType.Ok)
                .GroupBy(x => x.OrderInternal)
                .OrderBy(groupOrderInternal => groupOrderInternal.Key)
                .ForEach(groupOrderInternal =>
                {
                    // OrderHelp groups go in ascending order, with null first under the default
                    // nullable ordering. Example: OrderInternal 1000 holding OrderHelp 1 and 1,
                    // then 2000 alone, gives places 1, 1, 3.
                    groupOrderInternal
                        .GroupBy(x => x.OrderHelp)
                        .OrderBy(x => x.Key)
                        .ForEach(groupOrderHelp =>
                        {
                            int resultOrder = order;
                            groupOrderHelp.ForEach(x => x.Order = resultOrder);
                            order = order + groupOrderHelp.Count();
                        });
                });
        }

        /// <summary>
        /// Pozicija atleta za tehnicke discipline.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="outOfCompetitionIsLast">Van konkurencije se prikazuju poslednji.</param>
        /// <returns>Niz pozicija atleta.</returns>
        public static OrderedResult[] FindOrderTechnical(Result[] results, bool outOfCompetitionIsLast = true)
        {
            // The order of steps matters, because FindOrder reads the OrderInternal set while
            // sorting and the OrderHelp set by FindEqualOrderHelp.
            var orderedResults = SortTechnicalResults(results, outOfCompetitionIsLast);

            FindEqualOrderHelp(orderedResults);

            FindOrder(orderedResults);

            return orderedResults;
        }

        /// <summary>
        /// Pozicija atleta za discipline na pisti.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="outOfCompetitionIsLast">Van konkurencije se prikazuju poslednji.</param>
        /// <returns>Niz pozicija atleta.</returns>
        public static OrderedResult[] FindOrderRun(Result[] results, bool outOfCompetitionIsLast = true)
        {
            // As in FindOrderTechnical, sorting must come before FindEqualOrderHelp, and both
            // before FindOrder.
            var orderedResults = SortRunResults(results, outOfCompetitionIsLast);

            FindEqualOrderHelp(orderedResults);

            FindOrder(orderedResults);

            return orderedResults;
        }

        /// <summary>
        /// Pozicija atleta na osnovu pokusaja za tehnicke discipline.
        /// </summary>
        /// <param name="results">Niz rezultata (Result).</param>
        /// <returns>Niz pozicija atleta.</returns>
        public static OrderedResult[] FindOrderByTrialsTechnical(Result[] results)
        {
            // Trial values are passed in Number order; a result without Trials gets an array of
            // TechnicalDisciplineTrialsCount null entries.
            var trialsOrders = results.Select(x => new TrialsOrder
            (
                x.Id,
                x.Trials?.OrderBy(t => t.Number).Select(t => t.Value).ToArray() ?? new string[GlobalConstants.TechnicalDisciplineTrialsCount]
            )).ToArray();

            // DetermineOrder is called for its effect on the TrialsOrder objects in trialsOrders,
            // whose Order is read back below.
            new TechnicalTrialsOrder(trialsOrders).DetermineOrder();

            // Output keeps the input order. Each TrialsOrder is matched to its result by Id with
            // First, which throws when no result has that Id and takes the first match when Ids
            // repeat.
            return trialsOrders.Select(trialsOrder => new OrderedResult
            {
                Order = trialsOrder.Order,
                Result = results.First(result => result.Id == trialsOrder.ResultId)
            }).ToArray();
        }

        /// <summary>
        /// Pozicija atleta na osnovu pokusaja za skok s motkom.
        /// </summary>
        /// <param name="results">Niz rezultata (Result).</param>
        /// <returns>Niz pozicija atleta.</returns>
        public static OrderedResult[] FindOrderByTrialsPoleVault(Result[] results)
        {
            // Same mapping as FindOrderByTrialsTechnical, but with PoleVaultDisciplineTrialsCount
            // and PoleVaultTrialsOrder.
            var trialsOrders = results.Select(x => new TrialsOrder
            (
                x.Id,
                x.Trials?.OrderBy(t => t.Number).Select(t => t.Value).ToArray() ?? new string[GlobalConstants.PoleVaultDisciplineTrialsCount]
            )).ToArray();

            new PoleVaultTrialsOrder(trialsOrders).DetermineOrder();

            return trialsOrders.Select(trialsOrder => new OrderedResult
            {
                Order = trialsOrder.Order,
                Result = results.First(result => result.Id == trialsOrder.ResultId)
            }).ToArray();
        }

        /// <summary>
        /// Apsolutni redosled rezultata u tehnickim disciplinama (veci rezultat je bolji).
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public static OrderedResult[] FindAbsoluteOrderTechnical(Result[] results)
        {
            return FindAbsoluteOrder(results, true);
        }

        /// <summary>
        /// Apsolutni redosled rezultata u disciplinama na pisti (manji rezultat je bolji).
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public static OrderedResult[] FindAbsoluteOrderRun(Result[] results)
        {
            return FindAbsoluteOrder(results, false);
        }

        /// <summary>
        /// Only BestResult counts here; ResultType and out-of-competition status play no part.
        /// </summary>
        private static OrderedResult[] FindAbsoluteOrder(Result[] results, bool descending)
        {
            // Results with a value come first, sorted by value; results without a value collect at
            // the end.
            results = descending
                ? results
                    .OrderByDescending(x => x.BestResult.HasValue)
                    .ThenByDescending(x => x.BestResult)
                    .ToArray()
                : results
                    .OrderByDescending(x => x.BestResult.HasValue)
                    .ThenBy(x => x.BestResult)
                    .ToArray();

            // Index(1) pairs each result with its 1-based position. GroupBy keeps the order in
            // which groups first appear, and each group takes its first member's position as its
            // shared place. Example: 8.1, 7.9, 7.9, 7.5 gives 1, 2, 2, 4, and all results without
            // a value share one place.
            return results
                .Index(1)
                .GroupBy(x => x.Value.BestResult)
                .Select(g => new { AbsoluteOrder = g.First().Key, Results = g.Select(x => x.Value).ToArray() })
                .SelectMany(x => x.Results.Select(y => new OrderedResult
                {
                    Result = y,
                    Order = x.AbsoluteOrder,
                }))
                .ToArray();
        }
    }
}
