/*
 * HTTP endpoints under api/settings for race settings, application settings, tracks, team score
 * configurations, score resolvers and total-score category groups, each delegating to one injected
 * service and returning JSON or an empty status. The single-field PUT endpoints share one
 * read-modify-write sequence: load the current settings, map them with AutoMapper into an update
 * DTO, change one property and send the whole DTO back, so every other field is written again with
 * the value just read. Track endpoints speak the Kendo DataSourceRequest and DataSourceResult
 * format used by Kendo grids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.Score;
using PritaRel.Application.Score.Models;
using PritaRel.Application.ScoreTeams;
using PritaRel.Application.ScoreTeams.Models;
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Application.Services.ApplicationSettingsService.Models;
using PritaRel.Application.Services.StatisticalService;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models;
using PritaRel.Domain.Score;
using AutoMapper;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    [Route("api/settings")]
    public class SettingsController : ControllerBase
    {
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IScoreConfigurationService _scoreConfigurationService;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IScoreResolverSettingsService _scoreResolverSettingsService;
        private readonly ITotalScoreCategoryGroupConfigurationService _totalScoreCategoryGroupConfigurationService;
        private readonly IMapper _mapper;
        
        public SettingsController(
            IApplicationSettingsService applicationSettingsService,
            IScoreConfigurationService scoreConfigurationService,
            IActiveRaceService activeRaceService,
            IScoreResolverSettingsService scoreResolverSettingsService,
            ITotalScoreCategoryGroupConfigurationService totalScoreCategoryGroupConfigurationService,
            IMapper mapper)
        {
            _applicationSettingsService = applicationSettingsService;
            _scoreConfigurationService = scoreConfigurationService;
            _activeRaceService = activeRaceService;
            _scoreResolverSettingsService = scoreResolverSettingsService;
            _totalScoreCategoryGroupConfigurationService = totalScoreCategoryGroupConfigurationService;
            _mapper = mapper;
        }

        /// <summary>
        /// Returns the active race service's current race setting serialized as JSON.
        /// </summary>
        [HttpGet("race")]
        public async Task<IActionResult> GetRaceSettingAsync()
        {
            var setting = await _activeRaceService.GetRaceSettingAsync();
            return Json(setting);
        }
        
        /// <summary>
        /// Passes the bound DTO straight to the service and answers 200 with no body.
        /// </summary>
        [HttpPut("race")]
        public async Task<IActionResult> UpdateRaceSettingAsync(RaceSettingUpdateDto raceSetting)
        {
            await _activeRaceService.UpdateRaceSettingAsync(raceSetting);
            return Ok();
        }
        
        /// <summary>
        /// RaceType comes from the query string; every other race setting field is carried over
        /// from the value read just before.
        /// </summary>
        [HttpPut("race/race-type")]
        public async Task<IActionResult> ChangeRaceTypeAsync([FromQuery]RaceType raceType)
        {
            // The read and the write are separate awaits, so a change made between them by another
            // request is overwritten with the older value.
            var dto = _mapper.Map<RaceSettingUpdateDto>(await _activeRaceService.GetRaceSettingAsync());
            dto.RaceType = raceType;
            await _activeRaceService.UpdateRaceSettingAsync(dto);
            return Ok();
        }

        [HttpGet("application")]
        public async Task<IActionResult> GetApplicationSettingsAsync()
        {
            var settings = await _applicationSettingsService.GetApplicationSettingsAsync();
            return Json(settings);
        }

        /// <summary>
        /// Same read-map-modify-write sequence as the race type endpoint, here changing only the
        /// camera type taken from the query string.
        /// </summary>
        [HttpPut("application/camera-type")]
        public async Task<IActionResult> SetCameraTypeAsync([FromQuery]CameraType cameraType)
        {
            var dto = _mapper.Map<ApplicationSettingsUpdateDto>(await _applicationSettingsService.GetApplicationSettingsAsync());
            dto.CameraType = cameraType;
            await _applicationSettingsService.UpdateApplicationSettingsAsync(dto);
            return Ok();
        }
        
        /// <summary>
        /// The season is read from the request body as a bare JSON integer, not wrapped in an
        /// object.
        /// </summary>
        [HttpPut("application/season")]
        public async Task<IActionResult> ChangeSeasonAsync([FromBody]int season)
        {
            var dto = _mapper.Map<ApplicationSettingsUpdateDto>(await _applicationSettingsService.GetApplicationSettingsAsync());
            dto.Season = season;
            await _applicationSettingsService.UpdateApplicationSettingsAsync(dto);
            return Ok();
        }

        /// <summary>
        /// Flag taken from the query string, e.g. ?value=true; all other application settings are
        /// sent back unchanged.
        /// </summary>
        [HttpPut("application/allow-sort-out-of-competition")]
        public async Task<IActionResult> SetAllowSortOutOfCompetitionAsync([FromQuery]bool value)
        {
            var dto = _mapper.Map<ApplicationSettingsUpdateDto>(await _applicationSettingsService.GetApplicationSettingsAsync());
            dto.AllowSortOutOfCompetition = value;
            await _applicationSettingsService.UpdateApplicationSettingsAsync(dto);
            return Ok();
        }
        
        /// <summary>
        /// Flag taken from the query string; the other settings are copied from the current ones
        /// before the update.
        /// </summary>
        [HttpPut("application/display-result-reaction-time")]
        public async Task<IActionResult> SetDisplayResultReactionTime([FromQuery]bool value)
        {
            var dto = _mapper.Map<ApplicationSettingsUpdateDto>(await _applicationSettingsService.GetApplicationSettingsAsync());
            dto.DisplayResultReactionTime = value;
            await _applicationSettingsService.UpdateApplicationSettingsAsync(dto);
            return Ok();
        }
        
        /// <summary>
        /// Flag taken from the query string and applied with the same read-modify-write sequence as
        /// the other setters.
        /// </summary>
        [HttpPut("application/evaluate-records")]
        public async Task<IActionResult> SetEvaluateRecordsAsync([FromQuery]bool value)
        {
            var dto = _mapper.Map<ApplicationSettingsUpdateDto>(await _applicationSettingsService.GetApplicationSettingsAsync());
            dto.EvaluateRecords = value;
            await _applicationSettingsService.UpdateApplicationSettingsAsync(dto);
            return Ok();
        }

        /// <summary>
        /// Loads every track of the requested type, then Kendo applies the grid's filter, sort and
        /// paging in memory.
        /// </summary>
        [HttpGet("application/tracks")]
        [ProducesResponseType(typeof(DataSourceResult), 200)]
        public async Task<IActionResult> GetTracksAsync([FromQuery][DataSourceRequest] DataSourceRequest request, [FromQuery]TrackType trackType)
        {
            var result = await _applicationSettingsService.GetTracksAsync(trackType);
            return Json(result.ToDataSourceResult(request));
        }
        
        /// <summary>
        /// When model validation fails the update is skipped, but the posted track is still echoed
        /// back with the ModelState errors inside the DataSourceResult, which is how a Kendo grid
        /// receives validation messages.
        /// </summary>
        [HttpPut("application/tracks")]
        public async Task<IActionResult> UpdateTrackAsync([DataSourceRequest] DataSourceRequest request, [FromBody]TrackDto track)
        {
            if (ModelState.IsValid)
            {
                await _applicationSettingsService.UpdateTrackAsync(track);
            }

            // Returns the submitted DTO wrapped as a one-row result, not a track reloaded from
            // storage.
            return Json(new[] { track }.ToDataSourceResult(request, ModelState));
        }

        /// <summary>
        /// Returns only the number of tracks of the given type, as a plain JSON integer.
        /// </summary>
        [HttpGet("application/tracks-count")]
        [ProducesResponseType(typeof(int), 200)]
        public async Task<IActionResult> GetTracksCountAsync([FromQuery]TrackType trackType)
        {
            var result = await _applicationSettingsService.GetTracksCountAsync(trackType);
            return Json(result);
        }

        /// <summary>
        /// Parameters carry no source attribute, so they bind through MVC's default value providers
        /// such as query string or form; success answers 204 with no body.
        /// </summary>
        [HttpPost("application/change-track-count")]
        public async Task<IActionResult> ChangeTrackCountAsync(int newCount, TrackType trackType)
        {
            await _applicationSettingsService.ChangeTrackCountAsync(newCount, trackType);
            return NoContent();
        }
        
        /// <summary>
        /// Returns every score configuration the service reports, as a JSON list.
        /// </summary>
        [HttpGet("teams/score-configuration")]
        [ProducesResponseType(typeof(IEnumerable<ScoreConfigurationDto>), 200)]
        public async Task<IActionResult> GetScoreConfigurationsAsync()
        {
            var configurationsDtos = await _scoreConfigurationService.GetScoreConfigurationsAsync();
            return Json(configurationsDtos);
        }

        /// <summary>
        /// Returns the DTO the service produced for the new configuration rather than echoing the
        /// input.
        /// </summary>
        [HttpPost("teams/score-configuration")]
        [ProducesResponseType(typeof(ScoreConfigurationDto), 200)]
        public async Task<IActionResult> CreateScoreConfigurationAsync([FromBody]CreateScoreConfigurationInput input)
        {
            var configurationDto = await _scoreConfigurationService.CreateScoreConfigurationAsync(input);
            return Json(configurationDto);
        }
        
        /// <summary>
        /// Returns the updated configuration as the service produced it.
        /// </summary>
        [HttpPut("teams/score-configuration")]
        [ProducesResponseType(typeof(ScoreConfigurationDto), 200)]
        public async Task<IActionResult> UpdateScoreConfigurationAsync([FromBody]UpdateScoreConfigurationInput input)
        {
            var scoreConfigurationDto = await _scoreConfigurationService.UpdateScoreConfigurationAsync(input);
            return Json(scoreConfigurationDto);
        }

        /// <summary>
        /// The id comes from the route, e.g. DELETE api/settings/teams/score-configuration/7;
        /// success answers 200 with no body.
        /// </summary>
        [HttpDelete("teams/score-configuration/{id}")]
        public async Task<IActionResult> RemoveScoreConfigurationAsync([FromRoute]int id)
        {
            await _scoreConfigurationService.RemoveScoreConfigurationAsync(id);
            return Ok();
        }
        /// <summary>
        /// GetAvailableScoreResolvers is called synchronously and its result wrapped in a completed
        /// task to keep the async signature.
        /// </summary>
        [HttpGet("custom-resolvers/score-resolvers/all")]
        [ProducesResponseType(typeof(IEnumerable<ScoreResolverInfo>), 200)]
        public Task<IActionResult> GetScoreResolversAsync()
        {
            return Task.FromResult<IActionResult>(Json(_scoreResolverSettingsService.GetAvailableScoreResolvers()));
        }

        /// <summary>
        /// Returns the currently selected resolver type as JSON.
        /// </summary>
        [HttpGet("custom-resolvers/score-resolvers")]
        [ProducesResponseType(typeof(ScoreResolverType), 200)]
        public async Task<IActionResult> GetScoreResolverAsync()
        {
            var scoreResolver = await _scoreResolverSettingsService.GetCurrentScoreResolverAsync();
            return Json(scoreResolver);
        }

        /// <summary>
        /// The enum is bound from the route segment, which MVC accepts as a member name or its
        /// numeric value.
        /// </summary>
        [HttpPut("custom-resolvers/score-resolvers/{scoreResolverType}")]
        public async Task<IActionResult> SetScoreResolverAsync([FromRoute]ScoreResolverType scoreResolverType)
        {
            await _scoreResolverSettingsService.SetCurrentScoreResolverAsync(scoreResolverType);
            return Ok();
        }

        /// <summary>
        /// Returns the created group as produced by the service.
        /// </summary>
        [HttpPost("teams/total-score-category-group")]
        [ProducesResponseType(typeof(TotalScoreCategoryGroupDto), 200)]
        public async Task<IActionResult> CreateTotalScoreCategoryGroupAsync([FromBody]CreateTotalScoreCategoryGroupInput input)
        {
            var totalScoreCategoryDto = await _totalScoreCategoryGroupConfigurationService.CreateTotalScoreCategoryGroupAsync(input);
            return Json(totalScoreCategoryDto);
        }
        
        /// <summary>
        /// Returns the updated group as produced by the service.
        /// </summary>
        [HttpPut("teams/total-score-category-group")]
        [ProducesResponseType(typeof(TotalScoreCategoryGroupDto), 200)]
        public async Task<IActionResult> UpdateTotalScoreCategoryGroupAsync([FromBody]UpdateTotalScoreCategoryGroupInput input)
        {
            var totalScoreCategoryDto = await _totalScoreCategoryGroupConfigurationService.UpdateTotalScoreCategoryGroupAsync(input);
            return Json(totalScoreCategoryDto);
        }

        /// <summary>
        /// The group id comes from the route; success answers 200 with no body.
        /// </summary>
        [HttpDelete("teams/total-score-category-group/{id}")]
        public async Task<IActionResult> RemoveTotalScoreCategoryGroupAsync([FromRoute]int id)
        {
            await _totalScoreCategoryGroupConfigurationService.RemoveTotalScoreCategoryGroupAsync(id);
            return Ok();
        }

        /// <summary>
        /// Returns every total-score category group as a JSON list.
        /// </summary>
        [HttpGet("teams/total-score-category-group")]
        [ProducesResponseType(typeof(IEnumerable<TotalScoreCategoryGroupDto>), 200)]
        public async Task<IActionResult> GetTotalScoreCategoryGroupsAsync()
        {
            var totalScoreCategoryGroups = await _totalScoreCategoryGroupConfigurationService.GetTotalScoreCategoryGroupsAsync();
            return Json(totalScoreCategoryGroups);
        }
    }
}
