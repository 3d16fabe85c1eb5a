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
		/// Takes "Data Source=path;..." (or a bare file path) and stores the Hangfire jobs in that SQLite file.
		/// </summary>
		public static IGlobalConfiguration<SQLiteStorage> UseSQLiteStorage(this IGlobalConfiguration configuration, string nameOrConnectionString)
		{
			var path = nameOrConnectionString;
			if (nameOrConnectionString.Contains("="))
			{
				var builder = new DbConnectionStringBuilder { ConnectionString = nameOrConnectionString };
				if (builder.TryGetValue("Data Source", out var dataSource))
				{
					path = (string)dataSource;
				}
			}

			return Hangfire.Storage.SQLite.SQLiteStorageExtensions.UseSQLiteStorage(configuration, path, null);
		}
	}
}
