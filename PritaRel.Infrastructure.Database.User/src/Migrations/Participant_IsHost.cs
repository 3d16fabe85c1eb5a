/*
 * Adds a non-null boolean IsHost column to Participants and adjusts ResultType on Results; Down
 * undoes both in reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    public partial class Participant_IsHost : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ResultType stays a non-null int defaulting to 0; only the SqlCe:ValueGeneration
            // annotation is removed.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .OldAnnotation("SqlCe:ValueGeneration", "True");

            // Existing participant rows get false, because a non-null column needs a value for
            // them.
            migrationBuilder.AddColumn<bool>(
                name: "IsHost",
                table: "Participants",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsHost",
                table: "Participants");

            // Restores the value-generation annotation on ResultType.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .Annotation("SqlCe:ValueGeneration", "True");
        }
    }
}
