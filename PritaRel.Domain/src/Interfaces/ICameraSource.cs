using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// A finish-line camera: writes start lists for the camera and reads its results back. Each
    /// camera type has one source (PritaRel.Application.Camera), keyed by CameraType.
    /// </summary>
    internal interface ICameraSource
    {
        Task ExportAsync(IEnumerable<CameraDisciplineExport> cameraDisciplineExports);

        Task<IEnumerable<CameraDisciplineImport>> ImportAsync(IEnumerable<Discipline> disciplines);
    }
}
