/*
 * Manages diploma template files and produces diploma PDFs under api/diplomas. The template
 * actions create a named file, list the files, and set or read the active one through the diploma
 * settings service, taking the name from a DiplomaDto body. The PDF action passes result ids to
 * the diploma service and sends back the bytes it returns.
 */
using PritaRel.Application.Services.DiplomaService;
using PritaRel.Application.Services.DiplomaSettingsService;
using PritaRel.Application.Services.DiplomaSettingsService.Models;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Backend.Controllers
{
    public class DiplomaDto
    {
        public string Name { get; set; }
    }


    [Route("api/diplomas")]
    public class DiplomasController : ControllerBase
    {
        private readonly IDiplomaService _diplomaService;
        private readonly IDiplomaSettingsService _diplomaSettingsService;

        public DiplomasController(IDiplomaService diplomaService,
            IDiplomaSettingsService diplomaSettingsService)
        {
            _diplomaService = diplomaService;
            _diplomaSettingsService = diplomaSettingsService;
        }


        [HttpPost("files")]
        public async Task<IActionResult> CreateDiplomaFileAsync([FromBody]DiplomaDto diploma)
        {
            // Only the Name property of the body is used. Creation and any naming rules are left
            // to the settings service.
            await _diplomaSettingsService.CreateDiplomaFileAsync(diploma.Name);
            return Ok();
        }

        [HttpGet("files")]
        [ProducesResponseType(typeof(IEnumerable<DiplomaFile>), 200)]
        public async Task<IActionResult> GetDiplomaFilesAsync()
        {
            var files = await _diplomaSettingsService.GetDiplomaFilesAsync();
            return Json(files);
        }

        [HttpPut("files/active")]
        public async Task<IActionResult> SetActiveDiplomaFileAsync([FromBody]DiplomaDto diploma)
        {
            // Marks the named file as active by name only. The settings service decides what an
            // unknown name does.
            await _diplomaSettingsService.SetActiveDiplomaNameAsync(diploma.Name);
            return Ok();
        }

        [HttpGet("files/active")]
        [ProducesResponseType(typeof(DiplomaFile), 200)]
        public async Task<IActionResult> GetActiveDiplomaFileAsync()
        {
            // Any exception from the settings service, not just a missing active file, becomes 204
            // No Content, so the client sees an empty response instead of an error.
            try
            {
                var file = await _diplomaSettingsService.GetActiveDiplomaFileAsync();
                return Json(file);
            }
            catch (Exception)
            {
                return NoContent();
            }
        }

        [HttpGet("pdf/results")]
        [ProducesResponseType(typeof(FileContentResult), 200)]
        public async Task<IActionResult> GetResultsDiplomaPdfAsync([FromQuery][ModelBinder(BinderType = typeof(PritaRel.Backend.Common.ModelBinders.JsonArrayModelBinder<int>))]IEnumerable<int> resultIds)
        {
            var bytes = await _diplomaService.CreateResultsDiplomaPdfAsync(resultIds);
            return File(bytes, "application/pdf");
        }
    }
}
