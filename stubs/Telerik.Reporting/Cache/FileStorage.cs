// Plain stand-in for Telerik Reporting (the report engine is not available here): the report service's
// cache storage. Nothing is cached by this stand-in.
namespace Telerik.Reporting.Cache.File
{
	public class FileStorage
	{
	}
}
