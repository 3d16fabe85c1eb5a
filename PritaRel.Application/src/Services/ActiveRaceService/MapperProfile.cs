/*
 * AutoMapper mappings for race settings: from the entity to its read DTO, from the update DTO onto
 * the entity, and from the read DTO to the update DTO.
 */
using AutoMapper;
using Domain = PritaRel.Domain;

namespace PritaRel.Application.Services.ActiveRaceService
{
    internal class MapperProfile : Profile
    {
        public MapperProfile ()
        {
            CreateMap<Domain.Entities.User.RaceSetting, Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models.RaceSettingDto>();
            CreateMap<Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models.RaceSettingUpdateDto, Domain.Entities.User.RaceSetting>();
            CreateMap<Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models.RaceSettingDto, Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models.RaceSettingUpdateDto>();
        }
    }
}
