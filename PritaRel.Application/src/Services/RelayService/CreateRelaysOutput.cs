/*
 * Holds two settable values returned together: a sequence of registrations and a participant
 * count.
 */
namespace PritaRel.Application.Services.RelayService
{
    using System.Collections.Generic;
    using PritaRel.Domain.Entities.User;

    public class CreateRelaysOutput
    {
        public IEnumerable<Registration> Registrations { get; set; }

        public int CreatedParticipantsCount { get; set; }
    }
}
