/*
 * Creates registrations for a discipline together with their participant links and a result, and
 * looks up or removes single links. Each create method first hands the new Registration to the
 * base CreateAsync, then adds RegistrationParticipant rows through the context, and then creates a
 * Result pointing at the registration. Relay members carry an Order that starts at 1 and rises by
 * one, while single registrations use order 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Domain.Database.Application
{
    public class RegistrationRepository : UserEntityRepository<IEntityContext>, IRegistrationRepository
    {
        public RegistrationRepository(IEntityContext context) : base(context)
        {
        }

        public async Task<Registration> CreateRegistrationFastAsync(int disciplineId, Participant participant)
        {
            // A null participant is rejected before anything is created, so no registration
            // without its link is added.
            if (participant == null)
            {
                throw new ArgumentNullException(nameof(participant));
            }

            var newRegistration = new Registration {DisciplineId = disciplineId};
            await CreateAsync(newRegistration);
            await AddRegistrationParticipantEntityAsync(newRegistration, participant);

            // Linking through the navigation rather than an id lets EF Core take the foreign key
            // from the registration when changes are saved.
            var newResult = new Result {Registration = newRegistration};
            await CreateAsync(newResult);

            return newRegistration;
        }

        public async Task<Registration> CreateRegistrationWithoutParticipantFastAsync(int disciplineId)
        {
            var newRegistration = new Registration {DisciplineId = disciplineId};
            await CreateAsync(newRegistration);

            var newResult = new Result {Registration = newRegistration};
            await CreateAsync(newResult);

            return newRegistration;
        }

        public async Task<Registration> CreateRelayFastAsync(int disciplineId, IEnumerable<Participant> participants)
        {
            var newRegistration = new Registration {DisciplineId = disciplineId};
            await CreateAsync(newRegistration);

            // Relay orders start at 1, so three participants get orders 1, 2 and 3 in enumeration
            // order. A null sequence throws in foreach after the registration was already created,
            // and an empty one leaves a registration with no members.
            var sort = 1;
            foreach (var participant in participants)
            {
                await AddRegistrationParticipantEntityAsync(newRegistration, participant, sort++);
            }

            var newResult = new Result {Registration = newRegistration};
            await CreateAsync(newResult);

            return newRegistration;
        }

        public async Task<RegistrationParticipant> CreateRelayMemberFastAsync(Registration registration, Participant participant)
        {
            // The new member goes after the current last one: if GetLastByOrder returns an entry
            // with Order 3, the new member gets 4, and an empty collection gives 1.
            // RegistrationParticipants must already be loaded, which
            // FindRegistrationParticipantAsync does through Include.
            var lastOrder = registration.RegistrationParticipants.Count == 0 ? 0 : registration.RegistrationParticipants.GetLastByOrder().Order;

            return (await AddRegistrationParticipantEntityAsync(registration, participant, lastOrder + 1)).Entity;
        }

        /// <summary>
        /// Order defaults to 0, the value used for non-relay registrations.
        /// </summary>
        private Task<Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry<RegistrationParticipant>> AddRegistrationParticipantEntityAsync(Registration registration, Participant participant,
            int order = 0)
        {
            return Context.AddAsync(new RegistrationParticipant
            {
                Registration = registration,
                Participant = participant,
                Order = order
            }).AsTask();
        }

        public Task<RegistrationParticipant> FindRegistrationParticipantAsync(int registrationId, int participantId)
        {
            // FirstAsync throws when no link matches both ids. The registration's
            // RegistrationParticipants are loaded along with it, which CreateRelayMemberFastAsync
            // reads.
            return Context
                .Set<RegistrationParticipant>()
                .Include(i => i.Participant).ThenInclude(i => i.RegistrationParticipants)
                .Include(i => i.Registration).ThenInclude(i => i.RegistrationParticipants)
                .FirstAsync(x => x.RegistrationId == registrationId && x.ParticipantId == participantId);
        }

        public void RemoveRegistrationParticipantFast(RegistrationParticipant entity)
        {
            Context.Remove(entity);
        }
    }
}
