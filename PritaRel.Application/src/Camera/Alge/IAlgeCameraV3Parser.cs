/*
 * Generic XML export and import of any mapped type at a given file path.
 */
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Camera.Alge
{
    internal interface IAlgeCameraV3Parser : IApplicationService
    {
        Task Export<T>(T obj, string path);

        Task<T> Import<T>(string path);
    }
}
