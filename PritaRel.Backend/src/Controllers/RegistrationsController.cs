/*
 * Exposes HTTP endpoints under api/registrations for clubs, athletes, registrations and
 * participants, and hands each request to one of five injected services. Most actions await one
 * service call and return either Ok or the service result through Json. Two endpoints do their own
 * work after the service call. GetClubsAsync filters and sorts clubs in memory. GetAthletesAsync
 * filters athletes by search, registration, sex and excluded Eans, then pages them. Array query
 * parameters are parsed by JsonArrayModelBinder. The controller keeps no state of its own beyond
 * the service references.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Services.CameraService;
using PritaRel.Application.Services.ParticipantService;
using PritaRel.Application.Services.ParticipantService.Model;
using PritaRel.Backend.Common.Extensions;
using PritaRel.Backend.Common.ModelBinders;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using PritaRel.Shared.Extensions;
using Kendo.Mvc.Extensions;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    [Route("api/registrations")]
    public class RegistrationsController : ControllerBase
    {
        /// <summary>
        /// Services supplied through the constructor; every action reads only these and its own
        /// parameters.
        /// </summary>
        private readonly IRegistrationService _registrationService;
        private readonly IParticipantService _participantService;
        private readonly ICameraService _cameraService;
        private readonly IAthleteService _athleteService;
        private readonly IImportDataService _importDataService;

        public RegistrationsController(
            IRegistrationService registrationService,
            IParticipantService participantService,
            ICameraService cameraService,
            IAthleteService athleteService,
            IImportDataService importDataService)
        {
            _registrationService = registrationService;
            _participantService = participantService;
            _cameraService = cameraService;
            _athleteService = athleteService;
            _importDataService = importDataService;
        }


        [HttpGet("clubs")]
        [ProducesResponseType(typeof(IEnumerable<ClubDto>), 200)]
        public async Task<IActionResult> GetClubsAsync([FromQuery] string filterText, [FromQuery] bool used)
        {
            // The used flag picks between the service's reduced list of used clubs and the full
            // club list.
            var result = used ? await _athleteService.GetUsedClubsAsync() : await _athleteService.GetClubsAsync();

            // A null or empty filter skips filtering entirely, but the result is still sorted
            // below.
            if (!string.IsNullOrEmpty(filterText))
            {
                // The filter and both club fields go through the same RemoveDiacritics and
                // ToLowerInvariant steps, so differences in letter case never stop a match. Trim
                // is applied only to the filter, so surrounding spaces in the typed text are
                // ignored.
                filterText = filterText.Trim().RemoveDiacritics().ToLowerInvariant();
                // A club is kept when either its abbreviation or its title contains the filter as
                // a substring. For example, the filter "ab" keeps a club whose title contains "Ab"
                // even if its abbreviation does not.
                result = result.ToList().Where(c =>
                    c.Abbreviation.RemoveDiacritics().ToLowerInvariant().Contains(filterText) ||
                    c.Title.RemoveDiacritics().ToLowerInvariant().Contains(filterText));
            }

            // Sorting runs after the optional filter, so both branches return clubs ordered by
            // abbreviation.
            result = result.OrderBy(x => x.Abbreviation);

            return Json(result);
        }

        [HttpGet("club")]
        [ProducesResponseType(typeof(ClubDto), 200)]
        public async Task<IActionResult> GetClubByIdAsync([FromQuery] int clubId)
        {
            var result = await _athleteService.GetClubByIdAsync(clubId);

            return Json(result);
        }

        [HttpGet("check-club")]
        [ProducesResponseType(typeof(bool), 200)]
        public async Task<bool> CheckClubAsync([FromQuery] string abbreviation)
        {
            // Returns the bool directly rather than through Json, so the framework's default
            // result handling serializes it.
            return await _athleteService.CheckClubAbbreviationAsync(abbreviation);
        }

        [HttpGet("athletes")]
        [ProducesResponseType(typeof(Kendo.Mvc.UI.DataSourceResult), 200)]
        public async Task<IActionResult> GetAthletesAsync(
            [FromQuery] int clubId,
            [FromQuery] string searchText,
            [FromQuery] bool searchOnlySelectedClub,
            [FromQuery] bool onlyRegistered,
            [FromQuery] int skip,
            [FromQuery] int take,
            [FromQuery] Sex sex,
            [ModelBinder(BinderType = typeof(JsonArrayModelBinder<long>))] [FromQuery]
            long[] discardEans)
        {
            IEnumerable<AthleteDto> result;

            // Non-empty search text switches to the service search. Otherwise all athletes of the
            // given club are loaded.
            if (!string.IsNullOrEmpty(searchText))
            {
                // The search branch leaves the registration filter to the service. It passes the
                // club id only when the search is limited to the selected club, and null
                // otherwise. Results keep the order the service returns.
                result = await _athleteService.SearchAthletesAsync(searchText, onlyRegistered,
                    // ReSharper disable once RedundantTernaryExpression
                    searchOnlySelectedClub ? clubId : (int?) null);
            }
            else
            {
                // The club branch loads the whole club list and applies onlyRegistered in memory
                // through IsRegistered.
                result = await _athleteService.GetAthletesFromClubAsync(clubId);

                if (onlyRegistered)
                {
                    result = result.Where(x => x.IsRegistered);
                }

                // Only this branch is sorted here, by last name.
                result = result.OrderBy(x => x.LastName);
            }

            // Sex.Unknown means no filter on sex.
            if (sex != Sex.Unknown)
            {
                // The filter on sex applies to both branches, after the branch-specific filtering.
                result = result.Where(x => x.Sex == sex);
            }

            if (discardEans != null && discardEans.Any())
            {
                // Athletes whose Ean appears in the posted list are dropped. A null or empty list
                // leaves the result untouched.
                result = result.Where(x => !discardEans.Contains(x.Ean));
            }

            // Paging comes last, after every filter, so skip and take count only athletes that
            // survived them. The request passed is freshly constructed and carries no grid sort or
            // filter of its own.
            var pageResult = await result.ToPageDataSourceResultAsync(new Kendo.Mvc.UI.DataSourceRequest(), skip, take);

            return Json(pageResult);
        }

        [HttpPost("club")]
        [ProducesResponseType(typeof(ClubDto), 200)]
        public async Task<IActionResult> CreateClubAsync([FromBody] CreateClubInput club)
        {
            var result = await _athleteService.CreateClubAsync(club);

            return Json(result);
        }

        [HttpPost("athlete")]
        [ProducesResponseType(typeof(AthleteDto), 200)]
        public async Task<IActionResult> CreateAthleteAsync([FromBody] CreateAthleteInput athlete, int clubId)
        {
            var result = await _athleteService.CreateAthleteAsync(athlete, clubId);

            return Json(result);
        }


        [HttpGet("v2")]
        [ProducesResponseType(typeof(Kendo.Mvc.UI.DataSourceResult), 200)]
        public async Task<IActionResult> GetRegistrationsAsync([FromQuery] [Kendo.Mvc.UI.DataSourceRequest] Kendo.Mvc.UI.DataSourceRequest request,
            [ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] [FromQuery]
            int[] disciplineIds, [FromQuery] bool onlyUnregistered, [FromQuery] string searchText)
        {
            // Only the unregistered flag and the search text go into the filter. Discipline ids
            // are passed to the service separately.
            var filter = new RegistrationsFilter
            {
                OnlyUnregisteredParticipants = onlyUnregistered, SearchText = searchText
            };

            var registrations = await _registrationService.GetRegistrationsAsync(disciplineIds, filter);

            // The service groups and sorts the registrations before the grid request is applied,
            // so the grid's own paging and sorting operate on these groups.
            var sortedGroups = await _registrationService.ToSortedGroupsAsync(registrations);

            // Casting to the non-generic IEnumerable selects Kendo's non-generic
            // ToDataSourceResult overload. That overload applies the request's paging, sorting and
            // filtering in memory.
            return Json(((System.Collections.IEnumerable) sortedGroups).ToDataSourceResult(request));
        }

        [HttpPost]
        public async Task<IActionResult> CreateRegistrationsAsync([FromBody] CreateRegistrationsData createRegistrationsData)
        {
            // Each posted athlete becomes a CreateRegistrationInput carrying only AthleteId and
            // IsGuest. The same discipline id list is passed alongside for all of them.
            await _registrationService.CreateRegistrationsAsync(createRegistrationsData.Athletes.Select(x =>
                new CreateRegistrationInput {AthleteId = x.AthleteId, IsGuest = x.IsGuest}), createRegistrationsData.DisciplineIds);

            return Ok();
        }

        [HttpPost("unregistered")]
        public async Task<IActionResult> CreateUnregisteredAthleteRegistrationAsync([FromBody] CreateUnregisteredAthleteRegistrationInput input,
            [FromQuery] int disciplineId)
        {
            await _registrationService.CreateUnregisteredAthleteRegistrationAsync(input, disciplineId);

            return Ok();
        }

        [HttpPut("v2")]
        public async Task<IActionResult> UpdateRegistrationsAsync_v2([FromBody] RegistrationDto registration)
        {
            await _registrationService.UpdateRegistrationAsync(registration);

            return Ok();
        }

        [HttpDelete]
        public async Task<IActionResult> RemoveRegistrationsAsync([Kendo.Mvc.UI.DataSourceRequest] Kendo.Mvc.UI.DataSourceRequest request,
            [FromBody] IEnumerable<RegistrationDto> registrations)
        {
            // Only the Id of each posted registration is used. Other fields in the body are
            // ignored.
            await _registrationService.RemoveRegistrationsAsync(registrations.Select(x => x.Id));

            return Ok();
        }

        [HttpDelete("{registrationId}")]
        public async Task<IActionResult> RemoveRegistrationAsync([FromRoute] int registrationId)
        {
            // The single route id is wrapped in a one-element array to reuse the bulk removal
            // method.
            await _registrationService.RemoveRegistrationsAsync(new[] {registrationId});

            return Ok();
        }

        [HttpDelete("participant")]
        public async Task<IActionResult> RemoveParticipantByRegistrationAsync(int registrationId)
        {
            // registrationId has no source attribute, so it is bound by default rules, typically
            // from the query string.
            await _participantService.RemoveParticipantByRegistrationIdAsync(registrationId);

            return Ok();
        }

        [HttpPut("participant/v2/{participantId}")]
        public async Task<IActionResult> UpdateParticipantAsync([FromRoute] int participantId, [FromBody] UpdateParticipantInput updateParticipantInput)
        {
            await _participantService.UpdateParticipantAsync(participantId, updateParticipantInput);

            return Ok();
        }

        [HttpPut("participant/change-athlete-sex/{participantId}")]
        public async Task<IActionResult> ChangeParticipantAthleteSexAsync([FromRoute] int participantId)
        {
            await _participantService.ChangeParticipantAthleteSexAsync(participantId: participantId);

            return Ok();
        }

        [HttpPut("camera")]
        public async Task<IActionResult> ExportRegistrationsForCameraAsync()
        {
            await _cameraService.ExportRegistrationsForCameraAsync();

            return Ok();
        }

        [HttpGet("copy-to-discipline")]
        public async Task<IActionResult> CopyRegistrationsToDisciplineAsync([ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]
            int[] registrationIds, int targetDisciplineId)
        {
            // Copy and move receive identical inputs and differ only in which service method is
            // called.
            await _registrationService.CopyRegistrationsToDisciplineAsync(registrationIds, targetDisciplineId);

            return Ok();
        }

        [HttpGet("move-to-discipline")]
        public async Task<IActionResult> MoveRegistrationsToDisciplineAsync([ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]
            int[] registrationIds, int targetDisciplineId)
        {
            await _registrationService.MoveRegistrationsToDisciplineAsync(registrationIds, targetDisciplineId);

            return Ok();
        }

        [HttpPost("generate-bibs")]
        public async Task<IActionResult> GenerateBibsAsync([FromBody] GenerateBibsInput input)
        {
            await _participantService.GenerateBibsAsync(input);

            return Ok();
        }

        [HttpPost("deploy-into-tracks")]
        public async Task<IActionResult> DeployIntoTracksAsync([FromBody] IEnumerable<int> disciplineIds)
        {
            // Disciplines are deployed one at a time in posted order. An exception from one stops
            // the loop, so later ids are not processed. An empty list returns Ok without doing
            // anything.
            foreach (var id in disciplineIds)
            {
                await _registrationService.DeployIntoTracksAsync(id);
            }

            return Ok();
        }

        [HttpGet("can-split-discipline")]
        [ProducesResponseType(typeof(bool), 200)]
        public async Task<IActionResult> CanSplitDisciplineAsync([FromQuery] int disciplineId)
        {
            // Only reports whether a split is possible. SplitDisciplineAsync does not call this
            // check itself.
            var result = await _registrationService.CanSplitDisciplineAsync(disciplineId);

            return Json(result);
        }


        [HttpPut("split-discipline")]
        [ProducesResponseType(typeof(int[]), 200)]
        public async Task<IActionResult> SplitDisciplineAsync([FromQuery] int disciplineId)
        {
            // The split is done by season best, and the service's int array is returned as is.
            var result = await _registrationService.SplitDisciplineBySeasonBestAsync(disciplineId);

            return Json(result);
        }

        [HttpGet("update-season-bests")]
        public async Task<IActionResult> UpdateSeasonBestsAsync([FromQuery] [ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))]
            IEnumerable<int> disciplineIds)
        {
            await _importDataService.UpdateRegistrationsSeasonBestsAsync(disciplineIds);

            return Ok();
        }

        [HttpGet("check-bib")]
        [ProducesResponseType(typeof(bool), 200)]
        public async Task<IActionResult> CheckBibAsync([FromQuery] int bib)
        {
            // Returns whether the bib number is already in use, as a bool through Json.
            var result = await _participantService.IsBibExistsAsync(bib);

            return Json(result);
        }

        [HttpPut("set-out-of-competition")]
        public async Task<IActionResult> SetOutOfCompetitionAsync([FromQuery] [ModelBinder(BinderType = typeof(JsonArrayModelBinder<int>))] int[] registrationIds,
            bool value)
        {
            // The same value is applied to every listed registration.
            await _registrationService.SetOutOfCompetitionAsync(registrationIds, value);

            return Ok();
        }
    }
}
