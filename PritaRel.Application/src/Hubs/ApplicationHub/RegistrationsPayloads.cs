/*
 * Payloads with public setters sent to hub clients for moved and copied registrations. They carry
 * the same three values as the matching MediatR notifications.
 */
using PritaRel.Application.Events;
using PritaRel.Domain.Entities.User;
using System.Collections.Generic;

namespace PritaRel.Application.Hubs.ApplicationHub
{
    public class RegistrationsMovedPayload
    {
        public IEnumerable<int> RegistrationIds { get; set; }

        public IEnumerable<int> SourceDisciplineIds { get; set; }

        public int TargetDisciplineId { get; set; }
    }
    
    public class RegistrationsCopiedPayload
    {
        public IEnumerable<int> RegistrationIds { get; set; }

        public IEnumerable<int> SourceDisciplineIds { get; set; }

        public int TargetDisciplineId { get; set; }
    }
}
