/*
 * Builds the AutoMapper maps that turn registrations, results and registrations-for-diplomas into
 * flat report DTOs. The constructor registers one group of maps per DTO type. In each group, an
 * entity map copies discipline data through navigation properties, and then an AfterMap step maps
 * a participant onto the same DTO instance. That step relies on the Participant map registered in
 * the same group. Relay detection and relay member lists come from the registration's participant
 * links. Result maps also spread ordered trials into fixed numbered columns.
 */
using PritaRel.Application.Models.Reporting;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Utils;
using PritaRel.Domain.Values;
using AutoMapper;
using System.Linq;

namespace PritaRel.Application.Services.Reporting
{
    internal class MapperProfile : Profile
    {
        /// <summary>
        /// Registers every map in the profile, with one private method per report DTO type.
        /// </summary>
        public MapperProfile()
        {
            ConfigureRegistrations();
            ConfigureResults();
            ConfigureDiplomas();
        }

        private void ConfigureRegistrations()
        {
            // Used only from the Registration AfterMap below, which maps onto a DTO that already
            // holds registration data. The participant's Id goes to ParticipantId and Id is
            // ignored, so the participant does not overwrite the registration's Id; other members
            // match by name.
            CreateMap<Participant, ReportRegistrationDto>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ParticipantId, opt => opt.MapFrom(x => x.Id));

            // Discipline details are reached through Registration.Discipline and its class objects
            // and copied into flat, prefixed DTO members; all remaining members are matched by
            // name.
            CreateMap<Registration, ReportRegistrationDto>()
                .ForMember(x => x.DisciplineCategoryClassDescription, opt => opt.MapFrom(x => x.Discipline.CategoryClass.Description))
                .ForMember(x => x.DisciplineCategoryClassShortDescription, opt => opt.MapFrom(x => x.Discipline.CategoryClass.ShortDescription))
                .ForMember(x => x.DisciplineClassDescription, opt => opt.MapFrom(x => x.Discipline.DisciplineClass.Description))
                .ForMember(x => x.DisciplineClassShortDescription, opt => opt.MapFrom(x => x.Discipline.DisciplineClass.ShortDescription))
                .ForMember(x => x.DisciplineClassDisciplineType, opt => opt.MapFrom(x => x.Discipline.DisciplineClass.DisciplineType))
                .ForMember(x => x.DisciplineClassSort, opt => opt.MapFrom(x => x.Discipline.DisciplineClass.Sort))
                .ForMember(x => x.DisciplinePhaseClassDescription, opt => opt.MapFrom(x => x.Discipline.PhaseClass.Description))
                .ForMember(x => x.DisciplineStart, opt => opt.MapFrom(x => x.Discipline.Start))
                .ForMember(x => x.DisciplinePhaseOrder, opt => opt.MapFrom(x => x.Discipline.PhaseOrder))
                .ForMember(x => x.DisciplineNote, opt => opt.MapFrom(x => x.Discipline.Note))
                .AfterMap((registration, model, context) =>
                {
                    // Participants are sorted by their link Order, and the last one (the highest
                    // Order) supplies the personal fields. An empty participant list makes Last()
                    // throw InvalidOperationException.
                    var participants = registration.RegistrationParticipants.OrderBy(x => x.Order).Select(x => x.Participant).ToArray();
                    // AfterMap runs after the member maps, so any DTO member that also exists on
                    // Participant ends up with the participant's value.
                    context.Mapper.Map(participants.Last(), model);

                    // A registration with two or more participants counts as a relay; with exactly
                    // one, IsRelay is false and RelayMembers keeps whatever the map left in it.
                    model.IsRelay = participants.Count() > 1;
                    if (model.IsRelay)
                    {
                        // Members are listed in link order as "LastName F.", joined with ", "; for
                        // example two members give "LastA F., LastB G.". An empty FirstName makes
                        // FirstName[0] throw.
                        model.RelayMembers = string.Join(", ", participants.Select(x => $"{x.LastName} {x.FirstName[0]}."));
                    }
                });
        }

