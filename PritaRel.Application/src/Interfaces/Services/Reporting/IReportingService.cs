/*
 * Data queries behind reports: registrations (all, by disciplines or by clubs), results for one or
 * several disciplines, overall phase results, total score status and diplomas.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.Models.Reporting;
using PritaRel.Application.Score;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Interfaces.Services.Reporting
{
    public interface IReportingService : IApplicationService
    {
        Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsAsync();

        Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsAsync(IEnumerable<int> disciplineIds);

        Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsClubsAsync(int[] clubIds);

        Task<IEnumerable<ReportResultDto>> GetResultsAsync(int disciplineId);

        Task<IEnumerable<ReportResultDto>> GetResultsAsync(IEnumerable<int> disciplineIds);

        /// <summary>
        /// Separate from GetResultsAsync because it returns results combined across phases for the
        /// given disciplines.
        /// </summary>
        Task<IEnumerable<ReportResultDto>> GetOverallPhaseResultsAsync(IEnumerable<int> disciplineIds);

        Task<IEnumerable<TotalScore>> GetTotalScoreStatusInDisciplinesAsync(int[] disciplineIds);

        Task<IEnumerable<ReportDiplomaDto>> GetDiplomasAsync(IEnumerable<int> disciplineIds);
    }
}
