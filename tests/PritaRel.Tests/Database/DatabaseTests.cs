/*
 * Checks the databases the program opens through Manager.Container. The user database is checked
 * for being migrated to the end, with each table's columns matching the EF model, every entity set
 * readable, and a foreign key that is enforced. The system database is checked for keeping a saved
 * row across lifetime scopes. The initializer is run twice for a stubbed culture to confirm that
 * the second run saves nothing. The MSSQL migration chain is checked by generating its script and
 * searching it for every table and column of the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using PritaRel.Domain.Common;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Entities.System;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Infrastructure.Database.User.Context;
using PritaRel.Infrastructure.Database.User.Mssql;
using Xunit;
using Manager = PritaRel.DI.Manager;

namespace PritaRel.Tests.Database
{
	/// <summary>
	/// The databases as the program opens them at start (TestApp: a fresh data folder, CE option).
	/// </summary>
	public class DatabaseTests : IClassFixture<TestApp>
	{
		public DatabaseTests(TestApp app)
		{
		}

		private static List<string> Columns(DbContext context, string table)
		{
			var connection = context.Database.GetDbConnection();
			if (connection.State != System.Data.ConnectionState.Open)
				connection.Open();
			using var command = connection.CreateCommand();
			command.CommandText = $"PRAGMA table_info(\"{table}\")";
			using var reader = command.ExecuteReader();
			var columns = new List<string>();
			while (reader.Read())
				columns.Add(reader.GetString(1));
			return columns;
		}

		/// <summary>
		/// Materialises the whole entity set, so a mapped property whose column cannot be read
		/// makes this throw. The returned count is not used by the caller.
		/// </summary>
		private static int Query<T>(DbContext context) where T : class => context.Set<T>().ToList().Count;

		[Fact]
		public void UserDatabase_MigratedThroughTheWholeChain_MatchesTheModel()
		{
			using var scope = Manager.Container.BeginLifetimeScope();
			var context = (UserDatabaseContext)scope.ResolveNamed<IEntityContext>("User");

			// The user database file name follows the build culture, as the initializer test shows
			// with "sk-SK" giving User-Sk.sdf.
			Assert.EndsWith("User-Cs.sdf", context.GetDatabaseFilePath());
			// Applied equal to defined means no migration is pending.
			Assert.Equal(context.Database.GetMigrations(), context.Database.GetAppliedMigrations());
			Assert.Contains(context.Database.GetAppliedMigrations(), x => x.EndsWith("_Handicap"));
			Assert.True(context.IsMigrationApplied());

			foreach (var entityType in context.Model.GetEntityTypes())
			{
				// Expected and actual column names are each sorted and joined with commas, so a
				// missing, extra or renamed column fails with both lists shown.
				var table = entityType.GetTableName();
				var expected = entityType.GetProperties().Select(p => p.GetColumnName()).OrderBy(x => x);
				Assert.Equal(string.Join(",", expected), string.Join(",", Columns(context, table).OrderBy(x => x)));
				// Query<T> needs a compile-time type, but the entity's CLR type is only known here
				// at run time, so the method is closed over it by reflection.
				typeof(DatabaseTests).GetMethod(nameof(Query), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
					.MakeGenericMethod(entityType.ClrType).Invoke(null, new object[] { context });
			}

			// The athlete's foreign key points at the club's alternate key (Id, Season, Number).
			var club = new Club { Abbreviation = "TST", Title = "Test club", Season = 2024, Number = 7 };
			// Saving first gives the club its Id, which the athlete then references.
			context.Add(club);
			context.SaveChanges();
			// Id and number match the club but season 2023 does not match 2024, so no club row has
			// the key (Id, 2023, 7) and SaveChanges must fail.
			context.Add(new Athlete { FirstName = "A", LastName = "B", ClubId = club.Id, ClubSeason = 2023, ClubNumber = 7 });
			Assert.Throws<DbUpdateException>(() => context.SaveChanges());
		}

		[Fact]
		public void SystemDatabase_MigratedAtStart_StoresAProductRegistration()
		{
			// The save and the read run in separate scopes, so the read goes to the database
			// rather than to an entity the first scope still tracks.
			using (var scope = Manager.Container.BeginLifetimeScope())
			{
				Assert.True(scope.ResolveNamed<IEntityContext>("System").IsMigrationApplied());
				Assert.EndsWith("System.sdf", scope.ResolveNamed<IEntityContext>("System").GetDatabaseFilePath());
				var repository = scope.Resolve<ISystemEntityRepository>();
				repository.Create(new ProductRegistration { LicenseRaw = "raw", RegisteredHardwareId = "hw" });
				repository.SaveChanges();
			}
			using (var scope = Manager.Container.BeginLifetimeScope())
			{
				var repository = scope.Resolve<ISystemEntityRepository>();
				// If the row was not stored, stored is null and the next line throws instead of
				// failing the assertion.
				var stored = repository.FirstOrDefault<ProductRegistration>(x => x.LicenseRaw == "raw");
				Assert.Equal("hw", stored.RegisteredHardwareId);
				// No licence stays behind for the other tests of this class.
				repository.Remove(stored);
				repository.SaveChanges();
			}
		}

		/// <summary>
		/// Localization stub whose two-letter name is the first two characters of the culture name,
		/// so "sk-SK" gives "sk".
		/// </summary>
		private class Culture : ILocalizationService
		{
			private readonly string _name;
			public Culture(string name) => _name = name;
			public string GetBuildCultureName() => _name;
			public string GetTwoLetterBuildCultureName() => _name.Substring(0, 2);
			public string GetCurrentCountryCode() => "CZE";
			public IEnumerable<string> GetAlpha3CountryCodes() => new[] { "CZE" };
		}

		[Fact]
		public void Initializer_SeedsTheCatalogueOfTheCultureAndASecondRunChangesNothing()
		{
			// The options factory is looked up by its full name in the context's assembly and
			// registered in the child scope, where it is resolved together with the Culture stub.
			var factoryType = typeof(UserDatabaseContext).Assembly.GetType("PritaRel.Infrastructure.Database.User.Context.UserDbContextOptionsFactory");
			// Both runs use the same database file, so the second run sees everything the first
			// one seeded.
			for (var run = 1; run <= 2; run++)
			{
				// The culture decides both the database file and the catalogue files read.
				using var scope = Manager.Container.BeginLifetimeScope(b =>
				{
					b.RegisterInstance(new Culture("sk-SK")).As<ILocalizationService>();
					b.RegisterType(factoryType).As<IUserDbContextOptionsFactory>();
				});
				var context = (UserDatabaseContext)scope.ResolveNamed<IEntityContext>("User");
				// Falls back to the data source when no file path is returned.
				Assert.EndsWith("User-Sk.sdf", context.GetDatabaseFilePath() ?? context.GetDataSource());
				context.Migrate();
				var saved = 0;
				// Subscribed after Migrate, so only rows saved by the initializer are counted.
				context.SavedChanges += (s, e) => saved += e.EntitiesSavedCount;

				scope.Resolve<IUserRepositoryInitializer>().Initialize();

				if (run == 2)
				{
					// On the second run a count of 0 shows the seeding skips rows that already
					// exist.
					Assert.Equal(0, saved);
					continue;
				}
				Assert.True(saved > 0);
				var phases = context.Set<PhaseClass>().Select(x => x.Id).ToList();
				Assert.Subset(phases.ToHashSet(), new HashSet<int> { GlobalConstants.DefaultPhaseClassId, GlobalConstants.PhaseClassRunId, GlobalConstants.PhaseClassHeatId,
					GlobalConstants.PhaseClassFinalId, GlobalConstants.PhaseClassFirstSeries, GlobalConstants.PhaseClassSecondSeries });
				var disciplines = context.Set<DisciplineClass>().ToList();
				Assert.Contains(disciplines, x => x.Id == GlobalConstants.RadioCupDisciplineClassId);
				Assert.Contains(disciplines, x => x.Id == GlobalConstants.IntermediateSchoolCupDisciplineClassId);
				// Each DisciplineType value must have at least one seeded discipline class.
				foreach (DisciplineType type in Enum.GetValues(typeof(DisciplineType)))
					Assert.Contains(disciplines, x => x.DisciplineType == type);
				Assert.Contains(context.Set<CategoryClass>(), x => x.Sex == Sex.Male);
				Assert.Contains(context.Set<CategoryClass>(), x => x.Sex == Sex.Female);
			}
		}

		/// <summary>
		/// Options factory used only so the MSSQL context can be built; the test goes no further
		/// than generating the script text.
		/// </summary>
		private class SqlServer : IUserDbContextOptionsFactory
		{
			public DbContextOptions<UserDatabaseContext> Create() =>
				new DbContextOptionsBuilder<UserDatabaseContext>().UseSqlServer("Server=localhost;Database=PritaRel;Trusted_Connection=True").Options;
		}

		[Fact]
		public void MssqlChain_ScriptCreatesEveryTableAndColumnOfTheModel()
		{
			using var context = new MssqlUserDatabaseContext(new SqlServer());
			var script = context.GetService<IMigrator>().GenerateScript();

			foreach (var entityType in context.Model.GetEntityTypes())
			{
				// A table counts as created when its bracketed CREATE TABLE statement appears in
				// the script.
				Assert.Contains($"CREATE TABLE [{entityType.GetTableName()}]", script);
				// A column name only has to appear bracketed somewhere in the script, not
				// necessarily inside its own table's statement.
				foreach (var property in entityType.GetProperties())
					Assert.Contains($"[{property.GetColumnName()}]", script);
			}
			// The quoted id of the last migration shows that the script runs through the whole
			// chain.
			Assert.Contains($"'{context.Database.GetMigrations().Last()}'", script);
		}
	}
}
