/*
 * Converts between stored Result entities and ResultDto objects through AutoMapper.
 * Result-to-ResultDto reads registration-level data (handicap, discipline, track, team) through
 * the result's Registration and formats raw times with ResultConverter, using the discipline class
 * and the camera flag. An after-map step then fills in the athlete details, the season and
 * personal bests and the ordered member list. The reverse map copies a DTO back onto an entity but
 * leaves the stored times alone, and an entity-to-entity map copies a Result without touching its
 * Registration.
 */
using System.Linq;
using PritaRel.Application.Services.ResultService.Models;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Utils;
using AutoMapper;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using PritaRel.Domain.Values;

namespace PritaRel.Application.Services.ResultService
{
    internal class MapperProfile : Profile
    {
        public MapperProfile()
        {
            // An identity map, so one DTO's values can be copied onto an existing ResultDto
            // instance.
            CreateMap<ResultDto, ResultDto>();

            // A null BestResult or NetResult stays null instead of being converted.
            // BestResultAccurate is filled only for camera-timed results and is null otherwise.
            CreateMap<Result, ResultDto>()
                .ForMember(x => x.BestResult, opt => opt.MapFrom(x => x.BestResult != null ? ResultConverter.ConvertFrom(x.BestResult.Value, x.Registration.Discipline.DisciplineClass, x.WithCamera) : null))
                .ForMember(x => x.NetResult, opt => opt.MapFrom(x => x.NetResult != null ? ResultConverter.ConvertFrom(x.NetResult.Value, x.Registration.Discipline.DisciplineClass, x.WithCamera) : null))
                .ForMember(x => x.BestResultAccurate, opt => opt.MapFrom(x => x.BestResult != null && x.WithCamera ? ResultConverter.ConvertFromAccurate(x.BestResult.Value, x.Registration.Discipline.DisciplineClass) : null))
                .ForMember(x => x.Handicap, opt => opt.MapFrom(x => x.Registration.Handicap))
                .ForMember(x => x.DisciplineId, opt => opt.MapFrom(x => x.Registration.DisciplineId))
                .ForMember(x => x.Track, opt => opt.MapFrom(x => x.Registration.Track))
                .ForMember(x => x.Team, opt => opt.MapFrom(x => x.Registration.Team))
                .ForMember(x => x.OutOfCompetition, opt => opt.MapFrom(x => x.Registration.OutOfCompetition))
                .ForMember(x => x.IsRelay, opt => opt.MapFrom(x => x.Registration.RegistrationParticipants.Count > 1))
                .ForMember(x => x.RelayTeamLabel, opt => opt.MapFrom(x => x.Registration.RelayTeamLabel))
                .ForMember(x => x.Qualify, opt => opt.MapFrom(x => x.Qualify.GetValue()))
                .ForMember(d => d.ResultDate, opt => opt.MapFrom(s => s.Date))
                .AfterMap((source, destination, context) =>
                {
                    // Athlete details come from the participant with the highest order, so for a
                    // relay they describe the last member rather than the whole team. An empty
                    // participant list leaves them unset.
                    Participant participant = source.Registration.RegistrationParticipants
                        .GetLastByOrder()?
                        .Participant;

                    if (participant != null)
                    {
                        destination.Bib = participant.Bib;
                        destination.FirstName = participant.FirstName;
                        destination.LastName = participant.LastName;
                        destination.ClubAbbreviation = participant.ClubAbbreviation;
                        destination.ClubTitle = participant.ClubTitle;
                        destination.BirthDate = participant.BirthDate;
                        destination.Ean = participant.Ean;
                        destination.IsHost = participant.IsHost;
                        destination.Foreigner = participant.Foreigner;
                        // An athlete counts as registered only when an external database id is
                        // present.
                        destination.IsRegistered = participant.ExternalDatabaseId.HasValue;
                    }
                    destination.SeasonalBest = source.Registration.SeasonBest;
                    destination.PersonalBest = source.Registration.PersonalBest;
                    // Members are sorted by Order and mapped with the current mapping context.
                    // Select is lazy, so each member is mapped when the sequence is enumerated,
                    // not here.
                    destination.RegistrationMembers = source.Registration.RegistrationParticipants.OrderBy(x => x.Order)
                        .Select(x => context.Mapper.Map<RegistrationMemberDto>(x));
                });

            // BestResult and NetResult are ignored, so the formatted times on the DTO are never
            // parsed back into the entity.
            CreateMap<ResultDto, Result>()
                .ForMember(x => x.BestResult, opt => opt.Ignore())
                .ForMember(x => x.NetResult, opt => opt.Ignore())
                .ForMember(x => x.Date, opt => opt.MapFrom(s => s.ResultDate))
                .ForMember(x => x.Qualify, opt => opt.ConvertUsing(new QualifyValueConverter()));

            // The destination keeps its own Registration, and every other member is copied.
            CreateMap<Result, Result>()
                  .ForMember(x => x.Registration, opt => opt.Ignore());
        }
    }
}
