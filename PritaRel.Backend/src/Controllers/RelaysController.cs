/*
 * Exposes relay team endpoints under api/registrations/relays and forwards each one to
 * IRelayService. Several actions wrap a single posted item in a one-element array so the service's
 * bulk methods can be reused. Only two actions change their input before forwarding.
 * MoveRelayMemberAsync defaults a missing order to 0. UpdateRelayTeamLabelAsync turns an empty
 * label into null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.Services.RelayService;
using PritaRel.Application.Services.RelayService.Models;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    [Route("api/registrations/relays")]
    public class RelaysController : ControllerBase
    {
        private readonly IRelayService _relayService;

        public RelaysController(IRelayService relayService)
        {
            _relayService = relayService;
        }

        [HttpGet("{disciplineId}")]
        [ProducesResponseType(typeof(IEnumerable<IEnumerable<RelayMemberDto>>), 200)]
        public async Task<IActionResult> GetRelaysAsync([FromRoute] int disciplineId)
        {
            // Returns relays as a sequence of member sequences, one inner sequence per relay.
            var result = await _relayService.GetRelaysAsync(disciplineId);

            return Json(result);
        }

        [HttpPost("{disciplineId}")]
        public async Task<IActionResult> CreateRelayAsync([FromRoute] int disciplineId, [FromBody] IEnumerable<int> athleteIds)
        {
            // The posted athlete ids are wrapped as one inner sequence, so a single relay is
            // created from all of them.
            await _relayService.CreateRelaysAsync(disciplineId, new[] {athleteIds});

            return Ok();
        }

        [HttpPost("from-member")]
        public async Task<IActionResult> CreateRelayFromRelayMemberAsync([FromBody] RelayMemberInput relayMember)
        {
            await _relayService.CreateRelayFromRelayMemberAsync(relayMember);

            return Ok();
        }

        [HttpPost("members/{registrationId}")]
        public async Task<IActionResult> AddRelayMembersAsync([FromRoute] int registrationId, [FromBody] IEnumerable<int> athleteIds)
        {
            await _relayService.AddRelayMembersAsync(registrationId, athleteIds);

            return Ok();
        }

        [HttpPut("members/move/{registrationId}")]
        public async Task<IActionResult> MoveRelayMemberAsync([FromRoute] int registrationId, [FromBody] RelayMemberInput relayMember, [FromQuery] int? order)
        {
            // A missing order query value is sent as 0.
            await _relayService.MoveRelayMembersAsync(registrationId, new[] {relayMember}, order ?? 0);

            return Ok();
        }

        [HttpDelete("members")]
        public async Task<IActionResult> RemoveRelayMemberAsync([FromBody] RelayMemberInput relayMember)
        {
            // The single member is wrapped in an array to reuse the bulk removal method.
            await _relayService.RemoveRelayMembersAsync(new[] {relayMember});

            return Ok();
        }

        [HttpGet("unused-relay-team-labels")]
        [ProducesResponseType(typeof(IEnumerable<string>), 200)]
        public async Task<IActionResult> GetUnusedRelayTeamLabelsAsync([FromQuery] int registrationId)
        {
            var result = await _relayService.GetUnusedRelayTeamLabelsAsync(registrationId);

            return Json(result);
        }

        [HttpPut("relay-team-labels")]
        public async Task<IActionResult> UpdateRelayTeamLabelAsync([FromQuery] int registrationId, [FromQuery] string label)
        {
            // An empty label is turned into null, so an empty string and an absent label reach the
            // service the same way.
            if (string.IsNullOrEmpty(label))
            {
                label = null;
            }

            await _relayService.UpdateRelayTeamLabelAsync(registrationId, label);

            return Ok();
        }
    }
}
