/*
 * Registers AutoMapper self-maps that copy participants and application settings onto existing
 * instances while leaving their RegistrationParticipants and Tracks untouched.
 */
using PritaRel.Domain.Entities.User;
using AutoMapper;


namespace PritaRel.Domain.Core.Common
{
    internal class MapperProfile : Profile
    {
        public MapperProfile()
        {
            CreateMap<Participant, Participant>()
                .ForMember(x => x.RegistrationParticipants, opt => opt.Ignore());

            CreateMap<ApplicationSettings, ApplicationSettings>()
                .ForMember(x => x.Tracks, opt => opt.Ignore());
        }
    }
}
