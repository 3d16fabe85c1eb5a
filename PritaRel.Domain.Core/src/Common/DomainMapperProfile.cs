/*
 * Registers AutoMapper maps for clubs, athletes, race settings and the category, discipline and
 * phase classes. The self-maps copy one instance onto another of the same type but ignore
 * navigation members, so the target's athletes, club or disciplines are left as they are. The DTO
 * maps convert between entities and their transfer types.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
using AutoMapper;

namespace PritaRel.Domain.Core.Common
{
    internal class DomainMapperProfile : Profile
    {
        public DomainMapperProfile()
        {
            ConfigureClub();
            ConfigureAthlete();
            ConfigureRaceSettings();
            ConfigureCategoryClass();
            ConfigureDisciplineClass();
            ConfigurePhaseClass();
        }

        private void ConfigureClub()
        {
            CreateMap<Club, Club>()
                .ForMember(x => x.Athletes, opt => opt.Ignore());

            CreateMap<ClubDto, ClubDto>();
            // Id, Season and Number are kept from the target entity, so editing through the DTO
            // cannot change its identity or numbering.
            CreateMap<ClubDto, Club>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.Season, opt => opt.Ignore())
                .ForMember(x => x.Number, opt => opt.Ignore());
            // Unlike the DTO-to-entity map above, this direction ignores no members.
            CreateMap<Club, ClubDto>();
        }

        private void ConfigureAthlete()
        {
            // Club is skipped so copying an athlete does not replace the target's club reference.
            CreateMap<Athlete, Athlete>()
                .ForMember(x => x.Club, opt => opt.Ignore());

            // Flattens the athlete's club into ClubAbbreviation and ClubTitle; Id is ignored so
            // the participant does not take the athlete's id.
            CreateMap<Athlete, Participant>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ClubAbbreviation, opt => opt.MapFrom(x => x.Club.Abbreviation))
                .ForMember(x => x.ClubTitle, opt => opt.MapFrom(x => x.Club.Title));
        }

        private void ConfigureRaceSettings()
        {
            CreateMap<RaceSetting, RaceSetting>();

            CreateMap<RaceSettingDto, RaceSettingDto>();
            CreateMap<RaceSetting, RaceSettingDto>();
            // The target keeps its own Id when settings are written back from the DTO.
            CreateMap<RaceSettingDto, RaceSetting>()
                .ForMember(x => x.Id, opt => opt.Ignore());
        }

        private void ConfigureCategoryClass()
        {
            CreateMap<CategoryClass, CategoryClass>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore());

            // Only the entity-to-DTO direction is registered here, so this profile cannot map a
            // CategoryClassDto back onto a CategoryClass.
            CreateMap<CategoryClass, CategoryClassDto>();
        }

        private void ConfigureDisciplineClass()
        {
            CreateMap<DisciplineClass, DisciplineClass>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore());
        }

        private void ConfigurePhaseClass()
        {
            CreateMap<PhaseClass, PhaseClass>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore());
        }
    }
}
