using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;

namespace PritaRel.Tests.Federation
{
	/// <summary>
	/// The program (TestApp) pointed at the federation replacement (stubs/FederationServer), started in-process on a
	/// loopback port with a data file the fixture writes: a copy of sample-data.json, changed as a test needs
	/// (RestartFederation). Setup: season 2026, the federation's races and athletes imported, race 1001 active with
	/// its registrations. Licensed jobs are called on their services from the program's container; what the program
	/// sent is read back through the replacement's own routes (Federation).
	/// </summary>
	public class FederationApp : IDisposable
	{
		private const string OverrideVariable = "ASPNETCORE_Application__OverrideApiBaseUrl";
		private readonly string _dataFile = Path.GetTempFileName();
		private IWebHost _federation;

		public FederationApp()
		{
			var address = StartFederation("http://127.0.0.1:0", null);
			Federation = new HttpClient { BaseAddress = new Uri(address + "/") };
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

		public TestApp App { get; }

		/// <summary>
		/// A client of the federation replacement, its address as base address.
		/// </summary>
		public HttpClient Federation { get; }

		/// <summary>
		/// Stops the replacement and starts it again at its address on a copy of sample-data.json, changed by change
		/// (none: as it is), as its operator would change its data: what was posted to it before is gone.
		/// </summary>
		public void RestartFederation(Action<JObject> change = null)
		{
			_federation.Dispose();
			StartFederation(Federation.BaseAddress.GetLeftPart(UriPartial.Authority), change);
		}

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

		/// <summary>
		/// Writes the data file and starts the replacement on it (--urls, --data); answers its bound address.
		/// </summary>
		private string StartFederation(string url, Action<JObject> change)
		{
			var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample-data.json")));
			change?.Invoke(data);
			File.WriteAllText(_dataFile, data.ToString());
			_federation = FederationServer.Program.Build(new[] { "--urls", url, "--data", _dataFile });
			_federation.Start();
			return _federation.ServerFeatures.Get<IServerAddressesFeature>().Addresses.Single();
		}

		public void Dispose()
		{
			App.Dispose();
			Federation.Dispose();
			_federation.Dispose();
			File.Delete(_dataFile);
		}
	}
}
