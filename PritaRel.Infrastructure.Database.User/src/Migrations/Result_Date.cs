/*
 * Up adds three nullable columns and creates TotalScoreCategoryGroup, keyed to a race, plus a join
 * table linking groups to category classes. It then indexes the foreign key columns and finally
 * ties ScoreConfiguration.CategoryClassId to CategoryClass. Down undoes these in dependency order:
 * the ScoreConfiguration key goes before its index, and the join table before the group table it
 * references. Deleting a race removes its groups, and through them their link rows.
 */
using System;
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Counterpart of the SQL Server chain's Result_Date: result date, chief referee, last athletes
    /// import, the total score category groups, and the foreign key of ScoreConfiguration to
    /// CategoryClass.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20210612182924_Result_Date")]
    public class Result_Date : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All three added columns are nullable, so existing results, races and settings take
            // null and need no default.
            migrationBuilder.AddColumn<DateTime>(
                name: "Date",
                table: "Results",
                nullable: true);

            // ChiefRefereeId is a plain int column; this migration gives it no foreign key and no
            // index.
            migrationBuilder.AddColumn<int>(
                name: "ChiefRefereeId",
                table: "Races",
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "LastAthletesImport",
                table: "ApplicationSettings",
                nullable: true);

            // The provider annotation on Id has the database generate the key value on insert.
            migrationBuilder.CreateTable(
                name: "TotalScoreCategoryGroup",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    RaceId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TotalScoreCategoryGroup", x => x.Id);
                    table.ForeignKey(
                        name: "FK_TotalScoreCategoryGroup_Races_RaceId",
                        column: x => x.RaceId,
                        principalTable: "Races",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "TotalScoreCategoryGroupCategoryClass",
                columns: table => new
                {
                    TotalScoreCategoryGroupId = table.Column<int>(nullable: false),
                    CategoryClassId = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows each group and class pair once, so linking the same
                    // class to the same group a second time is rejected.
                    table.PrimaryKey("PK_TotalScoreCategoryGroupCategoryClass", x => new { x.TotalScoreCategoryGroupId, x.CategoryClassId });
                    table.ForeignKey(
                        name: "FK_TotalScoreCategoryGroupCategoryClass_CategoryClass_CategoryClassId",
                        column: x => x.CategoryClassId,
                        principalTable: "CategoryClass",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Both foreign keys cascade, so deleting either a category class or a group
                    // removes its link rows.
                    table.ForeignKey(
                        name: "FK_TotalScoreCategoryGroupCategoryClass_TotalScoreCategoryGroup_TotalScoreCategoryGroupId",
                        column: x => x.TotalScoreCategoryGroupId,
                        principalTable: "TotalScoreCategoryGroup",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index is created before the foreign key that uses it, which is added in the
            // last step of Up.
            migrationBuilder.CreateIndex(
                name: "IX_ScoreConfiguration_CategoryClassId",
                table: "ScoreConfiguration",
                column: "CategoryClassId");

            migrationBuilder.CreateIndex(
                name: "IX_TotalScoreCategoryGroup_RaceId",
                table: "TotalScoreCategoryGroup",
                column: "RaceId");

            // The primary key leads with TotalScoreCategoryGroupId and so already serves lookups
            // on that column. Only CategoryClassId needs a separate index.
            migrationBuilder.CreateIndex(
                name: "IX_TotalScoreCategoryGroupCategoryClass_CategoryClassId",
                table: "TotalScoreCategoryGroupCategoryClass",
                column: "CategoryClassId");

            // Adding this key checks existing rows: every stored CategoryClassId must name a
            // CategoryClass row, or the step fails. Because the key cascades, deleting a category
            // class also deletes its score configurations.
            migrationBuilder.AddForeignKey(
                name: "FK_ScoreConfiguration_CategoryClass_CategoryClassId",
                table: "ScoreConfiguration",
                column: "CategoryClassId",
                principalTable: "CategoryClass",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_ScoreConfiguration_CategoryClass_CategoryClassId",
                table: "ScoreConfiguration");

            // The join table is dropped first because its foreign key references
            // TotalScoreCategoryGroup, which cannot be dropped while it is referenced.
            migrationBuilder.DropTable(
                name: "TotalScoreCategoryGroupCategoryClass");

            migrationBuilder.DropTable(
                name: "TotalScoreCategoryGroup");

            migrationBuilder.DropIndex(
                name: "IX_ScoreConfiguration_CategoryClassId",
                table: "ScoreConfiguration");

            migrationBuilder.DropColumn(
                name: "LastAthletesImport",
                table: "ApplicationSettings");

            migrationBuilder.DropColumn(
                name: "ChiefRefereeId",
                table: "Races");

            migrationBuilder.DropColumn(
                name: "Date",
                table: "Results");
        }
    }
}
