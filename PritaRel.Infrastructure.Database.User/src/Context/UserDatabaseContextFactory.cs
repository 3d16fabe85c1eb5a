/*
 * Lets design-time tooling build the context without dependency injection.
 */
using Microsoft.EntityFrameworkCore.Design;

namespace PritaRel.Infrastructure.Database.User.Context
{
    internal class UserDatabaseContextFactory : IDesignTimeDbContextFactory<UserDatabaseContext>
    {
        public UserDatabaseContext CreateDbContext(string[] args)
        {
            // Passing null makes the options factory fall back to the English database file.
            return new UserDatabaseContext(new UserDbContextOptionsFactory(null));
        }
    }
}
