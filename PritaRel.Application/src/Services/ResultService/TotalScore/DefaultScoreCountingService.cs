using PritaRel.Domain.Entities;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace PritaRel.Application.Services.ResultService.TotalScore
{
    /// <summary>
    /// Standard counting: members who did not show up or did not start zero the entry; otherwise
    /// the lead participant's scores are summed.
    /// </summary>
    class DefaultScoreCountingService : ApplicationServiceBase<DefaultScoreCountingService>, IMasterDisciplineScoreService
    {
        public void UpdateRegistrations(Domain.Entities.User.Registration registration, System.Linq.IGrouping<int, Domain.Entities.User.Result>[] results)
        {
            // Only the first participant by order counts; the results of the other members are
            // never looked at.
            int masterParticipantId = registration.RegistrationParticipants.GetFirstByOrder().ParticipantId;
            var groupResults = results.FirstOrDefault(x => x.Key == masterParticipantId);

            // No result group for the lead participant gives zero points and a warning, but the
            // result type is left unchanged.
            if (groupResults == null)
            {
                registration.Result.BestResult = 0;

                Logger.LogWarning("Result was not found for this registration. No Point assigned! {registrationValues}", registration.Id);
                return;
            }

            // This must run before the Any check below, because an all-DidNotStart group also matches
            // that check and would become DidNotFinish.
            if (groupResults.All(e => e.ResultType == Domain.Entities.User.ResultType.DidNotStart))
            {
                // DNS score back to master
                registration.Result.BestResult = 0;
                registration.Result.ResultType = Domain.Entities.User.ResultType.DidNotStart;
                return;
            }

            // A partial no-show marks the whole entry DidNotFinish with zero points, not DidNotStart.
            if (groupResults.Any(e => e.ResultType == Domain.Entities.User.ResultType.DidNotStart))
            {
                registration.Result.BestResult = 0;
                registration.Result.ResultType = Domain.Entities.User.ResultType.DidNotFinish;
                return;
            }

            // A missing score counts as 0.
            registration.Result.BestResult = groupResults.Sum(x => x.Score.GetValueOrDefault());
        }
    }
}
