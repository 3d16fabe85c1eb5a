/*
 * Widens the FirstName and LastName columns of the Participants and Athlete tables and keeps them
 * required. Up raises last names from 20 to 60 characters and first names from 30 to 90. Down puts
 * back the old limits in the same table and column order. Entity Framework runs Up when it applies
 * this migration and Down when it reverts it.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    public partial class PartiocipantNameLenght : Migration
    {
        /// <summary>
        /// Widening loses no data, because every stored value already fits: a 20-character last
        /// name still fits in 60.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old arguments describe the column before the change, and the provider reads them
            // with the new ones to build the ALTER statement.
            migrationBuilder.AlterColumn<string>(
                name: "LastName",
                table: "Participants",
                maxLength: 60,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 20);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Participants",
                maxLength: 90,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 30);

            migrationBuilder.AlterColumn<string>(
                name: "LastName",
                table: "Athlete",
                maxLength: 60,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 20);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Athlete",
                maxLength: 90,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 30);
        }

        /// <summary>
        /// SQL Server rejects the narrowing if any row holds a longer value. A 45-character first
        /// name cannot go into 30 characters, so such rows must be shortened first.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<string>(
                name: "LastName",
                table: "Participants",
                maxLength: 20,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 60);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Participants",
                maxLength: 30,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 90);

            migrationBuilder.AlterColumn<string>(
                name: "LastName",
                table: "Athlete",
                maxLength: 20,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 60);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Athlete",
                maxLength: 30,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 90);
        }
    }
}
