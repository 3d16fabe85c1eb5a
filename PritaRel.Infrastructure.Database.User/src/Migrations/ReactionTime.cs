/*
 * Adds a nullable reaction-time column to Results and a non-null display flag to
 * ApplicationSettings, and removes the SqlCe value-generation annotation from ResultType. Down
 * reverses all three changes, so running Up then Down leaves the schema as it was, minus any
 * reaction-time data.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    public partial class ReactionTime : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ResultType keeps its non-null int type and its default of 0; only the SqlCe
            // value-generation annotation is dropped.
            migrationBuilder.AlterColumn<int>(
                name: "ResultType",
                table: "Results",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldDefaultValue: 0)
                .OldAnnotation("SqlCe:ValueGeneration", "True");

            // decimal(18, 3) keeps three fractional digits, so 0.143 is stored exactly; nullable,
            // so existing rows read null.
            migrationBuilder.AddColumn<decimal>(
                name: "ReactionTime",
                table: "Results",
                type: "decimal(18, 3)",
                nullable: true);

            // Existing rows are filled with false because the column is non-null.
            migrationBuilder.AddColumn<bool>(
                name: "DisplayResultReactionTime",
                table: "ApplicationSettings",
                nullable: false,
                defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ReactionTime",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "DisplayResultReactionTime",
                table: "ApplicationSettings");

            // Restores the annotation that Up removed, leaving the type and default unchanged.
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
