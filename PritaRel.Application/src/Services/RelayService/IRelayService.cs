/*
 * Contract for relay teams in a discipline. It covers listing teams and creating them from athlete
 * IDs, registration inputs or an existing relay member. It also adds, moves and removes members,
 * and lists or sets team labels.
 */
namespace PritaRel.Application.Services.RelayService
{
    using PritaRel.Application.Services.RelayService.Models;
    using PritaRel.Domain.Interfaces;
    using PritaRel.Domain.Interfaces.Services.DomainServices;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IRelayService : IApplicationService
    {
        Task<IEnumerable<RelayDto>> GetRelaysAsync(int disciplineId);

        /// <summary>
        /// This overload takes nested sequences of athlete IDs; the next one takes nested
        /// CreateRegistrationFastInput items for the same target discipline.
        /// </summary>
        Task<CreateRelaysOutput> CreateRelaysAsync(int targetDisciplineId, IEnumerable<IEnumerable<int>> athleteIds);

        Task<CreateRelaysOutput> CreateRelaysAsync(int targetDisciplineId, IEnumerable<IEnumerable<CreateRegistrationFastInput>> createRegistrationInputs);

        Task<CreateRelaysOutput> CreateRelayFromRelayMemberAsync(RelayMemberInput relayMemberInput);

        Task AddRelayMembersAsync(int targetRegistrationId, IEnumerable<int> athleteIds);

        /// <summary>
        /// If callers leave out order, it defaults to 0.
        /// </summary>
        Task MoveRelayMembersAsync(int targetRegistrationId, IEnumerable<RelayMemberInput> relayMemberInputs, int order = 0);

        Task RemoveRelayMembersAsync(IEnumerable<RelayMemberInput> relayMemberInputs);

        Task<IEnumerable<string>> GetUnusedRelayTeamLabelsAsync(int registrationId);

        Task UpdateRelayTeamLabelAsync(int registrationId, string label);
    }
}
