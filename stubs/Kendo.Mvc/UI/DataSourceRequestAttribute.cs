// Working replacement for Kendo.Mvc (Telerik UI for ASP.NET Core, not available here): binds a
// DataSourceRequest parameter with DataSourceRequestModelBinder.
using Microsoft.AspNetCore.Mvc;

namespace Kendo.Mvc.UI
{
	public class DataSourceRequestAttribute : ModelBinderAttribute
	{
		public DataSourceRequestAttribute()
		{
			BinderType = typeof(DataSourceRequestModelBinder);
		}
	}
}
