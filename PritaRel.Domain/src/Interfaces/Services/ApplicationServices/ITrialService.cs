/*
 * Declares trial handling for a discipline's results. It covers reading and updating trials,
 * finding best, regular and pole vault trials, ordering trials, tracking the current trial, and
 * removing a result's trials.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface ITrialService : IApplicationService
    {
        Task<IEnumerable<TrialsDto>> GetTrialsAsync(int disciplineId);
        Task UpdateTrialsAsync(TrialsUpdateDto trials);
        Task UpdateTrialAsync(int resultId, TrialUpdateDto trial);

        Task<TrialDto> FindBestTrialEntityAsync(int resultId);
        /// <summary>
        /// These three members work synchronously on a Result entity already in hand, while their
        /// id-based siblings go through a Task.
        /// </summary>
        TrialDto FindBestTrial(Result result);
        TrialDto FindRegularTrial(Result result);
        bool HasClosingTrial(Result result);

        /// <summary>
        /// Pole vault best trials come back as a decimal. The optional height list defaults to
        /// null, and both overloads accept either a result id or a Result entity.
        /// </summary>
        Task<decimal> FindBestPoleVaultTrialAsync(int resultId, IEnumerable<decimal> heights = null);
        Task<decimal> FindBestPoleVaultTrialAsync(Result result, IEnumerable<decimal> heights = null);

        /// <summary>
        /// The order is returned as pairs of ints in Tuple form, without a dedicated type.
        /// </summary>
        Task<IEnumerable<System.Tuple<int, int>>> DetermineTrialsOrderAsync(int disciplineId);

        /// <summary>
        /// The current trial is set by result id and trial number but read back by discipline id.
        /// </summary>
        Task SetCurrentTrialAsync(int resultId, int number);
        Task<TrialDto> GetCurrentTrialAsync(int disciplineId);

        Task RemoveResultTrialsAsync(int resultId);
    }
}
