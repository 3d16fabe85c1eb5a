/*
 * MediatR request carrying the id of a discipline whose handicap changed.
 */
using MediatR;

namespace PritaRel.Application.Events
{
    public class DisciplineHandicapUpdated : IRequest
    {
        public int DisciplineId { get; set; }
    }
}
