/*
 * Declares the read side of the generic repository. Every member is generic over an IEntity class
 * type, and most come in a synchronous and a Task-returning pair. Reads are shaped by up to three
 * callbacks: a filter expression, an includes function that extends the query with related data,
 * and an orderBy function that returns an ordered query. Lookups by id use int keys.
 */
using PritaRel.Domain.Interfaces.Database;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Domain.Database.Repository
{
    public interface IReadOnlyEntityRepository
    {
        IEnumerable<TEntity> GetAll<TEntity>(Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null) where TEntity : class, IEntity;
        Task<IEnumerable<TEntity>> GetAllAsync<TEntity>(Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null) where TEntity : class, IEntity;
        
        TEntity Get<TEntity>(int id, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;
        Task<TEntity> GetAsync<TEntity>(int id, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity: class, IEntity;
        /// <summary>
        /// Batch form of GetAsync, taking a sequence of int ids and yielding a sequence of entities
        /// in one Task.
        /// </summary>
        Task<IEnumerable<TEntity>> GetAsync<TEntity>(IEnumerable<int> ids, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;

        /// <summary>
        /// Unlike GetAll, Query requires a filter; includes and orderBy stay optional.
        /// </summary>
        IEnumerable<TEntity> Query<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null) where TEntity : class, IEntity;
        Task<IEnumerable<TEntity>> QueryAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null) where TEntity : class, IEntity;
        
        /// <summary>
        /// Any and AnyAsync come with an unfiltered overload and one taking a filter expression;
        /// neither accepts includes.
        /// </summary>
        bool Any<TEntity>() where TEntity : class, IEntity;
        bool Any<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;
        Task<bool> AnyAsync<TEntity>() where TEntity : class, IEntity;
        Task<bool> AnyAsync<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;

        /// <summary>
        /// Only an async form exists here; there is no synchronous All member.
        /// </summary>
        Task<bool> AllAsync<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;

        /// <summary>
        /// The Single members take a filter and accept includes, so the matched entity can carry
        /// related data; of the First members below, only the FirstOrDefaultAsync pair takes
        /// includes.
        /// </summary>
        TEntity Single<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;
        Task<TEntity> SingleAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;
        TEntity SingleOrDefault<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;
        Task<TEntity> SingleOrDefaultAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;

        TEntity First<TEntity>() where TEntity : class, IEntity;
        TEntity First<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;
        Task<TEntity> FirstAsync<TEntity>() where TEntity : class, IEntity;
        Task<TEntity> FirstAsync<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;
        TEntity FirstOrDefault<TEntity>() where TEntity : class, IEntity;
        TEntity FirstOrDefault<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;
        /// <summary>
        /// This overload's only parameter is optional, so FirstOrDefaultAsync called with no
        /// arguments resolves here, since the other overload requires a filter.
        /// </summary>
        Task<TEntity> FirstOrDefaultAsync<TEntity>(Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;
        Task<TEntity> FirstOrDefaultAsync<TEntity>(Expression<Func<TEntity, bool>> filter, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null) where TEntity : class, IEntity;

        /// <summary>
        /// Like Any, the Count members take no includes or orderBy, only a filter through the
        /// overloads that ask for one.
        /// </summary>
        int Count<TEntity>() where TEntity : class, IEntity;
        int Count<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;
        Task<int> CountAsync<TEntity>() where TEntity : class, IEntity;
        Task<int> CountAsync<TEntity>(Expression<Func<TEntity, bool>> filter) where TEntity : class, IEntity;
    }
}
