/*
 * Declares the user-side repository contract. On top of the generic create, remove, save and read
 * members it inherits, it adds typed reads of registrations and results, narrowed by a filter or
 * by discipline ids, a lookup of club abbreviations and an open composable query. Each includes
 * callback receives a query and returns it extended, so the caller picks which related data comes
 * along.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Interfaces.Database;
using System.Linq.Expressions;
using System;

namespace PritaRel.Domain.Database.Application
{
    public interface IUserEntityRepository : IEntityRepository
    {
        Task<IEnumerable<Registration>> GetRegistrationsAsync(Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);
        Task<IEnumerable<Registration>> GetRegistrationsAsync(Expression<Func<Registration, bool>> filter, Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);

        /// <summary>
        /// The attribute makes the compiler warn every caller and names the async plural form as
        /// the replacement; this is the only synchronous registration read here.
        /// </summary>
        [Obsolete("Use GetRegistrationsInDisciplinesAsync()")]
        IEnumerable<Registration> GetRegistrationsInDisciplines(IEnumerable<int> disciplineIds, Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);
        Task<IEnumerable<Registration>> GetRegistrationsInDisciplineAsync(int disciplineId, Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);
        Task<IEnumerable<Registration>> GetRegistrationsInDisciplinesAsync(IEnumerable<int> disciplineIds, Func<IQueryable<Registration>, IQueryable<Registration>> includes = null);
        Task<IEnumerable<Result>> GetResultsInDisciplinesAsync(IEnumerable<int> disciplineIds, Func<IQueryable<Result>, IQueryable<Result>> includes = null);

        /// <summary>
        /// Only the shape of the result is fixed here: an array of strings for the given club ids.
        /// </summary>
        Task<string[]> GetClubAbbreviationsAsync(IEnumerable<int> clubIds);

        /// <summary>
        /// The query of the repository's base, for domain services that go on composing it; it runs
        /// only when enumerated.
        /// </summary>
        IQueryable<TEntity> GetQueryable<TEntity>(Expression<Func<TEntity, bool>> filter = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null) where TEntity : class, IEntity;
    }
}
