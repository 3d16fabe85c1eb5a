/*
 * Declares one synchronous, parameterless telemetry event named for application start.
 */
namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface ITelemetryService
    {
        void ApplicationStartEvent();
    }
}
