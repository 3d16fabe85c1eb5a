/*
 * Maps routes under api/qualification-settings to the qualification settings service, one service
 * call per action with no logic of its own. Definitions come in two kinds, technical and run, each
 * with its own create, read and update routes, while deletion shares one route for both kinds.
 * Create and read actions return the service result as JSON; update and delete return an empty
 * 200.
 */
using System.Threading.Tasks;
using PritaRel.Application.Services.QualificationSettingsService;
using PritaRel.Application.Services.QualificationSettingsService.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PritaRel.Backend.Controllers
{
    [Route("api/qualification-settings")]
    public class QualificationSettingsController : ControllerBase
    {
        private readonly IQualificationSettingsService _qualificationSettingsService;

        public QualificationSettingsController(IQualificationSettingsService qualificationSettingsService)
        {
            _qualificationSettingsService = qualificationSettingsService;
        }

        /// <summary>
        /// The settings id comes from the route and the definition fields from the body; the
        /// created definition is returned, documented as TechnicalQualificationDefinitionDto.
        /// </summary>
        [HttpPost("definitions/technical/{qualificationSettingsId}")]
        [ProducesResponseType(typeof(TechnicalQualificationDefinitionDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> CreateTechnicalQualificationDefinitionAsync(int qualificationSettingsId, [FromBody] CreateTechnicalQualificationDefinitionInput input)
        {
            var definition = await _qualificationSettingsService.CreateTechnicalQualificationDefinitionAsync(qualificationSettingsId, input);

            return Json(definition);
        }

        /// <summary>
        /// Mirrors the technical create route for run definitions.
        /// </summary>
        [HttpPost("definitions/run/{qualificationSettingsId}")]
        [ProducesResponseType(typeof(RunQualificationDefinitionDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> CreateRunQualificationDefinitionAsync(int qualificationSettingsId, [FromBody] CreateRunQualificationDefinitionInput input)
        {
            var definition = await _qualificationSettingsService.CreateRunQualificationDefinitionAsync(qualificationSettingsId, input);

            return Json(definition);

        }

        /// <summary>
        /// Filter values bind from the query string into QualificationSettingsDisciplineInput; the
        /// response is documented as the settings DTO rather than a single definition.
        /// </summary>
        [HttpGet("definitions/technical")]
        [ProducesResponseType(typeof(TechnicalQualificationSettingsDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetTechnicalQualificationDefinitionsAsync([FromQuery] QualificationSettingsDisciplineInput input)
        {
            var definitions = await _qualificationSettingsService.GetTechnicalQualificationDefinitionsAsync(input);

            return Json(definitions);
        }

        [HttpGet("definitions/run")]
        [ProducesResponseType(typeof(RunQualificationSettingsDto), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetRunQualificationDefinitionsAsync([FromQuery] QualificationSettingsDisciplineInput input)
        {
            var definitions = await _qualificationSettingsService.GetRunQualificationDefinitionsAsync(input);

            return Json(definitions);
        }

        /// <summary>
        /// The route carries no id, so whatever identifies the definition to change comes from the
        /// body DTO.
        /// </summary>
        [HttpPut("definitions/technical")]
        public async Task<IActionResult> UpdateTechnicalQualificationDefinitionAsync([FromBody] TechnicalQualificationDefinitionDto definition)
        {
            await _qualificationSettingsService.UpdateTechnicalQualificationDefinitionAsync(definition);

            return Ok();
        }

        [HttpPut("definitions/run")]
        public async Task<IActionResult> UpdateRunQualificationDefinitionAsync([FromBody] RunQualificationDefinitionDto definition)
        {
            await _qualificationSettingsService.UpdateRunQualificationDefinitionAsync(definition);

            return Ok();
        }

        /// <summary>
        /// One delete route serves both technical and run definitions, since it takes only the
        /// definition id.
        /// </summary>
        [HttpDelete("definitions/{qualificationDefinitionId}")]
        public async Task<IActionResult> DeleteQualificationDefinitionAsync([FromRoute] int qualificationDefinitionId)
        {
            await _qualificationSettingsService.RemoveQualificationDefinitionAsync(qualificationDefinitionId);

            return Ok();
        }
    }
}
