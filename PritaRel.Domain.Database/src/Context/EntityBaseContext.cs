/*
 * Gives an EF Core DbContext the operations behind IEntityContext: transactions that tolerate
 * nesting, a check and run of pending migrations, switching automatic change detection, and
 * reading the data source from the connection string. BeginTransaction, Commit and Rollback work
 * together so that only the outermost caller holds a real transaction.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;

namespace PritaRel.Domain.Database.Context
{
    public class EntityBaseContext<T> : DbContext, IEntityContext where T : DbContext
    {
        protected EntityBaseContext() : base()
        {
        }

        protected EntityBaseContext(DbContextOptions<T> options) : base(options)
        {
        }

        public IDisposable BeginTransaction()
        {
            // When a transaction is already open, a NullTransaction is returned instead of a
            // second one. Commit and Rollback ignore it, leaving the outer owner in control.
            return Database.CurrentTransaction != null ? new NullTransaction() : (IDisposable) Database.BeginTransaction();
        }

        public void Commit(IDisposable transaction)
        {
            (transaction as IDbContextTransaction)?.Commit();
        }

        public void Rollback(IDisposable transaction)
        {
            (transaction as IDbContextTransaction)?.Rollback();
        }

        public bool IsMigrationApplied()
        {
            var appliedMigrations = this
                .GetService<IHistoryRepository>()
                .GetAppliedMigrations()
                .Select(x => x.MigrationId);

            // True when every migration in the assembly has an entry in the history table. Extra
            // history entries do not make it false.
            return !this
                .GetService<IMigrationsAssembly>()
                .Migrations
                .Select(x => x.Key)
                .Except(appliedMigrations)
                .Any();
        }

        public void Migrate()
        {
            // Database.Migrate runs only while migrations are pending.
            if (!IsMigrationApplied())
            {
                Database.Migrate();
            }
        }

        public void SetAutoDetectChangesEnabled(bool enabled)
        {
            ChangeTracker.AutoDetectChangesEnabled = enabled;
        }

        public bool IsAutoDetectChangesEnabled()
        {
            return ChangeTracker.AutoDetectChangesEnabled;
        }

        public virtual string GetDataSource()
        {
            // The connection string is parsed with SqlConnectionStringBuilder, so it must use that
            // builder's keyword syntax.
            var connectionStringBuilder = new SqlConnectionStringBuilder(Database.GetDbConnection().ConnectionString);
            return connectionStringBuilder.DataSource;
        }
        
        public string GetDatabaseFilePath()
        {
            var databaseFilePath = GetDataSource();

            // Returns null when the data source is not an existing file, such as a server name.
            return System.IO.File.Exists(databaseFilePath) ? databaseFilePath : null;
        }
    }
}
