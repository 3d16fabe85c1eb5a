/*
 * Assigns points to competition results from per-category score tables. ComputeScoreAsync loads
 * the requested disciplines plus others whose discipline, category and phase class ids each appear
 * among them, groups them by that triple and clears old scores. Final-phase groups are ranked by
 * phase order then placing and go to ComputeScoreInGroupPhaseFinal; other groups keep only valid
 * results, are sorted by ResultScoreOrderingHelper and go to ComputeScoreInGroup. Both scorers
 * hand out table entries from the top down and average them over ties, and a single save at the
 * end writes every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.ScoreTeams.Models;
using PritaRel.Domain.Common;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using MoreLinq;
using Microsoft.EntityFrameworkCore;


namespace PritaRel.Application.ScoreTeams
{
    internal class ScoringTeamsService : IScoringTeamsService, IApplicationService
    {
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IScoreConfigurationService _scoreConfigurationService;
        private readonly IUserEntityRepository _userEntityRepository;


        public ScoringTeamsService(IDisciplineDomainService disciplineDomainService,
            IScoreConfigurationService scoreConfigurationService, IUserEntityRepository userEntityRepository)
        {
            _disciplineDomainService = disciplineDomainService;
            _scoreConfigurationService = scoreConfigurationService;
            _userEntityRepository = userEntityRepository;
        }


        public async Task ComputeScoreAsync(IEnumerable<int> disciplineIds)
        {
            var disciplines = await GetDisciplinesAsync(disciplineIds);

            // Results are ranked across all disciplines sharing discipline, category and phase
            // class, so several disciplines of one event share one score table.
            var groupedDisciplines = disciplines.GroupBy(x => new
            {
                x.DisciplineClassId, x.CategoryClassId,x.PhaseClassId
            });


            var scoreConfigurations = (await _scoreConfigurationService.GetScoreConfigurationsParsedAsync()).ToArray();
            foreach (var groupedDiscipline in groupedDisciplines)
            {
                
                // Clears earlier scores, out-of-competition entries included, so results filtered
                // out below or past the end of the table end with no score; disciplines with
                // official results keep theirs.
                groupedDiscipline.SelectMany(x => x.Registrations).Where(x => !x.Discipline.IsOfficialResults).ForEach(x =>
                {
                    x.Result.Score = null;
                });
                // Out-of-competition entries get no rank and use up no points.
                var allResults = groupedDiscipline.SelectMany(x => x.Registrations).Where(x => !x.OutOfCompetition)
                    .Select(x => x.Result);
                // Placings are only compared when the group holds one discipline; with several,
                // BestResult decides instead.
                var useOrder = groupedDiscipline.GroupBy(x => x.Id).Count() == 1;
                var disciplineClass = groupedDiscipline.First().DisciplineClass;

                if (groupedDiscipline.First().PhaseClassId == GlobalConstants.PhaseClassFinalId)
                {
                    // GroupBy in the final scorer keeps this order, so earlier final phases take
                    // the higher points.
                    allResults = allResults.OrderBy(x => x.Registration.Discipline.PhaseOrder).ThenBy(x => x.Order);
                    // Falls back to the default table when no configuration matches the category
                    // class.
                    var scoreDefinition = scoreConfigurations.FirstOrDefault(x =>
                                              x.CategoryClass.Id == groupedDiscipline.Key.CategoryClassId)?.ValueParsed ??
                                          GlobalConstants.DefaultScoreConfiguration;

                    ComputeScoreInGroupPhaseFinal(allResults,scoreDefinition,useOrder);


                }
                else
                {
                    // Invalid results are dropped, so they get no points and leave their table
                    // entry to the next result.
                    allResults = allResults.Where(x => x.IsValidResult());
                    if (useOrder)
                    {
                        // An Order of zero or less counts as unplaced and is excluded.
                        allResults = allResults.Where(x => x.Order > 0);
                    }

                    // The scorer gives the first table entry to the first group in this order.
                    allResults =
                        new ResultScoreOrderingHelper().OrderResults(disciplineClass.DisciplineType, useOrder,
                            allResults);
                    
                    var scoreDefinition = scoreConfigurations.FirstOrDefault(x =>
                                              x.CategoryClass.Id == groupedDiscipline.Key.CategoryClassId)?.ValueParsed ??
                                          GlobalConstants.DefaultScoreConfiguration;

                    ComputeScoreInGroup(allResults, scoreDefinition, useOrder);
                    
                }
               


            }

            // One save after all groups commits every score change made above.
            await _userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// The second query matches each class id against its own set, so a discipline mixing ids
        /// from different requested disciplines is loaded too and becomes its own group.
        /// </summary>
        private async Task<IEnumerable<Discipline>> GetDisciplinesAsync(IEnumerable<int> disciplineIds)
        {
            var disciplines = (await _disciplineDomainService.GetDisciplinesByIdAsync(disciplineIds,
                                   IncludeRegistrationResults)).ToArray()
                               .Where(x => x.PhaseClassId == GlobalConstants.DefaultPhaseClassId || x.PhaseClassId == GlobalConstants.PhaseClassRunId || x.PhaseClassId == GlobalConstants.PhaseClassFinalId).ToArray();

            var selectedDisciplineIds = disciplines.Select(x => x.Id).ToArray();

            var disciplineClasses = disciplines.Select(x => x.DisciplineClassId).Distinct().ToArray();

            var categoryClasses = disciplines.Select(x => x.CategoryClassId).Distinct().ToArray();

            var phaseClasses = disciplines.Select(x => x.PhaseClassId).Distinct().ToArray();
            
            var otherDisciplines = (await _disciplineDomainService.GetDisciplinesAsync(x => !selectedDisciplineIds.Contains(x.Id) &&
                                    disciplineClasses.Contains(x.DisciplineClassId)
                                    &&
                                    categoryClasses.Contains(x.CategoryClassId)
                                    &&
                                    phaseClasses.Contains(x.PhaseClassId), IncludeRegistrationResults))
                .ToArray();

            return otherDisciplines.Concat(disciplines).ToArray();
        }


        private void ComputeScoreInGroup(IEnumerable<Result> results, decimal[] scoreDefinition, bool useOrder)
        {
            // Reversing before pushing leaves the first table entry on top, so Pop hands out
            // entries in table order.
            var scoreStack = new Stack<decimal>(scoreDefinition.Reverse());
            
            // GroupBy keeps the incoming order, so each group is one rank and equal placings or
            // equal best results form a tie.
            foreach (var resultGroup in useOrder
                         ? results.GroupBy(x => x.Order).Select(x=>x.ToArray())
                         : results.GroupBy(x => x.BestResult ).Select(x=>x.ToArray()))
            {
                // Once the table is used up, later ranks keep the null score set by the caller.
                if (!scoreStack.Any())
                    break;
                
                

                // Each tied result pops one entry and the sum is averaged: with table 10, 8, 6 and
                // a two-way tie at the top, both get (10 + 8) / 2 = 9 and the next rank gets 6.
                // Entries missing mid-tie count as 0.1, so two tied on a last entry of 10 get
                // 5.05.
                var score = resultGroup.Sum(result => scoreStack.Any() ? scoreStack.Pop() : 0.1m);

                score /= resultGroup.Count();

                resultGroup.ForEach(x =>
                {
                    // Official-result disciplines still used up table entries above but keep their
                    // stored score.
                    if (x.Registration.Discipline.IsOfficialResults)
                    {
                        return;
                    }

                    x.Score = score;
                });
            }
        }
        
        
        private void ComputeScoreInGroupPhaseFinal(IEnumerable<Result> results, decimal[] scoreDefinition, bool useOrder)
        {
            // One stack spans all final phases, so points left after one phase continue into the
            // next rather than restarting.
            var scoreStack = new Stack<decimal>(scoreDefinition.Reverse());

            foreach (var resultPhaseFinal in results.GroupBy(x => x.Registration.Discipline.PhaseOrder).ToArray())
            {

                // The stable descending sort puts valid results ahead of invalid ones while
                // keeping placing order within each.
                foreach (var resultGroup in useOrder
                             ? resultPhaseFinal.ToArray()
                                 .OrderByDescending(x => x.IsValidResult())
                                 .GroupBy(x => x.Order).Select(x => x.ToArray())
                             : resultPhaseFinal
                                 .OrderByDescending(x => x.IsValidResult())
                                 .GroupBy(x => x.BestResult).Select(x => x.ToArray()))
                {
                    if (!scoreStack.Any())
                        break;


                    var score = resultGroup.Sum(result => scoreStack.Any() ? scoreStack.Pop() : 0.1m);

                    score /= resultGroup.Count();

                    resultGroup.ForEach(x =>
                    {
                        if (x.Registration.Discipline.IsOfficialResults)
                        {
                            return;
                        }

                       
                        // Invalid results took part in ranking and consumed table entries but get
                        // no score.
                        if (!x.IsValidResult())
                        {
                            return;
                        }

                        x.Score = score;
                    });
                }
            }

        }

        /// <summary>
        /// Passed to the domain service so Registrations and each Result, which the scorers
        /// navigate through, arrive loaded with the disciplines.
        /// </summary>
        internal static IQueryable<Discipline> IncludeRegistrationResults(IQueryable<Discipline> query)
        {
            return query.Include(i => i.Registrations).ThenInclude(i => i.Result);
        }
    }
}
