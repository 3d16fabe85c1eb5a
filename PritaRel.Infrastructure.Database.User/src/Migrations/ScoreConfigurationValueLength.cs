/*
 * Up and Down each alter the single column ScoreConfiguration.Value between the two widths and
 * keep it nullable both ways. Existing values and nulls pass through unchanged on the way up.
 */
using PritaRel.Infrastructure.Database.User.Context;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace PritaRel.Infrastructure.Database.User.Migrations
{
    /// <summary>
    /// Counterpart of the SQL Server chain's ScoreConfigurationValueLength: the value widens from
    /// 128 to 2024 characters.
    /// </summary>
    [DbContext(typeof(UserDatabaseContext))]
    [Migration("20231122212520_ScoreConfigurationValueLength")]
    public class ScoreConfigurationValueLength : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // oldNullable must be true as well, matching the column as it stands, since only the
            // length changes.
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
            // Narrowing back to 128 works only while every stored value fits. A 500-character
            // value saved after Up will not fit the narrowed column.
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
