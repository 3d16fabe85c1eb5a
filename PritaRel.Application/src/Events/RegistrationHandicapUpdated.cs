/*
 * MediatR request carrying the id of a registration whose handicap changed.
 */
using MediatR;

namespace PritaRel.Application.Events
{
    public class RegistrationHandicapUpdated : IRequest
    {
        public int RegistrationId { get; set; }
    }
}
