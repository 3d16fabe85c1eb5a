/*
 * Widens the nullable string column Value of table ScoreConfiguration from a maximum length of 128
 * to 2024, and Down narrows it back to 128.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Mssql.Migrations
{
    public partial class ScoreConfigurationValueLength : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the length changes; nullable stays true on both sides, and the old values
            // describe the column as it was before.
            migrationBuilder.AlterColumn<string>(
                name: "Value",
                table: "ScoreConfiguration",
                maxLength: 2024,
                nullable: true,
                oldClrType: typeof(string),
                oldMaxLength: 128,
                oldNullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rows holding values longer than 128 characters will not fit the narrowed column.
            migrationBuilder.AlterColumn<string>(
                name: "Value",
                table: "ScoreConfiguration",
                maxLength: 128,
                nullable: true,
                oldClrType: typeof(string),
                oldMaxLength: 2024,
                oldNullable: true);
        }
    }
}
