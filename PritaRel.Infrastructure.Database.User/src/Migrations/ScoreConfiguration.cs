/*
 * Replaces the score configuration column on RaceSettings with its own table, one row per race and
 * category class. Up drops the column, creates the table keyed to Races, and indexes RaceId; Down
 * drops the table and restores the column. Neither direction copies existing values, so they are
 * lost on each run.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    public partial class ScoreConfiguration : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "ScoreConfiguration",
                table: "RaceSettings");

            // The SqlCe annotation has the database generate Id on insert.
            migrationBuilder.CreateTable(
                name: "ScoreConfiguration",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    CategoryClassId = table.Column<int>(nullable: false),
                    RaceId = table.Column<int>(nullable: false),
                    Value = table.Column<string>(maxLength: 128, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScoreConfiguration", x => x.Id);
                    // Deleting a race also deletes its score configuration rows.
                    table.ForeignKey(
                        name: "FK_ScoreConfiguration_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Speeds lookups of a race's rows and the cascading delete.
            migrationBuilder.CreateIndex(
                name: "IX_ScoreConfiguration_RaceId",
                table: "ScoreConfiguration",
                column: "RaceId");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ScoreConfiguration");

            // The restored column is nullable and 128 characters long, like the table's Value
            // column, and comes back empty.
            migrationBuilder.AddColumn<string>(
                name: "ScoreConfiguration",
                table: "RaceSettings",
                maxLength: 128,
                nullable: true);
        }
    }
}
