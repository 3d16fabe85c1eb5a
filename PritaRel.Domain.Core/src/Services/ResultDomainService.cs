/*
 * Reads Result entities through the user entity repository, by result id, by registration, by one
 * or several disciplines, by phase classes, or all results in the active race. Queries scoped to
 * the race fetch the active race from IActiveRaceService on each call. When the caller gives no
 * includes, most methods eager-load through DefaultResultIncludes. GetResultByRegistrationIdAsync
 * and GetResultsPhaseAsync pass the caller's includes unchanged, even when null.
 */
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Database.Application;
using LinqKit;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Domain.Core.Services
{
    class ResultDomainService : IResultDomainService
    {
        /// <summary>
        /// This loads each result's registration with its participants and their Participant
        /// entities, plus the discipline's DisciplineClass.
        /// </summary>
        static readonly Func<IQueryable<Result>, IQueryable<Result>> DefaultResultIncludes = x => x
            .Include(i => i.Registration)
            .ThenInclude(i => i.RegistrationParticipants)
            .ThenInclude(i => i.Participant)
            .Include(i => i.Registration.Discipline.DisciplineClass);

        private readonly IActiveRaceService _activeRaceService;
        private readonly IUserEntityRepository _userEntityRepository;
        public ResultDomainService(IActiveRaceService activeRaceService, IUserEntityRepository userEntityRepository)
        {
            _activeRaceService = activeRaceService;
            _userEntityRepository = userEntityRepository;
        }

        public Task<Result> GetResultAsync(int resultId, Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            return _userEntityRepository.GetAsync(resultId, includes ?? DefaultResultIncludes);
        }

        public Task<IEnumerable<Result>> GetResultsAsync(Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            return GetResultsAsync(null, includes);
        }

        public async Task<IEnumerable<Result>> GetResultsAsync(Expression<Func<Result, bool>> filter, Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            Race race = await _activeRaceService.GetActiveRaceAsync();
            // race.Id is captured in the expression and evaluated when the query runs.
            Expression<Func<Result, bool>> predicate = x => x.Registration.Discipline.RaceId == race.Id;
            if(filter != null)
            {
                // LinqKit's And combines both expressions into one tree, so the repository
                // receives a single predicate that requires the active race and the caller's
                // filter.
                predicate = predicate.And(filter);
            }
            return await _userEntityRepository.QueryAsync(predicate, includes ?? DefaultResultIncludes);
        }

        public Task<IEnumerable<Result>> GetResultsFromDisciplineAsync(int disciplineId, Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            return GetResultsFromDisciplinesAsync(new[] { disciplineId }, includes);
        }

        public Task<IEnumerable<Result>> GetResultsFromDisciplinesAsync(int[] disciplineIds, Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            // This query is not limited to the active race. An empty array matches no results.
            return _userEntityRepository.QueryAsync<Result>(x => disciplineIds.Contains(x.Registration.DisciplineId), includes ?? DefaultResultIncludes);
        }

        public async Task<Result> GetResultByRegistrationIdAsync(int registrationId, Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            // First throws InvalidOperationException when the registration has no result, and
            // takes the first row when there are several.
            return (await _userEntityRepository.QueryAsync<Result>(x => x.Registration.Id == registrationId, includes)).First();
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<Result>> GetResultsPhaseAsync(int disciplineClassId, int categoryClassId, int phaseClassId, Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            Race race = await _activeRaceService.GetActiveRaceAsync();
            // All three class ids must match, within the active race only.
            return await _userEntityRepository.QueryAsync<Result>(x => x.Registration.Discipline.RaceId == race.Id
                && x.Registration.Discipline.DisciplineClassId == disciplineClassId
                && x.Registration.Discipline.CategoryClassId == categoryClassId
                && x.Registration.Discipline.PhaseClassId == phaseClassId, includes);
        }
    }
}
