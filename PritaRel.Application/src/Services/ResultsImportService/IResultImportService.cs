using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.ResultsImportService
{
    /// <summary>
    /// Application service importing results from a timing camera or from given inputs.
    /// </summary>
    public interface IResultImportService : IApplicationService
    {
        /// <summary>
        /// Importuje vysledky z fotocelulky
        /// </summary>
        /// <param name="clearUnknownResults">Unknown results means results for unknown participant or track. If set true then these results will by removed from track</param>
        Task<IEnumerable<ImportDisciplineResultsOutput>> UpdateFromCameraResultsAsync(
            int disciplineId,
            IEnumerable<CameraResultImport> cameraResultImports,
            decimal? wind,
            bool clearUnknownResults = false);

        /// <summary>
        /// Importuje temer vsechny zname vysledky z pole inputs
        /// V pripade nejakych problemu vraceny neuspesny vysledek
        /// </summary>
        Task<IEnumerable<ImportDisciplineResultsOutput>> ImportDisciplineResultsAsync(
            int disciplineId,
            IEnumerable<ImportDisciplineResultsInput> inputs,
            decimal? wind);

        /// <summary>
        /// Same as ImportDisciplineResultsAsync, but the discipline is found by the camera's id.
        /// </summary>
        Task<IEnumerable<ImportDisciplineResultsOutput>> ImportDisciplineResultsByCameraIdAsync(
            int cameraId,
            IEnumerable<ImportDisciplineResultsInput> inputs,
            decimal? wind);
    }
}
