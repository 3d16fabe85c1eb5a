/*
 * Contract for managing named diploma files: creating one by name, listing them, and choosing
 * which one is active. It can also fetch the active file or its content, and check whether a name
 * is already in use.
 */
namespace PritaRel.Application.Services.DiplomaSettingsService
{
    using PritaRel.Application.Services.DiplomaSettingsService.Models;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IDiplomaSettingsService : IApplicationService
    {
        Task CreateDiplomaFileAsync(string name);

        Task<IEnumerable<DiplomaFile>> GetDiplomaFilesAsync();

        Task<DiplomaFile> GetActiveDiplomaFileAsync();

        Task<DiplomaFileContent> GetActiveDiplomaFileContentAsync();

        Task SetActiveDiplomaNameAsync(string name);

        /// <summary>
        /// This member is synchronous, unlike the others, so callers can check a name without
        /// awaiting.
        /// </summary>
        bool IsDiplomaNameExists(string name);
    }
}
