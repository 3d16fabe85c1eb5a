/*
 * Reacts to a discipline's handicap change by loading that discipline's results through the result
 * service and passing them back to be updated.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PritaRel.Application.Events;
using PritaRel.Application.Services.ResultService;
using PritaRel.Application.Services.ResultService.Models;
using MediatR;

namespace PritaRel.Application.Services.DisciplineService
{
    public class DisciplineHandicapUpdatedHandler : AsyncRequestHandler<DisciplineHandicapUpdated>
    {
        private readonly IResultService _resultService;

        public DisciplineHandicapUpdatedHandler(IResultService resultService)
        {
            _resultService = resultService;
        }

        protected override async Task Handle(DisciplineHandicapUpdated request, CancellationToken cancellationToken)
        {
            // The one discipline id is wrapped in a one-element array because the lookup accepts
            // several ids.
            var results = await _resultService.GetResultsFromDisciplinesAsync(new []{ request.DisciplineId });

            // Null and empty results both end the handler early, so no update call is made.
            if (results == null || !results.Any())
            {
                return;
            }

            await _resultService.UpdateResultsAsync(results);
        }
    }
}
