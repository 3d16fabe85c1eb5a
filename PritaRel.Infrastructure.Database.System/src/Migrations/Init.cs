/*
 * Builds the schema of the system database for SystemDatabaseContext. Up creates two independent
 * tables, each keyed by an Id that the SQL Server Compact provider generates, and Down drops them
 * in the reverse order.
 */
using System;
using PritaRel.Infrastructure.Database.System.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.System.Migrations
{
    /// <summary>
    /// Creates the tables of the system database. Without a migration, Migrate would find nothing
    /// pending and create no tables.
    /// </summary>
    [DbContext(typeof(SystemDatabaseContext))]
    [Migration("20261214091340_Init")]
    public class Init : Migration
    {
        /// <summary>
        /// Entity Framework Core runs Up once per database and records the migration id, so a later
        /// Migrate skips it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The value generation annotation makes the provider fill Id on insert; both text
            // columns allow null.
            migrationBuilder.CreateTable(
                name: "ProductRegistrations",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    LicenseRaw = table.Column<string>(nullable: true),
                    RegisteredHardwareId = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProductRegistrations", x => x.Id);
                });

            // RaceId, Toc and Tom are required, but no foreign key is declared, so RaceId is not
            // checked against any table here.
            migrationBuilder.CreateTable(
                name: "ExportMetadata",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false)
                        .Annotation("SqlCe:ValueGeneration", "True"),
                    RaceId = table.Column<int>(nullable: false),
                    Toc = table.Column<DateTime>(nullable: false),
                    Tom = table.Column<DateTime>(nullable: false),
                    LastUpdateHash = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ExportMetadata", x => x.Id);
                });
        }

        /// <summary>
        /// Drops the tables in the reverse order of their creation in Up.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ExportMetadata");

            migrationBuilder.DropTable(
                name: "ProductRegistrations");
        }
    }
}
