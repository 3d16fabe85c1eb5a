/*
 * Extends the read-only repository with writes: entities are created singly or in ranges, removed
 * by instance or by id, and written by SaveChanges or SaveChangesAsync. GetContext hands out the
 * underlying context so callers can wrap several operations in one transaction. The load methods
 * fill a navigation property of an entity the caller already holds.
 */
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Domain.Database.Repository
{
    public interface IEntityRepository : IReadOnlyEntityRepository
    {
        void Create<TEntity>(TEntity entity) where TEntity : class, IEntity;
        Task CreateAsync<TEntity>(TEntity entity) where TEntity : class, IEntity;

        void CreateRange<TEntity>(IEnumerable<TEntity> entities) where TEntity : class, IEntity;
        Task CreateRangeAsync<TEntity>(IEnumerable<TEntity> entities) where TEntity : class, IEntity;

        void Remove<TEntity>(TEntity entity) where TEntity : class, IEntity;
        void Remove<TEntity>(int id) where TEntity : class, IEntity;
        void RemoveRange<TEntity>(IEnumerable<TEntity> entities) where TEntity : class, IEntity;

        void SaveChanges();
        Task SaveChangesAsync();

        // context needed for transactions
        IEntityContext GetContext();

        /// <summary>
        /// The expression picks a single related object; the collection variant below picks an
        /// IEnumerable of related items instead.
        /// </summary>
        Task LoadReferencePropertyAsync<TEntity, TProperty>(TEntity entity, System.Linq.Expressions.Expression<System.Func<TEntity, TProperty>> propertyExpression) where TEntity : class where TProperty : class;
        Task LoadCollectionPropertyAsync<TEntity, TProperty>(TEntity entity, System.Linq.Expressions.Expression<System.Func<TEntity, IEnumerable<TProperty>>> propertyExpression) where TEntity : class where TProperty : class;
    }
}
