// Plain stand-in for Telerik Reporting (the report engine is not available here): the base controller of
// the report service. The HTML5 report viewer's REST endpoints of the real base are not provided.
using Microsoft.AspNetCore.Mvc;

namespace Telerik.Reporting.Services.AspNetCore
{
	public abstract class ReportsControllerBase : Controller
	{
		public ConfigSectionReportServiceConfiguration ReportServiceConfiguration { get; set; }
	}
}
