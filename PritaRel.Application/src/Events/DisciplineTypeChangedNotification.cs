/*
 * Immutable MediatR notification with a discipline id and its new type. ApplicationHubManager
 * sends this object directly to hub clients.
 */
using PritaRel.Domain.Entities.User;
using MediatR;

namespace PritaRel.Application.Events
{
    public class DisciplineTypeChangedNotification : INotification
    {
        public int DisciplineId { get; }

        public DisciplineType DisciplineType { get; }

        public DisciplineTypeChangedNotification(int disciplineId, DisciplineType disciplineType)
        {
            DisciplineId = disciplineId;
            DisciplineType = disciplineType;
        }
    }
}
