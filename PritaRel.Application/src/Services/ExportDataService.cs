/*
 * Sends data of the active race to a remote data service. Each export loads the race with its
 * disciplines and their related data, and refuses races that have no external database id or no
 * contact details of whoever processes results. The race is then mapped to a RaceImport. Result
 * and live-result exports also mark tied orders. The live export hashes the serialized payload,
 * skips sending when the hash matches the one stored for the race, and stores the new hash only
 * after a successful send.
 */
using PritaRel.Application.WebServices;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.System;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Models;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MoreLinq;
using Newtonsoft.Json;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Shared.Extensions;
using System;

namespace PritaRel.Application.Services
{
    /// <see cref="IExportDataService"/>
    internal class ExportDataService : IExportDataService
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IExportMetadataService _exportMetadataService;
        private readonly IMapper _mapper;
        private readonly IRemoteDataService _remoteDataService;
        private readonly ILogger<ExportDataService> _logger;

        public ExportDataService(IActiveRaceService activeRaceService, IExportMetadataService exportMetadataService, IMapper mapper, IRemoteDataService remoteDataService, ILogger<ExportDataService> logger)
        {
            _activeRaceService = activeRaceService;
            _exportMetadataService = exportMetadataService;
            _mapper = mapper;
            _remoteDataService = remoteDataService;
            _logger = logger;
        }

        /// <see cref="IExportDataService.ExportRegistrationsAsync"/>
        public async Task ExportRegistrationsAsync()
        {
            var race = await GetRaceAsync();
            // Registrations go out without the tie marking applied to result exports.
            var raceAdapter = _mapper.Map<RaceImport>(race);

            await _remoteDataService.SendRegistrationsAsync(raceAdapter);
        }

        /// <see cref="IExportDataService.ExportResultsAsync"/>
        public async Task ExportResultsAsync()
        {
            var race = await GetRaceAsync();
            var raceAdapter = _mapper.Map<RaceImport>(race);
            
            DetermineOrderHelp(raceAdapter);

            // IsStatistic is read from the loaded race, not from the mapped adapter.
            await _remoteDataService.SendResultsAsync(raceAdapter, race.IsStatistic);
        }
        
        /// <see cref="IExportDataService.ExportLiveResultsAsync"/>
        public async Task ExportLiveResultsAsync()
        {
            var race = await GetRaceAsync();
            _logger.LogDebug("Exporting live results for race {raceId}", race.Id);
            var raceAdapter = _mapper.Map<RaceImport>(race);
            
            DetermineOrderHelp(raceAdapter);

            // The hash covers the whole serialized RaceImport after tie marking, so any change in
            // the mapped data, OrderHelpEquality flags included, yields a different hash.
            var exportHash = JsonConvert.SerializeObject(raceAdapter)?.ComputeSha256Hash() ?? string.Empty;
            var lastUpdateHash = await _exportMetadataService.GetRaceExportHash(race.Id);
            // A null stored hash (no earlier export) never equals the new one, so the first live
            // export for a race is always sent.
            if (exportHash.Equals(lastUpdateHash, StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogDebug("Exporting for race {raceId} is same as previous export. Skipping this time...", race.Id);
                return;
            }
            // The hash is saved only after sending returns; if sending throws, the old hash stays
            // and the next run sends again.
            await _remoteDataService.SendLiveResultsAsync(raceAdapter);
            await _exportMetadataService.UpdateRaceExportMetadata(race.Id, exportHash);
            
            _logger.LogDebug("Exporting for race {raceId} was successful.", race.Id);
        }

        private async Task<Race> GetRaceAsync()
        {
            // The Include chain restarts at Disciplines for each branch because a ThenInclude path
            // descends along one navigation only.
            var race = await _activeRaceService.GetActiveRaceAsync(x => x
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.DisciplineClass)
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.PoleVaultDeclaration)
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.Registrations)
                .ThenInclude(i => i.Result)
                .ThenInclude(i => i.Trials)
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.Registrations)
                .ThenInclude(i => i.RegistrationParticipants)
                .ThenInclude(i => i.Participant));

            // A race without an external id counts as user-created; the exception stops every
            // export before anything is mapped or sent.
            if (!race.ExternalDatabaseId.HasValue)
            {
                throw new DomainException("Cannot export from the user created race.");
            }
            
            // Both the processor name and the phone number must be non-empty.
            if (string.IsNullOrEmpty(race.ResultsProcessedBy) || string.IsNullOrEmpty(race.ResultsProcessedByPhoneNumber))
            {
                throw new DomainException("Cannot export results. Attribute ResultsProcessedBy or ResultsProcessedByPhoneNumber was not specified.");
            }

            return race;
        }

        /// <summary>
        /// Within each discipline, registrations are grouped by Result.Order; in any group of two
        /// or more, those with ResultType Ok and a BestResult get OrderHelpEquality set to true.
        /// Example: three registrations at order 4, one of them not Ok, flag two; a lone
        /// registration at order 5 is left alone. Flags are only set here, never cleared.
        /// </summary>
        private void DetermineOrderHelp(RaceImport raceImport)
        {
            foreach (var discipline in raceImport.Disciplines)
            {
                discipline.Registrations.GroupBy(x => x.Result.Order)
                    .ForEach(x =>
                    {
                        if (x.Count() > 1)
                        {
                            x.Where(y => y.Result.ResultType == ResultType.Ok && y.Result.BestResult != null).ForEach(y =>
                            {
                                y.Result.OrderHelpEquality = true;
                            });
                        }
                    });
            }
        }
    }
}
