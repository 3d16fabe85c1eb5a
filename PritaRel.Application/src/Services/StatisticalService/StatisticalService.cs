/*
 * Computes competition statistics: per-club counts of places, overall counts of participants,
 * starts and disciplines, counts per category, and top-three lists per discipline. Disciplines and
 * participants come from the domain services with their navigation chains eagerly included. The
 * place-based methods share GetFinalDisciplineOrderAsync. It groups official disciplines by
 * discipline class and category, keeps a single final where one exists, and gathers in-competition
 * OK results sorted by OrderInternal. It then recomputes places for groups that are not finals.
 * The overview method runs independent counting helpers over one participant load and one
 * discipline load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Results;
using PritaRel.Application.Services.ResultService;
using PritaRel.Application.Services.ResultService.Models;
using PritaRel.Application.Services.StatisticalService.Models;
using PritaRel.Domain;
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using MoreLinq;

namespace PritaRel.Application.Services.StatisticalService
{
    internal class StatisticalService : IStatisticalService, IApplicationService
    {
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IMapper _mapper;
        private readonly IParticipantDomainService _participantDomainService;

        public StatisticalService(
            IDisciplineDomainService disciplineDomainService,
            IParticipantDomainService participantDomainService,
            IMapper mapper)
        {
            _disciplineDomainService = disciplineDomainService;
            _participantDomainService = participantDomainService;
            _mapper = mapper;
        }

        /// <summary>
        /// Returns one result array per discipline class and category pair. Each array holds only
        /// results of type OK from registrations that are not out of competition, and the Result
        /// entities get new place values as a side effect.
        /// </summary>
        private async Task<IEnumerable<IEnumerable<Result>>> GetFinalDisciplineOrderAsync(bool getOnlyOfficial = false)
        {
            var disciplines = await _disciplineDomainService
                .GetDisciplinesAsync(
                    x => x.PhaseClassId == GlobalConstants.DefaultPhaseClassId ||
                         x.PhaseClassId == GlobalConstants.PhaseClassFinalId ||
                         x.PhaseClassId == GlobalConstants.PhaseClassRunId,
                    x => x.Include(i => i.DisciplineClass)
                        .Include(i => i.CategoryClass)
                        .Include(i => i.Registrations)
                        .ThenInclude(i => i.Result)
                        .Include(i => i.Registrations)
                        .ThenInclude(i => i.RegistrationParticipants)
                        .ThenInclude(i => i.Participant));

            // Disciplines with no registrations are dropped before grouping, so no empty group
            // reaches FilterFinalPhase.
            disciplines = disciplines.Where(x => x.Registrations.Any());
            if (getOnlyOfficial)
            {
                disciplines = disciplines.Where(a => a.IsOfficialResults);
            }

            //Отделяются дисциплины без фаз от финальных
            var allDisciplines = disciplines
                .Where(a => a.IsOfficialResults)
                .GroupBy(x => new { x.DisciplineClassId, x.CategoryClassId })
                .Select(x => x.AsEnumerable());

            // Выбирается финальная фаза
            allDisciplines = FilterFinalPhase(allDisciplines);

            // Реализация сортировки. Заполняется поле класса, хранящее порядковый номер результата спортсмена на соревнованиях
            var orders = allDisciplines
                .Select(x => x
                    .SelectMany(d => d.Registrations)
                    .Where(r => !r.OutOfCompetition && r.Result.ResultType == ResultType.Ok)
                    .Select(r => r.Result)
                    .OrderBy(r => r.OrderInternal)
                    .ToArray())
                .ToArray();

            // Places are written into the Result entities themselves, while each array keeps the
            // order it was sorted into before this call.
            AssignOrderNonFinalPhase(orders);

            return orders;
        }

        /// <summary>
        /// For each group that contains a final phase, only the final with the lowest PhaseOrder is
        /// kept. For example, finals with PhaseOrder 2 and 1 plus a run phase leave just the
        /// PhaseOrder 1 final. Groups without a final are passed through whole.
        /// </summary>
        private IEnumerable<IEnumerable<Discipline>> FilterFinalPhase(IEnumerable<IEnumerable<Discipline>> source)
        {
            var result = new List<IEnumerable<Discipline>>();
            foreach (var group in source)
            {
                // Materialized once so the Any check, the Where and the Add all work on the same
                // items.
                var groupDisciplines = group as Discipline[] ?? group.ToArray();
                if (groupDisciplines.Any(x => x.PhaseClassId == GlobalConstants.PhaseClassFinalId))
                {
                    var desiredElement = groupDisciplines.Where(x =>
                        x.PhaseClassId == GlobalConstants.PhaseClassFinalId
                    ).OrderBy(x => x.PhaseOrder).First();
                    result.Add(new[] { desiredElement });
                }
                else
                {
                    result.Add(groupDisciplines);
                }
            }

            return result;
        }

        /// <summary>
        /// Ranks each non-final group jointly across all the disciplines it contains, such as
        /// several heats, and stores the computed Order, OrderHelp and OrderInternal on each
        /// Result.
        /// </summary>
        private void AssignOrderNonFinalPhase(IEnumerable<IEnumerable<Result>> source)
        {
            foreach (var collection in source)
            {
                var groupResults = collection as Result[] ?? collection.ToArray();
                // Only the first result's discipline is inspected. After FilterFinalPhase, a group
                // holding a final contains that one discipline, so its stored places are left as
                // they are.
                if (!groupResults.Any() || groupResults.First().Registration.Discipline.PhaseClassId ==
                    GlobalConstants.PhaseClassFinalId)
                {
                    continue;
                }

                var disciplineType = groupResults.First().Registration.Discipline.DisciplineClass.DisciplineType;

                // Run disciplines and relay types are ranked with FindOrderRun; every other
                // discipline type goes through FindOrderTechnical.
                if (disciplineType == DisciplineType.Run || DisciplineClass.IsDisciplineTypeRelay(disciplineType))
                {
                    // беговые дисциплины и смешанные эстафеты
                    ResultsProcessing.FindOrderRun(groupResults, true).ForEach(x =>
                    {
                        x.Result.Order = x.Order;
                        x.Result.OrderHelp = x.OrderHelp;
                        x.Result.OrderInternal = x.OrderInternal;
                    });
                }
                else
                {
                    // технические дисциплины
                    ResultsProcessing.FindOrderTechnical(groupResults, true).ForEach(x =>
                    {
                        x.Result.Order = x.Order;
                        x.Result.OrderHelp = x.OrderHelp;
                        x.Result.OrderInternal = x.OrderInternal;
                    });
                }
            }
        }


        /// <summary>
        /// Counts how many official results each club has at each place up to maxOrder. Results
        /// whose Order is null or above maxOrder are excluded by the comparison.
        /// </summary>
        public async Task<IEnumerable<OrderCountsByClubOutput>> GetOrderCountsByClubAsync(int maxOrder)
        {
            var orders = (await GetFinalDisciplineOrderAsync(true))
                .SelectMany(x => x);

            // The club is taken from the participant that GetLastByOrder returns for the
            // registration, and ClubTitle from the first result in the club's group.
            var countOrdersByClubs = orders
                .Where(x => x.Order <= maxOrder)
                .ToArray()
                .GroupBy(x => x.Registration.RegistrationParticipants.GetLastByOrder().Participant.ClubAbbreviation)
                .Select(x => new OrderCountsByClubOutput
                {
                    ClubAbbreviation = x.Key,
                    ClubTitle = x.First().Registration.RegistrationParticipants.GetLastByOrder().Participant.ClubTitle,
                    OrderCounts = x.GroupBy(g => g.Order)
                        .Where(g => g.Key != null)
                        .ToDictionary(g => g.Key.Value, g => g.Count())
                        .ToOrderArray(maxOrder)
                        .ToArray()
                })
                .OrderByDescending(x => x.OrderCounts[0]);

            // Sorting is lexicographic on OrderCounts: descending by index 0, then index 1, up to
            // maxOrder - 1. With arrays [2,0,1] and [2,1,0], the second club comes first.
            for (var i = 1; i < maxOrder; i++)
            {
                // The loop variable is copied so each lambda captures its own index. The ordering
                // runs only at the final ToArray, when all lambdas sharing i would read maxOrder
                // and index past the array.
                var index = i;
                countOrdersByClubs = countOrdersByClubs.ThenByDescending(x => x.OrderCounts[index]);
            }

            return countOrdersByClubs.ToArray();
        }

        public async Task<StatisticalOverviewDto> GetStatisticalOverviewAsync()
        {
            var overview = new StatisticalOverviewDto();
            // Participants are loaded with their registrations through to discipline, category and
            // child disciplines, which the per-category participant count needs for its
            // combined-event filter.
            var participants = (await _participantDomainService.GetParticipantsAsync(
                x => x.Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Registration)
                    .ThenInclude(i => i.Discipline)
                    .ThenInclude(i => i.CategoryClass)
                    .Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Registration)
                    .ThenInclude(i => i.Discipline)
                    .ThenInclude(i => i.CategoryClass)
                    .Include(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Registration)
                    .ThenInclude(i => i.Discipline)
                    .ThenInclude(i => i.ChildDisciplines))).ToArray();
            // Disciplines are loaded with child disciplines, classes, registrations, results and
            // participants, so every discipline-based counter can work on this single array.
            var disciplines = (await _disciplineDomainService.GetDisciplinesAsync(
                x => x.Include(i => i.ChildDisciplines)
                    .Include(i => i.DisciplineClass)
                    .Include(i => i.CategoryClass)
                    .Include(i => i.Registrations)
                    .ThenInclude(i => i.Result)
                    .Include(i => i.Registrations)
                    .ThenInclude(i => i.RegistrationParticipants)
                    .ThenInclude(i => i.Participant))).ToArray();

            overview.ParticipantsCount = MakeParticipantsCount(participants);
            overview.StartsCount = MakeStartsCount(disciplines);
            overview.DisciplinesCount = MakeDisciplinesCount(disciplines);
            overview.ParticipantsByCategoryCount = MakeParticipantsByCategoryCount(participants);
            overview.StartsByCategoryCount = MakeStartsByCategoryCount(disciplines);

            return overview;
        }

        /// <summary>
        /// Counts distinct participant records by sex; a participant whose Sex is neither Male nor
        /// Female falls into neither count.
        /// </summary>
        private ParticipantsCount MakeParticipantsCount(Participant[] participants)
        {
            return new ParticipantsCount
            {
                Males = participants.Count(x => x.Sex == Sex.Male),
                Females = participants.Count(x => x.Sex == Sex.Female)
            };
        }


        private ParticipantsCount MakeStartsCount(Discipline[] disciplines)
        {
            // A discipline is left out only when it both has child disciplines and is a combined
            // event, so a combined event counts through its component events and not a second time
            // as a whole. DidNotStart results are not starts.
            var registrations = disciplines.Where(x => !x.ChildDisciplines.Any() || !x.DisciplineClass.IsCombinedEvent())
                .SelectMany(x => x.Registrations)
                .Where(a => a.Result.ResultType != ResultType.DidNotStart)
                .ToArray();

            // Each registration counts once, so a relay registration is one start, credited to the
            // sex of the participant GetLastByOrder returns.
            return new ParticipantsCount
            {
                Males = registrations.Count(x => x.RegistrationParticipants.GetLastByOrder().Participant.Sex == Sex.Male),
                Females = registrations.Count(x => x.RegistrationParticipants.GetLastByOrder().Participant.Sex == Sex.Female)
            };
        }

        /// <summary>
        /// Counts every loaded discipline by the sex of its category, including combined-event
        /// parents. Categories with Sex.Unknown are reported as Mixed.
        /// </summary>
        private DisciplinesCount MakeDisciplinesCount(Discipline[] disciplines)
        {
            return new DisciplinesCount
            {
                Males = disciplines.Count(x => x.CategoryClass.Sex == Sex.Male),
                Females = disciplines.Count(x => x.CategoryClass.Sex == Sex.Female),
                Mixed = disciplines.Count(x => x.CategoryClass.Sex == Sex.Unknown)
            };
        }

        /// <summary>
        /// Uses the same combined-event filter as the start counts but keeps DidNotStart entries.
        /// DistinctBy on ParticipantId keeps only the first registration seen per participant, so
        /// someone entered in two categories is counted only in the category of that first
        /// registration.
        /// </summary>
        private IEnumerable<CountByCategory> MakeParticipantsByCategoryCount(Participant[] participants)
        {
            var registrationsParticipants = MoreEnumerable.DistinctBy(participants
                .SelectMany(x => x.RegistrationParticipants)
                .Where(x => !x.Registration.Discipline.ChildDisciplines.Any() || !x.Registration.Discipline.DisciplineClass.IsCombinedEvent()), x => x.ParticipantId);

            // Groups are ordered by category Id and materialized here, while the projection to
            // CountByCategory stays lazy until the caller enumerates it.
            return registrationsParticipants
                .GroupBy(x => x.Registration.Discipline.CategoryClass)
                .OrderBy(x => x.Key.Id)
                .ToArray()
                .Select(group => new CountByCategory
                {
                    CategoryDescription = group.Key.Description,
                    CategoryId = group.Key.Id,
                    Count = group.Count()
                });
        }

        /// <summary>
        /// Applies the same discipline filter and DidNotStart exclusion as MakeStartsCount, then
        /// counts each remaining registration under its own discipline's category.
        /// </summary>
        private IEnumerable<CountByCategory> MakeStartsByCategoryCount(Discipline[] disciplines)
        {
            var registrations = disciplines
                .Where(x => !x.ChildDisciplines.Any() || !x.DisciplineClass.IsCombinedEvent())
                .SelectMany(x => x.Registrations)
                .Where(a => a.Result.ResultType != ResultType.DidNotStart)
                .ToArray();

            return registrations
                .GroupBy(x => x.Discipline.CategoryClass)
                .OrderBy(x => x.Key.Id)
                .ToArray()
                .Select(group => new CountByCategory
                {
                    CategoryDescription = group.Key.Description,
                    CategoryId = group.Key.Id,
                    Count = group.Count()
                });
        }


        /// <summary>
        /// Builds one entry per discipline group that has at least one result placed 1 to 3. Groups
        /// where no result has an Order of 3 or less are dropped, and results with a null Order
        /// never pass the filter.
        /// </summary>
        public async Task<IEnumerable<DisciplineVinnersDto>> GetWinnersAsync()
        {
            var orders = (await GetFinalDisciplineOrderAsync())
                .Select(results => results.Where(x => x.Order <= 3))
                .Where(results => results.Any());

            var winners = orders.Select(results =>
            {
                // Materialized so the title can read the first result twice without enumerating
                // the filter again.
                var resultArray = results as Result[] ?? results.ToArray();
                return new DisciplineVinnersDto
                {
                    DisciplineTitle = resultArray.First().Registration.Discipline.DisciplineClass.Description + ", " +
                        resultArray.First().Registration.Discipline.CategoryClass.Description,
                    Results = _mapper.Map<IEnumerable<ResultDto>>(results)
                };
            });

            // ToArray runs the whole pipeline, including the mapping, before the method returns.
            return winners.ToArray();
        }
    }
}
