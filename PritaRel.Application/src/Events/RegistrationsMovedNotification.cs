/*
 * Immutable notification that registrations were moved from source disciplines into one target
 * discipline. The id sequences are kept by reference, not copied.
 */
using MediatR;
using System.Collections.Generic;

namespace PritaRel.Application.Events
{
    public class RegistrationsMovedNotification : INotification
    {
        public IEnumerable<int> RegistrationIds { get; }

        public IEnumerable<int> SourceDisciplineIds { get; }

        public int TargetDisciplineId { get; }

        public RegistrationsMovedNotification(IEnumerable<int> registrationIds, IEnumerable<int> sourceDisciplineIds, int targetDisciplineId)
        {
            RegistrationIds = registrationIds;
            SourceDisciplineIds = sourceDisciplineIds;
            TargetDisciplineId = targetDisciplineId;
        }
    }
}
