/*
 * Reads registrations, participants, results and club abbreviations through the inherited query
 * helpers, and scopes registration and participant queries to the active race. GetActiveRaceAsync
 * first checks that an active race exists, then loads it with its disciplines and setting.
 * GetRegistrationsQueryableAsync filters registrations by that race's id and is the shared base
 * for both GetRegistrationsAsync overloads and for GetParticipantsAsync. The discipline-based and
 * result methods skip the race lookup and filter only by the ids they are given. Queries are
 * composed first and materialised at the end with ToListAsync or ToArrayAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Domain.Database.Application
{
    /// <summary>
    /// TContext is constrained to IEntityContext so subclasses in this document, such as
    /// RegistrationRepository, can reuse these reads with their own context type.
    /// </summary>
    public class UserEntityRepository<TContext> : EntityRepository<TContext>, IUserEntityRepository where TContext : IEntityContext
    {
        public UserEntityRepository(TContext context) : base(context)
        {
        }

        #region Race

        /// <summary>
        /// Kept as a separate existence query so that GetActiveRaceAsync can tell "no active race"
        /// apart from a loaded race.
        /// </summary>
        private Task<bool> HasActiveRaceAsync()
        {
            return AnyAsync<Race>(x => x.IsActive);
        }

        private async Task<Race> GetActiveRaceAsync()
        {
            // Throws ActiveRaceUndefinedException when no race is active; SingleOrDefaultAsync
            // still throws if more than one is.
            if (await HasActiveRaceAsync())
            {
                // Disciplines and RaceSetting are eagerly included for the returned race, although
                // GetRegistrationsQueryableAsync reads only its Id.
                return await SingleOrDefaultAsync<Race>(x => x.IsActive, x => x.Include(i => i.Disciplines).Include(i => i.RaceSetting));
            }

            throw new ActiveRaceUndefinedException();
        }

        #endregion

        #region Registration

        /// <summary>
        /// The race lookup is awaited first, and only then is the registration query built, so
        /// callers receive a query they can still filter before it runs.
        /// </summary>
        protected async Task<IQueryable<Registration>> GetRegistrationsQueryableAsync(
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            var race = await GetActiveRaceAsync();
            // Scopes registrations to disciplines of the active race.
            return GetQueryable<Registration>(x => x.Discipline.RaceId == race.Id, includes);
        }

        public async Task<IEnumerable<Registration>> GetRegistrationsAsync(Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            return await (await GetRegistrationsQueryableAsync(includes)).ToListAsync();
        }

        /// <summary>
        /// A null filter returns every registration of the active race. A non-null filter is added
        /// as a further Where, so a row must match both the race and the filter.
        /// </summary>
        public async Task<IEnumerable<Registration>> GetRegistrationsAsync(
            System.Linq.Expressions.Expression<Func<Registration, bool>> filter = null,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            var query = await GetRegistrationsQueryableAsync(includes);
            if (filter != null)
            {
                query = query.Where(filter);
            }

            return await query.ToListAsync();
        }

        /// <summary>
        /// Not limited to the active race, unlike GetRegistrationsQueryableAsync; any discipline id
        /// matches.
        /// </summary>
        protected IQueryable<Registration> GetRegistrationsInDisciplinesQueryable(IEnumerable<int> disciplineIds,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            // An empty id list yields no registrations.
            return GetQueryable<Registration>(x => disciplineIds.Contains(x.DisciplineId), includes);
        }

        /// <summary>
        /// Materialises with ToList, so the calling thread blocks until the query completes.
        /// </summary>
        [Obsolete("Use GetRegistrationsInDisciplinesAsync()")]
        public IEnumerable<Registration> GetRegistrationsInDisciplines(IEnumerable<int> disciplineIds,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            return GetRegistrationsInDisciplinesQueryable(disciplineIds, includes).ToList();
        }

        public async Task<IEnumerable<Registration>> GetRegistrationsInDisciplineAsync(int disciplineId,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            // Wraps the single id in a one-element array to reuse the multi-discipline query; for
            // example, id 7 becomes the filter Contains(7) over DisciplineId.
            return await GetRegistrationsInDisciplinesQueryable(new int[] {disciplineId}, includes)
                .ToListAsync();
        }

        public async Task<IEnumerable<Registration>> GetRegistrationsInDisciplinesAsync(IEnumerable<int> disciplineIds,
            Func<IQueryable<Registration>, IQueryable<Registration>> includes = null)
        {
            // The filter uses only the given ids, so the result may include disciplines that do
            // not belong to the active race.
            return await GetRegistrationsInDisciplinesQueryable(disciplineIds, includes).ToListAsync();
        }

        #endregion

        #region Participant

        [Obsolete]
        public async Task<IEnumerable<Participant>> GetParticipantsAsync(Func<IQueryable<Participant>, IQueryable<Participant>> includes = null)
        {
            // Groups by participant id so someone registered in several disciplines is returned
            // once.
            var query = (await GetRegistrationsQueryableAsync())
                .SelectMany(x => x.RegistrationParticipants)
                .GroupBy(x => x.ParticipantId)
                .Select(g => g.First())
                .Join(Context.Set<Participant>(), registrationParticipant => registrationParticipant.ParticipantId,
                    participant => participant.Id, (registrationParticipant, participant) => participant);

            // Includes are applied after the join, so they can only add Participant navigations,
            // not registration ones.
            if (includes != null)
            {
                query = includes.Invoke(query);
            }

            return await query.ToListAsync();
        }

        #endregion

        #region Result

        public Task<IEnumerable<Result>> GetResultsInDisciplinesAsync(IEnumerable<int> disciplineIds,
            Func<IQueryable<Result>, IQueryable<Result>> includes = null)
        {
            // Results are not limited to the active race; only the discipline ids restrict them.
            return QueryAsync<Result>(x => disciplineIds.Contains(x.Registration.DisciplineId), includes);
        }

        #endregion

        #region Club

        public Task<string[]> GetClubAbbreviationsAsync(IEnumerable<int> clubIds)
        {
            // Ids without a matching club are dropped, so the array may be shorter than the input
            // and its order is not tied to it.
            return GetQueryable<Club>(x => clubIds.Contains(x.Id)).Select(x => x.Abbreviation).ToArrayAsync();
        }

        #endregion
    }
}
