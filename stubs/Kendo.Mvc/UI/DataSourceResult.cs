// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): the grid's response.
using System.Collections;

namespace Kendo.Mvc.UI
{
	public class DataSourceResult
	{
		/// <summary>
		/// The page: a List&lt;T&gt; of the source's element type.
		/// </summary>
		public IEnumerable Data { get; set; }

		/// <summary>
		/// Number of rows after filtering, before paging.
		/// </summary>
		public int Total { get; set; }

		/// <summary>
		/// Model state errors by key ({ key: { errors: [...] } }), set only when the model state is invalid.
		/// </summary>
		public object Errors { get; set; }
	}
}
