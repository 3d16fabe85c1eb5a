/*
 * Handles the MediatR notification that results order was assigned by assigning qualification for
 * each discipline id it carries.
 */
using PritaRel.Application.Events;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.QualificationService
{
    internal class QualifyOnResultsOrderAssignedHandler : INotificationHandler<ResultsOrderAssignedNotification>
    {
        readonly IQualificationService _qualificationService;
        public QualifyOnResultsOrderAssignedHandler(IQualificationService qualificationService)
        {
            _qualificationService = qualificationService;
        }

        public async Task Handle(ResultsOrderAssignedNotification notification, CancellationToken cancellationToken)
        {
            // Disciplines are processed one at a time, each awaited in turn; a failure stops the
            // remaining ones, and the cancellation token is not passed on.
            foreach (var disciplineId in notification.DisciplineIds)
            {
                await _qualificationService.AssignQualificationAsync(disciplineId);
            }
        }
    }
}
