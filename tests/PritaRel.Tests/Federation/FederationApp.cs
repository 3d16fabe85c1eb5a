using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FederationServer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;

namespace PritaRel.Tests.Federation
{
	/// <summary>
	/// The program (TestApp) pointed at the federation replacement (stubs/FederationServer), started in-process on a
	/// loopback port with sample-data.json. Setup: season 2026, the federation's races and athletes imported, race 1001
	/// active with its registrations. Licensed jobs are called on their services from the program's container.
	/// </summary>
	public class FederationApp : IDisposable
	{
		private const string OverrideVariable = "ASPNETCORE_Application__OverrideApiBaseUrl";
		private readonly IWebHost _federation;

		public FederationApp()
		{
			Store = FederationStore.Load(Path.Combine(AppContext.BaseDirectory, "sample-data.json"));
			_federation = FederationServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" }, Store);
			_federation.Start();
			var address = _federation.ServerFeatures.Get<IServerAddressesFeature>().Addresses.Single();
			// The program's WebHostBuilder takes ASPNETCORE_-prefixed environment variables into its settings, which
			// its configuration starts from: Application:OverrideApiBaseUrl, read when the TestApp is built.
			Environment.SetEnvironmentVariable(OverrideVariable, address + "/");
			try
			{
				App = new TestApp();
			}
			finally
			{
				Environment.SetEnvironmentVariable(OverrideVariable, null);
			}

			App.Client.Put("/api/settings/application/season", 2026).Wait();
			Api.Service<IImportDataService>(x => x.ImportRacesAsync()).Wait();
			Api.Service<IImportDataService>(x => x.ImportAthletesAsync()).Wait();
			Activate(1001).Wait();
			Api.Service<IImportDataService>(x => x.ImportCommonRegistrationsAsync()).Wait();
		}

		public FederationStore Store { get; }

		public TestApp App { get; }

		public Task<T[]> Db<T>(Func<IUserEntityRepository, IQueryable<T>> query) =>
			Api.Service<IUserEntityRepository, T[]>(x => query(x).ToArrayAsync());

		public Task<Registration[]> Registrations(int raceId) =>
			Db(x => x.GetQueryable<Registration>(r => r.Discipline.RaceId == raceId, q => q.Include(r => r.Discipline)
				.Include(r => r.Result).Include(r => r.RegistrationParticipants).ThenInclude(p => p.Participant)));

		/// <summary>
		/// "season best/personal best" of the registration of the athlete (ean) in the discipline class.
		/// </summary>
		public static string Bests(Registration[] registrations, long ean, int disciplineClassId) =>
			registrations.Where(x => x.Discipline.DisciplineClassId == disciplineClassId && x.RegistrationParticipants.Any(p => p.Participant.Ean == ean))
				.Select(x => x.SeasonBest + "/" + x.PersonalBest).Single();

		/// <summary>
		/// Makes the local race imported from the federation race externalId the active race; answers its local id.
		/// </summary>
		public async Task<int> Activate(int externalId)
		{
			var races = await App.Client.Get("/api/races?pageSize=100");
			var id = (int)races["data"].Single(x => (int?)x["externalDatabaseId"] == externalId)["id"];
			await App.Client.Put($"/api/races/active?raceId={id}");
			return id;
		}

		public void Dispose()
		{
			App.Dispose();
			_federation.Dispose();
		}
	}
}
