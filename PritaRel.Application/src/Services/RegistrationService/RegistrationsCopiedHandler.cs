/*
 * Reacts to a registrations-copied notification published through MediatR by copying its
 * registration ids, source discipline ids and target discipline id into a payload and handing that
 * payload to the application hub manager's send method.
 */
using System.Threading.Tasks;
using PritaRel.Application.Common;
using PritaRel.Domain.Common.Authentification;
using PritaRel.Domain.EFModels;
using PritaRel.Application.Common.Mapping;
using PritaRel.Shared.Validator;
using MediatR;
using System.Threading;
using PritaRel.Application.Events;
using PritaRel.Application.Hubs.ApplicationHub;

namespace PritaRel.Application.Services.RegistrationService
{
    internal class RegistrationsCopiedHandler : INotificationHandler<RegistrationsCopiedNotification>
    {
        private readonly IApplicationHubManager _applicationHubManager;

        public RegistrationsCopiedHandler(IApplicationHubManager applicationHubManager)
        {
            _applicationHubManager = applicationHubManager;
        }

        /// <summary>
        /// Builds the payload and returns the send task directly, so the publisher's await sees its
        /// completion and any exception.
        /// </summary>
        public Task Handle(RegistrationsCopiedNotification notification, CancellationToken cancellationToken)
        {
            // Assigns the notification's values to the payload as they are, with no filtering or
            // validation.
            var payload = new RegistrationsCopiedPayload
            {
                RegistrationIds = notification.RegistrationIds,
                SourceDisciplineIds = notification.SourceDisciplineIds,
                TargetDisciplineId = notification.TargetDisciplineId
            };

            return _applicationHubManager.SendRegistrationsCopiedAsync(payload);
        }
    }
}
