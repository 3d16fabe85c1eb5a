/*
 * An ASP.NET Core controller that hosts the Telerik report service and supplies the data its
 * reports fetch over HTTP. The constructor assigns the inherited ReportServiceConfiguration, and
 * RenderPdf reuses that configuration's resolver to produce a PDF in one request from a posted
 * report name and parameters. The GET actions each await one or two application services (active
 * race, disciplines, registrations, results, settings, pole vault heights, total score status) and
 * return the outcome as JSON. Routes beginning with "~/" are absolute, so they restate the
 * api/Reporting prefix instead of appending to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Interfaces.Services.Reporting;
using PritaRel.Application.Models.Reporting;
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Backend.Common.ActionFilters;
using PritaRel.Backend.Common.ModelBinders;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Infrastructure.Reporting.Common;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Telerik.Reporting;
using Telerik.Reporting.Cache.File;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Services;
using Telerik.Reporting.Services.AspNetCore;
using PritaRel.Domain.Entities.User;
using PritaRel.Shared;

namespace PritaRel.Backend.Controllers
{
    /// <summary>
    /// The [controller] token makes the base route api/Reporting, and IgnoreApi keeps every action
    /// here out of the API explorer.
    /// </summary>
    [Route("api/[controller]")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class ReportingController : ReportsControllerBase
    {
        /// <summary>
        /// Supplies registrations, results and total score data; the race, discipline and settings
        /// services cover the other lookups.
        /// </summary>
        private readonly IReportingService _reportingService;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IDisciplineService _disciplineService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IMapper _mapper;

        /// <summary>
        /// Besides storing the services, the constructor builds ReportServiceConfiguration, which
        /// RenderPdf reads through ReportResolver. Because it is built here, each controller
        /// instance gets its own resolver and FileStorage.
        /// </summary>
        public ReportingController(
            IReportingService reportingService,
            IActiveRaceService activeRaceService,
            IDisciplineService disciplineService,
            IApplicationSettingsService applicationSettingsService,
            ILoggerFactory loggerFactory,
            IMapper mapper)
        {
            _reportingService = reportingService;
            _activeRaceService = activeRaceService;
            _disciplineService = disciplineService;
            _applicationSettingsService = applicationSettingsService;
            _mapper = mapper;

            // Report definitions are resolved from Content/Reports under the application
            // directory, so deployments must ship that folder beside the binaries.
            var reportsPath = System.IO.Path.Combine(Paths.ApplicationDirectory, "Content/Reports");
            // The logger factory goes only to the resolver and is not kept by the controller.
            var reportResolver = new LocalizableReportResolver(reportsPath, loggerFactory);
            // FileStorage keeps the report service's working state on the file system, and
            // HostAppId names this application to the report service.
            ReportServiceConfiguration = new ConfigSectionReportServiceConfiguration
            {
                HostAppId = "PritaRel",
                Storage = new FileStorage(),
                ReportResolver = reportResolver
            };
        }

        [HttpPost("render/pdf")]
        [ProducesResponseType(typeof(FileContentResult), StatusCodes.Status200OK)]
        [Produces("application/pdf")]
        public IActionResult RenderPdf([FromBody] RenderReportOptions options)
        {
            // A new processor is created per call, so no rendering state is shared between
            // requests.
            var reportProcessor = new ReportProcessor();
            // options.Report is handed to the same resolver the report service uses, so it looks
            // up definitions under Content/Reports.
            var reportSource = ReportServiceConfiguration.ReportResolver.Resolve(options.Report);

            // An empty device info table leaves every PDF rendering setting at its default.
            var deviceInfo = new System.Collections.Hashtable();

            if (options.Parameters.Any())
            {
                // Each key/value pair becomes a Telerik Parameter; for example an entry
                // ("disciplineId", 5) adds Parameter("disciplineId", 5) to the report source.
                reportSource.Parameters.AddRange(options.Parameters.Select(x => new Parameter(x.Key, x.Value)));
            }

            // "PDF" selects the rendering extension, and DocumentBytes holds the finished document
            // in memory before it is returned.
            var result = reportProcessor.RenderReport("PDF", reportSource, deviceInfo);

            return File(result.DocumentBytes, "application/pdf");
        }

        [HttpGet("~/api/[controller]/activerace")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetActiveRaceAsync()
        {
            var activeRace = await _activeRaceService.GetActiveRaceAsync();

            // The domain race is mapped to RaceDto before serialization, so the JSON has the DTO's
            // shape.
            return Json(_mapper.Map<Domain.Interfaces.Services.ApplicationServices.RaceService.Models.RaceDto>(activeRace));
        }

        [HttpGet("~/api/[controller]/race-type")]
        [ReportingProfilerMethod]
        public async Task<RaceType> GetActiveRaceTypeAsync()
        {
            var activeRaceSetting = await _activeRaceService.GetRaceSettingAsync();

            // Returns the enum value itself, so the framework's output formatter serializes it
            // rather than Json().
            return activeRaceSetting.RaceType;
        }

        [HttpGet("~/api/[controller]/disciplines")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetDisciplinesAsync()
        {
            var disciplines = await _disciplineService.GetDisciplinesAsync();

            return Json(disciplines);
        }

        [HttpGet("~/api/[controller]/filtered-disciplines")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetFilteredDisciplinesAsync([FromQuery] DisciplinesFilter filter)
        {
            // The filter's query fields are copied one to one into the search input, with Text
            // becoming SearchText.
            var disciplines = await _disciplineService.SearchDisciplinesAsync(new Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model.SearchDisciplinesInput()
            {
                SearchText = filter.Text,
                Days = filter.Days,
                DisciplineTypes = filter.DisciplineTypes,
                DisciplineClassIds = filter.DisciplineClassIds,
                CategoryClassIds = filter.CategoryClassIds,
                StartTimeMin = filter.StartTimeMin,
                StartTimeMax = filter.StartTimeMax,
                UnprintedRegistrations = filter.UnprintedRegistrations,
                UnprintedResults = filter.UnprintedResults,
                UnofficialRegistrations = filter.UnofficialRegistrations,
                UnofficialResults = filter.UnofficialResults
            });

            return Json(disciplines);
        }

        [HttpGet("~/api/[controller]/registrations")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetRegistrations()
        {
            var registrations = await _reportingService.GetRegistrationsAsync();

            return Json(registrations);
        }

        [HttpGet("~/api/[controller]/registrations-in-discipline")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetRegistrationsInDisciplineAsync(int disciplineId)
        {
            // A single id is wrapped in a one-element array so the same multi-discipline service
            // call serves both endpoints.
            var registrations = await _reportingService.GetRegistrationsAsync(new[] { disciplineId });

            return Json(registrations);
        }

        [HttpGet("~/api/[controller]/registrations-in-disciplines")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetRegistrationsInDisciplinesAsync(
            [ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] IEnumerable<int> disciplineIds)
        {
            var registrations = await _reportingService.GetRegistrationsAsync(disciplineIds);

            return Json(registrations);
        }

        [HttpGet("~/api/[controller]/results-in-discipline")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetResultsInDisciplineAsync(int disciplineId)
        {
            // Unlike the registrations endpoint, this passes the bare id to a single-discipline
            // overload of GetResultsAsync.
            var results = await _reportingService.GetResultsAsync(disciplineId);

            return Json(results);
        }

        [HttpGet("~/api/[controller]/results-in-disciplines")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetResultsInDisciplinesAsync(
            [ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] IEnumerable<int> disciplineIds)
        {
            var results = await _reportingService.GetResultsAsync(disciplineIds);

            return Json(results);
        }

        [HttpGet("~/api/[controller]/camera-type")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetCameraTypeAsync()
        {
            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();

            // ToString yields the enum member's name, so the client receives the name as a string
            // rather than its number.
            return Json(applicationSettings.CameraType.ToString());
        }

        [HttpGet("~/api/[controller]/has-camera")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetHasCameraAsync()
        {
            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();

            // Any camera type other than None counts as having a camera.
            return Json(applicationSettings.CameraType != Domain.Enums.CameraType.None);
        }

        [HttpGet("~/api/[controller]/pole-vault-heights")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetPoleVaultHeights(int disciplineId)
        {
            var heights = await _disciplineService.GetPoleVaultHeightsAsync(disciplineId);

            return Json(heights);
        }

        [HttpGet("~/api/[controller]/total-score-status-in-discipline")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetTotalScoreStatusInDisciplineAsync([FromQuery] int disciplineId)
        {
            var totalScoreData = await _reportingService.GetTotalScoreStatusInDisciplinesAsync(new[] { disciplineId });

            return Json(totalScoreData);
        }

        [HttpGet("~/api/[controller]/total-score-status")]
        [ReportingProfilerMethod]
        public async Task<IActionResult> GetTotalScoreStatusAsync()
        {
            var disciplines = await _disciplineService.GetDisciplinesAsync();
            // Collects the id of every discipline the service returns, so total score status
            // covers all disciplines in the second call.
            var ids = disciplines.Select(x => x.Id).ToArray();

            var totalScoreData = await _reportingService.GetTotalScoreStatusInDisciplinesAsync(ids);

            return Json(totalScoreData);
        }
    }
}
