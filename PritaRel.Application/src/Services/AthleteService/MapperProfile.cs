/*
 * AutoMapper mappings for clubs and athletes. Create inputs map onto new entities, and entities
 * map to DTOs.
 */
using AutoMapper;
using Domain = PritaRel.Domain;

namespace PritaRel.Application.Services.AthleteService
{
    using Models = PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
    internal class MapperProfile : Profile
    {
        public MapperProfile ()
        {
            CreateMap<Domain.Entities.User.Club, Models.ClubDto>();
            CreateMap<Models.CreateClubInput, Domain.Entities.User.Club>();
            // Copies the club's title and abbreviation onto the athlete DTO. IsRegistered is true
            // exactly when ExternalDatabaseId is not null, so it is computed rather than stored.
            CreateMap<Domain.Entities.User.Athlete, Models.AthleteDto>()
                .ForMember(x => x.ClubTitle, opt => opt.MapFrom(x => x.Club.Title))
                .ForMember(x => x.ClubAbbreviation, opt => opt.MapFrom(x => x.Club.Abbreviation))
                .ForMember(x => x.IsRegistered, opt => opt.MapFrom(x => x.ExternalDatabaseId != null));
            CreateMap<Models.CreateAthleteInput, Domain.Entities.User.Athlete>();
        }
    }
}
