// Plain stand-in for Telerik Reporting (the report engine is not available here): finds the report source
// for a report name (the project's LocalizableReportResolver implements it).
namespace Telerik.Reporting.Services.Engine
{
	public interface IReportResolver
	{
		ReportSource Resolve(string report);
	}
}
