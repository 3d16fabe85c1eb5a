/*
 * Up adds the nullable text column DQRule to Results, and Down drops it, so each method undoes the
 * other. Because the column is nullable, existing results need no default and hold null until a
 * rule is written.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Counterpart of the SQL Server chain's DqRule: the rule a disqualification cites.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20230826090322_DqRule")]
    public class DqRule : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "DQRule",
                table: "Results",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "DQRule",
                table: "Results");
        }
    }
}
