/*
 * Builds an application-start telemetry hit from the build version and the build culture name. The
 * service also holds a background-processing service and the posting job.
 */
using PritaRel.Domain.Entities.System;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using System;

namespace PritaRel.Application.Telemetry
{
    /// <see cref="ITelemetryService"/>
    internal class TelemetryService : ITelemetryService
    {
        private readonly IBackgroundProcessingService _backgroundProcessingService;
        private readonly ILocalizationService _localizationService;
        private readonly PostTelemetryDataJob _postTelemetryDataJob;

        public TelemetryService(IBackgroundProcessingService backgroundProcessingService, ILocalizationService localizationService, PostTelemetryDataJob postTelemetryDataJob)
        {
            _backgroundProcessingService = backgroundProcessingService;
            _localizationService = localizationService;
            _postTelemetryDataJob = postTelemetryDataJob;
        }
        
        /// <see cref="ITelemetryService.ApplicationStartEvent"/>
        public void ApplicationStartEvent()
        {
            var appBuildInfo = ApplicationBuildInfo.Get();
            // Data is a semicolon-separated key=value string with fixed keys ec, ea, an, av, sr
            // and ul; only av and ul vary, taken from build info and localization, and sr is
            // always 0x0.
            var data = $"ec=application;ea=run;an=PritaRel;av={appBuildInfo.Version};sr=0x0;ul={_localizationService.GetBuildCultureName()}";
            // HitTime uses local time.
            var hit = new TelemetryHit {HitType = "event", HitTime = DateTime.Now, Data = data};
        }
    }
}
