/*
 * Manages the product license kept as a ProductRegistration record: it reads and decodes it,
 * checks expiry and hardware binding, and registers or verifies it with a remote licensing server.
 * The stored license is Base64 text of a JSON LicenseSchema, decoded again on every read.
 * Registration asks the server first and only on acceptance replaces all stored registrations with
 * the new license and the generating provider's hardware id. Local checks accept an id from any
 * provider in the collection. After a successful registration, a change of license culture asks
 * the application to restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PritaRel.Application.LicensingServer;
using PritaRel.Domain.Application;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.System;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace PritaRel.Application.Services
{
    class LicenseService : ILicenseService
    {
        /// <summary>
        /// Event id attached to registration and verification log entries.
        /// </summary>
        private const int LicenseLogEventId = 8000;

        /// <summary>
        /// _baseUrl is the base for both the register and verify requests.
        /// </summary>
        private readonly string _baseUrl = "http://licensing.example/api/";
        private const string ServiceUrl = "http://licensing.example";

        private readonly ILogger<LicenseService> _logger;
        private readonly IRestService _restService;
        private readonly ISystemEntityRepository _systemEntityRepository;
        /// <summary>
        /// Local checks accept a match from any provider here, while stored registrations and
        /// server requests use only the generating provider's id.
        /// </summary>
        private readonly ICollection<IHardwareIdProvider> _hardwareIdProviders;
        private readonly IHardwareIdProvider _generatingHardwareIdProviders;
        private readonly IApplicationLifecycleControl _appLifecycleControl;

        public LicenseService(ILogger<LicenseService> logger, IApplicationLifecycleControl appLifecycleContrl, IRestService restService, ISystemEntityRepository systemEntityRepository,
            ICollection<IHardwareIdProvider> hardwareIdProviders, IHardwareIdProvider generatingHardwareIdProviders)
        {
            _logger = logger;
            _restService = restService;
            _systemEntityRepository = systemEntityRepository;
            _hardwareIdProviders = hardwareIdProviders;
            _generatingHardwareIdProviders = generatingHardwareIdProviders;
            _appLifecycleControl = appLifecycleContrl;
        }

        /// <summary>
        /// Decodes the first ProductRegistration's raw license from Base64 to UTF-8 JSON and
        /// deserializes it; returns null when no registration is stored.
        /// </summary>
        public async Task<LicenseSchema> GetCurrentLicenseAsync()
        {
            var registration = await _systemEntityRepository.FirstOrDefaultAsync<ProductRegistration>();
            if (registration != null)
            {
                return JsonConvert.DeserializeObject<LicenseSchema>(
                    Encoding.UTF8.GetString(Convert.FromBase64String(registration.LicenseRaw)));
            }

            return null;
        }

        public async Task<string> GetCurrentLicenseRawAsync()
        {
            var registration = await _systemEntityRepository.FirstOrDefaultAsync<ProductRegistration>();
            return registration?.LicenseRaw;
        }

        /// <summary>
        /// Scopes are strings in the license's Sco list; a missing license or missing list gives
        /// false.
        /// </summary>
        public async Task<bool> HasStatisticsScopeAsync()
        {
            var license = await GetCurrentLicenseAsync();
            return license?.Sco?.Any(x => x == "sta") ?? false;
        }

        public async Task<bool> HasPhotoFinishScopeAsync()
        {
            var license = await GetCurrentLicenseAsync();
            return license?.Sco?.Any(x => x == "pho") ?? false;
        }

        /// <summary>
        /// Reports problems by returning false rather than throwing: no stored license, Exp at or
        /// before the current UTC time, or no matching hardware id.
        /// </summary>
        public async Task<bool> CheckLicenseAsync()
        {
            _logger.LogDebug("Checking license");

            var license = await GetCurrentLicenseAsync();
            if (license == null)
            {
                _logger.LogDebug("License is missing in database");
                return false;
            }

            if (license.Exp <= DateTime.UtcNow)
            {
                _logger.LogDebug("License is expired");
                return false;
            }

            // FirstAsync is used because the license read above already showed that a registration
            // exists.
            var registration = await _systemEntityRepository.FirstAsync<ProductRegistration>();
            // Passes when at least one provider returns the id stored at registration.
            var result = _hardwareIdProviders.Select(provider => provider.GetHardwareId()).Any(hwId => registration.RegisteredHardwareId == hwId);

            if (!result)
            {
                _logger.LogDebug("Invalid hardware ID");
            }

            return result;
        }

        public async Task RegisterLicenseAsync(string license)
        {
            _logger.LogInformation(LicenseLogEventId, "Product registration");

            try
            {
                //lets remember current license
                var previousLicense = await GetCurrentLicenseAsync();
                // The server is asked before anything is changed locally, so a rejected license
                // leaves the stored registration as it was.
                var result = await RegisterLicenseRequestAsync(license);


                // Any state code other than 100 logs each error description the server sent and
                // throws InvalidLicenseException carrying the code and state.
                if (result.StateCode != 100)
                {
                    if (result.HasErrorDescriptions)
                    {
                        foreach (var errrDescription in result.ErrorDescriptions)
                        {
                            _logger.LogError(LicenseLogEventId, errrDescription);
                        }
                    }

                    throw new InvalidLicenseException($"Failed to register license: {result.State} ({result.StateCode})", new { result.StateCode, State = result.State });
                }

                // All earlier registrations are removed so only the new one remains for the
                // first-record reads elsewhere in this class.
                foreach (var oldRegistration in await _systemEntityRepository.GetAllAsync<ProductRegistration>())
                {
                    _systemEntityRepository.Remove(oldRegistration);
                }

                var registration = new ProductRegistration
                {
                    LicenseRaw = license,
                    RegisteredHardwareId = _generatingHardwareIdProviders.GetHardwareId()
                };

                // Removal and creation are saved together by the single SaveChangesAsync call.
                await _systemEntityRepository.CreateAsync(registration);
                await _systemEntityRepository.SaveChangesAsync();

                // Runs after saving because CheckChangeOfCulture reads the new license back from
                // the repository.
                await CheckChangeOfCulture(previousLicense);

            }
            catch (Exception e)
            {
                // Any failure, including a rejected license, is logged with the event id and
                // rethrown unchanged.
                _logger.LogError(LicenseLogEventId, e, "Product registration");
                throw;
            }
        }

        /// <summary>
        /// Unlike CheckLicenseAsync, this throws InvalidLicenseException when no registration is
        /// stored or the server answers with a state code other than 100.
        /// </summary>
        public async Task VerifyLicenseAsync()
        {
            _logger.LogInformation(LicenseLogEventId, "Verifying product registration");

            if (!await _systemEntityRepository.AnyAsync<ProductRegistration>())
            {
                throw new InvalidLicenseException("Cannot find license in local database!");
            }

            var registration = await _systemEntityRepository.FirstAsync<ProductRegistration>();
            var result = await VerifyLicenseRequestAsync(registration.LicenseRaw);

            if (result.StateCode != 100)
            {
                throw new InvalidLicenseException(
                    $"License is not verified: {result.State} ({result.StateCode})",
                    new { result.StateCode, State = result.State });
            }
        }


        /// <summary>
        /// Sends the generating provider's hardware id and the license as parameters to
        /// "license/register" and deserializes the JSON reply into a LicenseResponse.
        /// </summary>
        private async Task<LicenseResponse> RegisterLicenseRequestAsync(string license)
        {
            _logger.LogInformation(LicenseLogEventId, "Retrieving hardware id");

            var hardwareId = _generatingHardwareIdProviders.GetHardwareId(); ;

            try
            {
                return JsonConvert.DeserializeObject<LicenseResponse>(await _restService.GetAsync(new Uri(_baseUrl),
                    "license/register",
                    new[]
                    {
                        new RequestParameter("hardwareId", hardwareId),
                        new RequestParameter("license", license)
                    },
                    null));
            }
            catch (RemoteServerException ex)
            {
                // A server error with a response body is turned into an InvalidLicenseException;
                // one without a body is rethrown as it is.
                if (!string.IsNullOrEmpty(ex.ResponseContent))
                {
                    throw new InvalidLicenseException();
                }
                throw;
            }
        }

        /// <summary>
        /// Same request as registration, but to "license/verify" and with the stored raw license.
        /// </summary>
        private async Task<LicenseResponse> VerifyLicenseRequestAsync(string license)
        {
            _logger.LogInformation(LicenseLogEventId, "Retrieving hardware id");
            var hardwareId = _generatingHardwareIdProviders.GetHardwareId();

            try
            {
                return JsonConvert.DeserializeObject<LicenseResponse>(await _restService.GetAsync(new Uri(_baseUrl),
                    "license/verify",
                    new[]
                    {
                        new RequestParameter("hardwareId", hardwareId),
                        new RequestParameter("license", license)
                    },
                    null));
            }
            catch (RemoteServerException ex)
            {
                if (!string.IsNullOrEmpty(ex.ResponseContent))
                {
                    throw new InvalidLicenseException();
                }
                throw;
            }
        }

        /// <summary>
        /// Compares the culture of the stored license with the previous one, using "cs-CZ" when
        /// there was no previous license; for example, a first registration whose culture is
        /// "en-US" triggers RestartService, while an unchanged culture does not.
        /// </summary>
        private async Task CheckChangeOfCulture(LicenseSchema previousLicense)
        {
            var currentCult = (await GetCurrentLicenseAsync()).GetLicenseCulture();

            var prevCult = "cs-CZ";
            if (previousLicense != null)
            {
                prevCult = previousLicense.GetLicenseCulture();
            }

            if (currentCult != prevCult)
            {
                _appLifecycleControl.RestartService("New license culture mismatch. Need restart of application to serve new file root!");
            }
        }
    }
}
