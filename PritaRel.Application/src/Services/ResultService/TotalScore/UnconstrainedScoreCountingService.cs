/*
 * Sets a registration's BestResult to the summed scores of its first-ordered participant, found by
 * matching that participant's id against the grouping keys. When no group matches, it stores zero.
 * DidNotStart entries are counted like any other, and ResultType is never changed here.
 */
using PritaRel.Domain.Entities;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PritaRel.Application.Services.ResultService.TotalScore
{
    /// <summary>
    /// Sums every result of the lead participant without checking DidNotStart or DidNotFinish.
    /// </summary>
    class UnconstrainedScoreCountingService : ApplicationServiceBase<UnconstrainedScoreCountingService>, IMasterDisciplineScoreService
    {
        public void UpdateRegistrations(Domain.Entities.User.Registration registration, System.Linq.IGrouping<int, Domain.Entities.User.Result>[] results)
        {
            int masterParticipantId = registration.RegistrationParticipants.GetFirstByOrder().ParticipantId;
            var groupResults = results.FirstOrDefault(x => x.Key == masterParticipantId);

            if (groupResults == null)
            {
                registration.Result.BestResult = 0;

                return;
            }

            // Sum over nullable decimals skips null scores, so scores 5, null and 3 give 8, and
            // all-null scores give 0.
            registration.Result.BestResult = groupResults.Sum(x => x.Score);
        }
    }
}
