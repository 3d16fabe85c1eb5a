/*
 * Reacts to a handicap change by loading the result for that registration and passing it to the
 * result service for recalculation.
 */
using PritaRel.Application.Events;
using PritaRel.Application.Services.ResultService;
using PritaRel.Application.Services.ResultService.Models;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.RegistrationService
{
    public class RegistrationHandicapUpdatedHandler : AsyncRequestHandler<RegistrationHandicapUpdated>
    {
        private readonly IResultService _resultService;

        public RegistrationHandicapUpdatedHandler(
            IResultService resultService)
        {
            _resultService = resultService;
        }

        protected override async Task Handle(RegistrationHandicapUpdated request, CancellationToken cancellationToken)
        {
            ResultDto result = await _resultService.GetResultByRegistrationIdAsync(request.RegistrationId);

            // A registration without a result has nothing to recompute.
            if (result == null)
            {
                return;
            }

            // The update call takes a collection, so the single result is wrapped in an array.
            await _resultService.UpdateResultsAsync(new ResultDto[] { result });
        }
    }
}
