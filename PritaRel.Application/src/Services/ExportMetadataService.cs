/*
 * Keeps, for each race, the hash of its last live-results export in an ExportMetadata entity found
 * by race id. An update creates the record on first use and otherwise changes the loaded one, then
 * saves.
 */
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.System;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services
{
    /// <see cref="IExportMetadataService"/>
    internal class ExportMetadataService : IExportMetadataService
    {
        private readonly ISystemEntityRepository _systemEntityRepository;

        public ExportMetadataService(ISystemEntityRepository systemEntityRepository)
        {
            _systemEntityRepository = systemEntityRepository;
        }

        /// <see cref="IExportMetadataService.UpdateRaceExportMetadata"/>
        public async Task UpdateRaceExportMetadata(int raceId, string exportHash)
        {
            var exportMetadata = await GetExportMetadataInternal(raceId);
            if (exportMetadata == null)
            {
                // Toc is set once at creation, while Tom is refreshed on every update; both use
                // local time.
                exportMetadata = new ExportMetadata
                {
                    Toc = DateTime.Now,
                    RaceId = raceId,
                };
            }

            exportMetadata.Tom = DateTime.Now;
            exportMetadata.LastUpdateHash = exportHash;
            // Id 0 marks a record not yet stored, so only new records are added; changes to a
            // loaded record go out with SaveChangesAsync.
            if (exportMetadata.Id == 0)
            {
                await _systemEntityRepository.CreateAsync(exportMetadata);
            }

            await _systemEntityRepository.SaveChangesAsync();
        }

        /// <see cref="IExportMetadataService.GetRaceExportHash"/>
        public async Task<string> GetRaceExportHash(int raceId)
        {
            // Returns null when the race has no record yet.
            return (await GetExportMetadataInternal(raceId))?.LastUpdateHash;
        }

        private async Task<ExportMetadata> GetExportMetadataInternal(int raceId)
        {
            // If several records share a race id, only the first one found is read and updated.
            return await _systemEntityRepository.FirstOrDefaultAsync<ExportMetadata>(items => items.Where(e => e.RaceId == raceId));
        }
    }
}
