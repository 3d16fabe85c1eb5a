/*
 * Read-only endpoints under api/statistical that pass the statistical service's overview and
 * winners data straight through as JSON.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.Services.StatisticalService;
using PritaRel.Application.Services.StatisticalService.Models;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    [Route("api/statistical")]
    public class StatisticalController : ControllerBase
    {
        private readonly IStatisticalService _statisticalService;
        
        public StatisticalController(IStatisticalService statisticalService)
        {
            _statisticalService = statisticalService;
        }

        /// <summary>
        /// Returns the overview object unchanged from the service.
        /// </summary>
        [HttpGet("overview")]
        [ProducesResponseType(typeof(StatisticalOverviewDto), 200)]
        public async Task<IActionResult> GetStatisticalOverviewAsync()
        {
            var statisticalOverview = await _statisticalService.GetStatisticalOverviewAsync();
            return Json(statisticalOverview);
        }
        
        /// <summary>
        /// The route segment and method name are spelled "vinners" while the service call is
        /// GetWinnersAsync, so clients must request api/statistical/vinners.
        /// </summary>
        [HttpGet("vinners")]
        [ProducesResponseType(typeof(IEnumerable<DisciplineVinnersDto>), 200)]
        public async Task<IActionResult> GetVinnersAsync()
        {
            var winners = await _statisticalService.GetWinnersAsync();
            return Json(winners);
        }
    }
}
