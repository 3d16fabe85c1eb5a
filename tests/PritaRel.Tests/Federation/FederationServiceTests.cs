using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using PritaRel.Application.PhotoFinish;
using PritaRel.Application.Services.PhotoFinishService;
using PritaRel.Application.WebServices;
using PritaRel.Application.WebServices.Models;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace PritaRel.Tests.Federation
{
	/// <summary>
	/// The federation look-ups that need no licence (over HTTP), the licensed uploads (export-registrations,
	/// export-results, auto-send of live results, photo finish) through their services, and the licence jobs.
	/// What the program sent is read back from the replacement's routes, restarted first on the data the test needs.
	/// </summary>
	public class FederationServiceTests : IClassFixture<FederationApp>
	{
		private readonly FederationApp _fixture;

		public FederationServiceTests(FederationApp fixture)
		{
			_fixture = fixture;
		}

		/// <summary>
		/// Race 1001 active, with the contact an export needs (set over PUT /api/races); answers its local id.
		/// </summary>
		private async Task<int> ExportableRace()
		{
			var id = await _fixture.Activate(1001);
			var race = (JObject)await _fixture.App.Client.Get($"/api/races/{id}");
			race["resultsProcessedBy"] = "Results Office";
			race["resultsProcessedByPhoneNumber"] = "+420 111 222 333";
			await _fixture.App.Client.Put("/api/races", race);
			return id;
		}

		/// <summary>
		/// What the federation holds of race 1001: the discipline states (guid, lastSendTime, resultsReceived,
		/// photoFinishReceived) of what was posted to it.
		/// </summary>
		private Task<JToken> State() => _fixture.Federation.Get("results/state?raceId=1001");

		[Fact]
		public async Task LicensedRoutesAnswer401WithoutLicenceAndReachNothing()
		{
			await _fixture.Activate(1001);
			_fixture.RestartFederation();
			foreach (var (method, url) in new[]
			{
				("GET", "data/load-races"), ("GET", "data/load-athletes"), ("GET", "data/load-registrations"), ("GET", "data/load-radio-cup-registrations"),
				("GET", "data/load-intermediate-school-cup-registrations"), ("POST", "data/export-registrations"), ("POST", "data/export-results"),
				("POST", "data/import-statistic-results"), ("PUT", "common/auto-send-results-enabled?value=true")
			})
			{
				var error = await _fixture.App.Client.CallAsync(method, "/api/" + url, status: HttpStatusCode.Unauthorized);
				Assert.Equal("InvalidLicenseError", (string)error["errorCode"]);
			}

			// An export of the race would have left the states of its disciplines.
			Assert.Empty(await State());
			Assert.False((bool)await _fixture.App.Client.Get("/api/common/auto-send-results-enabled"));
		}

		[Fact]
		public async Task UpdateSeasonBestsTakesTheFederationsNewValues()
		{
			var raceId = await _fixture.Activate(1001);
			_fixture.RestartFederation(data => data["seasonBests"].Single(x => (long)x["ean"] == 9990000000011)["seasonBest"] = "10.70");

			await _fixture.App.Client.Get("/api/registrations/update-season-bests");

			Assert.Equal("10.70/10.61", FederationApp.Bests(await _fixture.Registrations(raceId), 9990000000011, 3));
		}

		[Fact]
		public async Task CertifiedDevicesAreTheValidOnesOfEachType()
		{
			// A device counts while its validTo is today or later: 11 (camera) and 12 (wind gauge) are certified for
			// another month, the certificate of 13 (wind gauge) ended yesterday.
			_fixture.RestartFederation(data =>
			{
				foreach (var (id, days) in new[] { (11, 30), (12, 30), (13, -1) })
					data["certifiedDevices"].Single(x => (int)x["id"] == id)["validTo"] = DateTime.Today.AddDays(days);
			});

			Assert.Equal(new[] { 11 }, (await _fixture.App.Client.Get("/api/data/camera-certified-devices")).Select(x => (int)x["id"]));
			Assert.Equal(new[] { 12 }, (await _fixture.App.Client.Get("/api/data/windspeed-certified-devices")).Select(x => (int)x["id"]));
		}

		[Fact]
		public async Task JudgesComeSortedByName()
		{
			Assert.Equal(new[] { "Jana Judge", "Karel Starter", "Rudolf Referee" }, (await _fixture.App.Client.Get("/api/data/judges")).Select(x => (string)x["name"]));
		}

		[Fact]
		public async Task RaceStatusJoinsTheFederationsStateWithEveryLocalDiscipline()
		{
			var raceId = await _fixture.Activate(1001);
			var disciplines = await _fixture.Db(x => x.GetQueryable<Discipline>(d => d.RaceId == raceId));
			var sprint = disciplines.Single(x => x.DisciplineClassId == 3);
			_fixture.RestartFederation();
			// A result of the sprint posted to the federation, as a client of it.
			await _fixture.Federation.CallAsync("POST", "v2/results", new
			{
				externalDatabaseId = 1001,
				disciplines = new[] { new { guid = sprint.Guid, registrations = new[] { new { result = new { resultType = 0, bestResult = "10.50" } } } } }
			}, HttpStatusCode.NoContent);

			var status = (await _fixture.App.Client.Get("/api/data/race-status")).ToDictionary(x => (int)x["disciplineId"]);

			Assert.Equal(disciplines.Select(x => x.Id).OrderBy(x => x), status.Keys.OrderBy(x => x));
			Assert.True((bool)status[sprint.Id]["resultsReceived"] && status[sprint.Id]["lastSendTime"].Type == JTokenType.Date);
			var highJump = disciplines.Single(x => x.DisciplineClassId == 40).Id;
			Assert.False((bool)status[highJump]["resultsReceived"]);
			Assert.Equal("100 m, Muži, Rozběh, 01", (string)status[sprint.Id]["disciplineDescription"]);
		}

		[Fact]
		public async Task FederationErrorReachesTheCallerAsRemoteDataError()
		{
			await _fixture.Activate(1003);
			_fixture.RestartFederation(data => data["races"].Single(x => (int)x["id"] == 1003).Remove());
			try
			{
				// The federation does not know the race: 404, reported as the program's RemoteDataException.
				var error = await _fixture.App.Client.CallAsync("GET", "/api/data/race-status", status: HttpStatusCode.BadRequest);
				Assert.Equal(("RemoteDataError", "Failed to get race status from the server!; Unexpected remote error!"), ((string)error["errorCode"], (string)error["message"]));
			}
			finally
			{
				_fixture.RestartFederation();
			}
		}

		[Fact]
		public async Task ExportRegistrationsSendsTheRaceAndTheFederationListsThem()
		{
			var raceId = await ExportableRace();
			// The federation lists no registrations of the race until the program sends them.
			_fixture.RestartFederation(data =>
			{
				data["registrations"]["1001"] = new JArray();
				data["unlistedRegistrations"]["1001"] = new JArray();
			});

			await Api.Service<IExportDataService>(x => x.ExportRegistrationsAsync());

			// Athletes of the federation's database by their id, with their bibs, in their disciplines and categories;
			// the relay's members in their running order.
			var listed = await _fixture.Federation.Get("registrations?raceId=1001");
			Assert.Equal(new[]
			{
				(3, 1, 2001, "11"), (3, 1, 2002, "12"), (20, 1, 2001, "11"), (20, 1, 2002, "12"), (20, 1, 2003, "13"), (20, 1, 2004, "14"),
				(42, 2, 2005, "21"), (42, 2, 2006, "22")
			}, listed.Select(x => ((int)x["disciplineClassId"], (int)x["categoryClassId"], (int)x["athleteId"], (string)x["bib"])).OrderBy(x => x));
			Assert.Equal(new[] { 2001, 2002, 2003, 2004 },
				listed.Where(x => (int)x["disciplineClassId"] == 20).OrderBy(x => (string)x["relayOrder"]).Select(x => (int)x["athleteId"]));
			// The athlete the federation's database does not have, by name.
			var guest = (await _fixture.Federation.Get("unlisted-registrations?raceId=1001")).Single();
			Assert.Equal((3, 1, 15, "Gustav", "Guest", true), ((int)guest["disciplineClassId"], (int)guest["categoryClassId"], (int)guest["bib"],
				(string)guest["firstName"], (string)guest["lastName"], (bool)guest["outOfCompetition"]));
			// Every discipline of the race, the high jump without registrations too.
			var guids = (await _fixture.Db(x => x.GetQueryable<Discipline>(d => d.RaceId == raceId))).Select(x => x.Guid).OrderBy(x => x);
			Assert.Equal(guids, (await State()).Select(x => (Guid)x["guid"]).OrderBy(x => x));
		}

		[Fact]
		public async Task ExportResultsSendsTheResultsOfTheRace()
		{
			var raceId = await ExportableRace();
			var sprint = (await _fixture.Db(x => x.GetQueryable<Discipline>(d => d.RaceId == raceId && d.DisciplineClassId == 3))).Single().Id;
			var adam = (JObject)(await _fixture.App.Client.ResultsAsync(sprint)).Single(x => (string)x["lastName"] == "Alpha");
			adam["bestResult"] = "10.79";
			await _fixture.App.Client.Put("/api/results/v3", adam);
			_fixture.RestartFederation();

			await Api.Service<IExportDataService>(x => x.ExportResultsAsync());

			// Every discipline of the race sent; a result only in the sprint.
			var status = await _fixture.App.Client.Get("/api/data/race-status");
			Assert.All(status, x => Assert.Equal(JTokenType.Date, x["lastSendTime"].Type));
			Assert.Equal(new[] { sprint }, status.Where(x => (bool)x["resultsReceived"]).Select(x => (int)x["disciplineId"]));
		}

		[Fact]
		public async Task AutoSendResultsJobSendsLiveResultsOnlyWhenOnAndChanged()
		{
			await ExportableRace();
			_fixture.RestartFederation();
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			var job = scope.Resolve<IEnumerable<IRecurringJob>>().Single(x => x.GetType().Name == "AutoSendResultsJob");
			var autoSend = scope.Resolve<IAutoSendResultsService>();

			await job.ExecuteAsync(null);
			Assert.Empty(await State());

			autoSend.SetAutoSendResultsEnabled(true);
			JToken sent;
			try
			{
				Assert.True((bool)await _fixture.App.Client.Get("/api/common/auto-send-results-enabled"));
				await job.ExecuteAsync(null);
				sent = await State();
				await job.ExecuteAsync(null);
			}
			finally
			{
				autoSend.SetAutoSendResultsEnabled(false);
			}

			// The first run sent the race; the second finds the same results as the first sent, and sends nothing: the
			// federation's times of the last sending stay.
			Assert.NotEmpty(sent);
			Assert.Equal(sent.ToString(), (await State()).ToString());
		}

		[Fact]
		public async Task PhotoFinishOfADisciplinesCameraIsScaledSentAndShownAsReceived()
		{
			await ExportableRace();
			_fixture.RestartFederation();
			// The federation knows the disciplines of a race from what was sent of it: its registrations.
			await Api.Service<IExportDataService>(x => x.ExportRegistrationsAsync());
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			var disciplines = (await scope.Resolve<IDisciplineDomainService>().GetDisciplinesAsync(x => x.CameraId != null)).ToArray();
			var sprint = disciplines.Single(x => x.DisciplineClassId == 3);
			// The camera's image of the sprint, named by the discipline's camera id, wider than the scaled image may be.
			var folder = Path.Combine(_fixture.App.Directory, "AppData", "PhotoFinish");
			Directory.CreateDirectory(folder);
			using (var image = new Image<Rgba32>(100, 20))
				image.Save(Path.Combine(folder, $"{sprint.CameraId}.png"));
			async Task<JToken> Status() => (await _fixture.App.Client.Get("/api/data/race-status")).Single(x => (int)x["disciplineId"] == sprint.Id);
			Assert.False((bool)(await Status())["photoFinishReceived"]);

			// PhotoFinishJob.ExecuteAsync after its checks of the licence scope "pho" (no licence can be had here) and of
			// the internet (it asks a host outside): the changed files, each paired with the discipline of its camera id,
			// scaled and encoded, sent named by the discipline's guid.
			var file = scope.Resolve<IPhotoFinishTracker>().Update().ChangedFiles.Single();
			var discipline = disciplines.First(x => x.CameraId.ToString() == file.GetFileNameWithoutExtension());
			var bytes = scope.Resolve<IPhotoFinishService>().GetImage(file.Path);
			await scope.Resolve<IRemoteDataService>().SendPhotoFinishAsync(new[] { new PhotoFinishFileInput { FileName = $"{discipline.Guid}.jpeg", Bytes = bytes } });

			// A JPEG scaled to the configured height and cut to the configured width (the scaled image is 5 heights wide).
			var options = scope.Resolve<IOptions<ApplicationOptions>>().Value;
			using (var sent = Image.Load(bytes))
				Assert.Equal((options.SendPhotoFinishMaximumImageWidth, options.SendPhotoFinishMaximumImageHeight), (sent.Width, sent.Height));
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
			var status = await Status();
			Assert.True((bool)status["photoFinishReceived"] && (bool)status["photoFinishExists"]);
		}

		[Fact]
		public async Task LicenceAnswersFromTheSystemDatabaseWithoutLicence()
		{
			Assert.Equal(JTokenType.Null, (await _fixture.App.Client.Get("/api/license/current")).Type);
			Assert.False((bool)await _fixture.App.Client.Get("/api/license/check"));
			Assert.False((bool)await _fixture.App.Client.Get("/api/license/full-check"));
		}

		[Fact]
		public async Task RegisterLicenceReachesTheLicensingCodeAndStoresNothing()
		{
			var form = new MultipartFormDataContent { { new ByteArrayContent("not a licence"u8.ToArray()), "license", "license.dat" } };

			var response = await _fixture.App.Client.PostAsync("/api/license/register", form);

			// Registering needs the hardware id (WMI, Windows only) and the licence server (a placeholder address); neither
			// answers here, so the error comes back and no licence is stored. Without a file the route refuses at once.
			Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
			Assert.Equal(JTokenType.Null, (await _fixture.App.Client.Get("/api/license/current")).Type);
			Assert.Equal(HttpStatusCode.BadRequest, (await _fixture.App.Client.PostAsync("/api/license/register", new MultipartFormDataContent())).StatusCode);
		}
	}
}
