/*
 * Declares CSV imports of registrations or results. Each reads from a caller-supplied Stream into
 * one target discipline given by its id.
 */
using System.IO;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface IImportCsvDataService : IApplicationService
    {
        Task ImportRegistrationsAsync(Stream stream, int targetDisciplineId);
        Task ImportResultsAsync(Stream stream, int targetDisciplineId);
    }
}
