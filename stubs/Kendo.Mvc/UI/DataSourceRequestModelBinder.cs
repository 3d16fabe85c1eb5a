// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): reads the keys
// page, pageSize, sort and filter into a DataSourceRequest.
using System.Threading.Tasks;
using Kendo.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Kendo.Mvc.UI
{
	public class DataSourceRequestModelBinder : IModelBinder
	{
		public Task BindModelAsync(ModelBindingContext bindingContext)
		{
			var request = new DataSourceRequest();

			if (int.TryParse(GetValue(bindingContext, "page"), out var page))
			{
				request.Page = page;
			}

			if (int.TryParse(GetValue(bindingContext, "pageSize"), out var pageSize))
			{
				request.PageSize = pageSize;
			}

			request.Sorts = DataSourceDescriptorParser.ParseSorts(GetValue(bindingContext, "sort"));
			request.Filters = DataSourceDescriptorParser.ParseFilters(GetValue(bindingContext, "filter"));

			bindingContext.Result = ModelBindingResult.Success(request);
			return Task.CompletedTask;
		}

		private static string GetValue(ModelBindingContext bindingContext, string key)
		{
			return bindingContext.ValueProvider.GetValue(key).FirstValue;
		}
	}
}
