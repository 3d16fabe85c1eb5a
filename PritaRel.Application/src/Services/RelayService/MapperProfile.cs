/*
 * Sets up an AutoMapper profile that turns a registration participant into a relay member DTO by
 * copying the nested participant's bib, personal and club fields onto it.
 */
namespace PritaRel.Application.Services.RelayService
{
    using PritaRel.Application.Services.RelayService.Models;
    using PritaRel.Domain.Entities.User;
    using AutoMapper;

    internal class MapperProfile : Profile
    {
        public MapperProfile()
        {
            // Explicit MapFrom calls are needed because the DTO names lack the Participant prefix
            // that AutoMapper flattening expects; other DTO members match by name on
            // RegistrationParticipant.
            this.CreateMap<RegistrationParticipant, RelayMemberDto>()
                .ForMember(x => x.Bib, opt => opt.MapFrom(x => x.Participant.Bib))
                .ForMember(x => x.Ean, opt => opt.MapFrom(x => x.Participant.Ean))
                .ForMember(x => x.FirstName, opt => opt.MapFrom(x => x.Participant.FirstName))
                .ForMember(x => x.LastName, opt => opt.MapFrom(x => x.Participant.LastName))
                .ForMember(x => x.BirthDate, opt => opt.MapFrom(x => x.Participant.BirthDate))
                .ForMember(x => x.Sex, opt => opt.MapFrom(x => x.Participant.Sex))
                .ForMember(x => x.ClubAbbreviation, opt => opt.MapFrom(x => x.Participant.ClubAbbreviation))
                .ForMember(x => x.ClubTitle, opt => opt.MapFrom(x => x.Participant.ClubTitle));
        }
    }
}
