/*
 * Declares storing and reading an export hash string for a race identified by its int id.
 */
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface IExportMetadataService : IApplicationService
    {
        Task UpdateRaceExportMetadata(int raceId, string exportHash);
        Task<string> GetRaceExportHash(int raceId);
    }
}
