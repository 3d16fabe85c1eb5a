/*
 * Adds create, remove and save operations to the read-only repository, all going through the
 * context the base class holds as Context. Create and Remove calls only stage changes in the
 * context's set for the entity type. Nothing reaches the database until SaveChanges or
 * SaveChangesAsync runs on that same context. The two Load methods fill a navigation property of
 * an entity on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Interfaces.Database;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Domain.Database.Repository
{
    /// <inheritdoc />
    public class EntityRepository<TContext> : ReadOnlyEntityRepository<TContext>, IEntityRepository
        where TContext : IEntityContext
    {
        /// <summary>
        /// The context is handed to the base class, which keeps it; every member below reads it
        /// back through Context.
        /// </summary>
        public EntityRepository(TContext context)
            : base(context)
        {
        }

        /// <inheritdoc />
        public virtual void Create<TEntity>(TEntity entity)
            where TEntity : class, IEntity
        {
            // Add only marks the entity as Added in the change tracker; no insert is issued until
            // SaveChanges.
            this
                .Context
                .Set<TEntity>()
                .Add(entity);
        }

        /// <inheritdoc />
        public virtual async Task CreateAsync<TEntity>(TEntity entity)
            where TEntity : class, IEntity
        {
            await this
                .Context
                .Set<TEntity>()
                .AddAsync(entity);
        }

        /// <inheritdoc />
        public virtual void CreateRange<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, IEntity
        {
            this
                .Context
                .Set<TEntity>()
                .AddRange(entities);
        }

        public virtual async Task CreateRangeAsync<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, IEntity
        {
            await this
                .Context
                .Set<TEntity>()
                .AddRangeAsync(entities);
        }

        /// <inheritdoc />
        public virtual void Remove<TEntity>(TEntity entity)
            where TEntity : class, IEntity
        {
            this
                .Context
                .Set<TEntity>()
                .Remove(entity);
        }

        /// <inheritdoc />
        public virtual void Remove<TEntity>(int id)
            where TEntity : class, IEntity
        {
            // Find looks up by primary key, so TEntity needs a single int key. For example,
            // Remove<TEntity>(5) fetches the entity with key 5, preferring an already tracked
            // instance over a database query.
            var entity = this
                .Context
                .Set<TEntity>()
                .Find(id);
            // This calls the virtual single-entity overload, so a subclass that overrides it also
            // changes removal by id.
            this
                .Remove(entity);
        }

        /// <inheritdoc />
        public virtual void RemoveRange<TEntity>(IEnumerable<TEntity> entities)
            where TEntity : class, IEntity
        {
            this
                .Context
                .Set<TEntity>()
                .RemoveRange(entities);
        }

        /// <inheritdoc />
        public virtual void SaveChanges()
        {
            // The count of affected rows returned by the context is discarded.
            _ = this
                .Context
                .SaveChanges();
        }

        /// <inheritdoc />
        public virtual async Task SaveChangesAsync()
        {
            _ = await this
                .Context
                .SaveChangesAsync();
        }

        public IEntityContext GetContext()
        {
            return this.Context;
        }

        public Task LoadReferencePropertyAsync<TEntity, TProperty>(TEntity entity, Expression<Func<TEntity, TProperty>> propertyExpression)
            where TEntity : class
            where TProperty : class
        {
            // Loads the single related entity chosen by the expression through this context; the
            // collection variant below does the same for a one-to-many navigation.
            return this
                .Context
                .Entry(entity)
                .Reference(propertyExpression)
                .LoadAsync();
        }

        public Task LoadCollectionPropertyAsync<TEntity, TProperty>(TEntity entity, Expression<Func<TEntity, IEnumerable<TProperty>>> propertyExpression)
            where TEntity : class
            where TProperty : class
        {
            return this
                .Context
                .Entry(entity)
                .Collection(propertyExpression)
                .LoadAsync();
        }
    }
}
