/*
 * Exposes one HTTP DELETE endpoint, api/athletes/unregistered, which asks the injected athlete
 * service to remove unregistered clubs and then unregistered athletes.
 */
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace PritaRel.Backend.Controllers
{
    [Route("api/athletes")]
    public class AthletesController : ControllerBase
    {
        private readonly IAthleteService _athleteService;

        public AthletesController(
 IAthleteService athleteService)
        {
            _athleteService = athleteService;
        }


        [HttpDelete("unregistered")]
        public async Task<IActionResult> RemoveUnregisteredAsync()
        {
            // Clubs are removed before athletes, and each call is awaited before the next starts.
            // Ok is returned only if both calls complete without throwing.
            await _athleteService.RemoveUnregisteredClubsAsync();
            await _athleteService.RemoveUnregisteredAthletesAsync();

            return Ok();
        }
    }
}
