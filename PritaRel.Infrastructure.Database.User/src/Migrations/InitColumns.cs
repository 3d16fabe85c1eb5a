/*
 * Up adds seven columns to ApplicationSettings, Athlete, Club, Participants and Registrations,
 * then widens four name and title columns. Down narrows those four back first and then drops the
 * seven, the exact reverse of Up. Its migration ID sorts before those of Result_Date,
 * PartiocipantNameLenght, DqRule, ScoreConfigurationValueLength and Handicap, so EF Core applies
 * it before them. PartiocipantNameLenght later widens FirstName from the 30 set here.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Counterpart of the SQL Server chain's init (20201014161219_init): the columns and lengths that
    /// its target model holds beyond this chain's last migration, with no migration of their own in
    /// either chain.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20201014161219_InitColumns")]
    public class InitColumns : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every non-nullable bool added in Up carries defaultValue false, so rows already in
            // the table get a value. Without the default, the add fails on a table that has rows.
            migrationBuilder.AddColumn<bool>(
                name: "EvaluateRecords",
                table: "ApplicationSettings",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Foreigner",
                table: "Athlete",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "TransferDeleted",
                table: "Athlete",
                nullable: false,
                defaultValue: false);

            // Country is capped at 3 characters, and Participants.ClubCountry below has the same
            // cap, so any value from Club.Country also fits there.
            migrationBuilder.AddColumn<string>(
                name: "Country",
                table: "Club",
                maxLength: 3,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ClubCountry",
                table: "Participants",
                maxLength: 3,
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "Foreigner",
                table: "Participants",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "PersonalBest",
                table: "Registrations",
                nullable: true);

            // oldMaxLength records the width before this step, 15 here, so the operation describes
            // both sides of the change. It must match the column as it stands.
            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Athlete",
                maxLength: 30,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 15);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Participants",
                maxLength: 30,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 15);

            // Club.Title and Participants.ClubTitle both go from 40 to 60, which keeps their
            // widths equal.
            migrationBuilder.AlterColumn<string>(
                name: "Title",
                table: "Club",
                maxLength: 60,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 40);

            migrationBuilder.AlterColumn<string>(
                name: "ClubTitle",
                table: "Participants",
                maxLength: 60,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 40);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Narrowing runs before the drops, reversing Up step by step. A name or title stored
            // above the old limit will not fit the narrowed column. For example, a 20-character
            // first name exceeds the restored limit of 15.
            migrationBuilder.AlterColumn<string>(
                name: "ClubTitle",
                table: "Participants",
                maxLength: 40,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 60);

            migrationBuilder.AlterColumn<string>(
                name: "Title",
                table: "Club",
                maxLength: 40,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 60);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Participants",
                maxLength: 15,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 30);

            migrationBuilder.AlterColumn<string>(
                name: "FirstName",
                table: "Athlete",
                maxLength: 15,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 30);

            // Dropping a column loses its data. Running Up again restores it empty, or with false
            // for the bool columns.
            migrationBuilder.DropColumn(
                name: "PersonalBest",
                table: "Registrations");

            migrationBuilder.DropColumn(
                name: "Foreigner",
                table: "Participants");

            migrationBuilder.DropColumn(
                name: "ClubCountry",
                table: "Participants");

            migrationBuilder.DropColumn(
                name: "Country",
                table: "Club");

            migrationBuilder.DropColumn(
                name: "TransferDeleted",
                table: "Athlete");

            migrationBuilder.DropColumn(
                name: "Foreigner",
                table: "Athlete");

            migrationBuilder.DropColumn(
                name: "EvaluateRecords",
                table: "ApplicationSettings");
        }
    }
}
