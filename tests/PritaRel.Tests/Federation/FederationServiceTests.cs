using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using FederationServer;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Xunit;

namespace PritaRel.Tests.Federation
{
	/// <summary>
	/// The federation look-ups that need no licence (over HTTP), the licensed uploads (export-registrations,
	/// export-results, auto-send of live results) through their services, and the licence jobs.
	/// </summary>
	public class FederationServiceTests : IClassFixture<FederationApp>
	{
		private readonly FederationApp _f;

		public FederationServiceTests(FederationApp f)
		{
			_f = f;
		}

		/// <summary>
		/// Race 1001 active, with the contact an export needs (set over PUT /api/races); answers its local id.
		/// </summary>
		private async Task<int> ExportableRace()
		{
			var id = await _f.Activate(1001);
			var race = (JObject)await _f.App.Client.Get($"/api/races/{id}");
			race["resultsProcessedBy"] = "Results Office";
			race["resultsProcessedByPhoneNumber"] = "+420 111 222 333";
			await _f.App.Client.Put("/api/races", race);
			return id;
		}

		private ReceivedExport[] ReceivedSince(int count)
		{
			lock (_f.Store)
			{
				return _f.Store.Received.Skip(count).ToArray();
			}
		}

		[Fact]
		public async Task LicensedRoutesAnswer401WithoutLicenceAndReachNothing()
		{
			var received = _f.Store.Received.Count;
			foreach (var (method, url) in new[]
			{
				("GET", "data/load-races"), ("GET", "data/load-athletes"), ("GET", "data/load-registrations"), ("GET", "data/load-radio-cup-registrations"),
				("GET", "data/load-intermediate-school-cup-registrations"), ("POST", "data/export-registrations"), ("POST", "data/export-results"),
				("POST", "data/import-statistic-results"), ("PUT", "common/auto-send-results-enabled?value=true")
			})
			{
				var error = await _f.App.Client.CallAsync(method, "/api/" + url, status: HttpStatusCode.Unauthorized);
				Assert.Equal("InvalidLicenseError", (string)error["errorCode"]);
			}

			Assert.Empty(ReceivedSince(received));
			Assert.False((bool)await _f.App.Client.Get("/api/common/auto-send-results-enabled"));
		}

		[Fact]
		public async Task UpdateSeasonBestsTakesTheFederationsNewValues()
		{
			var raceId = await _f.Activate(1001);
			lock (_f.Store)
			{
				_f.Store.Data.SeasonBests.Single(x => x.Ean == 9990000000011).SeasonBest = "10.70";
			}

			await _f.App.Client.Get("/api/registrations/update-season-bests");

			Assert.Equal("10.70/10.61", FederationApp.Bests(await _f.Registrations(raceId), 9990000000011, 3));
		}

		[Fact]
		public async Task CertifiedDevicesAreTheValidOnesOfEachType()
		{
			Assert.Equal(new[] { 11 }, (await _f.App.Client.Get("/api/data/camera-certified-devices")).Select(x => (int)x["id"]));
			// 13 is a wind gauge whose certificate ended in March 2026.
			Assert.Equal(new[] { 12 }, (await _f.App.Client.Get("/api/data/windspeed-certified-devices")).Select(x => (int)x["id"]));
		}

		[Fact]
		public async Task JudgesComeSortedByName()
		{
			Assert.Equal(new[] { "Jana Judge", "Karel Starter", "Rudolf Referee" }, (await _f.App.Client.Get("/api/data/judges")).Select(x => (string)x["name"]));
		}

		[Fact]
		public async Task RaceStatusJoinsTheFederationsStateWithEveryLocalDiscipline()
		{
			var raceId = await _f.Activate(1001);
			var disciplines = await _f.Db(x => x.GetQueryable<Discipline>(d => d.RaceId == raceId));
			var sprint = disciplines.Single(x => x.DisciplineClassId == 3);
			lock (_f.Store)
			{
				_f.Store.Receive("v2/results", JObject.FromObject(new
				{
					externalDatabaseId = 1001,
					disciplines = new[] { new { guid = sprint.Guid, registrations = new[] { new { result = new { resultType = 0, bestResult = "10.50" } } } } }
				}), null);
			}

			var status = (await _f.App.Client.Get("/api/data/race-status")).ToDictionary(x => (int)x["disciplineId"]);

			Assert.Equal(disciplines.Select(x => x.Id).OrderBy(x => x), status.Keys.OrderBy(x => x));
			Assert.True((bool)status[sprint.Id]["resultsReceived"] && status[sprint.Id]["lastSendTime"].Type == JTokenType.Date);
			var highJump = disciplines.Single(x => x.DisciplineClassId == 40).Id;
			Assert.False((bool)status[highJump]["resultsReceived"]);
			Assert.Equal("100 m, Muži, Rozběh, 01", (string)status[sprint.Id]["disciplineDescription"]);
		}

