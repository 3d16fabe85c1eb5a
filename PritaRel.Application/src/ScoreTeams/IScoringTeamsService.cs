namespace PritaRel.Application.ScoreTeams
{
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service that computes team scores for the team competition from the configured
    /// score rules.
    /// </summary>
    public interface IScoringTeamsService : IApplicationService
    {
        /// <summary>
        /// Computes team score for team competition with defined rules.
        /// </summary>
        Task ComputeScoreAsync(IEnumerable<int> disciplineIds);
    }
}
