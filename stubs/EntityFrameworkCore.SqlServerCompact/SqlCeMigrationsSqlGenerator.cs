// Working replacement for the SQL Server Compact EF provider (EntityFrameworkCore.SqlServerCompact):
// generates the SQL of migrations written for SQL CE for the SQLite file that stands in for the .sdf,
// with SQL CE's behaviour where SQLite's own generator differs:
// - SQL CE altered columns in place. An AlterColumn that keeps the column's kind of storage and its
//   nullability (it changes only a length, a default or an annotation) needs nothing on SQLite, which
//   keeps no lengths; EF Core's SQLite generator would instead rebuild the table from the migration's
//   target model and lose every column that model lacks.
// - DropColumn drops the column in place (ALTER TABLE ... DROP COLUMN), keeping the other columns.
// - Identity keys ("SqlCe:ValueGeneration" = "True") become AUTOINCREMENT keys, so the database
//   generates their values and never hands out a value again, as SQL CE's IDENTITY did.
// Other changes that SQLite can only make by rebuilding a table (a real change of a column's type or
// nullability, adding a foreign key to an existing table) are rebuilt by EF Core's SQLite generator
// from the migration's target model, or from the context's model when the migration has none.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace Microsoft.EntityFrameworkCore.SqlServerCompact
{
    public class SqlCeMigrationsSqlGenerator : SqliteMigrationsSqlGenerator
    {
        public const string ValueGenerationAnnotation = "SqlCe:ValueGeneration";
        private const string SqliteAutoincrementAnnotation = "Sqlite:Autoincrement";

        public SqlCeMigrationsSqlGenerator(MigrationsSqlGeneratorDependencies dependencies, IRelationalAnnotationProvider migrationsAnnotations)
            : base(dependencies, migrationsAnnotations)
        {
        }

        public override IReadOnlyList<MigrationCommand> Generate(IReadOnlyList<MigrationOperation> operations, IModel model = null,
            MigrationsSqlGenerationOptions options = MigrationsSqlGenerationOptions.Default)
        {
            var sqliteOperations = new List<MigrationOperation>();
            foreach (var operation in operations)
            {
                switch (operation)
                {
                    case AlterColumnOperation alterColumn when IsAlteredInPlace(alterColumn):
                        continue;

                    case DropColumnOperation dropColumn:
                        sqliteOperations.Add(new SqlOperation
                        {
                            Sql = "ALTER TABLE " + Dependencies.SqlGenerationHelper.DelimitIdentifier(dropColumn.Table, dropColumn.Schema)
                                + " DROP COLUMN " + Dependencies.SqlGenerationHelper.DelimitIdentifier(dropColumn.Name)
                                + Dependencies.SqlGenerationHelper.StatementTerminator
                        });
                        continue;

                    case CreateTableOperation createTable:
                        MarkIdentityKey(createTable);
                        break;
                }

                sqliteOperations.Add(operation);
            }

            // A migration written without a target model (an empty one) is one of the newest; the
            // context's model is its target.
            if (model == null || !model.GetEntityTypes().Any())
            {
                model = Dependencies.CurrentContext.Context.GetService<IDesignTimeModel>().Model;
            }

            return base.Generate(sqliteOperations, model, options);
        }

        private bool IsAlteredInPlace(AlterColumnOperation operation)
        {
            var oldColumn = operation.OldColumn;

            return GetAffinity(GetStoreType(operation)) == GetAffinity(oldColumn.ClrType == null && oldColumn.ColumnType == null ? GetStoreType(operation) : GetStoreType(oldColumn))
                && operation.IsNullable == oldColumn.IsNullable
                && operation.ComputedColumnSql == oldColumn.ComputedColumnSql
                && operation.Collation == oldColumn.Collation;
        }

        private string GetStoreType(ColumnOperation column)
        {
            return column.ColumnType ?? Dependencies.TypeMappingSource.FindMapping(column.ClrType)?.StoreType;
        }

        /// <summary>
        /// The type affinity SQLite gives a declared column type (sqlite.org/datatype3.html, 3.1).
        /// </summary>
        private static string GetAffinity(string storeType)
        {
            var type = (storeType ?? string.Empty).ToUpperInvariant();

            if (type.Contains("INT"))
            {
                return "INTEGER";
            }

            if (type.Contains("CHAR") || type.Contains("CLOB") || type.Contains("TEXT"))
            {
                return "TEXT";
            }

            if (type.Length == 0 || type.Contains("BLOB"))
            {
                return "BLOB";
            }

            if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB"))
            {
                return "REAL";
            }

            return "NUMERIC";
        }

        private static void MarkIdentityKey(CreateTableOperation operation)
        {
            var keyColumns = operation.PrimaryKey?.Columns;
            if (keyColumns == null || keyColumns.Length != 1)
            {
                return;
            }

            var keyColumn = operation.Columns.SingleOrDefault(x => x.Name == keyColumns[0]);
            if (keyColumn != null
                && string.Equals(keyColumn[ValueGenerationAnnotation] as string, "True", StringComparison.OrdinalIgnoreCase)
                && keyColumn[SqliteAutoincrementAnnotation] == null
                && (keyColumn.ClrType == typeof(int) || keyColumn.ClrType == typeof(long) || keyColumn.ClrType == typeof(short)))
            {
                keyColumn.AddAnnotation(SqliteAutoincrementAnnotation, true);
            }
        }
    }
}
