/*
 * Abstracts the database context behind an interface. Transactions come out as opaque IDisposable
 * handles that must be passed back to Commit or Rollback, migrations can be checked and applied,
 * and change auto-detection can be switched. The remaining members mirror the EF Core DbContext
 * calls that repositories use.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace PritaRel.Domain.Database.Context
{
    public interface IEntityContext
    {
        IDisposable BeginTransaction();
        void Commit(IDisposable transaction);
        void Rollback(IDisposable transaction);

        bool IsMigrationApplied();
        void Migrate();

        void SetAutoDetectChangesEnabled(bool enabled);
        bool IsAutoDetectChangesEnabled();

        string GetDataSource();

        string GetDatabaseFilePath();

        /// <summary>
        /// The DbContext members the repositories and their callers work with.
        /// </summary>
        DbSet<TEntity> Set<TEntity>() where TEntity : class;
        EntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;
        ValueTask<EntityEntry<TEntity>> AddAsync<TEntity>(TEntity entity, CancellationToken cancellationToken = default) where TEntity : class;
        EntityEntry<TEntity> Remove<TEntity>(TEntity entity) where TEntity : class;
        int SaveChanges();
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }
}
