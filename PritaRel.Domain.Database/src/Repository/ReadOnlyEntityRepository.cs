/*
 * Gives read-only generic access to the entity sets of one injected context. GetQueryable builds
 * the query from Context.Set, and the list, id and Single methods, plus FirstOrDefaultAsync, run
 * it with a terminal call. Any, All, Count, First and the non-async FirstOrDefault query the set
 * directly, so they take no includes or order. The context is shared by every call and is never
 * disposed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Interfaces.Database;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Domain.Database.Repository
{
    /// <summary>
    /// Reads through the context's sets. Includes are applied first, then the filter, then the
    /// order; every method except GetQueryable returns materialized results.
    /// </summary>
    public class ReadOnlyEntityRepository<TContext> : IReadOnlyEntityRepository, IQueryableEntityRepository
        where TContext : IEntityContext
    {
        /// <summary>
        /// The context is stored as given. Its lifetime belongs to whoever created it.
        /// </summary>
        public ReadOnlyEntityRepository(TContext context)
        {
            this.Context = context;
        }

        /// <summary>
        /// Protected so that derived repositories query the same context instance.
        /// </summary>
        protected TContext Context { get; }

        /// <inheritdoc />
        public virtual IQueryable<TEntity> GetQueryable<TEntity>(Expression<Func<TEntity, bool>> filter = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null)
            where TEntity : class, IEntity
        {
            // Nothing runs against the database yet. Each step below only adds to the expression
            // until a caller materializes it.
            IQueryable<TEntity> query = this
                .Context
                .Set<TEntity>();

            // Each null argument skips its step, so calling with all three null yields the whole
            // set, unordered.
            if (includes != null)
            {
                query = includes(query);
            }

            if (filter != null)
            {
                query = query.Where(filter);
            }

            // orderBy returns an IOrderedQueryable, which fits back into the IQueryable variable
            // without a cast.
            if (orderBy != null)
            {
                query = orderBy(query);
            }

            return query;
        }

        /// <inheritdoc />
        public virtual IEnumerable<TEntity> GetAll<TEntity>(Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null)
            where TEntity : class, IEntity
        {
            // An empty set gives an empty list, not null.
            return this.GetQueryable(null, includes, orderBy).ToList();
        }

        /// <inheritdoc />
        public virtual async Task<IEnumerable<TEntity>> GetAllAsync<TEntity>(Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null)
            where TEntity : class, IEntity
        {
            return await this.GetQueryable(null, includes, orderBy).ToListAsync();
        }

        /// <summary>
        /// Null when no row has this id.
        /// </summary>
        public virtual TEntity Get<TEntity>(int id, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // Includes are applied before the id match, so navigations come back loaded. More than
            // one row with the same id throws instead of returning null.
            return this.GetQueryable(null, includes).SingleOrDefault(x => x.Id == id);
        }

        /// <inheritdoc />
        public virtual Task<TEntity> GetAsync<TEntity>(int id, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // Same lookup as Get. The caller awaits the returned task.
            return this.GetQueryable(null, includes).SingleOrDefaultAsync(x => x.Id == id);
        }

        /// <summary>
        /// Ids without a row are left out of the result.
        /// </summary>
        public virtual async Task<IEnumerable<TEntity>> GetAsync<TEntity>(IEnumerable<int> ids, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // EF Core translates ids.Contains into an IN list. The result follows database order,
            // not the order of ids, and an empty ids collection gives an empty list.
            return await this.GetQueryable(x => ids.Contains(x.Id), includes).ToListAsync();
        }

        /// <inheritdoc />
        public virtual IEnumerable<TEntity> Query<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null)
            where TEntity : class, IEntity
        {
            // A null filter is skipped by GetQueryable, so it returns every row.
            return this.GetQueryable(filter, includes, orderBy).ToList();
        }

        /// <inheritdoc />
        public virtual async Task<IEnumerable<TEntity>> QueryAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null)
            where TEntity : class, IEntity
        {
            // Like Query, but the list is built asynchronously.
            return await this.GetQueryable(filter, includes, orderBy).ToListAsync();
        }

        /// <inheritdoc />
        public virtual bool Any<TEntity>()
            where TEntity : class, IEntity
        {
            // Runs an existence check straight on the set. Includes would not change the answer.
            return this.Context.Set<TEntity>().Any();
        }

        /// <inheritdoc />
        public virtual bool Any<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // True as soon as one row matches the filter.
            return this.Context.Set<TEntity>().Any(filter);
        }

        /// <inheritdoc />
        public virtual Task<bool> AnyAsync<TEntity>()
            where TEntity : class, IEntity
        {
            // Async form of the unfiltered existence check.
            return this.Context.Set<TEntity>().AnyAsync();
        }

        /// <inheritdoc />
        public virtual Task<bool> AnyAsync<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // Async form of the filtered existence check.
            return this.Context.Set<TEntity>().AnyAsync(filter);
        }

        /// <inheritdoc />
        public virtual Task<bool> AllAsync<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // True on an empty set, since no row fails the condition.
            return this.Context.Set<TEntity>().AllAsync(filter);
        }

        /// <inheritdoc />
        public virtual TEntity Single<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // The filter goes to the terminal Single call, after the includes. It throws when zero
            // rows or more than one row match.
            return this.GetQueryable(null, includes).Single(filter);
        }

        /// <inheritdoc />
        public virtual Task<TEntity> SingleAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // Async form of Single, with the same throwing on zero or several matches.
            return this.GetQueryable(null, includes).SingleAsync(filter);
        }

        /// <inheritdoc />
        public virtual TEntity SingleOrDefault<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // Null when nothing matches. It still throws when two or more rows match.
            return this.GetQueryable(null, includes).SingleOrDefault(filter);
        }

        /// <inheritdoc />
        public virtual Task<TEntity> SingleOrDefaultAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // Async form of SingleOrDefault, with the same rules.
            return this.GetQueryable(null, includes).SingleOrDefaultAsync(filter);
        }

        /// <inheritdoc />
        public virtual TEntity First<TEntity>()
            where TEntity : class, IEntity
        {
            // No ordering is applied, so which row comes back is up to the database. It throws on
            // an empty set.
            return this.Context.Set<TEntity>().First();
        }

        /// <inheritdoc />
        public virtual TEntity First<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // Throws when no row matches. Like the parameterless First, the pick among several
            // matches is not fixed.
            return this.Context.Set<TEntity>().First(filter);
        }

        /// <inheritdoc />
        public virtual Task<TEntity> FirstAsync<TEntity>()
            where TEntity : class, IEntity
        {
            // Async form of First. The task faults on an empty set.
            return this.Context.Set<TEntity>().FirstAsync();
        }

        /// <inheritdoc />
        public virtual Task<TEntity> FirstAsync<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // Async form of the filtered First.
            return this.Context.Set<TEntity>().FirstAsync(filter);
        }

        /// <inheritdoc />
        public virtual TEntity FirstOrDefault<TEntity>()
            where TEntity : class, IEntity
        {
            // Null on an empty set instead of throwing.
            return this.Context.Set<TEntity>().FirstOrDefault();
        }

        /// <inheritdoc />
        public virtual TEntity FirstOrDefault<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // Null when no row matches the filter.
            return this.Context.Set<TEntity>().FirstOrDefault(filter);
        }

        /// <inheritdoc />
        public virtual Task<TEntity> FirstOrDefaultAsync<TEntity>(Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // Goes through GetQueryable so that includes apply, unlike the non-async
            // FirstOrDefault. Null on an empty set.
            return this.GetQueryable(null, includes).FirstOrDefaultAsync();
        }

        /// <inheritdoc />
        public virtual Task<TEntity> FirstOrDefaultAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null)
            where TEntity : class, IEntity
        {
            // The includes are applied first and the filter is passed to the terminal call. No
            // order is set, so the row picked among several matches is not fixed.
            return this.GetQueryable(null, includes).FirstOrDefaultAsync(filter);
        }

        /// <inheritdoc />
        public virtual int Count<TEntity>()
            where TEntity : class, IEntity
        {
            // Counted in the database, not by loading rows.
            return this.Context.Set<TEntity>().Count();
        }

        /// <inheritdoc />
        public virtual int Count<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // Counts only the rows matching the filter.
            return this.Context.Set<TEntity>().Count(filter);
        }

        /// <inheritdoc />
        public virtual Task<int> CountAsync<TEntity>()
            where TEntity : class, IEntity
        {
            // Async form of the unfiltered count.
            return this.Context.Set<TEntity>().CountAsync();
        }

        /// <inheritdoc />
        public virtual Task<int> CountAsync<TEntity>(Expression<Func<TEntity, bool>> filter)
            where TEntity : class, IEntity
        {
            // Async form of the filtered count.
            return this.Context.Set<TEntity>().CountAsync(filter);
        }
    }
}
