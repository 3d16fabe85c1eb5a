/*
 * Declares decomposition of a combined-event discipline by id, returning an int, with optional
 * registration copying.
 */
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface ICombinedEventsService : IApplicationService
    {
        Task<int> DecomposeDisciplineAsync(int combinedEventDisciplineId, bool copyRegistrations, bool reuseAllDisciplines = false);
    }
}
