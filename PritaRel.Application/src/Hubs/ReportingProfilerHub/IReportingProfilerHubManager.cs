/*
 * Transient sender for the reporting profiler hub's Profile message.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Hubs.ReportingProfilerHub
{
    public interface IReportingProfilerHubManager : ITransientDependency
    {
        Task ProfileAsync(ProfilePayload payload);
    }
}
