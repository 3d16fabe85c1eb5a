/*
 * Configures the AutoMapper map that copies participant edit input onto an existing Participant,
 * leaving the bib and the club fields out of the automatic copy.
 */
using PritaRel.Application.Services.ParticipantService.Model;
using PritaRel.Domain.Entities.User;
using AutoMapper;

namespace PritaRel.Application.Services.ParticipantService
{
    internal class MapperProfile : Profile
    {
        public MapperProfile()
        {
            // ParticipantService.UpdateParticipantAsync sets these ignored members itself, after
            // checking bib uniqueness and club abbreviation changes.
            CreateMap<UpdateParticipantInput, Participant>()
                .ForMember(x => x.Bib, opt => opt.Ignore())
                .ForMember(x => x.ClubTitle, opt => opt.Ignore())
                .ForMember(x => x.ClubAbbreviation, opt => opt.Ignore());
        }
    }
}
