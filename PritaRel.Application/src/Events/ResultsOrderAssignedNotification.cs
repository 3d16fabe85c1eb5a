/*
 * Notification listing the disciplines whose result order was assigned; the sequence is kept by
 * reference.
 */
using MediatR;
using System.Collections.Generic;

namespace PritaRel.Application.Events
{
    public class ResultsOrderAssignedNotification : INotification
    {
        public IEnumerable<int> DisciplineIds { get; }

        public ResultsOrderAssignedNotification(IEnumerable<int> disciplineIds)
        {
            DisciplineIds = disciplineIds;
        }
    }
}
