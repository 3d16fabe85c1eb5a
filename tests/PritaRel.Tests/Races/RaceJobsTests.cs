/*
 * Drives the race endpoints over the shared fixture's HTTP client and the active-race SignalR hub.
 * The database is shared with other tests, so listings are narrowed by a random token or checked
 * only for races the test made. The active race is set over PUT and pushed to hub listeners when
 * it changes or is deleted. A write whose activeRaceId argument names a race other than the active
 * one is refused.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PritaRel.Tests.Races
{
	/// <summary>
	/// Races and the active race, over HTTP and the active-race hub.
	/// </summary>
	public class RaceJobsTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public RaceJobsTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task RaceListNarrowsBySearchTextAndOpeningDates()
		{
			// Eight random hex characters in the titles keep races made by other tests out of the
			// search.
			var token = Guid.NewGuid().ToString("N").Substring(0, 8);
			var first = await _app.Client.CreateRaceAsync($"{token} jaro", openDate: new DateTime(2024, 5, 18, 10, 0, 0));
			var last = await _app.Client.CreateRaceAsync($"{token} léto", openDate: new DateTime(2024, 6, 20, 18, 30, 0));
			await _app.Client.CreateRaceAsync($"{token} podzim", openDate: new DateTime(2024, 9, 1, 10, 0, 0));
			// This race opens inside the date range but lacks the token, so only the search text
			// keeps it out.
			await _app.Client.CreateRaceAsync("Jiný", openDate: new DateTime(2024, 6, 1, 10, 0, 0));

			// Both bounds compare dates only: the race opening in the evening of the last day is in.
			var races = await _app.Client.CallAsync("GET", $"/api/races?searchText={token}&openDateFrom=2024-05-18&openDateTo=2024-06-20");

			// total counts what matched both filters: the spring and summer races. The autumn race
			// opens after the upper bound.
			Assert.Equal(2, (int)races["total"]);
			Assert.Equal(new[] { first, last }, races["data"].Select(x => (int)x["id"]).OrderBy(x => x));
		}

		[Fact]
		public async Task RaceSearchTextIgnoresCaseAndDiacritics()
		{
			var id = await _app.Client.CreateRaceAsync("Mítink", "Zürich");
			await _app.Client.CreateRaceAsync("Mítink", "Brno");

			// The search also covers the venue: upper-case ZURICH without the umlaut finds the
			// first race, and the other race of the same title stays out.
			var races = await _app.Client.CallAsync("GET", "/api/races?searchText=ZURICH");

			Assert.Equal(new[] { id }, races["data"].Select(x => (int)x["id"]));
		}

		[Fact]
		public async Task RaceIsCreatedReadUpdatedAndSoftDeleted()
		{
			var id = await _app.Client.CreateRaceAsync("Velká cena");
			var created = await _app.Client.CallAsync("GET", $"/api/races/{id}");
			// A race created over HTTP gets the current year as its season and is marked as
			// user-created.
			Assert.Equal(DateTime.Now.Year, (int)created["season"]);
			Assert.True((bool)created["isUserCreated"]);

			// The update sends only id, title, venue and open date.
			await _app.Client.CallAsync("PUT", "/api/races", new { id, title = "Velká cena II", venue = "Ostrava", openDate = "2024-06-01T09:00:00" });
			var updated = await _app.Client.CallAsync("GET", $"/api/races/{id}");
			Assert.Equal("Velká cena II", (string)updated["title"]);
			Assert.Equal("Ostrava", (string)updated["venue"]);

			// Deletion is a PUT that marks the race; it can still be read by id, with isDeleted
			// set.
			await _app.Client.CallAsync("PUT", $"/api/races/deleted?raceId={id}");
			Assert.True((bool)(await _app.Client.CallAsync("GET", $"/api/races/{id}"))["isDeleted"]);
		}

		[Fact]
		public async Task RaceWithoutTitleOrVenueIsRefused()
		{
			var noTitle = await _app.Client.CallAsync("POST", "/api/races", new { venue = "Praha", openDate = "2024-05-18" }, HttpStatusCode.BadRequest);
			var noVenue = await _app.Client.CallAsync("POST", "/api/races", new { title = "Bez místa", openDate = "2024-05-18" }, HttpStatusCode.BadRequest);

			// Each refusal carries a message.
			Assert.False(string.IsNullOrEmpty((string)noTitle["message"]));
			Assert.False(string.IsNullOrEmpty((string)noVenue["message"]));
			// The refused race leaves nothing behind that spoils the next request.
			await _app.Client.CreateRaceAsync("Po chybě");
		}

		[Fact]
		public async Task SettingTheActiveRacePushesChangedAndDeletingItPushesRemoved()
		{
			var id = await _app.Client.CreateRaceAsync("Aktivní");
			var hub = _app.Hub("hubs/active-race-changed");
			// TrySetResult keeps a repeated push from throwing; only the first push completes the
			// task.
			var changed = new TaskCompletionSource<bool>();
			var removed = new TaskCompletionSource<bool>();
			hub.On("ActiveRaceChanged", () => changed.TrySetResult(true));
			hub.On("ActiveRaceRemoved", () => removed.TrySetResult(true));
			// Started before the race is set active, so the push is not missed.
			await hub.StartAsync();
			try
			{
				var set = await _app.Client.CallAsync("PUT", $"/api/races/active?raceId={id}");
				Assert.True((bool)set["isActive"]);
				Assert.Equal(id, (int)(await _app.Client.CallAsync("GET", "/api/races/active"))["id"]);
				// A 30-second delay bounds the wait: if no push comes, WhenAny returns the delay
				// and the assertion fails instead of hanging.
				Assert.Same(changed.Task, await Task.WhenAny(changed.Task, Task.Delay(30000)));

				await _app.Client.CallAsync("PUT", $"/api/races/deleted?raceId={id}");
				Assert.Same(removed.Task, await Task.WhenAny(removed.Task, Task.Delay(30000)));
				// Once the active race is deleted, the request for the active race answers null.
				Assert.Equal(JTokenType.Null, (await _app.Client.CallAsync("GET", "/api/races/active")).Type);
			}
			finally
			{
				// Disposed in finally, so the hub connection is closed even when an assertion
				// fails.
				await hub.DisposeAsync();
			}
		}

		[Fact]
		public async Task RequestNamingAnotherActiveRaceIsRefused()
		{
			var active = await _app.Client.CreateRaceAsync("Zvolený");
			var other = await _app.Client.CreateRaceAsync("Jiný");
			// From here the first race is active, while the requests below name the other one.
			await _app.Client.CallAsync("PUT", $"/api/races/active?raceId={active}", activeRaceId: other);
			var update = new { id = active, title = "Přejmenovaný", venue = "Praha", openDate = "2024-05-18" };

			// Refused with InconsistentActiveRaceError, and the read that follows shows the title
			// unchanged.
			var error = await _app.Client.CallAsync("PUT", "/api/races", update, HttpStatusCode.BadRequest, activeRaceId: other);
			Assert.Equal("InconsistentActiveRaceError", (string)error["errorCode"]);
			Assert.Equal("Zvolený", (string)(await _app.Client.CallAsync("GET", $"/api/races/{active}", activeRaceId: other))["title"]);

			// The same update naming the active race goes through.
			await _app.Client.CallAsync("PUT", "/api/races", update, activeRaceId: active);
			Assert.Equal("Přejmenovaný", (string)(await _app.Client.CallAsync("GET", $"/api/races/{active}"))["title"]);
		}
	}
}
