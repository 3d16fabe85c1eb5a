/*
 * Serves miscellaneous application endpoints under api/common: release notes and update checks
 * fetched over HTTP, build and culture info, data, database and log paths, the auto-send-results
 * setting, the current-season flag and clearing of the photo finish folder. Most actions forward
 * to an injected service or static helper and wrap the value with Json. The two remote actions use
 * HttpWebRequest and turn a WebException into a null or no-update answer instead of an error
 * response. Nothing is kept between requests beyond the injected dependencies.
 */
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Application.Services.Utils;
using PritaRel.Backend.Common.ActionFilters;
using PritaRel.Backend.Common.Model;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace PritaRel.Backend.Controllers
{
    [Route("api/common")]
    public class CommonController : ControllerBase
    {
        private readonly IHostingEnvironment _hostingEnvironment;
        private readonly ILocalizationService _localizationService;
        private readonly IAutoSendResultsService _autoSendResultsService;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IUtilsService _utilsService;
        private readonly ILogger _logger;


        public CommonController(IHostingEnvironment hostingEnvironment,
            ILocalizationService localizationService,
            IAutoSendResultsService autoSendResultsService,
            IUserEntityRepository userEntityRepository,
            IApplicationSettingsService applicationSettingsService,
            IUtilsService utilsService,
            ILogger<CommonController> logger)
        {
            _hostingEnvironment = hostingEnvironment;
            _localizationService = localizationService;
            _autoSendResultsService = autoSendResultsService;
            _userEntityRepository = userEntityRepository;
            _applicationSettingsService = applicationSettingsService;
            _utilsService = utilsService;
            _logger = logger;
        }


        /// <summary>
        /// Downloads the body at requestUri as a string. It yields null when the response has no
        /// stream or the request throws WebException, which HttpWebRequest also raises for
        /// non-success HTTP status codes.
        /// </summary>
        async Task<string> RequestTextAsync(string requestUri)
        {
            var webRequest = WebRequest.Create(requestUri) as HttpWebRequest;

            try
            {
                var webResponse = await webRequest.GetResponseAsync() as HttpWebResponse;

                using (var stream = webResponse.GetResponseStream())
                {
                    if (stream == null)
                        return null;
                    using (var reader = new StreamReader(stream))
                    {
                        return await reader.ReadToEndAsync();
                    }
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        [HttpGet("release-notes")]
        public async Task<IActionResult> GetReleaseNotes()
        {
            // A null result from RequestTextAsync is serialized as JSON null, so the client has to
            // handle release notes that could not be fetched.
            var releaseNotesText = await RequestTextAsync("http://update.vendor.example/PritaRelUpdate/release-notes/data.txt");
            return Json(releaseNotesText);
        }

        [HttpGet("check-update")]
        public async Task<IActionResult> CheckUpdate()
        {
            var buildInfo = ApplicationBuildInfo.Get();

            // Builds without a deployment target never contact the update server and always report
            // no update.
            if(buildInfo.Target == ApplicationBuildInfo.NoTarget)
            {
                return Json(new UpdateInfo
                {
                    HasUpdate = false,
                });
            }

            // The same helper instance supplies the address of the version file here and, later,
            // the address of the installer package.
            var urlHelper = new ApplicationDeploymentUrlHelper(buildInfo);
            var url = urlHelper.GetLatestVersionPackageAddress();
            _logger.LogInformation($"Checking version on {url}");
            var webRequest = WebRequest.Create(url) as HttpWebRequest;

            try
            {
                var webResponse = await webRequest.GetResponseAsync() as HttpWebResponse;

                using (var stream = webResponse.GetResponseStream())
                {
                    if (stream == null)
                        return Json(new UpdateInfo
                        {
                            HasUpdate = false,
                        });
                    using (var reader = new StreamReader(stream))
                    {
                        var newVersionText = await reader.ReadToEndAsync();
                        // The remote file must hold just a version string such as 2.4.1. Anything
                        // that TryParse rejects skips the comparison and falls through to the
                        // no-update answer.
                        var parsed = Version.TryParse(newVersionText, out var newVersion);
                        if (parsed)
                        {
                            var currentVersion = Version.Parse(buildInfo.Version);

                            // Version compares component by component, so a current 2.4.0 against
                            // a remote 2.5.0 reports an update. An equal or older remote version
                            // falls through to HasUpdate false.
                            if (currentVersion < newVersion)
                            {
                                var updateUrl = urlHelper.GetLatestMsiPackageAddress();

                                _logger.LogInformation($"Update version {newVersion} can be found {updateUrl}");
                                return Json(new UpdateInfo
                                {
                                    HasUpdate = true,
                                    NewVersion = newVersion.ToString(),
                                    UpdateUrl = updateUrl,
                                });
                            }
                        }
                    }
                }
            }
            catch (WebException)
            {

            }

            // Reached for an unparsable or not-newer remote version and after any WebException.
            return Json(new UpdateInfo
            {
                HasUpdate = false,
            });
        }

        [HttpGet("application-data-directory")]
        public IActionResult GetApplicationDataDirectory()
        {
            return Json(Paths.ApplicationDataDirectory);
        }

        [HttpGet("build-info")]
        public IActionResult GetApplicationBuildInfo()
        {
            return Json(ApplicationBuildInfo.Get());
        }

        [HttpGet("culture")]
        public IActionResult GetCultureName()
        {
            return Json(_localizationService.GetBuildCultureName());
        }

        [HttpGet("auto-send-results-enabled")]
        public IActionResult GetAutoSendResultsEnabled()
        {
            return Json(_autoSendResultsService.GetAutoSendResultsEnabled());
        }

        /// <summary>
        /// Guarded by the license filter attribute. The new setting arrives as a query parameter,
        /// for example ?value=true.
        /// </summary>
        [RequireLicenseFilter(false, false)]
        [HttpPut("auto-send-results-enabled")]
        public IActionResult SetAutoSendResultsEnabled([FromQuery]bool value)
        {
            _autoSendResultsService.SetAutoSendResultsEnabled(value);
            return Ok();
        }

        [HttpGet("paths")]
        public IActionResult GetApplicationPaths()
        {
            // Anonymous object, so the JSON property names come straight from these member names.
            // The database path is read from the repository's context on each call.
            var result = new
            {
                dataDirectory = Paths.ApplicationDataDirectory,
                databaseFile = _userEntityRepository.GetContext().GetDatabaseFilePath(),
                logsDirectory = Paths.LogsDirectory,
            };
            return Json(result);
        }

        [HttpGet("has-current-season")]
        public async Task<IActionResult> HasCurrentSeasonAsync()
        {
            var hasCurrentSeason = await _applicationSettingsService.HasCurrentSeasonAsync();
            return Json(hasCurrentSeason);
        }

        [HttpPost("clear-photo-finish-folder")]
        public async Task<IActionResult> ClearPhotoFinishFolder()
        {
            // Clearing is delegated entirely to the utils service, and Ok is returned only after
            // that call completes.
            await _utilsService.ClearPhotoFinishFolder();
            return Ok();
        }
    }
}
