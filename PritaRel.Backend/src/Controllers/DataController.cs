/*
 * Routes data import and export requests under api/data to application services. The load actions
 * pull races, athletes and several kinds of registrations, return an import result where the
 * service supplies one, and carry the license filter. The CSV actions read an uploaded form file
 * for one discipline. Other actions export registrations or results, import statistic results,
 * list certified camera and wind-speed devices and judges, accept results from a timing camera and
 * report the race status. Each action makes a single service call and returns either Ok or the
 * service's value as JSON.
 */
using PritaRel.Application.Services.CertifiedDeviceService;
using PritaRel.Application.Services.JudgesService;
using PritaRel.Application.Services.RaceStatusService;
using PritaRel.Application.Services.RaceStatusService.Models;
using PritaRel.Application.Services.ResultsImportService;
using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Backend.Common.ActionFilters;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Backend.Controllers
{
    public class TextContent
    {
        public string Content { get; set; }
    }


    [Route("api/data")]
    public class DataController : ControllerBase
    {
        private readonly IImportDataService _importDataService;
        private readonly IImportCsvDataService _importCsvDataService;
        private readonly IExportDataService _exportDataService;
        private readonly ICertifiedDeviceService _certifiedDeviceService;
        private readonly IJudgesService _judgesService;
        private readonly IResultImportService _resultImportService;
        private readonly IRaceStatusService _raceStatusService;

        public DataController(IImportDataService importDataService, 
            IImportCsvDataService importCsvDataService,
            IExportDataService exportDataService,
            ICertifiedDeviceService certifiedDeviceService,
            IJudgesService judgesService,
            IResultImportService resultImportService,
            IRaceStatusService raceStatusService)
        {
            _importDataService = importDataService;
            _importCsvDataService = importCsvDataService;
            _exportDataService = exportDataService;
            _certifiedDeviceService = certifiedDeviceService;
            _judgesService = judgesService;
            _resultImportService = resultImportService;
            _raceStatusService = raceStatusService;
        }

        /// <summary>
        /// Returns only Ok. Unlike the registration loaders below, the race import gives the client
        /// no result summary.
        /// </summary>
        [RequireLicenseFilter(false, false)]
        [HttpGet("load-races")]
        public async Task<IActionResult> LoadRacesAsync()
        {
            await _importDataService.ImportRacesAsync();
            return Ok();
        }

        [RequireLicenseFilter(false, false)]
        [HttpGet("load-athletes")]
        public async Task<IActionResult> LoadAthletesAsync()
        {
            await _importDataService.ImportAthletesAsync();
            return Ok();
        }

        [RequireLicenseFilter(false, false)]
        [HttpGet("load-registrations")]
        [ProducesResponseType(typeof(RaceImportResult), 200)]
        public async Task<IActionResult> LoadRegistrationsAsync()
        {
            // The service's RaceImportResult is passed to the client unchanged as JSON.
            var result = await _importDataService.ImportCommonRegistrationsAsync();

            return Json(result);
        }

        /// <summary>
        /// Same shape as the common registration import, but it calls the service's radio-cup
        /// variant.
        /// </summary>
        [RequireLicenseFilter(false, false)]
        [HttpGet("load-radio-cup-registrations")]
        [ProducesResponseType(typeof(RaceImportResult), 200)]
        public async Task<IActionResult> LoadRadioCupRegistrationsAsync()
        {
            var result = await _importDataService.ImportRadioCupRegistrationsAsync();

            return Json(result);
        }        

        /// <summary>
        /// Same shape again, using the intermediate-school-cup import method.
        /// </summary>
        [RequireLicenseFilter(false, false)]
        [HttpGet("load-intermediate-school-cup-registrations")]
        [ProducesResponseType(typeof(RaceImportResult), 200)]
        public async Task<IActionResult> LoadIntermediateSchoolCupRegistrationsAsync()
        {
            var result = await _importDataService.ImportIntermediateSchoolCupRegistrationsAsync();

            return Json(result);
        }        

        [HttpPost("import-registrations-csv")]
        public async Task<IActionResult> ImportRegistrationsFromCsvAsync([FromForm]IFormFile file, int disciplineId)
        {
            // The upload stream is disposed as soon as the service call finishes, so the service
            // must read all of it before it returns.
            using (var stream = file.OpenReadStream())
            {
                await _importCsvDataService.ImportRegistrationsAsync(stream, disciplineId);
            }
            return Ok();
        }

        [HttpPost("import-results-csv")]
        public async Task<IActionResult> ImportResultsFromCsvAsync([FromForm]IFormFile file, int disciplineId)
        {
            // Same flow as the registration upload, but the rows go to the results importer.
            using (var stream = file.OpenReadStream())
            {
                await _importCsvDataService.ImportResultsAsync(stream, disciplineId);
            }
            return Ok();
        }

        /// <summary>
        /// The export actions return only Ok. Where the exported data goes is decided by the export
        /// service.
        /// </summary>
        [RequireLicenseFilter(false, false)]
        [HttpPost("export-registrations")]
        public async Task<IActionResult> ExportRegistrationsAsync()
        {
            await _exportDataService.ExportRegistrationsAsync();
            return Ok();
        }

        [RequireLicenseFilter(false, false)]
        [HttpPost("export-results")]
        public async Task<IActionResult> ExportResultsAsync()
        {
            await _exportDataService.ExportResultsAsync();
            return Ok();
        }

        /// <summary>
        /// Unlike the other licensed actions here, this one passes true as the filter's first
        /// argument.
        /// </summary>
        [RequireLicenseFilter(true, false)]
        [HttpPost("import-statistic-results")]
        [ProducesResponseType(typeof(RaceImportResult), 200)]
        public async Task<IActionResult> ImportStatisticResultsAsync()
        {
            var result = await _importDataService.ImportStatisticResultsAsync();
            return Json(result);
        }

        [HttpGet("camera-certified-devices")]
        [ProducesResponseType(typeof(PritaRel.Domain.Models.CertifiedDevice), 200)]
        public async Task<IActionResult> GetCameraCertifiedDevicesAsync()
        {
            // The device list is returned exactly as the service gives it.
            var devices = await _certifiedDeviceService.GetCameraCertifiedDevicesAsync();
            return Json(devices);
        }

        [HttpGet("windspeed-certified-devices")]
        [ProducesResponseType(typeof(PritaRel.Domain.Models.CertifiedDevice), 200)]
        public async Task<IActionResult> GetWindspeedCertifiedDevicesAsync()
        {
            var devices = await _certifiedDeviceService.GetWindspeedCertifiedDevicesAsync();
            return Json(devices);
        }

        [HttpGet("judges")]
        [ProducesResponseType(typeof(IEnumerable<PritaRel.Application.WebServices.Models.JudgeDto>), 200)]
        public async Task<IActionResult> GetJudgesAsync()
        {
            var judges = await _judgesService.GetJudgesAsync();
            return Json(judges);
        }

        /// <summary>
        /// This is the only action here whose filter passes true as the second argument. The camera
        /// id comes from the route, the results from the JSON body and the optional wind value from
        /// the query. Leaving out ?wind keeps it null, while ?wind=1.5 passes 1.5.
        /// </summary>
        [RequireLicenseFilter(false, true)]
        [HttpPost("import-camera-results/{cameraId}")]
        [ProducesResponseType(typeof(IEnumerable<ImportDisciplineResultsOutput>), 200)]
        public async Task<IActionResult> ImportDisciplineResultsAsync([FromRoute]int cameraId, [FromBody]IEnumerable<ImportDisciplineResultsInput> results,
            [FromQuery]decimal? wind)
        {
            // The collection of per-result outputs from the service is returned as JSON.
            var importResults = await _resultImportService.ImportDisciplineResultsByCameraIdAsync(cameraId, results, wind);
            return Json(importResults);
        }

        [HttpGet("race-status")]
        [ProducesResponseType(typeof(RaceStatusDto), 200)]
        public async Task<IActionResult> GetRaceStatusAsync()
        {
            // The race status DTO is returned as JSON without changes.
            var raceStatus = await _raceStatusService.GetRaceStatusAsync();
            return Json(raceStatus);
        }
    }
}
