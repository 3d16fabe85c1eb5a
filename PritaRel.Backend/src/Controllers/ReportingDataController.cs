/*
 * Serves JSON data for reports under api/reporting-data. Each endpoint takes a set of club or
 * discipline ids, hands it unchanged to the reporting service and returns the service's result.
 * The ids come from a query value holding a JSON array. The file also declares a small pair of
 * result id and trial value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.Interfaces.Services.Reporting;
using PritaRel.Backend.Common.ActionFilters;
using PritaRel.Backend.Common.ModelBinders;
using PritaRel.Domain.Enums;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    /// <summary>
    /// Data endpoints for reports under a fixed api/reporting-data route, separate from the Telerik
    /// service controller.
    /// </summary>
    [Route("api/reporting-data")]
    public class ReportingDataController : ControllerBase
    {
        /// <summary>
        /// This is the only dependency, and every endpoint delegates to it.
        /// </summary>
        private readonly IReportingService _reportingService;

        public ReportingDataController(IReportingService reportingService)
        {
            _reportingService = reportingService;
        }

        /// <summary>
        /// JsonArrayModelBinder parses the ids from one JSON array value, for example clubIds=[3,7]
        /// gives {3, 7}.
        /// </summary>
        [HttpGet("registrations-clubs-in-disciplines")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetRegistrationsClubsInDisciplinesAsync([FromQuery][ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] int[] clubIds)
        {
            var registrations = await _reportingService.GetRegistrationsClubsAsync(clubIds);

            return Json(registrations);
        }

        [HttpGet("diplomas")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetDiplomasAsync([FromQuery][ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] int[] disciplineIds)
        {
            var diplomas = await _reportingService.GetDiplomasAsync(disciplineIds);

            return Json(diplomas);
        }

        /// <summary>
        /// This endpoint takes an IEnumerable rather than an array and has no FromQuery attribute,
        /// so the custom binder alone decides where the value is read from.
        /// </summary>
        [HttpGet("overall-phase-results")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetOverallPhaseResultsAsync([ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] IEnumerable<int> disciplineIds)
        {
            var results = await _reportingService.GetOverallPhaseResultsAsync(disciplineIds);

            return Json(results);
        }
    }

    /// <summary>
    /// Pairs a result id with a pole-vault trial value.
    /// </summary>
    public class BestPoleVaultTrialValue
    {
        public int ResultId { get; set; }

        /// <summary>
        /// A decimal keeps trial heights exact, with no binary floating-point rounding.
        /// </summary>
        public decimal Value { get; set; }
    }
}
