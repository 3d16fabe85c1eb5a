using System.Globalization;
using System.IO;
using Microsoft.Extensions.Logging;
using Telerik.Reporting;
using Telerik.Reporting.Services.Engine;

namespace PritaRel.Infrastructure.Reporting.Common
{
    /// <summary>
    /// Resolves a report name (a file name in the reports folder, such as "Results.trdp") to the
    /// definition for the current culture, "Results.cs-CZ.trdp"; when there is none for the culture,
    /// the file as named is used.
    /// </summary>
    public class LocalizableReportResolver : IReportResolver
    {
        private readonly string _reportsPath;
        private readonly ILogger<LocalizableReportResolver> _logger;

        public LocalizableReportResolver(string reportsPath, ILoggerFactory loggerFactory)
        {
            _reportsPath = reportsPath;
            _logger = loggerFactory.CreateLogger<LocalizableReportResolver>();
        }

        public ReportSource Resolve(string report)
        {
            var culture = CultureInfo.CurrentCulture;
            var path = Path.Combine(_reportsPath, $"{Path.GetFileNameWithoutExtension(report)}.{culture}{Path.GetExtension(report)}");
            if (!File.Exists(path))
            {
                path = Path.Combine(_reportsPath, report);
            }

            _logger.LogInformation($"Report {report} ({culture}) resolved to {path}");
            return new UriReportSource { Uri = path };
        }
    }
}
