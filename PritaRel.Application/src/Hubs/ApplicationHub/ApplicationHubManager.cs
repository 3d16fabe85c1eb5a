using PritaRel.Application.Events;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using Microsoft.AspNetCore.SignalR;
using System.Threading.Tasks;

namespace PritaRel.Application.Hubs.ApplicationHub
{
    /// <summary>
    /// Pushes application events to SignalR clients through a typed hub context. Begin and end of
    /// progress, moved and copied registrations, and discipline type changes go to every client
    /// except the current connection from GetConnectionId, so the initiator does not receive its
    /// own change. Progress updates go to all clients. When no hub context is injected, each send
    /// returns a completed task and sends nothing.
    /// </summary>
    internal class ApplicationHubManager : HubManagerBase, IApplicationHubManager, ITransientDependency
    {
        private readonly IHubContext<ApplicationHub, IApplicationHub> _hubContext;

        /// <summary>
        /// The null default allows construction where no hub context is resolved.
        /// </summary>
        public ApplicationHubManager(IHubContext<ApplicationHub, IApplicationHub> hubContext = null)
        {
            _hubContext = hubContext;
        }

        public Task SendBeginProgressAsync()
        {
            // If there is no hub, the null-conditional chain falls back to a completed task, so
            // callers can always await the result.
            return GetHub()?.BeginProgress() ?? Task.CompletedTask;
        }

        public Task SendProgress(ProgressPayload payload)
        {
            // Unlike the other sends, this one also reaches the current connection.
            return _hubContext?.Clients.All.Progress(payload) ?? Task.CompletedTask;
        }

        public Task SendEndProgressAsync()
        {
            return GetHub()?.EndProgress() ?? Task.CompletedTask;
        }

        public Task SendRegistrationsMovedAsync(RegistrationsMovedPayload payload)
        {
            return GetHub()?.RegistrationsMoved(payload) ?? Task.CompletedTask;
        }

        public Task SendRegistrationsCopiedAsync(RegistrationsCopiedPayload payload)
        {
            return GetHub()?.RegistrationsCopied(payload) ?? Task.CompletedTask;
        }

        public Task SendDisciplineTypeChangedAsync(DisciplineTypeChangedNotification payload)
        {
            return GetHub()?.DisciplineTypeChanged(payload) ?? Task.CompletedTask;
        }

        private IApplicationHub GetHub()
        {
            string connectionId = GetConnectionId();

            // A null or empty connection id means there is no caller to exclude, so the message
            // goes to all clients.
            if (!string.IsNullOrEmpty(connectionId))
            {
                return _hubContext?.Clients.AllExcept(connectionId);
            }

            return _hubContext?.Clients.All;
        }
    }
}
