/*
 * Up widens LastName from 20 to 60 and FirstName from 30 to 90 in both Participants and Athlete,
 * which keeps the name widths of the two tables equal. Down sets all four back. The old FirstName
 * width of 30 is the one InitColumns sets, and that migration's ID sorts earlier.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Counterpart of the SQL Server chain's PartiocipantNameLenght: names of participants and
    /// athletes widen to 60 (last) and 90 (first).
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20230307204313_PartiocipantNameLenght")]
    public class PartiocipantNameLenght : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All four columns stay non-nullable. Only the maximum length changes, so stored names
            // are kept as they are.
            migrationBuilder.AlterColumn<string>(
                name: "LastName",
                table: "Participants",
                maxLength: 60,
                nullable: false,
                oldClrType: typeof(string),
                oldMaxLength: 20);

            // For example, a 45-character first name exceeds the old limit of 30 and fits within
            // the new 90.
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

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Going back to 20 and 30 works only while every stored name fits. A 25-character last
            // name saved after Up will not fit the narrowed column.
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

            // Athlete.FirstName returns to 30, the width that InitColumns' Up leaves it at.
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
