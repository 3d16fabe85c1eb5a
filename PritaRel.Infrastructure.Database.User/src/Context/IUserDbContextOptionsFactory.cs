/*
 * Contract for producing the options that configure a UserDatabaseContext.
 */
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Infrastructure.Database.User.Context
{
    public interface IUserDbContextOptionsFactory
    {
        DbContextOptions<UserDatabaseContext> Create();
    }
}
