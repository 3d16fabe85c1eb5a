/*
 * Converts between the race domain entities and outside shapes with AutoMapper: remote result rows
 * going out, remote race, club and athlete records coming in, and import models that travel both
 * ways. Export maps nest Race into Discipline into Registration, flattening each registration's
 * result and leading participant into one row. Best results are turned into display form by
 * ResultConverter.ConvertFrom on the way out and back by ConvertTo on the way in, using the
 * discipline class and camera flag. All maps are declared in the constructor.
 */
using System;
using System.Linq;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Utils;
using PritaRel.Domain.Values;
using AutoMapper;

namespace PritaRel.Application.Mapping
{
    internal class RemoteDataMapperProfile : Profile
    {
        public RemoteDataMapperProfile()
        {
            // Disciplines become DisciplineResults through the Discipline map below, whose
            // Registrations in turn use the Registration map, so one call on a Race fills the
            // whole tree.
            CreateMap<Race, RemoteRaceResult>()
                .ForMember(x => x.DisciplineResults, opt => opt.MapFrom(x => x.Disciplines));

            CreateMap<Discipline, RemoteDisciplineResult>()
                .ForMember(x => x.Results, opt => opt.MapFrom(x => x.Registrations));

            // Name, birth date and club come from the participant that GetFirstByOrder returns.
            // BirthDate uses the sortable "s" format, e.g. 2001-03-15T00:00:00. Trials and Winds
            // are both sorted by trial Number, so index i of each list describes the same attempt.
            // Members set to Ignore are left unfilled by this map.
            CreateMap<Registration, RemoteResult>()
                .ForMember(x => x.Order, opt => opt.MapFrom(x => x.Result.Order))
                .ForMember(x => x.OrderInternal, opt => opt.MapFrom(x => x.Result.OrderInternal))
                .ForMember(x => x.OrderHelpEquality, opt => opt.Ignore())
                .ForMember(x => x.FirstName, opt => opt.MapFrom(x => x.RegistrationParticipants.GetFirstByOrder().Participant.FirstName))
                .ForMember(x => x.LastName, opt => opt.MapFrom(x => x.RegistrationParticipants.GetFirstByOrder().Participant.LastName))
                .ForMember(x => x.BirthDate, opt => opt.MapFrom(x => x.RegistrationParticipants.GetFirstByOrder().Participant.BirthDate != null ? x.RegistrationParticipants.GetFirstByOrder().Participant.BirthDate.Value.ToString("s") : null))
                .ForMember(x => x.ClubAbbreviation, opt => opt.MapFrom(x => x.RegistrationParticipants.GetFirstByOrder().Participant.ClubAbbreviation))
                .ForMember(x => x.ClubTitle, opt => opt.MapFrom(x => x.RegistrationParticipants.GetFirstByOrder().Participant.ClubTitle))
                .ForMember(x => x.ResultType, opt => opt.MapFrom(x => x.Result.ResultType))
                .ForMember(x => x.BestResult, opt => opt.MapFrom(x => x.Result.BestResult != null ? ResultConverter.ConvertFrom(Convert.ToDecimal(x.Result.BestResult), x.Discipline.DisciplineClass, x.Result.WithCamera) : null))
                .ForMember(x => x.BestWind, opt => opt.MapFrom(x => x.Result.BestWind))
                .ForMember(x => x.RegistrationBestResult, opt => opt.Ignore())
                .ForMember(x => x.RegistrationBestWind, opt => opt.Ignore())
                .ForMember(x => x.Score, opt => opt.MapFrom(x => x.Result.Score))
                .ForMember(x => x.Trials, opt => opt.MapFrom(r => r.Result.Trials.OrderBy(x => x.Number).Select(x => x.Value)))
                .ForMember(x => x.Winds, opt => opt.MapFrom(r => r.Result.Trials.OrderBy(x => x.Number).Select(x => x.Wind)))
                .AfterMap((registration, boltResult, context) =>
                {
                    // A registration with more than one participant is a relay team; its name
                    // becomes the members' surnames joined in running order, e.g. "Novak, Smith,
                    // Lee, Brown".
                    if (registration.RegistrationParticipants.Count > 1)
                    {
                        boltResult.LastName = string.Join(", ", registration.RegistrationParticipants.OrderBy(x => x.Order).Select(x => x.Participant.LastName));
                        
                        // The joined surnames are cut to 120 characters; up to 120 the text stays
                        // whole, beyond that the tail is dropped, possibly mid-name.
                        if (boltResult.LastName.Length > 120)
                        {
                            // The length check above guarantees Substring(0, 120) stays within the
                            // string.
                            boltResult.LastName = boltResult.LastName.Substring(0, 120);
                        }
                    }
                });

            // The remote Id goes to ExternalDatabaseId while the local Id is ignored, so mapping
            // onto an existing entity keeps its local key.
            CreateMap<RemoteRace, Race>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ExternalDatabaseId, opt => opt.MapFrom(x => x.Id));
            // int.Parse throws during mapping if Season is null or not a whole number.
            CreateMap<RemoteClub, Club>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ExternalDatabaseId, opt => opt.MapFrom(x => x.Id))
                .ForMember(x => x.Season, opt => opt.MapFrom(x => int.Parse(x.Season)))
                .ForMember(x => x.Number, opt => opt.MapFrom(x => x.ClubNumber));
            // Only the exact string "M" gives Male; anything else, including "m" or null, becomes
            // Female. ClubSeason is parsed like the club Season.
            CreateMap<RemoteAthlete, Athlete>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ExternalDatabaseId, opt => opt.MapFrom(x => x.Id))
                .ForMember(x => x.Sex, opt => opt.MapFrom(x => x.Sex == "M" ? Domain.Enums.Sex.Male : Domain.Enums.Sex.Female))
                .ForMember(x => x.ClubSeason, opt => opt.MapFrom(x => int.Parse(x.ClubSeason)));

            CreateMap<Race, RaceImport>()
                .ForMember(x => x.Disciplines, opt => opt.MapFrom(x => x.Disciplines));
            CreateMap<Discipline, DisciplineImport>()
                .ForMember(x => x.PoleVaultDeclaration, opt => opt.MapFrom(x => x.PoleVaultDeclaration))
                .ForMember(x => x.Registrations, opt => opt.MapFrom(x => x.Registrations));
            // Participants are ordered by Order, matching the running order used for relay names
            // in the export map.
            CreateMap<Registration, RegistrationImport>()
                .ForMember(x => x.Participants, 
                    opt => opt.MapFrom(x => x.RegistrationParticipants.OrderBy(p => p.Order).Select(p => p.Participant))
                );

            // BestResult is converted using the discipline reached through
            // Registration.Discipline, so both must be loaded on the source. An empty or null
            // Qualify value object becomes null; otherwise its string value is copied.
            CreateMap<Result, ResultImport>()
                .ForMember(x => x.DQRule, opt => opt.MapFrom(q => q.DQRule))
                .ForMember(x => x.OrderHelpEquality, opt => opt.Ignore())
                .ForMember(x => x.BestResult, opt => opt.MapFrom(x => x.BestResult != null ? ResultConverter.ConvertFrom((decimal)x.BestResult, x.Registration.Discipline.DisciplineClass, x.WithCamera) : null))
                .ForMember(x => x.Trials, opt => opt.MapFrom(x => x.Trials))
                .ForMember(x => x.Qualify, opt => opt.MapFrom(x => !QualifyValueObject.IsNullOrEmpty(x.Qualify) ? x.Qualify.GetValue() : null));

            CreateMap<PoleVaultDeclaration, PoleVaultDeclarationImport>();
            CreateMap<PoleVaultDeclarationImport, PoleVaultDeclaration>();

            CreateMap<Trial, TrialImport>();
            CreateMap<TrialImport, Trial>();

            CreateMap<Participant, ParticipantImport>();
            // Imported participants map to Athlete, not back to Participant.
            CreateMap<ParticipantImport, Athlete>();

            // A same-type map lets an import result be copied into another instance.
            CreateMap<ResultImport, ResultImport>();

            // BestResult is skipped in the member mappings and set in AfterMap, because ConvertTo
            // needs the destination's Registration.Discipline. If the destination Result has no
            // Registration set, that access throws NullReferenceException. A non-empty Qualify
            // string is wrapped in a new QualifyValueObject, reversing the export map.
            CreateMap<ResultImport, Result>()
                .ForMember(x => x.DQRule, opt => opt.MapFrom(q => q.DQRule))
                .ForMember(x => x.BestResult, opt => opt.Ignore())
                .ForMember(x => x.Trials, opt => opt.MapFrom(x => x.Trials))
                .ForMember(x => x.Qualify, opt => opt.MapFrom(x => !string.IsNullOrEmpty(x.Qualify) ? new QualifyValueObject(x.Qualify) : null))
                .AfterMap((resultImport, result) => result.BestResult = ResultConverter.ConvertTo(resultImport.BestResult, result.Registration.Discipline.DisciplineClass, resultImport.WithCamera))
            ;
        }
    }
}
