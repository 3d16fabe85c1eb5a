/*
 * Single hub message carrying a reporting profile payload.
 */
using System.Threading.Tasks;

namespace PritaRel.Application.Hubs.ReportingProfilerHub
{
    public interface IReportingProfilerHub
    {
        Task Profile(ProfilePayload payload);
    }
}
