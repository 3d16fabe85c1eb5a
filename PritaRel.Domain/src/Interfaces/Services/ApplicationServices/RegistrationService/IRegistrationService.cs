/*
 * Declares registration workflows. It covers reading registrations by id or by discipline,
 * grouping them, creating them (including for unregistered athletes), updating, removing, copying
 * or moving them between disciplines, splitting and track deployment, and flagging registrations
 * as out of competition.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService
{
    public interface IRegistrationService : IApplicationService
    {
        Task<RegistrationDto> GetRegistrationAsync(int registrationId);
        /// <summary>
        /// The RegistrationsFilter is optional and defaults to null.
        /// </summary>
        Task<IEnumerable<RegistrationDto>> GetRegistrationsAsync(int[] disciplineIds, RegistrationsFilter filter = null);

        /// <summary>
        /// Takes already-loaded RegistrationDto values and returns them as RegistrationGroupDto
        /// groups; its name states the groups are sorted.
        /// </summary>
        Task<IEnumerable<RegistrationGroupDto>> ToSortedGroupsAsync(IEnumerable<RegistrationDto> registrations);

        /// <summary>
        /// Takes several inputs and several discipline ids at once and returns one
        /// CreateRegistrationsOutput instead of a list of DTOs.
        /// </summary>
        Task<CreateRegistrationsOutput> CreateRegistrationsAsync(IEnumerable<CreateRegistrationInput> inputs, IEnumerable<int> disciplineIds);
        Task<RegistrationDto> CreateUnregisteredAthleteRegistrationAsync(CreateUnregisteredAthleteRegistrationInput input, int disciplineId);

        Task UpdateRegistrationAsync(RegistrationDto registration);
        Task UpdateRegistrationsAsync(IEnumerable<RegistrationDto> registrations);

        Task RemoveAllRegistrationsAsync();
        Task RemoveRegistrationsAsync(IEnumerable<int> registrationIds);

        Task CopyRegistrationsToDisciplineAsync(IEnumerable<int> registrationIds, int targetDisciplineId);
        Task MoveRegistrationsToDisciplineAsync(IEnumerable<int> registrationIds, int targetDisciplineId);

        /// <summary>
        /// CanSplitDisciplineAsync returns a bool for a discipline id, and
        /// SplitDisciplineBySeasonBestAsync, named for season-best splitting, returns an int array.
        /// </summary>
        Task<bool> CanSplitDisciplineAsync(int disciplineId);
        Task<int[]> SplitDisciplineBySeasonBestAsync(int disciplineId);
        Task DeployIntoTracksAsync(int disciplineId);

        /// <summary>
        /// Applies one bool value to every registration id in the array.
        /// </summary>
        Task SetOutOfCompetitionAsync(int[] registrationIds, bool value);
    }
}
