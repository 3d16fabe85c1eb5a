/*
 * Exposes license endpoints, each delegating to the injected license service: uploading a license
 * file, reading the current license, a quick check and a full check. The upload reads the file
 * content through helpers chosen by file extension and hands the resulting string to the service.
 * The full check combines the quick check with an online verification whose exceptions are logged
 * and turned into false rather than propagated.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Backend.Helpers;
using PritaRel.Domain.Application;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace PritaRel.Backend.Controllers
{
    /// <summary>
    /// IgnoreApi keeps these actions out of the generated API description; the routes still
    /// respond.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = true)]
    [Route("api/[controller]")]
    public class LicenseController : Controller
    {
        private readonly ILicenseService _licenseService;
        private readonly ILogger _logger;

        public LicenseController(ILogger<LicenseController> logger, ILicenseService licenseService )
        {
            _licenseService = licenseService;
            _logger = logger;
        }

        [HttpPost("~/api/[controller]/register")]
        public async Task<IActionResult> RegisterLicenseFileAsync([FromForm]IFormFile license)
        {
            // A missing upload or file name yields 400 before any extension parsing, which also
            // keeps GetExtension from receiving null.
            if (license?.FileName == null)
            {
                return BadRequest();
            }

            var extension = System.IO.Path.GetExtension(license.FileName);
            var file = string.Empty;
            // Only .zip and .dat are read, and ToLower lets .ZIP or .Dat match too; any other
            // extension leaves file as the empty string, which is still passed to the service.
            switch (extension.ToLower().Normalize())
            {
                case ".zip":
                    var zip = await license.ReadZipFile();
                    file = zip;
                    break;
                case ".dat":
                    var dat = await license.ReadDatFile();
                    file = dat;
                    break;
            }

            await _licenseService.RegisterLicenseAsync(file);

            return NoContent();

        }

        [HttpGet("~/api/[controller]/current")]
        public async Task<IActionResult> GetCurrentLicenseAsync()
        {
            var license = await _licenseService.GetCurrentLicenseAsync();

            if (license != null)
            {
                // Only selected fields are projected into an anonymous object, and a null Sco
                // becomes an empty sequence so clients receive an array.
                return Json(new
                {
                    license.Id,
                    license.Usr,
                    license.Exp,
                    license.Adr,
                    Sco = license.Sco ?? Enumerable.Empty<string>()

                });
            }

            // Without a current license the body is JSON null, not a 404.
            return Json(null);
        }

        [HttpGet("~/api/[controller]/check")]
        public async Task<IActionResult> CheckLicenseAsync()
        {
            var result = await _licenseService.CheckLicenseAsync();

            return Json(result);
        }

        /// <summary>
        /// Verifies the license locally and online.
        /// </summary>
        /// <returns>True when both verifications succeed. Otherwise false.</returns>
        [HttpGet("~/api/[controller]/full-check")]
        public async Task<IActionResult> FullCheckLicenseAsync()
        {
            var localLicenseValied = await _licenseService.CheckLicenseAsync();

            // Stays false unless VerifyLicenseAsync completes without throwing; the local check
            // runs first and its exceptions are not caught here.
            var remoteLicenseCheckValid = false;

            try
            {
                await _licenseService.VerifyLicenseAsync();
                remoteLicenseCheckValid = true;
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, "Error during online validating of license");
            }
            
            return Json(remoteLicenseCheckValid && localLicenseValied);
        }
    }
}
