/*
 * Exposes the results HTTP API under api/results. Each action forwards its bound parameters to one
 * or more injected application or domain services and wraps the output in a JSON, empty OK or file
 * response. The controller keeps no state between requests beyond those service references. The
 * listing action does the most work itself: it maps and sorts results, lets Kendo apply the grid
 * request, then stamps each returned row with the position of its discipline so the client can
 * order groups. The other actions cover single results, reaction times, camera import, trials,
 * order assignment, score status, statistics and CSV export.
 */
using PritaRel.Application.Services.CameraService;
using PritaRel.Application.Services.ExportCsvDataService;
using PritaRel.Application.Services.ResultService;
using PritaRel.Application.Services.ResultService.Models;
using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Application.Services.StatisticalService;
using PritaRel.Application.Services.StatisticalService.Models;
using PritaRel.Application.Score;
using PritaRel.Backend.Common.Model;
using PritaRel.Backend.Common.ModelBinders;
using PritaRel.Backend.ViewModels;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using AutoMapper;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Backend.Controllers
{
    /// <summary>
    /// Every action path starts with api/results, and a 400 response carrying an ApiError is
    /// declared for all of them at class level.
    /// </summary>
    [Route("api/results")]
    [ProducesResponseType(typeof(ApiError), 400)]
    public class ResultsController : ControllerBase
    {
        private readonly IResultService _resultService;
        private readonly ITotalScoreService _totalScoreService;
        private readonly IStatisticalService _statisticalService;
        private readonly ICameraService _cameraService;
        private readonly ITrialService _trialService;
        private readonly IDisciplineService _disciplineService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IExportCsvDataService _exportCsvDataService;
        private readonly IMapper _mapper;

        /// <summary>
        /// ASP.NET Core supplies these services when it creates the controller for a request, and
        /// the actions read them from the fields.
        /// </summary>
        public ResultsController(
            IResultService resultService,
            ITotalScoreService totalScoreService,
            IStatisticalService statisticalService,
            ICameraService cameraService,
            ITrialService trialService,
            IDisciplineService disciplineService,
            IDisciplineDomainService disciplineDomainService,
            IRaceDomainService raceDomainService,
            IExportCsvDataService exportCsvDataService,
            IMapper mapper)
        {
            _resultService = resultService;
            _totalScoreService = totalScoreService;
            _statisticalService = statisticalService;
            _cameraService = cameraService;
            _trialService = trialService;
            _disciplineService = disciplineService;
            _disciplineDomainService = disciplineDomainService;
            _exportCsvDataService = exportCsvDataService;
            _mapper = mapper;
        }

        /// <summary>
        /// Binds the Kendo grid request from the query string, and reads the discipline id list as
        /// a JSON array through the custom binder. The search text is trimmed before filtering, and
        /// a null search text stays null.
        /// </summary>
        [HttpGet("v3")]
        [ProducesResponseType(typeof(DataSourceResult), 200)]
        public async Task<IActionResult> GetResultsAsync_v3([FromQuery][DataSourceRequest]DataSourceRequest request, [FromQuery][ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]int[] disciplineIds, [FromQuery]bool onlyUnregistered, [FromQuery]string searchText)
        {
            // Search filter
            var criteria = new ResultFilter
            {
                OnlyUnregisteredParticipants = onlyUnregistered,
                SearchText = searchText?.Trim()
            };

            // Get results
            var results = await _resultService.GetResultsFromDisciplinesAsync(disciplineIds, criteria);
            // The mapping is deferred and only runs when the sorted sequence is materialised by
            // the following ToArray.
            var orderedResults = results.Select(x => _mapper.Map<OrderedGroupResultViewModel>(x)); // Ordering moved later
            // Sets the base row order by OrderInternal, then OrderHelp, then Track. Kendo starts
            // from this order when it applies the request's filtering, sorting and paging. For two
            // rows with equal OrderInternal and OrderHelp on tracks 5 and 2, the track 2 row comes
            // first.
            var orderedResultsArray = orderedResults
                .OrderBy(x => x.OrderInternal)
                .ThenBy(x => x.OrderHelp)
                .ThenBy(x => x.Track)
                .ToArray();

            // Ordered results for kendo grid
            var result = orderedResultsArray.ToDataSourceResult(request);

            // Group order is needed for kendo grouping
            var orderedDisciplines = await _disciplineDomainService.GetDisciplinesByIdAsync(orderedResultsArray.Select(x => x.DisciplineId));
            // Discipline ids come from every mapped result, not only the current page, so group
            // positions stay the same from one page to the next. Disciplines are ranked by Start,
            // then class Sort, then CategoryClassId, then PhaseOrder, with Id as the final
            // tie-breaker. Each row in the returned Data gets its discipline's index in this array
            // as GroupOrder; for example, the discipline with the earliest Start gets 0 and the
            // next gets 1.
            var groupsOrder = orderedDisciplines
                .OrderBy(x => x.Start)
                .ThenBy(x => x.DisciplineClass.Sort)
                .ThenBy(x => x.CategoryClassId)
                .ThenBy(x => x.PhaseOrder)
                .ThenBy(x => x.Id)
                .Select(x => x.Id)
                .ToArray();

            ((IEnumerable<OrderedGroupResultViewModel>)result.Data).ForEach(x => x.GroupOrder = groupsOrder.IndexOf(x.DisciplineId));

            // Return Kendo grid data
            return Json(result);
        }

        /// <summary>
        /// Reads the id from the route segment and returns the service's result as JSON.
        /// </summary>
        [HttpGet("{resultId}")]
        [ProducesResponseType(typeof(ResultDto), 200)]
        public async Task<IActionResult> GetSingleResultAsync(int resultId)
        {
            // Get result
            var result = await _resultService.GetResultAsync(resultId);

            // Return result
            return Json(result);
        }

        /// <summary>
        /// Reuses the batch update by wrapping the single posted result in a one-element array.
        /// </summary>
        [HttpPut("v3")]
        public async Task<IActionResult> UpdateResultAsync([FromBody]ResultDto result)
        {
            // Update result
            await _resultService.UpdateResultsAsync(new[] { result });

            // Return status
            return Ok();
        }

        /// <summary>
        /// Passes the whole posted collection to the service in one call.
        /// </summary>
        [HttpPut("reaction-times")]
        public async Task<IActionResult> UpdateReactionTimes([FromBody]IEnumerable<ReactionTimeDto> reactionTimes)
        {
            // Update reaction times
            await _resultService.UpdateReactionTimesAsync(reactionTimes);

            // Return status
            return Ok();
        }

        /// <summary>
        /// Runs the camera import for one discipline and returns the service's per-discipline
        /// import outputs as JSON.
        /// </summary>
        [HttpGet("camera")]
        [ProducesResponseType(typeof(IEnumerable<ImportDisciplineResultsOutput>), 200)]
        public async Task<IActionResult> ImportResultsFromCameraAsync([FromQuery]int disciplineId)
        {
            // Get all submissions from camera repo
            var resultsImport = await _cameraService.ImportResultsFromCameraAsync(disciplineId);

            // Return results
            return Json(resultsImport);
        }

        [HttpGet("trials")]
        [ProducesResponseType(typeof(IEnumerable<TrialsDto>), 200)]
        public async Task<JsonResult> GetTrialsAsync([FromQuery]int disciplineId)
        {
            // Get all trials
            var results = await _trialService.GetTrialsAsync(disciplineId);
            // Sorts trials by track, then last name, then first name. Two athletes on the same
            // track are therefore listed alphabetically by surname.
            results = results.OrderBy(x => x.Track).ThenBy(x => x.LastName).ThenBy(x => x.FirstName);

            // Return them
            return Json(results);
        }

        /// <summary>
        /// Sends the whole trials update object to the service in one call, whereas the route below
        /// updates one result's trial.
        /// </summary>
        [HttpPut("trials")]
        [ProducesResponseType(200)]
        public async Task<IActionResult> UpdateTrialAsync([FromBody]TrialsUpdateDto trials)
        {
            // Update trial
            await _trialService.UpdateTrialsAsync(trials);

            // Return status
            return Ok();
        }

        /// <summary>
        /// The result id comes from the route and the trial data from the body.
        /// </summary>
        [HttpPut("trials/{resultId}")]
        public async Task<IActionResult> UpdateSingleTrialAsync([FromRoute]int resultId, [FromBody]TrialUpdateDto trialUpdate)
        {
            // Update trial
            await _trialService.UpdateTrialAsync(resultId, trialUpdate);

            // Return status
            return Ok();
        }

        /// <summary>
        /// Returns the decimal value chosen by the trial service for one result, serialised as
        /// JSON.
        /// </summary>
        [HttpGet("find-best-pole-vault-trial")]
        [ProducesResponseType(typeof(decimal), 200)]
        public async Task<IActionResult> FindBestPoleVaultTrialAsync([FromQuery]int resultId)
        {
            // Find the best reliable trial
            var bestTrial = await _trialService.FindBestPoleVaultTrialAsync(resultId);

            // Return the best trial
            return Json(bestTrial);
        }

        /// <summary>
        /// Accepts a JSON array of result ids and returns one id and value pair per input id.
        /// Output order follows the input order, a duplicated id appears twice, and an empty array
        /// yields an empty list.
        /// </summary>
        [HttpGet("find-best-pole-vault-trials")]
        [ProducesResponseType(typeof(BestPoleVaultTrialValue), 200)]
        public async Task<IActionResult> FindBestPoleVaultTrialsAsync([FromQuery][ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]IEnumerable<int> resultIds)
        {
            // Create container fro results
            var result = new List<BestPoleVaultTrialValue>();

            // Calls are awaited one after another, so each lookup finishes before the next starts,
            // and an exception ends the request with no partial list returned.
            foreach (var resultId in resultIds)
            {
                // Find the best reliable trial
                decimal bestTrial = await _trialService.FindBestPoleVaultTrialAsync(resultId);

                // Add the value to the result
                result.Add(new BestPoleVaultTrialValue
                {
                    ResultId = resultId,
                    Value = bestTrial
                });
            }

            // Return the results
            return Json(result);
        }

        /// <summary>
        /// Projects each pair from the service into an object with JSON properties id and order,
        /// taken from the first and second items.
        /// </summary>
        [HttpGet("trials-order")]
        public async Task<IActionResult> GetTrialsOrderAsync([FromQuery]int disciplineId)
        {
            // Get order of trials for discipline
            var result = await _trialService.DetermineTrialsOrderAsync(disciplineId);

            // Return order of trials
            return Json(result.Select(x => new {
                id = x.Item1,
                order = x.Item2
            }));
        }

        /// <summary>
        /// Both the result id and the trial number are read from the query string.
        /// </summary>
        [HttpPut("current-trial")]
        public async Task<IActionResult> SetCurrentTrialAsync([FromQuery]int resultId, [FromQuery]int number)
        {
            // Set current trial
            await _trialService.SetCurrentTrialAsync(resultId, number);

            // Return status
            return Ok();
        }

        /// <summary>
        /// Returns the trial the service reports as current for the discipline.
        /// </summary>
        [HttpGet("current-trial")]
        [ProducesResponseType(typeof(TrialDto), 200)]
        public async Task<IActionResult> GetCurrentTrialAsync([FromQuery]int disciplineId)
        {
            // Get current trial
            var result = await _trialService.GetCurrentTrialAsync(disciplineId);

            // Return trial
            return Json(result);
        }

        /// <summary>
        /// Runs the score-based order assignment over the given disciplines, optionally taking
        /// trials into account, and returns the int array produced by the service.
        /// </summary>
        [HttpPost("assign-order")]
        [ProducesResponseType(typeof(int[]), 200)]
        public async Task<IActionResult> AssignOrderAsync([FromQuery][ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]int[] disciplineIds, [FromQuery]bool includeTrials)
        {
            // Reassing order in disciplines
            var result = await _resultService.AssignOrderWithScoreAsync(disciplineIds, includeTrials);

            // Return result
            if (result.Length > 0) return Json(result);

            // An empty array from the service yields a 200 with no body instead of an empty JSON
            // array.
            return Ok();
        }

        /// <summary>
        /// Processes the disciplines in the given order, one awaited call at a time.
        /// </summary>
        [HttpPost("assign-order-advance")]
        public async Task<IActionResult> AssignOrderAdvanceAsync([FromQuery][ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]int[] disciplineIds)
        {
            // Assing order advance
            foreach (var disciplineId in disciplineIds)
            {
                // An exception here ends the loop, so disciplines later in the list are not
                // processed in this request.
                await _resultService.AssignOrderAdvanceAsync(disciplineId);
            }

            // Return OK
            return Ok();
        }

        /// <summary>
        /// Returns the order advance output computed by the service for one discipline.
        /// </summary>
        [HttpGet("order-advance")]
        [ProducesResponseType(typeof(OrderAdvanceOutput), 200)]
        public async Task<IActionResult> GetOrderAdvanceAsync([FromQuery]int disciplineId)
        {
            // Get order advance for discipline
            var result = await _resultService.GetOrderAdvanceAsync(disciplineId);

            // Return order advance
            return Json(result);
        }

        /// <summary>
        /// Works in two steps: searches disciplines held on the given days, then requests total
        /// scores for those discipline ids. The days array is bound with the JSON array binder.
        /// </summary>
        [HttpGet("total-score-status")]
        [ProducesResponseType(typeof(IEnumerable<TotalScore>), 200)]
        public async Task<IActionResult> TotalScoreStatusAsync([ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]int[] days)
        {
            // Get disciplines by specified days
            var disciplinesByDay = await _disciplineService.SearchDisciplinesAsync(new SearchDisciplinesInput
            {
                Days = days
            });

            // Get total score for days and disciplines
            var result = await _totalScoreService.GetTotalScoreAsync(disciplinesByDay.Select(x => x.Id));

            // Return statuses
            return Json(result);
        }

        /// <summary>
        /// Pairs a participant with an athlete, with both ids read from the query string.
        /// </summary>
        [HttpPut("statistics/pair")]
        public async Task<IActionResult> PairParticipantWithAthleteAsync(
            [FromQuery]int participantId,
            [FromQuery]int athleteId)
        {
            // Pair participant with athlete
            await _resultService.PairParticipantWithAthleteAsync(participantId, athleteId);

            // Return status
            return Ok();
        }

        /// <summary>
        /// Forwards maxOrder unchanged to the statistics service and returns its per-club counts.
        /// </summary>
        [HttpGet("order-counts")]
        [ProducesResponseType(typeof(IEnumerable<OrderCountsByClubOutput>), 200)]
        public async Task<IActionResult> GetOrderCountsByClubAsync([FromQuery]int maxOrder)
        {
            // Get counts in each order for each club
            var result = await _statisticalService.GetOrderCountsByClubAsync(maxOrder);

            // Return counts
            return Json(result);
        }

        /// <summary>
        /// Returns the service output as a text/csv download named Results.csv.
        /// </summary>
        [HttpGet("export-csv")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        public async Task<IActionResult> ExportResultsAsync([ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]IEnumerable<int> disciplineIds)
        {
            // Export results to CSV
            var csvStream = await _exportCsvDataService.ExportResultsAsync(disciplineIds);

            // Return csv
            return File(csvStream, "text/csv", "Results.csv");
        }
    }
}
