/*
 * SQL Server user database context: it adds nothing of its own and passes the options factory to
 * the UserDatabaseContext base.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Infrastructure.Database.User.Mssql
{
    public class MssqlUserDatabaseContext : UserDatabaseContext
    {
        public MssqlUserDatabaseContext(IUserDbContextOptionsFactory factory)
            : base(factory)
        {
        }
    }
}
