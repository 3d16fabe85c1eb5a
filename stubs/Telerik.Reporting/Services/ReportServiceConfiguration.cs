// Plain stand-in for Telerik Reporting (the report engine is not available here): the report service
// configuration that ReportsControllerBase carries.
using Telerik.Reporting.Cache.Interfaces;
using Telerik.Reporting.Services.Engine;

namespace Telerik.Reporting.Services
{
	public interface IReportServiceConfiguration
	{
		IReportResolver ReportResolver { get; }
	}

	public class ConfigSectionReportServiceConfiguration : IReportServiceConfiguration
	{
		public string HostAppId { get; set; }

		public IStorage Storage { get; set; }

		public IReportResolver ReportResolver { get; set; }
	}
}
