using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using FederationServer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using Xunit;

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

			Send(HttpMethod.Put, "/api/settings/application/season", 2026).Wait();
			Service<IImportDataService>(x => x.ImportRacesAsync()).Wait();
			Service<IImportDataService>(x => x.ImportAthletesAsync()).Wait();
			Activate(1001).Wait();
			Service<IImportDataService>(x => x.ImportCommonRegistrationsAsync()).Wait();
		}

		public FederationStore Store { get; }

		public TestApp App { get; }

		public async Task Service<T>(Func<T, Task> call)
		{
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			await call(scope.Resolve<T>());
		}

		public async Task<TResult> Service<T, TResult>(Func<T, Task<TResult>> call)
		{
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			return await call(scope.Resolve<T>());
		}

		public Task<T[]> Db<T>(Func<IUserEntityRepository, IQueryable<T>> query) =>
			Service<IUserEntityRepository, T[]>(x => query(x).ToArrayAsync());

		public Task<Registration[]> Registrations(int raceId) =>
			Db(x => x.GetQueryable<Registration>(r => r.Discipline.RaceId == raceId, q => q.Include(r => r.Discipline)
				.Include(r => r.Result).Include(r => r.RegistrationParticipants).ThenInclude(p => p.Participant)));

		/// <summary>
		/// "season best/personal best" of the registration of the athlete (ean) in the discipline class.
		/// </summary>
		public static string Bests(Registration[] registrations, long ean, int disciplineClassId) =>
			registrations.Where(x => x.Discipline.DisciplineClassId == disciplineClassId && x.RegistrationParticipants.Any(p => p.Participant.Ean == ean))
				.Select(x => x.SeasonBest + "/" + x.PersonalBest).Single();

		public async Task<HttpResponseMessage> Send(HttpMethod method, string url, object body = null)
		{
			var request = new HttpRequestMessage(method, url);
			if (body != null)
			{
				request.Content = new StringContent(JToken.FromObject(body).ToString(), Encoding.UTF8, "application/json");
			}

			return await App.Client.SendAsync(request);
		}

		public async Task<JToken> Get(string url)
		{
			var response = await App.Client.GetAsync(url);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(response.IsSuccessStatusCode, $"{url}: {(int)response.StatusCode} {text}");
			return JToken.Parse(text);
		}

		/// <summary>
		/// Makes the local race imported from the federation race externalId the active race; answers its local id.
		/// </summary>
		public async Task<int> Activate(int externalId)
		{
			var races = await Get("/api/races?pageSize=100");
			var id = (int)races["data"].Single(x => (int?)x["externalDatabaseId"] == externalId)["id"];
			Assert.True((await Send(HttpMethod.Put, $"/api/races/active?raceId={id}")).IsSuccessStatusCode);
			return id;
		}

		public void Dispose()
		{
			App.Dispose();
			_federation.Dispose();
		}
	}
}
