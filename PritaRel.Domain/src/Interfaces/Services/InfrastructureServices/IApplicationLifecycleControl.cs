/*
 * Declares one operation that restarts the service, given a reason string.
 */
namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    public interface IApplicationLifecycleControl : IInfrastructureService
    {
        void RestartService(string reason);
    }
}
