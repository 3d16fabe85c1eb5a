using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Domain.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.CameraService
{
    /// <summary>
    /// Sluzba pro praci s fotocelulkou
    /// </summary>
    public interface ICameraService : IApplicationService
    {
        /// <summary>
        /// Exportuje registrace discipliny ve vhodnem formatu do souboru, kteremu je schopno fotocelulove zarizeni rozumet
        /// </summary>
        Task ExportRegistrationsForCameraAsync();
        /// <summary>
        /// Imports camera results for one discipline; each output carries an error code for
        /// problems instead of failing the whole import.
        /// </summary>
        Task<IEnumerable<ImportDisciplineResultsOutput>> ImportResultsFromCameraAsync(int disciplineId);
    }
}
