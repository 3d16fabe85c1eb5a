// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): applies a
// DataSourceRequest to a sequence in memory: filter, count Total, sort, page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Kendo.Mvc.Infrastructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Kendo.Mvc.Extensions
{
	public static class QueryableExtensions
	{
		public static DataSourceResult ToDataSourceResult(this IEnumerable enumerable, DataSourceRequest request)
		{
			var elementType = GetElementType(enumerable);
			IEnumerable<object> items = enumerable.Cast<object>();

			// Grouping and aggregates, which Kendo applies from its request, are not handled here,
			// because this DataSourceRequest carries neither; Data is always a flat page and the
			// result has no groups or aggregate results.
			foreach (var filter in request.Filters ?? new List<IFilterDescriptor>())
			{
				items = items.Where(x => FilterEvaluator.Matches(x, filter));
			}

			var filtered = items.ToList();
			var result = new DataSourceResult { Total = filtered.Count };

			var sorts = request.Sorts ?? new List<SortDescriptor>();
			items = filtered;
			if (sorts.Count > 0)
			{
				IOrderedEnumerable<object> ordered = null;
				foreach (var sort in sorts)
				{
					var member = sort.Member;
					Func<object, object> key = x => MemberAccessor.GetValue(x, member);
					var descending = sort.SortDirection == ListSortDirection.Descending;
					ordered = ordered == null
						? (descending ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default))
						: (descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default));
				}

				items = ordered;
			}

			if (request.PageSize > 0)
			{
				items = items.Skip(Math.Max(request.Page - 1, 0) * request.PageSize).Take(request.PageSize);
			}

			result.Data = ToTypedList(items, elementType);

			return result;
		}

		/// <summary>
		/// As ToDataSourceResult; when the model state is invalid, Errors carries its messages by key.
		/// </summary>
		public static DataSourceResult ToDataSourceResult(this IEnumerable enumerable, DataSourceRequest request, ModelStateDictionary modelState)
		{
			var result = enumerable.ToDataSourceResult(request);
			if (!modelState.IsValid)
			{
				result.Errors = modelState
					.Where(x => x.Value.Errors.Count > 0)
					.ToDictionary(
						x => x.Key,
						x => new Dictionary<string, object>
						{
							["errors"] = x.Value.Errors.Select(e => string.IsNullOrEmpty(e.ErrorMessage) ? e.Exception?.Message : e.ErrorMessage).ToArray()
						});
			}

			return result;
		}

		public static Task<DataSourceResult> ToDataSourceResultAsync(this IEnumerable enumerable, DataSourceRequest request)
		{
			return Task.FromResult(enumerable.ToDataSourceResult(request));
		}

		public static IQueryable Skip(this IQueryable source, int count)
		{
			return CallQueryable(source, nameof(Queryable.Skip), count);
		}

		public static IQueryable Take(this IQueryable source, int count)
		{
			return CallQueryable(source, nameof(Queryable.Take), count);
		}

		private static IQueryable CallQueryable(IQueryable source, string method, int count)
		{
			return source.Provider.CreateQuery(Expression.Call(typeof(Queryable), method, new[] { source.ElementType }, source.Expression, Expression.Constant(count)));
		}

		private static Type GetElementType(IEnumerable enumerable)
		{
			var type = enumerable.GetType();
			if (type.IsArray)
			{
				return type.GetElementType();
			}

			var generic = new[] { type }.Concat(type.GetInterfaces())
				.FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			return generic?.GetGenericArguments()[0] ?? typeof(object);
		}

		private static IList ToTypedList(IEnumerable<object> items, Type elementType)
		{
			var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
			foreach (var item in items)
			{
				list.Add(item);
			}

			return list;
		}
	}
}
