/*
 * Data sent to profiler clients: a long duration together with method name, path and method type
 * strings.
 */
namespace PritaRel.Application.Hubs.ReportingProfilerHub
{
    public class ProfilePayload
    {
        public long Duration { get; set; }

        public string MethodName { get; set; }

        public string Path { get; set; }

        public string MethodType { get; set; }
    }
}
