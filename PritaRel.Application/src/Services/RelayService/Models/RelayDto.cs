/*
 * Groups the relay members of one registration under a team label.
 */
using System.Collections.Generic;

namespace PritaRel.Application.Services.RelayService.Models
{
    public class RelayDto
    {
        public int RegistrationId { get; set; }

        public string TeamLabel { get; set; }

        public IEnumerable<RelayMemberDto> RelayMembers { get; set; }
    }
}
