/*
 * Exports live results on a schedule whose minute interval comes from ApplicationOptions, but only
 * while IAutoSendResultsService reports auto-send as enabled. The flag is checked at the start of
 * every run, so turning it on or off takes effect at the next run without changing the schedule.
 */
using System;
using System.Threading.Tasks;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace PritaRel.Application.BackgroundJobs
{
    internal class AutoSendResultsJob : IRecurringJob
    {
        private readonly IAutoSendResultsService _autoSendResultsService;
        private readonly IExportDataService _exportDataService;
        private readonly ApplicationOptions _applicationOptions;
        private readonly ICronHelper _cronHelper;
        private readonly ILogger _logger;

        public AutoSendResultsJob(IAutoSendResultsService autoSendResultsService,
            IExportDataService exportDataService, IOptions<ApplicationOptions> applicationOptions,
            ICronHelper cronHelper, ILogger<AutoSendResultsJob> logger)
        {
            _autoSendResultsService = autoSendResultsService;
            _exportDataService = exportDataService;
            _applicationOptions = applicationOptions.Value;
            _cronHelper = cronHelper;
            _logger = logger;
        }

        public async Task ExecuteAsync(object payload)
        {
            try
            {
                // Exceptions from the flag check or from the export are logged and not rethrown.
                // The returned task therefore always completes normally, even when a run fails.
                if (_autoSendResultsService.GetAutoSendResultsEnabled())
                    await _exportDataService.ExportLiveResultsAsync();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception.ToString());
            }
        }

        /// <summary>
        /// The interval comes from the options value read once in the constructor. For example, an
        /// AutoSendResultsMinuteInterval of 5 is passed unchanged as 5 to MinuteInterval.
        /// </summary>
        public string GetCronExpression() =>
            _cronHelper.MinuteInterval(_applicationOptions.AutoSendResultsMinuteInterval);
    }
}
