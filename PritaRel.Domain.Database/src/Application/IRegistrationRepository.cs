/*
 * Declares how registrations are created for a discipline with no participant, one participant or
 * a sequence of relay participants, how members are appended to an existing relay, and how one
 * registration-participant link is found by both ids and removed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Database.Application
{
    public interface IRegistrationRepository
    {
        Task<Registration> CreateRegistrationFastAsync(int disciplineId, Participant participant);

        Task<Registration> CreateRegistrationWithoutParticipantFastAsync(int disciplineId);

        Task<Registration> CreateRelayFastAsync(int disciplineId, IEnumerable<Participant> participants);

        Task<RegistrationParticipant> CreateRelayMemberFastAsync(Registration registration, Participant participant);

        Task<RegistrationParticipant> FindRegistrationParticipantAsync(int registrationId, int participantId);

        void RemoveRegistrationParticipantFast(RegistrationParticipant entity);
    }
}
