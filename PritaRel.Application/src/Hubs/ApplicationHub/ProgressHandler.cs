/*
 * A MediatR handler for the three progress notifications that forwards each one to
 * IApplicationHubManager. Begin and end reach every client except the current connection, while
 * updates reach all clients. The cancellation token is not passed on.
 */
using PritaRel.Application.Events;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PritaRel.Application.Hubs.ApplicationHub
{
    internal class ProgressHandler : INotificationHandler<BeginProgressNotification>, INotificationHandler<ProgressNotification>, INotificationHandler<EndProgressNotification>
    {
        private readonly IApplicationHubManager _applicationHubManager;

        public ProgressHandler(IApplicationHubManager applicationHubManager)
        {
            _applicationHubManager = applicationHubManager;
        }

        public Task Handle(BeginProgressNotification notification, CancellationToken cancellationToken)
        {
            return _applicationHubManager.SendBeginProgressAsync();
        }

        public Task Handle(ProgressNotification notification, CancellationToken cancellationToken)
        {
            // Only the payload is sent; the notification's ThreadId stays on the server.
            return _applicationHubManager.SendProgress(notification.ProgressPayload);
        }

        public Task Handle(EndProgressNotification notification, CancellationToken cancellationToken)
        {
            return _applicationHubManager.SendEndProgressAsync();
        }
    }
}
