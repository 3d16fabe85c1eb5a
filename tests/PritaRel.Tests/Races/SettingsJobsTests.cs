/*
 * Checks the settings endpoints over HTTP. Per-race settings (race type, team score
 * configurations, total-score category groups, the score resolver) follow whichever race is
 * active. Application-wide settings (camera type, flags, season, tracks) are shared by every test
 * on the fixture. The race-scoped tests each create and activate a fresh race first, so they read
 * that race's defaults. The season test sets the season back to the current year at its end.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace PritaRel.Tests.Races
{
	/// <summary>
	/// Race settings, application settings and tracks, team score settings and score resolvers.
	/// </summary>
	public class SettingsJobsTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public SettingsJobsTests(TestApp app)
		{
			_app = app;
		}

		/// <summary>
		/// Creates a race and makes it active, so the settings calls that follow apply to a race no
		/// other test has touched.
		/// </summary>
		private async Task<int> ActivateNewRaceAsync(string title)
		{
			var id = await _app.Client.CreateRaceAsync(title);
			await _app.Client.CallAsync("PUT", $"/api/races/active?raceId={id}");
			return id;
		}

		[Fact]
		public async Task RaceSettingsFollowTheActiveRace()
		{
			await ActivateNewRaceAsync("Družstva");
			// The race type is sent by name and read back as the number 1.
			await _app.Client.CallAsync("PUT", "/api/settings/race/race-type?raceType=Teams");
			Assert.Equal(1, (int)(await _app.Client.CallAsync("GET", "/api/settings/race"))["raceType"]);

			await ActivateNewRaceAsync("Jednotlivci");
			// The next active race starts from 0 again, which shows the setting is kept per race.
			Assert.Equal(0, (int)(await _app.Client.CallAsync("GET", "/api/settings/race"))["raceType"]);
			// This route takes the race type as a number.
			await _app.Client.CallAsync("PUT", "/api/settings/race?raceType=1");
			Assert.Equal(1, (int)(await _app.Client.CallAsync("GET", "/api/settings/race"))["raceType"]);
		}

		[Fact]
		public async Task ApplicationSettingsChangeOneFieldEachAndTheSeasonNarrowsTheRaceList()
		{
			var year = DateTime.Now.Year;
			// Each route changes one application field; all five are read back together below.
			await _app.Client.CallAsync("PUT", "/api/settings/application/camera-type?cameraType=Lynx");
			await _app.Client.CallAsync("PUT", "/api/settings/application/allow-sort-out-of-competition?value=false");
			await _app.Client.CallAsync("PUT", "/api/settings/application/display-result-reaction-time?value=true");
			await _app.Client.CallAsync("PUT", "/api/settings/application/evaluate-records?value=true");
			// The season is sent as the JSON body, not as a query value.
			await _app.Client.CallAsync("PUT", "/api/settings/application/season", year - 1);
			var oldSeasonRace = await _app.Client.CreateRaceAsync("Loňský");

			var settings = await _app.Client.CallAsync("GET", "/api/settings/application");
			// Lynx is read back as camera type 3.
			Assert.Equal(3, (int)settings["cameraType"]);
			Assert.False((bool)settings["allowSortOutOfCompetition"]);
			Assert.True((bool)settings["displayResultReactionTime"]);
			Assert.True((bool)settings["evaluateRecords"]);
			Assert.Equal(year - 1, (int)settings["season"]);

			// Sets the season back to the current year, which also narrows the race list read
			// next.
			await _app.Client.CallAsync("PUT", "/api/settings/application/season", year);
			var races = await _app.Client.CallAsync("GET", "/api/races");
			// The race created while the season was the previous year is left out of the list.
			Assert.DoesNotContain(oldSeasonRace, races["data"].Select(x => (int)x["id"]));
		}

		[Fact]
		public async Task TrackCountGrowsAndShrinksPerTrackType()
		{
			// Eight curved tracks, cut to six, then grown to seven.
			await _app.Client.CallAsync("POST", "/api/settings/application/change-track-count?newCount=8&trackType=Curved", status: HttpStatusCode.NoContent);
			await _app.Client.CallAsync("POST", "/api/settings/application/change-track-count?newCount=6&trackType=Curved", status: HttpStatusCode.NoContent);
			await _app.Client.CallAsync("POST", "/api/settings/application/change-track-count?newCount=7&trackType=Curved", status: HttpStatusCode.NoContent);

			Assert.Equal(7, (int)await _app.Client.CallAsync("GET", "/api/settings/application/tracks-count?trackType=Curved"));
			// The curved changes leave the straight track type at 0.
			Assert.Equal(0, (int)await _app.Client.CallAsync("GET", "/api/settings/application/tracks-count?trackType=Straight"));
			var tracks = await _app.Client.CallAsync("GET", "/api/settings/application/tracks?trackType=Curved");
			// After shrinking and growing, the numbers run 1 to 7 with no gap.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, tracks["data"].Select(x => (int)x["trackNumber"]));

			// Index 5 is the sixth track, number 6.
			var id = (int)tracks["data"][5]["id"];
			await _app.Client.CallAsync("PUT", "/api/settings/application/tracks", new { id, trackType = 1, trackNumber = 6, order = 2 });
			tracks = await _app.Client.CallAsync("GET", "/api/settings/application/tracks?trackType=Curved");
			// The saved order, 2, is read back for that track.
			Assert.Equal(2, (int)tracks["data"].Single(x => (int)x["id"] == id)["order"]);
		}

		[Fact]
		public async Task ScoreConfigurationsBelongToTheActiveRace()
		{
			await ActivateNewRaceAsync("Body");
			// The value is trimmed, so " 10;8;6; " loses its outer spaces and trailing semicolon
			// and is stored as "10;8;6".
			var created = await _app.Client.CallAsync("POST", "/api/settings/teams/score-configuration", new { value = " 10;8;6; ", categoryClassId = 1 });
			Assert.Equal("10;8;6", (string)created["value"]);
			Assert.Equal(1, (int)created["categoryClass"]["id"]);

			var id = (int)created["id"];
			// An update can move the configuration to another category class.
			var updated = await _app.Client.CallAsync("PUT", "/api/settings/teams/score-configuration", new { id, value = "5;3;1", categoryClassId = 2 });
			Assert.Equal(2, (int)updated["categoryClass"]["id"]);
			// Only this configuration is listed, because the race was created just for this test.
			Assert.Equal(new[] { id }, (await _app.Client.CallAsync("GET", "/api/settings/teams/score-configuration")).Select(x => (int)x["id"]));

			await _app.Client.CallAsync("DELETE", $"/api/settings/teams/score-configuration/{id}");
			Assert.Empty(await _app.Client.CallAsync("GET", "/api/settings/teams/score-configuration"));
		}

		[Fact]
		public async Task TotalScoreCategoryGroupsKeepTheGivenClasses()
		{
			await ActivateNewRaceAsync("Skupiny");
			var group = await _app.Client.CallAsync("POST", "/api/settings/teams/total-score-category-group", new { categoryClassIds = new[] { 1, 2 } });
			var id = (int)group["id"];
			Assert.Equal(new[] { 1, 2 }, group["categoryClasses"].Select(x => (int)x["id"]).OrderBy(x => x));

			// The update replaces the classes rather than adding to them: 1,2 becomes 2,3.
			await _app.Client.CallAsync("PUT", "/api/settings/teams/total-score-category-group", new { id, categoryClassIds = new[] { 2, 3 } });
			var groups = await _app.Client.CallAsync("GET", "/api/settings/teams/total-score-category-group");
			Assert.Equal(new[] { 2, 3 }, groups.Single()["categoryClasses"].Select(x => (int)x["id"]).OrderBy(x => x));

			// An unknown category class id is refused with 400 and stores nothing, so after the
			// delete below the list is empty.
			await _app.Client.CallAsync("POST", "/api/settings/teams/total-score-category-group", new { categoryClassIds = new[] { 1, 99999 } }, HttpStatusCode.BadRequest);
			await _app.Client.CallAsync("DELETE", $"/api/settings/teams/total-score-category-group/{id}");
			Assert.Empty(await _app.Client.CallAsync("GET", "/api/settings/teams/total-score-category-group"));
		}

		[Fact]
		public async Task ScoreResolverIsListedAndChosenPerRace()
		{
			var all = await _app.Client.CallAsync("GET", "/api/settings/custom-resolvers/score-resolvers/all");
			// Four resolvers, types 0 to 3, each with a description.
			Assert.Equal(new[] { 0, 1, 2, 3 }, all.Select(x => (int)x["resolverType"]));
			Assert.All(all, x => Assert.False(string.IsNullOrEmpty((string)x["description"])));

			await ActivateNewRaceAsync("Sestupně");
			// The resolver is chosen by name and read back as type 3.
			await _app.Client.CallAsync("PUT", "/api/settings/custom-resolvers/score-resolvers/ParticipantCountsDescending");
			Assert.Equal(3, (int)await _app.Client.CallAsync("GET", "/api/settings/custom-resolvers/score-resolvers"));

			await ActivateNewRaceAsync("Výchozí");
			// A new race starts with resolver 0.
			Assert.Equal(0, (int)await _app.Client.CallAsync("GET", "/api/settings/custom-resolvers/score-resolvers"));
		}
	}
}
