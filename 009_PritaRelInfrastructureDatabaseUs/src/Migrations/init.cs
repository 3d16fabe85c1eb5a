using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    [DbContext(typeof(MssqlUserDatabaseContext))]
    [Migration("20201014161219_init")]
    public partial class init : Migration
    {
    }
}
