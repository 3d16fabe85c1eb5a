/*
 * Up adds four columns across Results, Registrations and Disciplines, and Down drops the same
 * four. No column depends on another, so the order of the steps carries no constraint.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Counterpart of the SQL Server chain's Handicap: handicap of disciplines and registrations, and
    /// the net result with its adjustment flag.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20231130205214_Handicap")]
    public class Handicap : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in Results need the default; without it
            // the database has nothing to put in them and the add fails. Each existing result
            // reads false.
            migrationBuilder.AddColumn<bool>(
                name: "HasHandicapAdjustment",
                table: "Results",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<decimal>(
                name: "NetResult",
                table: "Results",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Handicap",
                table: "Registrations",
                nullable: true);

            // Registrations gets Handicap as text, but Disciplines gets it as a nullable bool, so
            // existing disciplines hold null rather than false.
            migrationBuilder.AddColumn<bool>(
                name: "Handicap",
                table: "Disciplines",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards their stored data. Running Up again brings them back
            // empty, as null or false.
            migrationBuilder.DropColumn(
                name: "HasHandicapAdjustment",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "NetResult",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "Handicap",
                table: "Registrations");

            migrationBuilder.DropColumn(
                name: "Handicap",
                table: "Disciplines");
        }
    }
}
