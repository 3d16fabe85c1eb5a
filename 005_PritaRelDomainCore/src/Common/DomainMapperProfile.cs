using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;
using PritaRel.Domain.ViewModels;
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

        /// <summary>
        /// Self-maps copy values onto an existing instance; navigation collections are ignored so
        /// that copying does not replace tracked related entities.
        /// </summary>
        private void ConfigureClub()
        {
            CreateMap<Club, Club>()
                .ForMember(x => x.Athletes, opt => opt.Ignore());

            CreateMap<ClubViewModel, ClubViewModel>();
            // Id, Season and Number are kept from the target entity, so editing through the view
            // model cannot change its identity or numbering.
            CreateMap<ClubViewModel, Club>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.Season, opt => opt.Ignore())
                .ForMember(x => x.Number, opt => opt.Ignore());
            CreateMap<Club, ClubViewModel>();
        }

        private void ConfigureAthlete()
        {
            CreateMap<Athlete, Athlete>()
                .ForMember(x => x.Club, opt => opt.Ignore());

            // Id is ignored so that the new participant does not take the athlete's key; club
            // fields are flattened from the Club navigation.
            CreateMap<Athlete, Participant>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ClubAbbreviation, opt => opt.MapFrom(x => x.Club.Abbreviation))
                .ForMember(x => x.ClubTitle, opt => opt.MapFrom(x => x.Club.Title));
        }

        private void ConfigureRaceSettings()
        {
            CreateMap<RaceSetting, RaceSetting>();

            CreateMap<RaceSettingViewModel, RaceSettingViewModel>();
            CreateMap<RaceSetting, RaceSettingViewModel>();
            // The target keeps its own Id when settings are written back from the view model.
            CreateMap<RaceSettingViewModel, RaceSetting>()
                .ForMember(x => x.Id, opt => opt.Ignore());
        }

        private void ConfigureCategoryClass()
        {
            CreateMap<CategoryClass, CategoryClass>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore());

            CreateMap<CategoryClass, CategoryClassDto>();
        }

        private void ConfigureDisciplineClass()
        {
            CreateMap<DisciplineClass, DisciplineClass>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore());

            CreateMap<DisciplineClass, DisciplineClassViewModel>();
        }

        private void ConfigurePhaseClass()
        {
            CreateMap<PhaseClass, PhaseClass>()
                .ForMember(x => x.Disciplines, opt => opt.Ignore());

            CreateMap<PhaseClass, PhaseClassViewModel>();
        }
    }
}
