/*
 * Pushes profiling payloads to every client connected to the profiler hub. It uses an injected hub
 * context so it can be called from outside the hub, and it is registered as a transient
 * dependency.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;
using Microsoft.AspNetCore.SignalR;

namespace PritaRel.Application.Hubs.ReportingProfilerHub
{
    internal class ReportingProfilerHubManager : IReportingProfilerHubManager, ITransientDependency
    {
        private readonly IHubContext<ReportingProfilerHub, IReportingProfilerHub> _hubContext;

        public ReportingProfilerHubManager(IHubContext<ReportingProfilerHub, IReportingProfilerHub> hubContext)
        {
            _hubContext = hubContext;
        }

        public Task ProfileAsync(ProfilePayload payload)
        {
            // Broadcasts to all connections, including the caller, with no filtering by connection
            // id.
            return _hubContext.Clients.All.Profile(payload);
        }
    }
}
