/*
 * Wraps a REST client so the application can read race, registration, club, athlete, season-best
 * and reference data from a remote server, and send registrations, results and photo-finish files
 * to it. Read methods go through GetStringAsync or GetPostStringAsync. These add a freshly read
 * licence header, log the request time, and turn RemoteServerException into RemoteDataException
 * with a per-call message. Callers then deserialize the returned JSON with Newtonsoft.Json. Send
 * methods post directly and wrap failures the same way, and every request uses the base address
 * fixed once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Exceptions;
using PritaRel.Application.WebServices.Models;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Domain.Models;
using PritaRel.Domain.Application.Options;
using PritaRel.Shared.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using MoreLinq;
using PritaRel.Domain.Utils.Json;

namespace PritaRel.Application.WebServices
{
    internal class RemoteDataApiError
    {
        public string Message { get; set; }

        public int Code { get; set; }

        public string CodeText { get; set; }
    }

    /// <summary>
    /// Client for the federation server; every request carries the current licence in a header, and
    /// server failures are rethrown as RemoteDataException with a message per call.
    /// </summary>
    internal class RemoteDataService : IRemoteDataService
    {
        /// <summary>
        /// The build culture picks the server; English and Czech builds share one address.
        /// </summary>
        private readonly Dictionary<string, string> _baseUrls =
            new()
            {
                {"en-US", "https://online.results-cz.example/administrace/api/pritarel/"},
                {"cs-CZ", "https://online.results-cz.example/administrace/api/pritarel/"},
                {"sk-SK", "https://statistics.results-sk.example/admin/api/pritarel/"}
            };

        private readonly IRestService _restService;
        private readonly ILicenseService _licenseService;
        private readonly ILogger _logger;
        /// <summary>
        /// Not readonly only so the constructor can replace the culture address with the configured
        /// override; nothing else in the class assigns it.
        /// </summary>
        private Uri _baseUrl;

        public RemoteDataService(ILogger<RemoteDataService> logger,
            IRestService restService, ILicenseService licenseService,
            ILocalizationService localizationService, IOptions<ApplicationOptions> options)
        {
            _logger = logger;
            _restService = restService;
            _licenseService = licenseService;
            // Throws KeyNotFoundException if the build culture is not one of the listed keys, even
            // when an override address is configured, because the lookup runs first.
            _baseUrl = new Uri(_baseUrls[localizationService.GetBuildCultureName()]);
            // A configured override address replaces the one chosen by culture.
            if (options.Value.OverrideApiBaseUrl != null)
            {
                _baseUrl = options.Value.OverrideApiBaseUrl;
            }
        }

        /// <summary>
        /// Fetches one season's races, passing the season as the "season" request parameter. A
        /// RemoteServerException becomes RemoteDataException with the given message, while JSON
        /// errors propagate unchanged because deserialization runs outside GetStringAsync's try
        /// block.
        /// </summary>
        public async Task<IEnumerable<RemoteRace>> GetRacesAsync(int season)
        {
            // Materialized with ToArray so the trimming below changes the same objects that are
            // returned, not a fresh enumeration.
            var races = JsonConvert.DeserializeObject<IEnumerable<RemoteRace>>(
                await GetStringAsync("races", new[] {new RequestParameter("season", season)},
                    "Failed to get races from server!")).ToArray();
            races.ForEach(x => x.TrimAllMembers());
            return races;
        }

        /// <summary>
        /// Unlike the list methods that call TrimAllMembers, the status entries are returned
        /// exactly as deserialized.
        /// </summary>
        public async Task<IEnumerable<RaceStatus>> GetRaceStatusAsync(int raceId)
        {
            return JsonConvert.DeserializeObject<IEnumerable<RaceStatus>>(
                await GetStringAsync("results/state", new[] {new RequestParameter("raceId", raceId)},
                    "Failed to get race status from the server!"));
        }

        public async Task<IEnumerable<RemoteHurdle>> GetHurdlesAsync()
        {
            return JsonConvert.DeserializeObject<IEnumerable<RemoteHurdle>>(
                await GetStringAsync("hurdles", null, "Failed to get hurdles from server!"));
        }

        /// <summary>
        /// Follows the same fetch, materialize and TrimAllMembers sequence as GetRacesAsync, keyed
        /// by race id instead of season.
        /// </summary>
        public async Task<IEnumerable<RemoteRegistration>> GetRegistrationsAsync(int raceId)
        {
            var registrations = JsonConvert.DeserializeObject<IEnumerable<RemoteRegistration>>(
                await GetStringAsync("registrations", new[] {new RequestParameter("raceId", raceId)},
                    "Failed to get registrations from server!")).ToArray();
            registrations.ForEach(x => x.TrimAllMembers());
            return registrations;
        }

        public async Task<IEnumerable<RemoteUnlistedRegistration>> GetUnlistedRegistrationsAsync(int raceId)
        {
            // SexConverter is handed to the deserializer only for this call; no other method in
            // this class registers a converter.
            var registrations = JsonConvert.DeserializeObject<IEnumerable<RemoteUnlistedRegistration>>(
                await GetStringAsync("unlisted-registrations", new[] {new RequestParameter("raceId", raceId)},
                    "Failed to get unlisted registrations from server!"),
                new SexConverter()).ToArray();
            registrations.ForEach(x => x.TrimAllMembers());
            return registrations;
        }

        public async Task<IEnumerable<TimeScheduleOutput>> GetTimeScheduleAsync(int externalRaceId)
        {
            // The race id goes into the resource path rather than a request parameter, so id 42
            // requests "time-schedule/42" with null parameters.
            return JsonConvert.DeserializeObject<IEnumerable<TimeScheduleOutput>>(
                await GetStringAsync($"time-schedule/{externalRaceId}", null, "Failed to get time schedule from the server!"));
        }

        public async Task<IEnumerable<RemoteClub>> GetClubsAsync(int season)
        {
            var clubs = JsonConvert.DeserializeObject<IEnumerable<RemoteClub>>(
                await GetStringAsync("clubs", new[] {new RequestParameter("season", season)},
                    "Failed to get clubs from server!")).ToArray();
            clubs.ForEach(x => x.TrimAllMembers());
            return clubs;
        }

        /// <summary>
        /// Uses the v2 athletes resource; results are materialized and trimmed like races.
        /// </summary>
        public async Task<IEnumerable<RemoteAthlete>> GetAthletesAsync(int season)
        {
            var data = JsonConvert.DeserializeObject<IEnumerable<RemoteAthlete>>(
                await GetStringAsync("athletes/v2", new[] {new RequestParameter("season", season)},
                    "Failed to get athletes from server!")).ToArray();
            data.ForEach(x => x.TrimAllMembers());
            return data;
        }

        /// <summary>
        /// Posts the RaceImport to "registrations". Only RemoteServerException is rewrapped, so any
        /// other exception type, including one from the licence read, escapes unchanged.
        /// </summary>
        public async Task SendRegistrationsAsync(RaceImport race)
        {
            try
            {
                await _restService.PostAsync(_baseUrl, "registrations", race, null,
                    new[] {await MakeLicenseHeaderAsync()});
            }
            catch (RemoteServerException e)
            {
                throw new RemoteDataException("Failed to export registrations!", e);
            }
        }

        public async Task SendResultsAsync(RaceImport race, bool isStatistic)
        {
            try
            {
                // Statistic results and ordinary results go to different endpoints.
                var resource = isStatistic ? "results/statistics" : "v2/results";
                await _restService.PostAsync(_baseUrl, resource, race, null, new[] { await MakeLicenseHeaderAsync() });
            }
            catch (RemoteServerException e)
            {
                throw new RemoteDataException("Failed to export results!", e);
            }
        }

        /// <summary>
        /// Shares the message "Failed to export results!" with SendResultsAsync, so the two
        /// failures can be told apart only by the inner exception or the stack trace.
        /// </summary>
        public async Task SendLiveResultsAsync(RaceImport race)
        {
            try
            {
                await _restService.PostAsync(_baseUrl, "v2/results/live", race, null,
                    new[] {await MakeLicenseHeaderAsync()});
            }
            catch (RemoteServerException e)
            {
                throw new RemoteDataException("Failed to export results!", e);
            }
        }

        /// <summary>
        /// Reads from the same "results/statistics" resource that SendResultsAsync posts to when
        /// isStatistic is true, deserializing the reply as a single RaceImport.
        /// </summary>
        public async Task<RaceImport> GetStatisticResultsAsync(int raceId)
        {
            return JsonConvert.DeserializeObject<RaceImport>(
                await GetStringAsync("results/statistics", new[] {new RequestParameter("raceId", raceId)},
                    "Failed to get statistic results from server!"));
        }

        public async Task<IDictionary<long, RegistrationSeasonBest>> GetSeasonBestsAsync(int disciplineClassId,
            int categoryClassId, IEnumerable<long> eans, int externalRaceId)
        {
            // eans must hold at least one value, because Aggregate without a seed throws
            // InvalidOperationException on an empty sequence before any request is sent. The
            // values are joined with hyphens, so eans 1001, 1002, 1003 become "1001-1002-1003" and
            // a single ean 1001 stays "1001".
            var parameters = new[]
            {
                new RequestParameter("disciplineClassId", disciplineClassId),
                new RequestParameter("categoryClassId", categoryClassId),
                new RequestParameter("eans", eans.Select(x => x.ToString()).Aggregate((current, next) => $"{current}-{next}")),
                new RequestParameter("externalRaceId", externalRaceId)
            };
            
            // The JSON object's property names are read as long keys, so {"1001": {...}} yields
            // key 1001.
            var result = JsonConvert.DeserializeObject<IDictionary<long, RegistrationSeasonBest>>(
                await GetStringAsync("season-bests/v2", parameters, "Failed to get 'season best' values from the server!"));
            // Empty strings from the server are turned into null so callers test only for null.
            result.ForEach(x =>
            {
                // Setting properties through x.Value changes the stored objects, so the dictionary
                // needs no rewrite. This compiles only because RegistrationSeasonBest is a
                // reference type.
                x.Value.SeasonBest = string.IsNullOrEmpty(x.Value.SeasonBest) ? null : x.Value.SeasonBest;
                x.Value.PersonalBest = string.IsNullOrEmpty(x.Value.PersonalBest) ? null : x.Value.PersonalBest;
            });
            return result;
        }

        public async Task<IEnumerable<RegistrationSeasonBestWrap>> GetSeasonBestForDisciplines(int externalDatabaseId,
            IEnumerable<DisciplineCategoryResourceModel> data)
        {
            // The anonymous object takes its member names from the variables, giving content with
            // externalDatabaseId and data members. This is the one read that sends its query as
            // POST content, via GetPostStringAsync.
            return JsonConvert.DeserializeObject<IEnumerable<RegistrationSeasonBestWrap>>(
                await GetPostStringAsync("season-bests/v4", new { externalDatabaseId, data },
                    "Failed to get 'season best' values from the server!"));
        }

        public async Task<IEnumerable<CertifiedDevice>> GetCertifiedDevicesAsync()
        {
            return JsonConvert.DeserializeObject<IEnumerable<CertifiedDevice>>(
                await GetStringAsync("certified-devices", null, "Failed to get certified devices from the server!"));
        }

        public async Task<IEnumerable<JudgeDto>> GetJudgesAsync()
        {
            return JsonConvert.DeserializeObject<IEnumerable<JudgeDto>>(
                await GetStringAsync("judges", null, "Failed to get judges from the server!"));
        }

        /// <summary>
        /// Select is deferred, so each PostFileInput is built only when PostFilesAsync enumerates
        /// inputs; an empty files sequence is passed on as an empty sequence.
        /// </summary>
        public async Task SendPhotoFinishAsync(IEnumerable<PhotoFinishFileInput> files)
        {
            var inputs = files.Select(x => new PostFileInput { Content = x.Bytes, FileName = x.FileName });
            try
            {
                await _restService.PostFilesAsync(_baseUrl, "photo-finish", inputs, null,
                    new[] { await MakeLicenseHeaderAsync() });
            }
            catch (RemoteServerException e)
            {
                throw new RemoteDataException("Failed to post photo finish files!", e);
            }
        }

        /// <summary>
        /// The licence is read again for every request rather than cached, so a changed licence
        /// applies to the next call.
        /// </summary>
        private async Task<RequestHeader> MakeLicenseHeaderAsync()
        {
            var raw = await _licenseService.GetCurrentLicenseRawAsync();
            // The raw licence value is sent exactly as the licence service returns it, under the
            // fixed header name PritaRel-License.
            var header = new RequestHeader("PritaRel-License", raw);
            return header;
        }

        /// <summary>
        /// Central read path for the GET calls. The resource is relative to _baseUrl, parameters
        /// may be null for resources without request values, and the response text is returned
        /// undeserialized. Only RemoteServerException is rewrapped with errorMessage; anything
        /// else, including failures from the licence read, passes through.
        /// </summary>
        private async Task<string> GetStringAsync(string resource, IEnumerable<RequestParameter> parameters,
            string errorMessage)
        {
            try
            {
                var start = DateTime.UtcNow;
                // The elapsed time is logged when the block exits, so it is also logged when the
                // request throws.
                using (new UsingWrapper(onExit: () =>
                           {
                               _logger.LogInformation("Got result from rest service in {0}", DateTime.UtcNow - start);
                           }))
                {
                    // The licence is read inside the timed block, so the logged duration includes
                    // that read as well as the request itself.
                    return await _restService.GetAsync(_baseUrl, resource, parameters,
                        new[] {await MakeLicenseHeaderAsync()});
                }
            }
            catch (RemoteServerException e)
            {
                throw new RemoteDataException(errorMessage, e);
            }
        }

        /// <summary>
        /// Mirrors GetStringAsync for reads that need request content. The content goes to the
        /// PostAsync overload that yields the response text, with the same licence header, timing
        /// log and exception rewrapping.
        /// </summary>
        private async Task<string> GetPostStringAsync(string resource, object content,
            string errorMessage)
        {
            try
            {
                var start = DateTime.UtcNow;
                using (new UsingWrapper(onExit: () =>
                       {
                           _logger.LogInformation("Got result from rest service in {0}", DateTime.UtcNow - start);
                       }))
                {
                    // This PostAsync call takes four arguments, unlike the five-argument posts in
                    // the Send methods, and its string result becomes this method's return value.
                    return await _restService.PostAsync(_baseUrl, resource, content, 
                        new[] {await MakeLicenseHeaderAsync()});
                }
            }
            catch (RemoteServerException e)
            {
                throw new RemoteDataException(errorMessage, e);
            }
        }

        /// <summary>
        /// Passes through without the licence header or exception wrapping.
        /// </summary>
        public Task<bool> IsInternetAsync()
        {
            return _restService.IsInternetAsync();
        }

        /// <summary>
        /// Unlike the other reads, this returns a single flag, taken from the Changed member of the
        /// deserialized AthletesChangesCheckResult.
        /// </summary>
        public async Task<bool> CheckAthletesChanged(DateTime lastImport)
        {
            // Asks whether athletes changed since the given import time; the time is sent as the
            // "version" parameter.
            var resultString = await GetStringAsync("athletes/update-required", new[] {new RequestParameter("version", lastImport)}, "Failed to get response!");
            var result = JsonConvert.DeserializeObject<AthletesChangesCheckResult>(resultString);
            return result.Changed;
        }
    }
}
