namespace PritaRel.Application.ScoreTeams
{
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for category groups used by the total score, with create, update, remove
    /// and lookup by id.
    /// </summary>
    public interface ITotalScoreCategoryGroupConfigurationService : IApplicationService
    {
        /// <summary>
        /// Create category group for total score
        /// </summary>
        Task<TotalScoreCategoryGroupDto> CreateTotalScoreCategoryGroupAsync(CreateTotalScoreCategoryGroupInput input);

        /// <summary>
        /// Update total score category group
        /// </summary>
        Task<TotalScoreCategoryGroupDto> UpdateTotalScoreCategoryGroupAsync(UpdateTotalScoreCategoryGroupInput input);

        /// <summary>
        /// Remove total score category group
        /// </summary>
        Task RemoveTotalScoreCategoryGroupAsync(int totalScoreCategoryGroupId);

        /// <summary>
        /// Retrieve all total score category group
        /// </summary>
        Task<IEnumerable<TotalScoreCategoryGroupDto>> GetTotalScoreCategoryGroupsAsync();

        /// <summary>
        /// Retrieve detailed information about total score category group.
        /// </summary>
        Task<TotalScoreCategoryGroupDto> GetTotalScoreCategoryGroupAsync(int totalScoreCategoryGroupId);
    }
}
