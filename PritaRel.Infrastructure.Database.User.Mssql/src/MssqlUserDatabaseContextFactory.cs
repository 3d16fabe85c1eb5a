/*
 * Lets Entity Framework design-time tools, such as migrations, build a SQL Server user context
 * without the application's container or configuration.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Design;

namespace PritaRel.Infrastructure.Database.User.Mssql
{
    internal class MssqlUserDatabaseContextFactory : IDesignTimeDbContextFactory<MssqlUserDatabaseContext>
    {
        public MssqlUserDatabaseContext CreateDbContext(string[] args)
        {
            // The string constructor fixes the only connection used, so Create never reads
            // configuration here.
            IUserDbContextOptionsFactory optionsFactory = new UserMssqlDbContextOptionsFactory("Server=192.168.0.75;Database=AK2-dev2;User Id=sa;Password=<password>;");

            return new MssqlUserDatabaseContext(optionsFactory);
        }
    }
}
