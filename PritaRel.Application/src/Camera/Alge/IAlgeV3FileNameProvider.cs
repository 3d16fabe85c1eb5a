/*
 * Resolves, asynchronously, the file paths for heat, heat result and meet files from their names.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Camera.Alge
{
    internal interface IAlgeV3FileNameProvider : IApplicationService
    {
        Task<string> GetHeatPath(string heatName);

        Task<string> GetHeatResultPath(string heatName);

        Task<string> GetMeetPath(string meetName);
    }
}
