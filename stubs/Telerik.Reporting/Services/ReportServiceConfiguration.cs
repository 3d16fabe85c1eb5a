// Plain stand-in for Telerik Reporting (the report engine is not available here): the report service
// configuration that ReportsControllerBase carries.
using Telerik.Reporting.Cache.File;
using Telerik.Reporting.Services.Engine;

namespace Telerik.Reporting.Services
{
	public class ConfigSectionReportServiceConfiguration
	{
		public string HostAppId { get; set; }

		public FileStorage Storage { get; set; }

		public IReportResolver ReportResolver { get; set; }
	}
}
