/*
 * Declares entity-level registration access. It covers reads by id, by id array, all
 * registrations, or by discipline ids, along with fast bulk creation of registrations and relays,
 * relay membership changes and removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IRegistrationDomainService : IDomainService
    {
        Task<Registration> GetRegistrationByIdAsync(int registrationId,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);

        Task<IEnumerable<Registration>> GetRegistrationsByIdsAsync(
            int[] registrationIds,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);
        /// <summary>
        /// This read and the by-id-array reads accept an includes delegate that defaults to null;
        /// the single-discipline overload does not.
        /// </summary>
        Task<IEnumerable<Registration>> GetRegistrationsAsync(
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);
        Task<IEnumerable<Registration>> GetRegistrationsByDisciplineIdAsync(int disciplineId);
        Task<IEnumerable<Registration>> GetRegistrationsByDisciplineIdAsync(
            int[] disciplineIds, Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);

        /// <summary>
        /// Returns the registrations paired with an int in a Tuple, and takes the target Discipline
        /// entity rather than its id.
        /// </summary>
        Task<Tuple<IEnumerable<Registration>, int>> CreateRegistrationsFastAsync(
            Discipline discipline, IEnumerable<CreateRegistrationFastInput> createRegistrationInputs);

        /// <summary>
        /// Each inner sequence of CreateRegistrationFastInput describes one relay, so the nested
        /// collection holds several relays.
        /// </summary>
        Task<Tuple<IEnumerable<Registration>, int>> CreateRelaysFastAsync(
            Discipline discipline, IEnumerable<IEnumerable<CreateRegistrationFastInput>> relays);

        /// <summary>
        /// Adds Athlete entities to an existing Registration entity passed in directly.
        /// </summary>
        Task AddRelayMembersFastAsync(Registration registration, IEnumerable<Athlete> athletes);

        /// <summary>
        /// The target is given by registration id, and a MoveRelayMemberInput describes what is
        /// moved.
        /// </summary>
        Task MoveRelayMemberAsync(int targetRegistrationId, MoveRelayMemberInput input);

        Task RemoveRegistrationByIdAsync(int registrationId);
        Task RemoveRelayMemberAsync(RelayMemberInput relayMemberInput);
    }
}
