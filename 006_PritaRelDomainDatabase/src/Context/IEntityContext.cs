using System;

namespace PritaRel.Domain.Database.Context
{
    /// <summary>
    /// Transactions are passed around as IDisposable so callers need no Entity Framework types.
    /// </summary>
    public interface IEntityContext
    {
        IDisposable BeginTransaction();
        /// <summary>
        /// Takes the handle returned by BeginTransaction.
        /// </summary>
        void Commit(IDisposable transaction);
        void Rollback(IDisposable transaction);

        bool IsMigrationApplied();
        void Migrate();

        /// <summary>
        /// Turning change detection off speeds bulk inserts, but callers must restore it
        /// afterwards.
        /// </summary>
        void SetAutoDetectChangesEnabled(bool enabled);
        bool IsAutoDetectChangesEnabled();

        string GetDataSource();

        string GetDatabaseFilePath();
    }
}
