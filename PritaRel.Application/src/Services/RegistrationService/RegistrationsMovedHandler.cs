/*
 * Handles the registrations-moved notification. It copies the moved registration ids, their source
 * discipline ids and the target discipline id into a payload, then sends that payload through the
 * application hub manager. The handler returns the hub send task itself, so it completes when the
 * send completes.
 */
using System.Threading;
using System.Threading.Tasks;
using PritaRel.Application.Events;
using PritaRel.Application.Hubs.ApplicationHub;
using MediatR;

namespace PritaRel.Application.Services.RegistrationService
{
    internal class RegistrationsMovedHandler : INotificationHandler<RegistrationsMovedNotification>
    {
        private readonly IApplicationHubManager _applicationHubManager;

        public RegistrationsMovedHandler(IApplicationHubManager applicationHubManager)
        {
            this._applicationHubManager = applicationHubManager;
        }

        public Task Handle(RegistrationsMovedNotification notification, CancellationToken cancellationToken)
        {
            RegistrationsMovedPayload registrationsMovedPayload = new RegistrationsMovedPayload
            {
                RegistrationIds = notification.RegistrationIds,
                SourceDisciplineIds = notification.SourceDisciplineIds,
                TargetDisciplineId = notification.TargetDisciplineId
            };

            return this._applicationHubManager.SendRegistrationsMovedAsync(registrationsMovedPayload);
        }
    }
}
