/*
 * Adds a nullable two-character Qualify column to Results and creates two tables:
 * QualificationSettings, with each row tied to a race, and QualificationDefinition, with each row
 * tied to one QualificationSettings row. Both foreign keys cascade, so deleting a race removes its
 * settings and, through them, their definitions. Up creates the parent table before the child that
 * references it, and Down drops them in reverse order before removing the column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    public partial class QualificationSettings : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing Results rows need no value when it is added.
            migrationBuilder.AddColumn<string>(
                name: "Qualify",
                table: "Results",
                maxLength: 2,
                nullable: true);

            // This table must exist before QualificationDefinition, whose foreign key points at
            // its Id. The database generates Id values, as set by the SqlCe value-generation
            // annotation.
            migrationBuilder.CreateTable(
                name: "QualificationSettings",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    CategoryClassId = table.Column<int>(nullable: false),
                    DisciplineClassId = table.Column<int>(nullable: false),
                    PhaseClassId = table.Column<int>(nullable: false),
                    RaceId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_QualificationSettings", x => x.Id);
                    table.ForeignKey(
                        name: "FK_QualificationSettings_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Performance and Order are nullable while MaximumAthletes is required, and
            // AdvanceDisciplineId is a plain integer with no foreign key declared here.
            migrationBuilder.CreateTable(
                name: "QualificationDefinition",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    AdvanceDisciplineId = table.Column<int>(nullable: false),
                    Performance = table.Column<decimal>(nullable: true),
                    Order = table.Column<int>(nullable: true),
                    MaximumAthletes = table.Column<int>(nullable: false),
                    QualificationSettingsId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_QualificationDefinition", x => x.Id);
                    table.ForeignKey(
                        name: "FK_QualificationDefinition_QualificationSettings_QualificationSettingsId",
                        column: x => x.QualificationSettingsId,
                        principalTable: "QualificationSettings",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // These indexes cover the two foreign-key columns, which joins and cascading deletes
            // along each relationship match on.
            migrationBuilder.CreateIndex(
                name: "IX_QualificationDefinition_QualificationSettingsId",
                table: "QualificationDefinition",
                column: "QualificationSettingsId");

            migrationBuilder.CreateIndex(
                name: "IX_QualificationSettings_RaceId",
                table: "QualificationSettings",
                column: "RaceId");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The child table is dropped first, because dropping QualificationSettings while
            // definitions still reference it would violate the foreign key.
            migrationBuilder.DropTable(
                name: "QualificationDefinition");

            migrationBuilder.DropTable(
                name: "QualificationSettings");

            migrationBuilder.DropColumn(
                name: "Qualify",
                table: "Results");
        }
    }
}
