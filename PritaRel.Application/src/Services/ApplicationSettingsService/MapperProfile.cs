/*
 * AutoMapper mappings for tracks and application settings: from the entity to the read DTO, from
 * the read DTO to the update DTO, and from the update DTO back onto the entity.
 */
using AutoMapper;
using Domain = PritaRel.Domain;
using PritaRel.Application.Services.ApplicationSettingsService.Models;

namespace PritaRel.Application.Services.ApplicationSettingsService
{
    internal class MapperProfile : Profile
    {
        public MapperProfile ()
        {
            CreateMap<Domain.Entities.User.Track, TrackDto>();
            CreateMap<Domain.Entities.User.ApplicationSettings, ApplicationSettingsDto>();
            CreateMap<ApplicationSettingsDto, ApplicationSettingsUpdateDto>();
            CreateMap<ApplicationSettingsUpdateDto, Domain.Entities.User.ApplicationSettings>();
        }
    }

}
