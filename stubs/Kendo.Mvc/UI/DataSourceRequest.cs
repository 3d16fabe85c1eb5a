// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): the grid's data
// request, filled from the query by DataSourceRequestModelBinder.
using System.Collections.Generic;

namespace Kendo.Mvc.UI
{
	public class DataSourceRequest
	{
		/// <summary>
		/// 1-based page number.
		/// </summary>
		public int Page { get; set; }

		/// <summary>
		/// Rows per page; 0 returns every row.
		/// </summary>
		public int PageSize { get; set; }

		public IList<SortDescriptor> Sorts { get; set; } = new List<SortDescriptor>();

		public IList<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();
	}
}
