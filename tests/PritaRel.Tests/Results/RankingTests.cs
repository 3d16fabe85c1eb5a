/*
 * Checks the ordering helpers of ResultsProcessing directly on in-memory Result objects, with no
 * running program or database. R builds a result with an id, best mark, type, tie-break value,
 * trials and a registration holding only the out-of-competition flag. Orders maps each result id
 * to the place the helper gave it, so the tests can check both the sequence and the places.
 */
using System.Collections.Generic;
using System.Linq;
using PritaRel.Application.Results;
using PritaRel.Domain.Entities.User;
using Xunit;

namespace PritaRel.Tests.Results
{
	/// <summary>
	/// The ranking rules the results services rest on (PritaRel.Application.Results).
	/// </summary>
	public class RankingTests
	{
		/// <summary>
		/// Trials are numbered from 1 in the given order. A lower orderHelp ranks first on equal
		/// marks (see the 7.50 tie below).
		/// </summary>
		private static Result R(int id, decimal? best, ResultType type = ResultType.Ok, bool outOfCompetition = false, int? orderHelp = null, params string[] trials)
		{
			return new Result
			{
				Id = id,
				BestResult = best,
				ResultType = type,
				OrderHelp = orderHelp,
				Registration = new Registration { OutOfCompetition = outOfCompetition },
				Trials = trials.Select((value, i) => new Trial { Number = i + 1, Value = value }).ToList(),
			};
		}

		private static Dictionary<int, int?> Orders(IEnumerable<OrderedResult> ordered)
		{
			return ordered.ToDictionary(x => x.Result.Id, x => x.Order);
		}

		[Fact]
		public void TimedDiscipline_TiesShareAPlace_InvalidResultsLastWithoutPlace_OutOfCompetitionLastOrAmongThem()
		{
			Result[] Heat() => new[]
			{
				R(1, 10500), R(2, 10300), R(3, 10300), R(4, 10800, outOfCompetition: true),
				R(5, null, ResultType.DidNotFinish), R(6, null), R(7, 10900), R(8, 10200, ResultType.Disqualified),
			};

			// Tied results 2 and 3 share place 1, so the next place is 3. Result 6 has neither a
			// time nor an error type; it gets no place but sorts before the DNF and the DQ. Result
			// 4 is out of competition: it sorts last yet still gets place 5.
			var ordered = ResultsProcessing.FindOrderRun(Heat());
			Assert.Equal(new[] { 2, 3, 1, 7, 6, 5, 8, 4 }, ordered.Select(x => x.Result.Id));
			Assert.Equal(new Dictionary<int, int?> { [1] = 3, [2] = 1, [3] = 1, [4] = 5, [5] = null, [6] = null, [7] = 4, [8] = null }, Orders(ordered));

			// Sorting out-of-competition entries among the others (the application setting).
			var mixed = Orders(ResultsProcessing.FindOrderRun(Heat(), false));
			// Passing false ranks the out-of-competition 10800 among the others, so 4 takes place
			// 4 and 7 moves down to 5.
			Assert.Equal(new int?[] { 3, 1, 1, 4, 5 }, new[] { 1, 2, 3, 4, 7 }.Select(id => mixed[id]));
		}

		[Fact]
		public void MeasuredDiscipline_HigherIsBetter_TieBreakFromTrialsDecides_OutOfCompetitionLast()
		{
			var ordered = ResultsProcessing.FindOrderTechnical(new[]
			{
				R(1, 7.20m), R(2, 7.50m, orderHelp: 2), R(3, 8.00m, outOfCompetition: true),
				R(4, 7.50m, orderHelp: 1), R(5, null, ResultType.DidNotStart), R(6, 7.20m),
			});

			// The 7.20 tie between 1 and 6 shares place 3, with 1 sorted first here. Result 3 has
			// the best mark, 8.00, but is out of competition, so it goes last with place 5.
			Assert.Equal(new[] { 4, 2, 1, 6, 5, 3 }, ordered.Select(x => x.Result.Id));
			Assert.Equal(new Dictionary<int, int?> { [1] = 3, [2] = 2, [3] = 5, [4] = 1, [5] = null, [6] = 3 }, Orders(ordered));
		}

		[Fact]
		public void PoleVaultTrialsOrder_HighestClearance_ThenFewerAttemptsThere_ThenFewerMisses()
		{
			var ordered = Orders(ResultsProcessing.FindOrderByTrialsPoleVault(new[]
			{
				R(1, null, trials: new[] { "o", "xo", "xxx" }),
				R(2, null, trials: new[] { "xo", "o", "xxx" }),
				R(3, null, trials: new[] { "o", "o", "xxo", "xxx" }),
				R(4, null, trials: new[] { "o", "xo", "xxx" }),
				R(5, null, trials: new[] { "xxx" }),
				R(6, null, trials: new[] { "-", "o", "xxx" }),
			}));

			// 3 clears the most heights and wins. 6 passed the first height ("-") and cleared the
			// second at the first try, with no misses. 2 also cleared the second height at the
			// first try but missed once earlier, so it is third. 1 and 4 needed two tries there
			// and tie at 4. 5 cleared nothing and still gets place 6.
			Assert.Equal(new Dictionary<int, int?> { [1] = 4, [2] = 3, [3] = 1, [4] = 4, [5] = 6, [6] = 2 }, ordered);
		}

		[Fact]
		public void FieldTrialsOrder_BestMark_ThenNextBest_IdenticalSeriesTie()
		{
			var ordered = Orders(ResultsProcessing.FindOrderByTrialsTechnical(new[]
			{
				R(1, null, trials: new[] { "7.10", "7,50", "x", "7.00", "-", "6.90" }),
				R(2, null, trials: new[] { "7.50", "x", "7.20", "x", "x", "x" }),
				R(3, null, trials: new[] { "6.90", "7.00", "7.50", "7.10", "x", "x" }),
				R(4, null, trials: new[] { "x", "x", "x", "x", "x", "x" }),
				R(5, null, trials: new[] { "7.60", "", "", "", "", "" }),
			}));

			// "7,50" counts as 7.50, so results 1 and 3 share the same sorted series (7.50, 7.10,
			// 7.00, 6.90) and tie at 3. 2 is second with 7.50 then 7.20, 5 wins with 7.60, and 4,
			// with only misses, gets place 5.
			Assert.Equal(new Dictionary<int, int?> { [1] = 3, [2] = 2, [3] = 3, [4] = 5, [5] = 1 }, ordered);
		}
	}
}
