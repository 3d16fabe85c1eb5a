/*
 * Messages the application hub delivers to clients: progress bracketed by begin and end calls,
 * registration moves and copies, and discipline type changes.
 */
using System.Threading.Tasks;
using PritaRel.Application.Events;

namespace PritaRel.Application.Hubs.ApplicationHub
{
    public interface IApplicationHub
    {
        Task BeginProgress();

        Task Progress(ProgressPayload payload);

        Task EndProgress();
        
        Task RegistrationsMoved(RegistrationsMovedPayload payload);

        Task RegistrationsCopied(RegistrationsCopiedPayload payload);
        Task DisciplineTypeChanged(DisciplineTypeChangedNotification payload);
    }
}
