/*
 * Background job that takes a telemetry payload; when the payload is a JSON object it is converted
 * to a TelemetryHit, and the job then completes at once without awaiting anything.
 */
using PritaRel.Domain.Entities.System;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Telemetry
{
    internal class PostTelemetryDataJob : IJob
    {
        private readonly IRestService _restService;

        public PostTelemetryDataJob(IRestService restService)
        {
            _restService = restService;
        }

        public Task ExecuteAsync(object payload = null)
        {
            // A null payload or any other type skips the conversion.
            if (payload is JObject json)
            {
                var hit = json.ToObject<TelemetryHit>();
            }

            return Task.CompletedTask;
        }
    }
}
