/*
 * Exchange of camera files: heats and meets are written out, and a heat result is read back by
 * heat name.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Camera.Alge
{
    internal interface IAlgeCameraV3Files : IApplicationService
    {
        Task HeatExport(Heat heat);

        Task<HeatResult> HeatResultImport(string name);

        Task MeetExport(Meet meet);
    }
}
