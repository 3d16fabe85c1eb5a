/*
 * Builds the total score table for a set of disciplines in the active race. GetTotalScoreAsync
 * loads the disciplines with their classes, registrations, results and participants, and turns
 * them into a resolver input. It hands that input to TeamsTotalScoreResolver for team races, or to
 * the resolver chosen by the score resolver manager otherwise. Each output row then becomes a
 * TotalScore, which names either one category class or, when the row spans several classes, the
 * configured team group holding the first of them. Each TotalScore also carries a joined
 * description of the row's classes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Score.Models;
using PritaRel.Application.Score.Resolvers;
using PritaRel.Application.ScoreTeams;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PritaRel.Application.Score
{
    /// <summary>
    /// Provides methods for calculating total score and order of all registrations.
    /// </summary>
    internal class TotalScoreService : ITotalScoreService, IApplicationService
    {
        private readonly IScoreResolverManager _manager;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly ITotalScoreCategoryGroupConfigurationService _totalScoreCategoryGroupConfigurationService;
        private readonly ILogger<TotalScoreService> _logger;

        public TotalScoreService(IScoreResolverManager manager, IActiveRaceService activeRaceService, IDisciplineDomainService disciplineDomainService, ITotalScoreCategoryGroupConfigurationService totalScoreCategoryGroupConfigurationService, ILogger<TotalScoreService> logger)
        {
            _manager = manager;
            _activeRaceService = activeRaceService;
            _disciplineDomainService = disciplineDomainService;
            _totalScoreCategoryGroupConfigurationService = totalScoreCategoryGroupConfigurationService;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<TotalScore>> GetTotalScoreAsync(IEnumerable<int> disciplineIds)
        {
            var activeRace = await _activeRaceService.GetActiveRaceAsync();
            var raceType = activeRace.RaceSetting.RaceType;

            // Registrations are included twice because each ThenInclude chain starts from its own
            // Include: one reaches Result and the other reaches the participants.
            var disciplines = await _disciplineDomainService.GetDisciplinesByIdAsync(disciplineIds, x => x
                .Include(i => i.DisciplineClass)
                .Include(i => i.CategoryClass)
                .Include(i => i.Registrations)
                .ThenInclude(i => i.Result)
                .Include(i => i.Registrations)
                .ThenInclude(i => i.RegistrationParticipants)
                .ThenInclude(i => i.Participant));

            // The query is materialized once because it is read twice, first to build the input
            // and later to collect the category classes.
            var disciplinesArray = disciplines.ToArray();
            // Only registrations that have a best result and an Ok result type reach the resolver.
            // Club details come from the participant that GetLastByOrder returns, so a
            // registration with several participants takes its club from that one participant.
            var input = new TotalScoreResolverInput
            {
                RaceType = raceType,
                Disciplines = disciplinesArray.Select(discipline => new TotalScoreResolverDiscipline
                {
                    DisciplineClassId = discipline.DisciplineClassId,
                    CategoryClassId = discipline.CategoryClassId,
                    PhaseClassId = discipline.PhaseClassId,
                    IsOfficial = discipline.IsOfficialResults,
                    DisciplineType = discipline.DisciplineClass.DisciplineType,
                    Sex = discipline.CategoryClass.Sex,
                    Results = discipline.Registrations
                        .Where(x => x.Result.BestResult.HasValue && x.Result.ResultType == ResultType.Ok)
                        .Select(registration => new TotalScoreResolverResult
                        {
                            BestResult = registration.Result.BestResult.GetValueOrDefault(),
                            Score = registration.Result.Score,
                            Order = registration.Result.Order,
                            Team = registration.Team,
                            ClubAbbreviation = registration.RegistrationParticipants.GetLastByOrder().Participant.ClubAbbreviation,
                            ClubTitle = registration.RegistrationParticipants.GetLastByOrder().Participant.ClubTitle,
                            ClubCountry = registration.RegistrationParticipants.GetLastByOrder().Participant.ClubCountry,
                        }).ToArray(),
                }).ToArray(),
            };


            // Team races skip the manager and always use a new TeamsTotalScoreResolver, while
            // every other race type uses the total score resolver the manager returns.
            var scoreOutput = raceType == RaceType.Teams
                ? await new TeamsTotalScoreResolver(_totalScoreCategoryGroupConfigurationService).ResolveAsync(input)
                : await (await _manager.GetTotalScoreResolverAsync()).ResolveAsync(input);

            var categoryClasses = disciplinesArray.Select(x => x.CategoryClass).ToArray();
            // Rows are converted concurrently, and Task.WhenAll returns them in the same order as
            // the resolver output.
            return await Task.WhenAll(scoreOutput.Select(x => CreateTotalScoreDto(x, categoryClasses)));
        }

        private async Task<TotalScore> CreateTotalScoreDto(TotalScoreResolverOutput scoreOutput, CategoryClass[] categoryClasses)
        {
            int? categoryClassId = null;
            int? categoryTeamGroupId = null;
            // A row covering more than one category class is treated as a team group row, so
            // CategoryClassId stays null and only CategoryTeamGroupId is filled.
            if (scoreOutput.CategoryClassIds.Count() > 1)
            {
                var firstCategoryClassId = scoreOutput.CategoryClassIds.FirstOrDefault();

                var totalScoreTeamGroup = (await _totalScoreCategoryGroupConfigurationService.GetTotalScoreCategoryGroupsAsync())
                    .FirstOrDefault(g => g.CategoryClasses.Any(c => c.Id == firstCategoryClassId));
                // When no configured group contains the first class, a warning is logged and the
                // group id is set to 0 instead of null.
                if (totalScoreTeamGroup is null)
                {
                    _logger.LogWarning($"Cannot find any team group for CategoryClassIds {firstCategoryClassId}");
                }
                categoryTeamGroupId = totalScoreTeamGroup?.Id ?? 0;
            }
            else
            {
                // With one class, its id is used; with an empty list, FirstOrDefault returns the
                // element type's default.
                categoryClassId = scoreOutput.CategoryClassIds.FirstOrDefault();
            }

            // Only the loaded category classes whose ids appear in this row are described.
            var description = GetCategoryClassesDescriptions(categoryClasses.Where(c => scoreOutput.CategoryClassIds.Contains(c.Id)).ToArray());

            return new TotalScore
            {
                CategoryClassId = categoryClassId,
                CategoryTeamGroupId = categoryTeamGroupId,
                CategoryClassDescription = description,
                Team = scoreOutput.Team,
                ClubAbbreviation = scoreOutput.ClubAbbreviation,
                ClubTitle = scoreOutput.ClubTitle,
                ClubCountry = scoreOutput.ClubCountry,
                Score = scoreOutput.Score,
                Order = scoreOutput.Order,
            };
        }

        private string GetCategoryClassesDescriptions(CategoryClass[] categoryClasses)
        {
            // Distinct drops repeated category class objects, and the remaining descriptions are
            // joined with a comma and a space, so two classes give "A, B".
            return string.Join(", ", categoryClasses.Distinct().Select(x => x.Description).ToArray());
        }
    }
}
