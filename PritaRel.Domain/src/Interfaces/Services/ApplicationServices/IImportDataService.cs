/*
 * Declares parameterless imports of races, athletes, three kinds of registrations and statistic
 * results. All the registration and statistic imports return a RaceImportResult, while the race
 * and athlete imports return nothing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface IImportDataService : IApplicationService
    {
        Task ImportRacesAsync();
        Task ImportAthletesAsync();

        Task<RaceImportResult> ImportCommonRegistrationsAsync();
        Task<RaceImportResult> ImportRadioCupRegistrationsAsync();
        Task<RaceImportResult> ImportIntermediateSchoolCupRegistrationsAsync();

        Task<RaceImportResult> ImportStatisticResultsAsync();

        /// <summary>
        /// The discipline id filter is optional and defaults to null.
        /// </summary>
        Task UpdateRegistrationsSeasonBestsAsync(IEnumerable<int> disciplinesFilter = null);
    }
}
