/*
 * Serves race create, read, update and delete over HTTP and manages which race is active,
 * delegating to the race service and the active race service. The read actions and both active
 * race actions carry ExcludeActiveRaceConsistencyCheck, while create, update and the deleted flag
 * do not, so whatever that attribute excludes stays in force only for those three. The list action
 * returns a Kendo DataSourceResult built from the service result and the incoming
 * DataSourceRequest.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting.Internal;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using System;
using Microsoft.AspNetCore.Http;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.FileUpload;
using PritaRel.Backend.Common.Helpers.Group;
using MoreLinq.Extensions;
using PritaRel.WebApi.Common.Filters.Transaction;
using PritaRel.Backend.Common.Helpers;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Backend.Helpers;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using PritaRel.Domain.Interfaces.Repositories.Masterdata;
using PritaRel.Domain.Entities.Masterdata;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AgeGroupService;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using PritaRel.Domain.Interfaces.Repositories.User;
using PritaRel.Domain.Entities.User;
using PritaRel.Backend.Common.Attributes;
using AutoMapper;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;

namespace PritaRel.Backend.Controllers
{
    [Route("api/races")]
    public class RacesController : ControllerBase
    {
        private readonly IRaceService _raceService;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IMapper _mapper;

        public RacesController(IRaceService raceService, IActiveRaceService activeRaceService, ILogger<RacesController> logger, IMapper mapper)
        {
            _raceService = raceService;
            _activeRaceService = activeRaceService;
            _mapper = mapper;
        }

        [HttpGet]
        [ExcludeActiveRaceConsistencyCheck]
        [ProducesResponseType(typeof(DataSourceResult), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetRacesAsync([FromQuery][DataSourceRequest] DataSourceRequest request, [FromQuery][FromHeader] RaceFilter filter)
        {
            // When no filter object is bound, the parameterless overload supplies the races;
            // otherwise the bound filter is passed through unchanged.
            var races = filter == null
                ? await _raceService.GetRacesAsync()
                : await _raceService.GetRacesAsync(filter);

            // Kendo paging, sorting, filtering and grouping described by the request are applied
            // to the service's races before serialization.
            return Json(races.ToDataSourceResult(request));
        }

        [HttpGet("{raceId}")]
        [ExcludeActiveRaceConsistencyCheck]
        [ProducesResponseType(typeof(RaceDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetRaceAsync([FromRoute] int raceId)
        {
            var race = await _raceService.GetRaceAsync(raceId);

            return Json(race);
        }

        [HttpPost]
        [ProducesResponseType(typeof(RaceDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> CreateRaceAsync([FromBody] CreateRaceInput input)
        {
            var race = await _raceService.CreateRaceAsync(input);

            return Json(race);
        }

        [HttpPut]
        public async Task<IActionResult> UpdateRaceAsync([FromBody] UpdateRaceInput input)
        {
            await _raceService.UpdateRaceAsync(input);

            return Ok();
        }

        /// <summary>
        /// Deletion is a PUT that sets a deleted flag through the service, with the race id read
        /// from the query string rather than the route.
        /// </summary>
        [HttpPut("deleted")]
        public async Task<IActionResult> SetRaceDeleted([FromQuery] int raceId)
        {
            await _raceService.SetRaceDeletedAsync(raceId);

            return Ok();
        }

        [HttpGet("active")]
        [ExcludeActiveRaceConsistencyCheck]
        [ProducesResponseType(typeof(RaceDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetActiveRaceAsync()
        {
            // Checking first means that without an active race GetActiveRaceAsync is never called
            // and the body is JSON null; otherwise the entity is mapped to RaceDto with
            // AutoMapper.
            var hasActiveRace = await _activeRaceService.HasActiveRaceAsync();

            if (hasActiveRace)
            {
                var activeRace = await _activeRaceService.GetActiveRaceAsync();

                return Json(_mapper.Map<RaceDto>(activeRace));
            }

            return Json(null);
        }

        /// <summary>
        /// raceId has no source attribute, so it binds from route values, query string or form; the
        /// race returned by the service is sent back as JSON.
        /// </summary>
        [HttpPut("active")]
        [ExcludeActiveRaceConsistencyCheck]
        [ProducesResponseType(typeof(RaceDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> SetActiveRaceAsync(int raceId)
        {
            var race = await _activeRaceService.SetActiveRaceAsync(raceId);

            return Json(race);
        }
    }
}
