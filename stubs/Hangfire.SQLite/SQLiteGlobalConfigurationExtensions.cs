// Stand-in for the Hangfire.SQLite package (not available here): a working replacement of its
// UseSQLiteStorage(connectionString) that hands on to the served Hangfire.Storage.SQLite storage,
// which takes the database file path rather than a connection string.
using System.Data.Common;
using Hangfire.Storage.SQLite;

namespace Hangfire.SQLite
{
	public static class SQLiteGlobalConfigurationExtensions
	{
		/// <summary>
		/// Takes "Data Source=path;..." and stores the Hangfire jobs in that SQLite file.
		/// </summary>
		public static IGlobalConfiguration<SQLiteStorage> UseSQLiteStorage(this IGlobalConfiguration configuration, string nameOrConnectionString)
		{
			var path = (string)new DbConnectionStringBuilder { ConnectionString = nameOrConnectionString }["Data Source"];

			return Hangfire.Storage.SQLite.SQLiteStorageExtensions.UseSQLiteStorage(configuration, path, null);
		}
	}
}
