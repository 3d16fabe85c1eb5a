/*
 * Transient sender that mirrors IApplicationHub: each hub message has one Send method taking the
 * same payload type. Progress is expected between SendBeginProgressAsync and SendEndProgressAsync.
 */
using System.Threading.Tasks;
using PritaRel.Application.Events;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Hubs.ApplicationHub
{
    public interface IApplicationHubManager : ITransientDependency
    {
        Task SendBeginProgressAsync();

        Task SendProgress(ProgressPayload payload);

        Task SendEndProgressAsync();

        Task SendRegistrationsMovedAsync(RegistrationsMovedPayload payload);

        Task SendRegistrationsCopiedAsync(RegistrationsCopiedPayload payload);

        Task SendDisciplineTypeChangedAsync(DisciplineTypeChangedNotification payload);
    }
}
