/*
 * Declares an internal contract for importing a RaceImport. A RaceImportRemoveDataBehavior value
 * chooses whether to remove all existing data, only registrations, or nothing, and the default is
 * RemoveAllData. An optional RaceImportResult can also be passed.
 */
using PritaRel.Domain.Models;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    interface IRaceImportService : IApplicationService
    {
        Task ImportAsync(RaceImport raceImport, RaceImportRemoveDataBehavior removeDataBehavior = RaceImportRemoveDataBehavior.RemoveAllData, RaceImportResult raceImportResult = null);
    }

    public enum RaceImportRemoveDataBehavior
    {
        RemoveAllData,
        RemoveOnlyRegistrations,
        PreserveAll
    }
}
