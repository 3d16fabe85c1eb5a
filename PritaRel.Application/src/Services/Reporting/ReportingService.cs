/*
 * Builds report DTOs for registrations, results, total scores and diplomas. It loads entities
 * through the user entity repository with eager-loaded navigation graphs and maps them with
 * AutoMapper. Registration reports can be filtered by discipline or by club. Result reports are
 * sorted either by their stored order fields or, for overall phase reports, regrouped and
 * re-sorted per discipline and category class. Both result paths end in
 * DetermineOrderHelpEquality, which sets tie flags on the mapped DTOs before returning them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Interfaces.Services.Reporting;
using PritaRel.Application.Models.Reporting;
using PritaRel.Application.Results;
using PritaRel.Application.Score;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using MoreLinq;

namespace PritaRel.Application.Services.Reporting
{
    internal class ReportingService : IReportingService, IApplicationService
    {
        private readonly IMapper _mapper;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly ITotalScoreService _totalScoreService;
        
        public ReportingService(
            IMapper mapper,
            IUserEntityRepository userEntityRepository,
            ITotalScoreService totalScoreService)
        {
            _mapper = mapper;
            _userEntityRepository = userEntityRepository;
            _totalScoreService = totalScoreService;
        }
        
        public Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsAsync()
        {
            // A null id array tells GetRegistrationsInternalAsync to skip discipline filtering and
            // load every registration.
            return GetRegistrationsInternalAsync(null);
        }

        public Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsAsync(IEnumerable<int> disciplineIds)
        {
            // ToArray enumerates the caller's sequence once, so the Any check and the repository
            // call see the same ids; a null argument throws here instead of meaning "no filter".
            return GetRegistrationsInternalAsync(disciplineIds.ToArray());
        }

        private async Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsInternalAsync(int[] disciplineIds)
        {
            // An empty array is handled like null, so passing no ids returns all registrations
            // rather than none. Both branches include the same graph, so the mapper gets the same
            // data either way.
            var registrations = disciplineIds != null && disciplineIds.Any()
                ? await _userEntityRepository.GetRegistrationsInDisciplinesAsync(disciplineIds, x => x
                    .Include(i => i.Discipline)
                    .Include(i => i.Discipline.CategoryClass)
                    .Include(i => i.Discipline.DisciplineClass)
                    .Include(i => i.Discipline.PhaseClass)
                    .Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant)
                )
                : await _userEntityRepository.GetRegistrationsAsync(x => x
                    .Include(i => i.Discipline)
                    .Include(i => i.Discipline.CategoryClass)
                    .Include(i => i.Discipline.DisciplineClass)
                    .Include(i => i.Discipline.PhaseClass)
                    .Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant)
                );

            // ToArray runs the mapping now, so callers receive finished DTOs rather than a
            // deferred query over the loaded entities.
            return registrations.Select(x => _mapper.Map<ReportRegistrationDto>(x)).ToArray();
        }
        
        public async Task<IEnumerable<ReportRegistrationDto>> GetRegistrationsClubsAsync(int[] clubIds)
        {
            // Club ids are turned into abbreviations because participants are matched to clubs by
            // their ClubAbbreviation text, not by id.
            var clubAbbreviations = await _userEntityRepository.GetClubAbbreviationsAsync(clubIds);

            // Club filtering runs in memory after every registration is loaded. A registration is
            // kept or dropped as a whole, based on the participant that GetFirstByOrder picks from
            // its participant list.
            var registrations = clubIds != null && clubIds.Any()
                ? (await _userEntityRepository.GetRegistrationsAsync(x => x
                    .Include(i => i.Discipline)
                    .Include(i => i.Discipline.CategoryClass)
                    .Include(i => i.Discipline.DisciplineClass)
                    .Include(i => i.Discipline.PhaseClass)
                    .Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant)
                    )).Where(x => clubAbbreviations.Contains(x.RegistrationParticipants.GetFirstByOrder().Participant.ClubAbbreviation))
                : await _userEntityRepository.GetRegistrationsAsync(x => x
                    .Include(i => i.Discipline)
                    .Include(i => i.Discipline.CategoryClass)
                    .Include(i => i.Discipline.DisciplineClass)
                    .Include(i => i.Discipline.PhaseClass)
                    .Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant)
                );

            // Produces one row per participant: a registration with three participants yields
            // three DTOs, and one with no participants yields none.
            return registrations.SelectMany(registration =>
            {
                var result = new List<ReportRegistrationDto>();
                foreach (var registrationParticipant in registration.RegistrationParticipants)
                {
                    var dto = _mapper.Map<ReportRegistrationDto>(registration);
                    // Mapping the participant into the same DTO after the registration means any
                    // member set by both maps ends up with the participant's value.
                    _mapper.Map(registrationParticipant.Participant, dto);
                    result.Add(dto);
                }

                return result;
            }).ToArray();

        }

        public Task<IEnumerable<ReportResultDto>> GetResultsAsync(int disciplineId)
        {
            return GetResultsAsync(new[] {disciplineId});
        }
        
        public async Task<IEnumerable<ReportResultDto>> GetResultsAsync(IEnumerable<int> disciplineIds)
        {
            var results = await GetResultsInternal(disciplineIds);
            // Sorting happens on the entities before mapping, so the mapped sequence keeps
            // OrderInternal then OrderHelp order.
            results = results.OrderBy(x => x.OrderInternal).ThenBy(x => x.OrderHelp);

            return DetermineOrderHelpEquality(_mapper.Map<IEnumerable<ReportResultDto>>(results));
        }
        
        public async Task<IEnumerable<ReportResultDto>> GetOverallPhaseResultsAsync(IEnumerable<int> disciplineIds)
        {
            var results = await GetResultsInternal(disciplineIds);

            // Groups by the discipline class and category class of each result's registration, so
            // results from different disciplines that share both classes are ranked together as
            // one overall list. Groups are emitted in order of first appearance.
            results = results.GroupBy(x => new {x.Registration.Discipline.DisciplineClass, x.Registration.Discipline.CategoryClass})
                .Select(group =>
                {
                    IEnumerable<Result> orderedResults;
                    // Non-technical groups sort by ResultType, then BestResult ascending, then
                    // OrderInternal as the last tie-break; technical types are ranked by their
                    // trials in ResultsProcessing.
                    if (!group.Key.DisciplineClass.DisciplineType.IsTechnicalType())
                    {
                        orderedResults = group.OrderBy(x=>x.ResultType)
                            .ThenBy(x=>x.BestResult)
                            .ThenBy(x=>x.OrderInternal);
                    }
                    else
                    {
                        orderedResults = ResultsProcessing.SortAllTechnicalResultsByTrials(group.ToArray()).Select(a => a.Result);
                    }

                    return new {group.Key, Results = orderedResults};
                })
                .SelectMany(x => x.Results.AsEnumerable());

            return DetermineOrderHelpEquality(_mapper.Map<IEnumerable<ReportResultDto>>(results));
        }

        private Task<IEnumerable<Result>> GetResultsInternal(IEnumerable<int> disciplineIds)
        {
            // Shared loader for both result reports; it includes trials and the registration's
            // discipline and participant graph, which the mapper and trial sorting rely on.
            return _userEntityRepository.GetResultsInDisciplinesAsync(disciplineIds, x => x
                .Include(i => i.Trials)
                .Include(i => i.Registration.Discipline.DisciplineClass)
                .Include(i => i.Registration.Discipline.CategoryClass)
                .Include(i => i.Registration.Discipline.PhaseClass)
                .Include(i => i.Registration)
                .ThenInclude(i => i.RegistrationParticipants)
                .ThenInclude(i => i.Participant)
            );
        }
        
        public async Task<IEnumerable<TotalScore>> GetTotalScoreStatusInDisciplinesAsync(int[] disciplineIds)
        {
            // An empty array returns an empty sequence without calling the total score service; a
            // null array throws at Any.
            return disciplineIds.Any()
                ? await _totalScoreService.GetTotalScoreAsync(disciplineIds)
                : Enumerable.Empty<TotalScore>();
        }

        public async Task<IEnumerable<ReportDiplomaDto>> GetDiplomasAsync(IEnumerable<int> disciplineIds)
        {
            // Discipline is included twice so that both its DisciplineClass and CategoryClass
            // branches are loaded.
            var registrations = await _userEntityRepository.GetRegistrationsInDisciplinesAsync(disciplineIds, x => x
                .Include(i => i.Result)
                .Include(i => i.RegistrationParticipants)
                .ThenInclude(i => i.Participant)
                .Include(i => i.Discipline)
                .ThenInclude(i => i.DisciplineClass)
                .Include(i => i.Discipline)
                .ThenInclude(i => i.CategoryClass)
            );

            // The Select is not materialized, so mapping runs each time the caller enumerates the
            // result.
            return registrations.Select(x => _mapper.Map<ReportDiplomaDto>(x));
        }

        /// <summary>
        /// Flags every row that shares its place with another row in the same discipline, so a
        /// report can show the place as shared. Only rows with a real result (ResultType.Ok and
        /// a non-null BestResult) are flagged; other statuses with the same Order stay unflagged.
        /// </summary>
        private IEnumerable<ReportResultDto> DetermineOrderHelpEquality(IEnumerable<ReportResultDto> results)
        {
            // The array is reused when already one, otherwise materialized. Flags must be set on
            // the same objects that are returned; setting them on a lazily mapped sequence would
            // lose them on the next enumeration.
            var resultArray = (results as ReportResultDto[]) ?? results.ToArray();
            
            // Groups count all rows regardless of status. Example: two rows in discipline 5 with
            // Order 3, both Ok with a BestResult, are both flagged. If one of them is not Ok, the
            // count is still 2, and only the Ok row is flagged.
            resultArray.GroupBy(x => new {x.DisciplineId, x.Order})
                .ForEach(x =>
                {
                    if (x.Count() > 1)
                    {
                        // Order Help Equality
                        x.Where(y => y.ResultType == ResultType.Ok && y.BestResult != null)
                            .ForEach(y =>
                            {
                                y.OrderHelpEquality = true;
                            })
                            ;
                    }
                });

            return resultArray;
        }
    }
}
