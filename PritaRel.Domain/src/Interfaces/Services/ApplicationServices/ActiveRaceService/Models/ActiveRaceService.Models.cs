/*
 * Transfer shapes for a race's type setting: an update shape holding only the RaceType enum, and a
 * read shape that adds the EntityDto members.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models
{
    public class RaceSettingUpdateDto
    {
        public RaceType RaceType { get; set; }
    }

    public class RaceSettingDto : EntityDto
    {
        public RaceType RaceType { get; set; }
    }
}
