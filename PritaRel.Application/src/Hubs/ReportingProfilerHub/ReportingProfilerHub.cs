/*
 * SignalR hub for profiling messages, typed by IReportingProfilerHub, with no members of its own.
 */
namespace PritaRel.Application.Hubs.ReportingProfilerHub
{
    internal class ReportingProfilerHub : HubBase<IReportingProfilerHub>
    {
    }
}
