/*
 * Declares three parameterless asynchronous exports: registrations, results and live results.
 */
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface IExportDataService : IApplicationService
    {
        Task ExportRegistrationsAsync();
        Task ExportResultsAsync();
        Task ExportLiveResultsAsync();
    }
}
