/*
 * Sorts results for ranking: OrderResults picks a sort key by name through UseOrderPropertyName
 * and GetOrderingSelector, then sorts descending by default, or ascending for run disciplines or
 * when placement order is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.ScoreTeams
{
	internal class ResultScoreOrderingHelper
	{
		/// <summary>
		/// Keys come from nameof, so every name UseOrderPropertyName returns must be a key here, or
		/// the lookup in GetOrderingSelector throws KeyNotFoundException.
		/// </summary>
		private readonly Dictionary<string, Func<Result, object>> _orderingSelectors = new Dictionary<string, Func<Result, object>>
		{
			{ nameof(Result.BestResult), x => x.BestResult },
			{ nameof(Result.Order), x => x.Order },
		};

		protected virtual string UseOrderPropertyName(bool useOrder)
		{
			if (!useOrder)
			{
				return nameof(Result.BestResult);
			}

			return nameof(Result.Order);
		}

		protected virtual Func<Result, object> GetOrderingSelector(string nameOfProperty)
		{
			return _orderingSelectors[nameOfProperty];
		}

		public virtual IOrderedEnumerable<Result> OrderResults(DisciplineType disciplineType, bool useOrder, IEnumerable<Result> results)
		{
			Func<IEnumerable<Result>, Func<Result, object>, IOrderedEnumerable<Result>> ordering = (enumerable, selector) =>
			{
				return enumerable.OrderByDescending(selector);
			};

			// u slucaju da je trek rezultat (trci se na vreme za svaki pojedinacni ucesnik)
			// onda odozdo, ako se podrazumeva safa, po plasmanu
			if (DisciplineClass.IsDisciplineTypeRun(disciplineType) || useOrder)
			{
				// Times and placements rank best at the smallest value, e.g. placement 1 before 2,
				// so the sort is ascending.
				ordering = (enumerable, selector) =>
				{
					return enumerable.OrderBy(selector);
				};
			}

			// default rating po rezultatu
			return ordering(results, GetOrderingSelector(this.UseOrderPropertyName(useOrder)));
		}
	}
}