		[Fact]
		public async Task FederationErrorReachesTheCallerAsRemoteDataError()
		{
			RemoteRace race;
			lock (_f.Store)
			{
				race = _f.Store.Data.Races.Single(x => x.Id == 1003);
				_f.Store.Data.Races.Remove(race);
			}

			try
			{
				await _f.Activate(1003);
				// The federation does not know the race: 404, reported as the program's RemoteDataException.
				var error = await _f.App.Client.CallAsync("GET", "/api/data/race-status", status: HttpStatusCode.BadRequest);
				Assert.Equal(("RemoteDataError", "Failed to get race status from the server!; Unexpected remote error!"), ((string)error["errorCode"], (string)error["message"]));
			}
			finally
			{
				lock (_f.Store)
				{
					_f.Store.Data.Races.Add(race);
				}
			}
		}

		[Fact]
		public async Task ExportRegistrationsSendsTheRaceAndTheFederationListsThem()
		{
			var raceId = await ExportableRace();
			var received = _f.Store.Received.Count;

			await Api.Service<IExportDataService>(x => x.ExportRegistrationsAsync());

			var sent = ReceivedSince(received).Single();
			Assert.Equal(("registrations", 1001), (sent.Resource, sent.RaceId));
			// No licence is stored, so the licence header carries none.
			Assert.True(string.IsNullOrEmpty(sent.License));
			Assert.Equal("Results Office", (string)sent.Body["ResultsProcessedBy"]);
			var guids = (await _f.Db(x => x.GetQueryable<Discipline>(d => d.RaceId == raceId))).Select(x => x.Guid).OrderBy(x => x);
			Assert.Equal(guids, sent.Body["Disciplines"].Select(x => (Guid)x["Guid"]).OrderBy(x => x));
			lock (_f.Store)
			{
				Assert.Equal(new[] { 2001, 2002, 2003, 2004, 2005, 2006 }, _f.Store.Registrations(1001).Select(x => x.AthleteId).Distinct().OrderBy(x => x));
				Assert.Equal("Guest", _f.Store.UnlistedRegistrations(1001).Single().LastName);
			}
		}

		[Fact]
		public async Task ExportResultsSendsTheResultsOfTheRace()
		{
			await ExportableRace();
			var received = _f.Store.Received.Count;

			await Api.Service<IExportDataService>(x => x.ExportResultsAsync());

			var sent = ReceivedSince(received).Single();
			Assert.Equal(("v2/results", 1001), (sent.Resource, sent.RaceId));
			var relay = sent.Body["Disciplines"].Single(x => (int)x["DisciplineClassId"] == 20)["Registrations"].Single();
			Assert.Equal(new[] { 2001, 2002, 2003, 2004 }, relay["Participants"].Select(x => (int)x["ExternalDatabaseId"]));
		}

		[Fact]
		public async Task AutoSendResultsJobSendsLiveResultsOnlyWhenOnAndChanged()
		{
			await ExportableRace();
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			var job = scope.Resolve<IEnumerable<IRecurringJob>>().Single(x => x.GetType().Name == "AutoSendResultsJob");
			var autoSend = scope.Resolve<IAutoSendResultsService>();
			var received = _f.Store.Received.Count;

			await job.ExecuteAsync(null);
			Assert.Empty(ReceivedSince(received));

			autoSend.SetAutoSendResultsEnabled(true);
			try
			{
				Assert.True((bool)await _f.App.Client.Get("/api/common/auto-send-results-enabled"));
				await job.ExecuteAsync(null);
				await job.ExecuteAsync(null);
			}
			finally
			{
				autoSend.SetAutoSendResultsEnabled(false);
			}

			// The second run finds the same results as the first sent, and sends nothing.
			Assert.Equal(new[] { "v2/results/live" }, ReceivedSince(received).Select(x => x.Resource));
		}

		[Fact]
		public async Task LicenceAnswersFromTheSystemDatabaseWithoutLicence()
		{
			Assert.Equal(JTokenType.Null, (await _f.App.Client.Get("/api/license/current")).Type);
			Assert.False((bool)await _f.App.Client.Get("/api/license/check"));
			Assert.False((bool)await _f.App.Client.Get("/api/license/full-check"));
		}

		[Fact]
		public async Task RegisterLicenceReachesTheLicensingCodeAndStoresNothing()
		{
			var form = new MultipartFormDataContent { { new ByteArrayContent("not a licence"u8.ToArray()), "license", "license.dat" } };

			var response = await _f.App.Client.PostAsync("/api/license/register", form);

			// Registering needs the hardware id (WMI, Windows only) and the licence server (a placeholder address); neither
			// answers here, so the error comes back and no licence is stored. Without a file the route refuses at once.
			Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
			Assert.Equal(JTokenType.Null, (await _f.App.Client.Get("/api/license/current")).Type);
			Assert.Equal(HttpStatusCode.BadRequest, (await _f.App.Client.PostAsync("/api/license/register", new MultipartFormDataContent())).StatusCode);
		}
	}
}