        private void ConfigureResults()
        {
            // Same role as the registration participant map: the participant Id goes to
            // ParticipantId so the result DTO's Id is kept.
            CreateMap<Participant, ReportResultDto>()
                .ForMember(x => x.Id, opt => opt.Ignore())
                .ForMember(x => x.ParticipantId, opt => opt.MapFrom(x => x.Id));

            // BestResult and NetResult are converted by ResultConverter using the discipline class
            // and the WithCamera flag, and stay null when the stored value is null. ReactionTime
            // is formatted with three decimals ("F3") in the current culture, so 0.1 becomes
            // "0.100". Qualify is null when the value object is null or empty.
            CreateMap<Result, ReportResultDto>()
                .ForMember(x => x.DisciplineId, opt => opt.MapFrom(x => x.Registration.DisciplineId))
                .ForMember(x => x.Track, opt => opt.MapFrom(x => x.Registration.Track))
                .ForMember(x => x.Team, opt => opt.MapFrom(x => x.Registration.Team))
                .ForMember(x => x.OutOfCompetition, opt => opt.MapFrom(x => x.Registration.OutOfCompetition))
                .ForMember(x => x.DQRule, opt => opt.MapFrom(x => x.DQRule))
                .ForMember(x => x.BestResult, opt => opt.MapFrom(result => result.BestResult != null ? ResultConverter.ConvertFrom(result.BestResult.Value, result.Registration.Discipline.DisciplineClass, result.WithCamera) : null))
                .ForMember(x => x.NetResult, opt => opt.MapFrom(result => result.NetResult != null ? ResultConverter.ConvertFrom(result.NetResult.Value, result.Registration.Discipline.DisciplineClass, result.WithCamera) : null))
                .ForMember(x => x.RelayTeamLabel, opt => opt.MapFrom(x => x.Registration.RelayTeamLabel))
                .ForMember(x => x.DisciplineClassId, opt => opt.MapFrom(x => x.Registration.Discipline.DisciplineClassId))
                .ForMember(x => x.DisciplineStart, opt => opt.MapFrom(x => x.Registration.Discipline.Start))
                .ForMember(x => x.DisciplineClassDescription, opt => opt.MapFrom(x => x.Registration.Discipline.DisciplineClass.Description))
                .ForMember(x => x.DisciplineClassShortDescription, opt => opt.MapFrom(x => x.Registration.Discipline.DisciplineClass.ShortDescription))
                .ForMember(x => x.DisciplineClassDisciplineType, opt => opt.MapFrom(x => x.Registration.Discipline.DisciplineClass.DisciplineType))
                .ForMember(x => x.DisciplineCategoryClassId, opt => opt.MapFrom(x => x.Registration.Discipline.CategoryClassId))
                .ForMember(x => x.DisciplineCategoryClassDescription, opt => opt.MapFrom(x => x.Registration.Discipline.CategoryClass.Description))
                .ForMember(x => x.DisciplineCategoryClassShortDescription, opt => opt.MapFrom(x => x.Registration.Discipline.CategoryClass.ShortDescription))
                .ForMember(x => x.DisciplinePhaseClassDescription, opt => opt.MapFrom(x => x.Registration.Discipline.PhaseClass.Description))
                .ForMember(x => x.DisciplinePhaseOrder, opt => opt.MapFrom(x => x.Registration.Discipline.PhaseOrder))
                .ForMember(x => x.DisciplineWind, opt => opt.MapFrom(x => x.Registration.Discipline.Wind))
                .ForMember(x => x.DisciplineIsOfficialResults, opt => opt.MapFrom(x => x.Registration.Discipline.IsOfficialResults))
                .ForMember(x => x.DisciplineNoteResult, opt => opt.MapFrom(x => x.Registration.Discipline.NoteResult))
                .ForMember(x => x.ReactionTimeFormatted, opt => opt.MapFrom(result => result.ReactionTime != null ? result.ReactionTime.Value.ToString("F3") : null))
                .ForMember(x => x.Qualify, opt => opt.MapFrom(x => QualifyValueObject.IsNullOrEmpty(x.Qualify) ? null : x.Qualify.GetValue()))
                .AfterMap((result, model, context) =>
                {
                    // Same participant selection and relay logic as the registration map, here
                    // reached through Result.Registration.
                    var participants = result.Registration.RegistrationParticipants.OrderBy(x => x.Order).Select(x => x.Participant).ToArray();
                    context.Mapper.Map(participants.Last(), model);

                    model.IsRelay = participants.Count() > 1;
                    if (model.IsRelay)
                    {
                        model.RelayMembers = string.Join(", ", participants.Select(x => $"{x.LastName} {x.FirstName[0]}."));
                    }

                    // The trials are sorted by Number and then placed in columns by position, not
                    // by Number itself. For example, trials numbered 1 and 3 fill Trial1 and
                    // Trial2, and Trial3 to Trial20 stay null. Only the first 20 trials are shown;
                    // any beyond that are dropped.
                    var trials = result.Trials.OrderBy(x => x.Number).ToArray();
                    // ElementAtOrDefault gives null past the end of the array, and ?.Value turns
                    // that into a null column instead of an exception.
                    model.Trial1 = trials.ElementAtOrDefault(0)?.Value;
                    model.Trial2 = trials.ElementAtOrDefault(1)?.Value;
                    model.Trial3 = trials.ElementAtOrDefault(2)?.Value;
                    model.Trial4 = trials.ElementAtOrDefault(3)?.Value;
                    model.Trial5 = trials.ElementAtOrDefault(4)?.Value;
                    model.Trial6 = trials.ElementAtOrDefault(5)?.Value;
                    model.Trial7 = trials.ElementAtOrDefault(6)?.Value;
                    model.Trial8 = trials.ElementAtOrDefault(7)?.Value;
                    model.Trial9 = trials.ElementAtOrDefault(8)?.Value;
                    model.Trial10 = trials.ElementAtOrDefault(9)?.Value;
                    model.Trial11 = trials.ElementAtOrDefault(10)?.Value;
                    model.Trial12 = trials.ElementAtOrDefault(11)?.Value;
                    model.Trial13 = trials.ElementAtOrDefault(12)?.Value;
                    model.Trial14 = trials.ElementAtOrDefault(13)?.Value;
                    model.Trial15 = trials.ElementAtOrDefault(14)?.Value;
                    model.Trial16 = trials.ElementAtOrDefault(15)?.Value;
                    model.Trial17 = trials.ElementAtOrDefault(16)?.Value;
                    model.Trial18 = trials.ElementAtOrDefault(17)?.Value;
                    model.Trial19 = trials.ElementAtOrDefault(18)?.Value;
                    model.Trial20 = trials.ElementAtOrDefault(19)?.Value;

                    // Winds use the same indexes as the trials, so WindN always belongs to the
                    // same trial as TrialN.
                    model.Wind1 = trials.ElementAtOrDefault(0)?.Wind;
                    model.Wind2 = trials.ElementAtOrDefault(1)?.Wind;
                    model.Wind3 = trials.ElementAtOrDefault(2)?.Wind;
                    model.Wind4 = trials.ElementAtOrDefault(3)?.Wind;
                    model.Wind5 = trials.ElementAtOrDefault(4)?.Wind;
                    model.Wind6 = trials.ElementAtOrDefault(5)?.Wind;
                    model.Wind7 = trials.ElementAtOrDefault(6)?.Wind;
                    model.Wind8 = trials.ElementAtOrDefault(7)?.Wind;
                    model.Wind9 = trials.ElementAtOrDefault(8)?.Wind;
                    model.Wind10 = trials.ElementAtOrDefault(9)?.Wind;
                    model.Wind11 = trials.ElementAtOrDefault(10)?.Wind;
                    model.Wind12 = trials.ElementAtOrDefault(11)?.Wind;
                    model.Wind13 = trials.ElementAtOrDefault(12)?.Wind;
                    model.Wind14 = trials.ElementAtOrDefault(13)?.Wind;
                    model.Wind15 = trials.ElementAtOrDefault(14)?.Wind;
                    model.Wind16 = trials.ElementAtOrDefault(15)?.Wind;
                    model.Wind17 = trials.ElementAtOrDefault(16)?.Wind;
                    model.Wind18 = trials.ElementAtOrDefault(17)?.Wind;
                    model.Wind19 = trials.ElementAtOrDefault(18)?.Wind;
                    model.Wind20 = trials.ElementAtOrDefault(19)?.Wind;
                });
        }

