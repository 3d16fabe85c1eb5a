/*
 * Plain data holders that group a list of athletes, each with an id and a guest flag, together
 * with a list of discipline ids.
 */
using PritaRel.Domain.Interfaces.Services.ApplicationServices.GroupService.Models;
using System.Collections.Generic;

namespace PritaRel.Backend.Controllers
{
    public class AthleteGuestPair
    {
        public int AthleteId { get; set; }
        public bool IsGuest { get; set; }
    }

    public class CreateRegistrationsData
    {
        public IEnumerable<AthleteGuestPair> Athletes { get; set; }
        public IEnumerable<int> DisciplineIds { get; set; }
    }
}
