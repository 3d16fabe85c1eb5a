/*
 * Configures AutoMapper conversions between registration DTOs and the registration, participant
 * and registration-participant entities. Toward entities, keys and link members are ignored so
 * mapping never writes them. Back from a Registration, one participant's details are copied onto
 * the flat DTO, and every member is mapped through the RegistrationParticipant map below.
 */
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using AutoMapper;
using System.Linq;

namespace PritaRel.Application.Services.RegistrationService
{
    class MapperProfile : Profile
    {
        public MapperProfile()
        {
            // Identity map, so one RegistrationDto can be copied onto another instance.
            CreateMap<RegistrationDto, RegistrationDto>();

            // Id and DisciplineId are ignored, so mapping onto an existing Registration leaves its
            // key and discipline link as they were.
            CreateMap<RegistrationDto, Registration>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.DisciplineId, opt => opt.Ignore());

            // Only personal fields come from the DTO, while the key, link collection and club
            // fields of the Participant stay untouched.
            CreateMap<RegistrationMemberDto, Participant>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.RegistrationParticipants, opt => opt.Ignore())
                .ForMember(x => x.ClubTitle, opt => opt.Ignore())
                .ForMember(x => x.ClubAbbreviation, opt => opt.Ignore());

            // IsRelay is true only with two or more registration participants, so a single
            // participant gives false.
            CreateMap<Registration, RegistrationDto>()
                .ForMember(x => x.IsRelay, opt => opt.MapFrom(x => x.RegistrationParticipants.Count > 1))
                .AfterMap((source, destination, context) =>
                {
                    // With no participant found, the flat participant fields keep what convention
                    // mapping put there.
                    Participant participant = source.RegistrationParticipants.GetLastByOrder()?.Participant;

                    if (participant != null)
                    {
                        destination.ParticipantId = participant.Id;
                        destination.Bib = participant.Bib;
                        destination.FirstName = participant.FirstName;
                        destination.LastName = participant.LastName;
                        destination.ClubAbbreviation = participant.ClubAbbreviation;
                        destination.ClubTitle = participant.ClubTitle;
                        destination.BirthDate = participant.BirthDate;
                        destination.Sex = participant.Sex;
                        destination.Country = participant.Country;
                        destination.IsGuest = participant.IsHost;
                        destination.Foreigner = participant.Foreigner;
                        // A participant counts as registered when it has an external database id.
                        destination.IsRegistered = participant.ExternalDatabaseId.HasValue;
                    }

                    if (source.Discipline != null)
                    {
                        // A null or empty ChildDisciplines gives false, and a null Discipline
                        // leaves the flag unset.
                        destination.IsMasterDisciplineMember = source.Discipline.ChildDisciplines != null && source.Discipline.ChildDisciplines.Any();
                    }

                    // Order the members by member order
                    destination.RegistrationMembers = source.RegistrationParticipants
                        .OrderBy(x => x.Order)
                        .Select(x => context.Mapper.Map<RegistrationMemberDto>(x));
                });

            // Flattens the nested Participant into each member DTO. RegistrationMembers above is a
            // deferred LINQ query, so this map runs each time that sequence is enumerated.
            CreateMap<RegistrationParticipant, RegistrationMemberDto>()
                .ForMember(x => x.Bib, opt => opt.MapFrom(x => x.Participant.Bib))
                .ForMember(x => x.Ean, opt => opt.MapFrom(x => x.Participant.Ean))
                .ForMember(x => x.FirstName, opt => opt.MapFrom(x => x.Participant.FirstName))
                .ForMember(x => x.LastName, opt => opt.MapFrom(x => x.Participant.LastName))
                .ForMember(x => x.BirthDate, opt => opt.MapFrom(x => x.Participant.BirthDate))
                .ForMember(x => x.Sex, opt => opt.MapFrom(x => x.Participant.Sex))
                .ForMember(x => x.Address, opt => opt.MapFrom(x => x.Participant.Address))
                .ForMember(x => x.City, opt => opt.MapFrom(x => x.Participant.City))
                .ForMember(x => x.ZipCode, opt => opt.MapFrom(x => x.Participant.ZipCode))
                .ForMember(x => x.Country, opt => opt.MapFrom(x => x.Participant.Country))
                .ForMember(x => x.IsGuest, opt => opt.MapFrom(x => x.Participant.IsHost))
                .ForMember(x => x.ClubAbbreviation, opt => opt.MapFrom(x => x.Participant.ClubAbbreviation))
                .ForMember(x => x.ClubTitle, opt => opt.MapFrom(x => x.Participant.ClubTitle))
                .ForMember(x => x.IsRegistered, opt => opt.MapFrom(x => x.Participant.ExternalDatabaseId != null));

            // Copies same-named properties of a RegistrationDto into a RegistrationGroupDto.
            CreateMap<RegistrationDto, RegistrationGroupDto>();
        }
    }
}
