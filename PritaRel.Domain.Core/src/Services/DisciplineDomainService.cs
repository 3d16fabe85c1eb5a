/*
 * Answers discipline and race queries for the active race, and deletes or relinks disciplines
 * through one shared repository. Most reads first ask the active-race service for the current
 * race, then pass a race filter and an include function to the repository. Callers who pass no
 * include function get DefaultDisciplineIncludes, so class, category, phase, registration and
 * master/child links come back loaded. RemoveDisciplinesAsync runs its deletions inside one
 * transaction, and IsCombinedEventsMemberAsync needs MasterDiscipline already loaded on its
 * argument.
 */
namespace PritaRel.Domain.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using PritaRel.Domain.Database.Application;
    using PritaRel.Domain.Entities.User;
    using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
    using PritaRel.Domain.Interfaces.Services.DomainServices;
    using LinqKit;
    using Microsoft.EntityFrameworkCore;

    internal class DisciplineDomainService : IDisciplineDomainService
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IUserEntityRepository _userEntityRepository;

        /// <summary>
        /// Eager-load set used whenever a caller passes null includes. It loads the navigation
        /// properties that the other members, such as MasterDiscipline in
        /// IsCombinedEventsMemberAsync, read.
        /// </summary>
        private readonly Func<IQueryable<Discipline>, IQueryable<Discipline>> DefaultDisciplineIncludes = x => x
            .Include(i => i.DisciplineClass)
            .Include(i => i.CategoryClass)
            .Include(i => i.PhaseClass)
            .Include(i => i.Registrations)
            .Include(i => i.MasterDiscipline)
            .Include(i => i.ChildDisciplines);

        public DisciplineDomainService(IActiveRaceService activeRaceService, IUserEntityRepository userEntityRepository)
        {
            _activeRaceService = activeRaceService;
            _userEntityRepository = userEntityRepository;
        }

        public async Task<IEnumerable<Discipline>> GetDisciplinesAsync(Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null)
        {
            Race race = await _activeRaceService.GetActiveRaceAsync();
            includes = includes ?? DefaultDisciplineIncludes;

            return await _userEntityRepository.QueryAsync(x => x.RaceId == race.Id, includes);
        }

        public async Task<IEnumerable<Discipline>> GetDisciplinesAsync(Expression<Func<Discipline, bool>> filter, Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null)
        {
            Race race = await _activeRaceService.GetActiveRaceAsync();
            Expression<Func<Discipline, bool>> raceFilter = x => x.RaceId == race.Id;
            // The caller's filter is ANDed onto the race filter, so results never leave the active
            // race. A null filter means race-only results.
            Expression<Func<Discipline, bool>> expression = filter != null ? raceFilter.And(filter) : raceFilter;
            includes = includes ?? DefaultDisciplineIncludes;

            return await _userEntityRepository.QueryAsync(expression, includes);
        }

        public async Task<IEnumerable<Discipline>> GetDisciplinesByIdAsync(IEnumerable<int> disciplineIds, Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null)
        {
            Race race = await _activeRaceService.GetActiveRaceAsync();
            includes = includes ?? DefaultDisciplineIncludes;

            return await _userEntityRepository.QueryAsync(x => x.RaceId == race.Id
                                                               && disciplineIds.Contains(x.Id), includes);
        }

        /// <summary>
        /// Day numbers count from 1 on the race's open date: with OpenDate on the 10th, days [1, 3]
        /// select disciplines starting on the 10th or the 12th.
        /// </summary>
        public async Task<IEnumerable<Discipline>> GetDisciplinesByDayAsync(int[] days)
        {
            // Empty input returns at once, with no race lookup or query.
            if (!days.Any())
                return Enumerable.Empty<Discipline>();

            Race activeRace = await _activeRaceService.GetActiveRaceAsync();
            IList<DateTime> dates = days.Select(day => activeRace.OpenDate.AddDays(day - 1).Date).ToList();

            // The day filter runs in memory, after every active-race discipline has been loaded
            // with the default includes.
            return (await GetDisciplinesAsync()).Where(d => dates.Contains(d.Start.Date));
        }

        /// <summary>
        /// Looks up by key only, with no active-race filter, unlike the list queries above.
        /// </summary>
        public Task<Discipline> GetDisciplineByIdAsync(int disciplineId, Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null)
        {
            includes = includes ?? DefaultDisciplineIncludes;

            return _userEntityRepository.GetAsync<Discipline>(disciplineId, includes);
        }

        /// <summary>
        /// Loads the given discipline, then returns every discipline sharing its race, discipline,
        /// category and phase classes, itself included. First throws if the id does not exist. Here
        /// a null includes is passed on unchanged and is not replaced by the default set.
        /// </summary>
        public async Task<IEnumerable<Discipline>> GetDisciplinesBySameClassesAsync(int disciplineId, Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null)
        {
            IEnumerable<Discipline> queryResult = await _userEntityRepository.QueryAsync<Discipline>(x => x.Id == disciplineId);
            var disciplineClasses = queryResult.Select(x => new
                {
                    x.RaceId, x.DisciplineClassId, x.CategoryClassId, x.PhaseClassId
                })
                .First();

            return await _userEntityRepository.QueryAsync<Discipline>(x => x.RaceId == disciplineClasses.RaceId
                                                                           && x.DisciplineClassId == disciplineClasses.DisciplineClassId
                                                                           && x.CategoryClassId == disciplineClasses.CategoryClassId
                                                                           && x.PhaseClassId == disciplineClasses.PhaseClassId, includes);
        }

        public async Task RemoveDisciplinesAsync(IEnumerable<Discipline> disciplines)
        {
            using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
            {
                _userEntityRepository.RemoveRange(disciplines);
                // Saved before the orphan query so that the query runs against the state after the
                // deletion, inside the same transaction.
                await _userEntityRepository.SaveChangesAsync();

                // Orphans are participants no longer linked to any registration. All of them are
                // removed, not only those tied to the deleted disciplines.
                var orphaned = _userEntityRepository.GetQueryable<Participant>(x => x.RegistrationParticipants.Any() == false);
                if (await orphaned.AnyAsync())
                {
                    _userEntityRepository.RemoveRange(orphaned);
                    await _userEntityRepository.SaveChangesAsync();
                }

                _userEntityRepository.GetContext().Commit(transaction);
            }
        }

        public async Task<bool> IsCombinedEventsMemberAsync(Discipline discipline)
        {
            // Short-circuits to false when there is no master, with no database call. Otherwise it
            // reads discipline.MasterDiscipline, so that navigation must be loaded.
            return discipline.MasterDisciplineId.HasValue && (await _userEntityRepository.GetAsync<DisciplineClass>(discipline.MasterDiscipline.DisciplineClassId)).IsCombinedEvent();
        }

        /// <summary>
        /// Sets the master id on every given discipline, then saves once through the shared
        /// repository, so only entities that repository tracks are persisted.
        /// </summary>
        public Task AssignMasterDisciplineAsync(IEnumerable<Discipline> childDisciplines, int masterDisciplineId)
        {
            foreach (Discipline discipline in childDisciplines)
            {
                discipline.MasterDisciplineId = masterDisciplineId;
            }

            return _userEntityRepository.SaveChangesAsync();
        }
    }
}
