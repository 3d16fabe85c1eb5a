/*
 * Declares entity-level participant reads: one by id, all participants, or those in given
 * disciplines. The first two accept an optional query-shaping delegate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IParticipantDomainService : IDomainService
    {
        Task<Participant> GetParticipantByIdAsync(
            int participantId,
            System.Func<IQueryable<Participant>, IQueryable<Participant>> includes = null);

        Task<IEnumerable<Participant>> GetParticipantsAsync(
            System.Func<IQueryable<Participant>, IQueryable<Participant>> includes = null);

        /// <summary>
        /// Unlike the other two reads, this one takes no includes delegate.
        /// </summary>
        Task<IEnumerable<Participant>> GetParticipantsInDisciplinesAsync(IEnumerable<int> disciplineIds);
    }
}
