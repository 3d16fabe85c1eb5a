/*
 * Builds SQL Server options for the user context from either a fixed connection string or the
 * application configuration, depending on which constructor was used. Each call to Create makes
 * new options.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace PritaRel.Infrastructure.Database.User.Context
{
    internal class UserMssqlDbContextOptionsFactory : IUserDbContextOptionsFactory
    {
        private readonly IConfiguration _configuration;
        private readonly string _connectionString;

        public UserMssqlDbContextOptionsFactory(IConfiguration configuration)
        {
            _configuration = configuration;
        }
        public UserMssqlDbContextOptionsFactory(string connectionString)
        {
            _connectionString = connectionString;
        }

        public DbContextOptions<UserDatabaseContext> Create()
        {
            var optionsBuilder = new DbContextOptionsBuilder<UserDatabaseContext>();

            // An explicit string takes priority. After the configuration constructor it is null,
            // so the "Default" entry under ConnectionStrings is read instead.
            var connectionString = _connectionString ?? _configuration.GetConnectionString("Default");
            optionsBuilder.UseSqlServer(connectionString);
            return optionsBuilder.Options;
        }
    }
}
