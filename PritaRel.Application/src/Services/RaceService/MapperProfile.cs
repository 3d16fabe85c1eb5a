/*
 * Defines AutoMapper conversions between races, race DTOs and the create and update inputs. It
 * also defines same-type maps that can copy one race or DTO onto another.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;
using AutoMapper;

namespace PritaRel.Application.Services.RaceService
{
    internal class MapperProfile : Profile
    {
        public MapperProfile()
        {
            // When a race is copied onto another, its Disciplines and RaceSetting navigations are
            // left as they were.
            CreateMap<Race, Race>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore())
                .ForMember(x => x.RaceSetting, opt => opt.Ignore());

            CreateMap<RaceDto, RaceDto>();

            CreateMap<RaceDto, Race>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.IsActive, opt => opt.Ignore())
                .ForMember(x => x.IsDeleted, opt => opt.Ignore())
                .ForMember(x => x.IsStatistic, opt => opt.Ignore());

            // IsUserCreated is true only when ExternalDatabaseId is null. For example, a race with
            // ExternalDatabaseId 42 maps to false.
            CreateMap<Race, RaceDto>()
                .ForMember(x => x.IsUserCreated, opt => opt.MapFrom(x => x.ExternalDatabaseId == null));

            CreateMap<CreateRaceInput, Race>();
            CreateMap<UpdateRaceInput, Race>();
        }
    }
}