        private void ConfigureDiplomas()
        {
            // Order and BestResult come from Registration.Result. BestResult uses the same
            // ResultConverter call as the result map, taking WithCamera from that result.
            CreateMap<Registration, ReportDiplomaDto>()
                .ForMember(x => x.DisciplineType, opt => opt.MapFrom(x => x.Discipline.DisciplineClass.DisciplineType))
                .ForMember(x => x.DisciplineClassDescription, opt => opt.MapFrom(x => x.Discipline.DisciplineClass.Description))
                .ForMember(x => x.CategoryClassDescription, opt => opt.MapFrom(x => x.Discipline.CategoryClass.Description))
                .ForMember(x => x.DisciplineStart, opt => opt.MapFrom(x => x.Discipline.Start))
                .ForMember(x => x.Order, opt => opt.MapFrom(x => x.Result.Order))
                .ForMember(x => x.BestResult, opt => opt.MapFrom(registration => registration.Result.BestResult != null ? ResultConverter.ConvertFrom(registration.Result.BestResult.Value, registration.Discipline.DisciplineClass, registration.Result.WithCamera) : null))
                .AfterMap((source, destination, context) =>
                {
                    // One participant, the one chosen by GetLastByOrder, gives the personal
                    // fields; unlike the other maps, no relay fields are computed here.
                    var participant = source.RegistrationParticipants.GetLastByOrder().Participant;
                    context.Mapper.Map(participant, destination);
                });

            // Matches members by name only; the AfterMap above uses it to copy participant data
            // onto the diploma DTO.
            CreateMap<Participant, ReportDiplomaDto>();
        }
    }
}
