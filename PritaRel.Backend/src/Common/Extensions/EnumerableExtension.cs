/*
 * Runs a Kendo DataSourceRequest over an in-memory sequence with Kendo's own paging switched off,
 * then cuts the result to a caller-chosen window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;

namespace PritaRel.Backend.Common.Extensions
{
    static class EnumerableExtension
    {
        public static async Task<DataSourceResult> ToPageDataSourceResultAsync<T>(this IEnumerable<T> input, DataSourceRequest request, int skip, int take)
        {
            // Zeroing page and size mutates the caller's request so Kendo filters and sorts
            // without paging; only skip and take pick the window, e.g. skip 20, take 10 yields
            // rows 21 to 30.
            request.Page = 0;
            request.PageSize = 0;

            DataSourceResult result = await input.ToDataSourceResultAsync(request);

            result.Data = result.Data.AsQueryable().Skip(skip).Take(take);

            return result;
        }
    }
}
