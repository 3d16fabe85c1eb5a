namespace PritaRel.Application.ScoreTeams
{
    using PritaRel.Application.ScoreTeams.Models;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for score configurations; each configuration owns its discipline
    /// configurations, so create, update and remove act on both together.
    /// </summary>
    public interface IScoreConfigurationService : IApplicationService
    {
        /// <summary>
        /// Create the new score configuration with discipline configurations.
        /// </summary>
        Task<ScoreConfigurationDto> CreateScoreConfigurationAsync(CreateScoreConfigurationInput input);

        /// <summary>
        /// Update the score configuration with discipline configurations.
        /// </summary>
        Task<ScoreConfigurationDto> UpdateScoreConfigurationAsync(UpdateScoreConfigurationInput input);

        /// <summary>
        /// Remove the score configuration with dependent discipline configurations.
        /// </summary>
        Task RemoveScoreConfigurationAsync(int scoreConfigurationId);

        /// <summary>
        /// Retrieve score configuration information.
        /// </summary>
        Task<ScoreConfigurationDto> GetScoreConfigurationAsync(int scoreConfigurationId);

        /// <summary>
        /// Retrieve all score configurations.
        /// </summary>
        Task<IEnumerable<ScoreConfigurationDto>> GetScoreConfigurationsAsync();

        /// <summary>
        /// Retrieve all score configurations with configured values.
        /// </summary>
        Task<IEnumerable<ScoreConfigurationParsedDto>> GetScoreConfigurationsParsedAsync();
    }
}
