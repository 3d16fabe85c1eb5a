/*
 * Internal contract for repositories that hand out a query not yet run, built from an optional
 * filter, includes callback and ordering callback.
 */
using PritaRel.Domain.Interfaces.Database;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace PritaRel.Domain.Database.Repository
{
    interface IQueryableEntityRepository
    {
        IQueryable<TEntity> GetQueryable<TEntity>(Expression<Func<TEntity, bool>> filter = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> includes = null, Func<IQueryable<TEntity>, IOrderedQueryable<TEntity>> orderBy = null) where TEntity : class, IEntity;
    }
}
