using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Work run in the background; the payload is whatever the job was queued with.
    /// </summary>
    public interface IJob
    {
        Task ExecuteAsync(object payload = null);
    }
}
