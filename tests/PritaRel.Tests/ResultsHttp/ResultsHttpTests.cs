/*
 * Drives the results, trials, qualification-settings, total-score and statistics endpoints over
 * HTTP against one in-process TestApp that every test in the class shares. Each test creates its
 * own disciplines and registrations through ResultsApi and writes results through its helpers or
 * raw client calls. It then reads the rows back and asserts what the server derived: normalized
 * text, orders, qualify marks, sums and counts. The ranking tests post assign-order only after all
 * results are written, because the orders are computed from what is stored at that moment.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using Xunit;
using static PritaRel.Tests.ResultsHttp.ResultsApi;

namespace PritaRel.Tests.ResultsHttp
{
	public class ResultsHttpTests : IClassFixture<TestApp>
	{
		private readonly HttpClient _client;
		private readonly ResultsApi _api;

		/// <summary>
		/// xUnit builds a new instance for every test, so NewRaceAsync runs before each test on the
		/// shared fixture app; a constructor cannot await, so the call blocks.
		/// </summary>
		public ResultsHttpTests(TestApp app)
		{
			_client = app.Client;
			_api = new ResultsApi(app.Client);
			_api.NewRaceAsync().GetAwaiter().GetResult();
		}

		[Fact]
		public async Task Grid_OrdersGroupsByDisciplineStart()
		{
			var late = await _api.DisciplineAsync(Run100m, hour: 12);
			var early = await _api.DisciplineAsync(LongJump, hour: 9);
			await _api.RegisterAsync(late, 2);
			await _api.RegisterAsync(early, 1);

			// Disciplines are passed late first; the asserts below show the grouping follows start
			// hour, not argument order.
			var rows = await _client.ResultsAsync(late, early);

			// Three rows: two registered in the late discipline plus one in the early one.
			Assert.Equal(3, rows.Count);
			// The 9 o'clock discipline gets groupOrder 0 and the 12 o'clock one gets 1.
			Assert.All(rows.Where(x => (int)x["disciplineId"] == early), x => Assert.Equal(0, (int)x["groupOrder"]));
			Assert.All(rows.Where(x => (int)x["disciplineId"] == late), x => Assert.Equal(1, (int)x["groupOrder"]));
		}

		[Fact]
		public async Task UpdateResult_StoresTimeStatusWindAndReactionTime()
		{
			var run = await _api.DisciplineAsync(Run100m);
			var rows = await _api.RegisterAsync(run, 3);

			// The comma in "10,5" comes back as "10.5", as the first assert shows.
			await _api.UpdateAsync(rows[0], new { bestResult = "10,5", bestWind = 1.2m });
			// With resultType 3 the time sent is not kept (bestResult reads back null), while
			// dqRule is stored.
			await _api.UpdateAsync(rows[1], new { bestResult = "10.9", resultType = 3, dqRule = "162.7" });
			await _api.UpdateAsync(rows[2], new { bestResult = "11.0", resultType = 2 });
			// Reaction times go through their own endpoint, as an array of resultId and
			// reactionTime pairs, rather than through the result update.
			await _client.Put("/api/results/reaction-times", new[] { new { resultId = (int)rows[0]["id"], reactionTime = 0.151m } });

			var first = await _api.ResultAsync(rows[0]);
			Assert.Equal("10.5", (string)first["bestResult"]);
			Assert.Equal(1.2m, (decimal)first["bestWind"]);
			Assert.Equal(0.151m, (decimal)first["reactionTime"]);
			// The update leaves the registration data on the row untouched.
			Assert.Equal((string)rows[0]["lastName"], (string)first["lastName"]);
			var disqualified = await _api.ResultAsync(rows[1]);
			Assert.Equal(3, (int)disqualified["resultType"]);
			Assert.Equal("162.7", (string)disqualified["dqRule"]);
			Assert.Null((string)disqualified["bestResult"]);
			Assert.Null((string)(await _api.ResultAsync(rows[2]))["bestResult"]);
		}

		[Fact]
		public async Task UpdateResult_TextUnreadableForTheDisciplineLeavesNoMark()
		{
			var run = await _api.DisciplineAsync(Run100m);
			var jump = await _api.DisciplineAsync(LongJump);
			var runner = (await _api.RegisterAsync(run, 1))[0];
			var jumper = (await _api.RegisterAsync(jump, 1))[0];

			// "ten" cannot be read as a time for the run, and the minute format "1:05.3" cannot be
			// read as a long-jump distance; both are stored as null.
			await _api.UpdateAsync(runner, new { bestResult = "ten" });
			await _api.UpdateAsync(jumper, new { bestResult = "1:05.3" });
			// Disciplines are passed as a bracketed list in the query string; without a readable
			// result, neither row gets an order.
			await _client.Post($"/api/results/assign-order?disciplineIds=[{run},{jump}]&includeTrials=false");

			foreach (var row in new[] { runner, jumper })
			{
				var result = await _api.ResultAsync(row);
				Assert.Null((string)result["bestResult"]);
				Assert.Null((int?)result["order"]);
			}
		}

		[Fact]
		public async Task AssignOrder_RanksRunAndRaceWalkByTimeAndSkipsOfficialDisciplines()
		{
			var run = await _api.DisciplineAsync(Run100m);
			var walk = await _api.DisciplineAsync(RaceWalk3000m);
			// A second 100m discipline, made official before ranking, so assign-order must leave
			// it alone.
			var official = await _api.DisciplineAsync(Run100m, hour: 11);
			var rows = await _api.RegisterAsync(run, 3);
			var walkers = await _api.RegisterAsync(walk, 2);
			await _api.UpdateAsync(rows[0], new { bestResult = "10.9" });
			await _api.UpdateAsync(rows[1], new { bestResult = "10.7" });
			// A row with resultType 1 and no time stays unranked (order null).
			await _api.UpdateAsync(rows[2], new { resultType = 1 });
			await _api.UpdateAsync(walkers[0], new { bestResult = "14:00.00" });
			await _api.UpdateAsync(walkers[1], new { bestResult = "13:00.00" });
			await _api.OfficialResultsAsync(official);

			var omitted = await _client.Post($"/api/results/assign-order?disciplineIds=[{run},{walk},{official}]&includeTrials=false");

			// assign-order answers with the ids it skipped, here only the official discipline.
			Assert.Equal(new[] { official }, omitted.ToObject<int[]>());
			Assert.Equal(2, (int?)(await _api.ResultAsync(rows[0]))["order"]);
			// Lower time ranks first: 10.7 gets order 1 and 10.9 gets 2; for the walk, 13:00.00
			// beats 14:00.00.
			Assert.Equal(1, (int?)(await _api.ResultAsync(rows[1]))["order"]);
			Assert.Null((int?)(await _api.ResultAsync(rows[2]))["order"]);
			Assert.Equal(2, (int?)(await _api.ResultAsync(walkers[0]))["order"]);
			Assert.Equal(1, (int?)(await _api.ResultAsync(walkers[1]))["order"]);
		}

		[Fact]
		public async Task Trials_SaveReadAndRankLongJumpFromTrials()
		{
			var jump = await _api.DisciplineAsync(LongJump);
			var rows = await _api.RegisterAsync(jump, 2);

			// Before anything is saved, the long jump already returns six trial slots per athlete.
			var trials = await _client.Get("/api/results/trials?disciplineId=" + jump);
			Assert.All(trials, x => Assert.Equal(6, x["trials"].Count()));
			await _client.Put("/api/results/trials", new { resultId = (int)rows[0]["id"], trials = new[] { "6.10", "x", "6.40", "", "", "" }, winds = new decimal?[] { 1.0m, null, 2.5m, null, null, null } });
			await _client.Put("/api/results/trials", new { resultId = (int)rows[1]["id"], trials = new[] { "6.20", "6.30", "x", "", "", "" }, winds = new decimal?[] { 0.5m, 1.5m, null, null, null, null } });
			// Trial number 4 is 1-based and lands at index 3, which the wind assert below reads.
			await _client.Put("/api/results/trials/" + rows[1]["id"], new { number = 4, value = "6.40", wind = 0.1m });

			trials = await _client.Get("/api/results/trials?disciplineId=" + jump);
			var second = trials.Single(x => (int)x["resultId"] == (int)rows[1]["id"]);
			Assert.Equal(new[] { "6.20", "6.30", "x", "6.40" }, second["trials"].Take(4).Select(x => (string)x));
			Assert.Equal(0.1m, (decimal?)second["winds"][3]);

			var order = await _client.Get("/api/results/trials-order?disciplineId=" + jump);
			// Equal best 6.40: the second best (6.30 against 6.10) decides.
			Assert.Equal(1, (int)order.Single(x => (int)x["id"] == (int)rows[1]["id"])["order"]);

			// With includeTrials=true, bestResult and bestWind come from the trials: row 0 gets
			// 6.40 with the 2.5 wind of that jump.
			await _client.Post($"/api/results/assign-order?disciplineIds=[{jump}]&includeTrials=true");
			var first = await _api.ResultAsync(rows[0]);
			Assert.Equal("6.40", (string)first["bestResult"]);
			Assert.Equal(2.5m, (decimal?)first["bestWind"]);
			// The asserts fix row 0's regularTrialValue at "6.10" and its order at 2, behind row
			// 1.
			Assert.Equal("6.10", (string)first["regularTrialValue"]);
			Assert.Equal(2, (int?)first["order"]);
			Assert.Equal(1, (int?)(await _api.ResultAsync(rows[1]))["order"]);
		}

		[Fact]
		public async Task CurrentTrial_IsSetAndReadPerDiscipline()
		{
			var shot = await _api.DisciplineAsync(ShotPut);
			var rows = await _api.RegisterAsync(shot, 2);
			// Trials are read once before the current trial is set, as in the other trial tests;
			// the response is not checked.
			await _client.Get("/api/results/trials?disciplineId=" + shot);

			await _client.Put($"/api/results/current-trial?resultId={rows[0]["id"]}&number=2");
			await _client.Put($"/api/results/current-trial?resultId={rows[1]["id"]}&number=3");

			// The current trial is kept per discipline, so the last write, row 1 with number 3, is
			// what reads back.
			var current = await _client.Get("/api/results/current-trial?disciplineId=" + shot);
			Assert.Equal((int)rows[1]["id"], (int)current["resultId"]);
			Assert.Equal(3, (int)current["number"]);
		}

		[Fact]
		public async Task PoleVault_BestTrialsFollowTheBarHeights()
		{
			var vault = await _api.DisciplineAsync(PoleVault);
			var rows = await _api.RegisterAsync(vault, 2);
			// The heights are set through IDisciplineService directly, not over HTTP: 20 bars from
			// 4.00 in steps of 0.10, up to 5.90.
			await Api.Service<IDisciplineService>(async x =>
			{
				await x.GetPoleVaultHeightsAsync(vault);
				await x.UpdatePoleVaultHeightsAsync(vault, Enumerable.Range(0, 20).Select(h => 4.00m + h * 0.10m));
			});
			await _client.Get("/api/results/trials?disciplineId=" + vault);
			// One slot per bar height. Row 0 clears 4.00 ("o") and 4.10 ("xo"), then fails 4.20,
			// so its best is 4.10.
			await _client.Put("/api/results/trials", new { resultId = (int)rows[0]["id"], trials = new[] { "o", "xo", "xxx" }.Concat(Enumerable.Repeat("", 17)) });
			// Row 1 passes 4.00 ("-"), clears 4.10 and 4.20 ("xxo"), then fails 4.30, so its best
			// is 4.20.
			await _client.Put("/api/results/trials", new { resultId = (int)rows[1]["id"], trials = new[] { "-", "o", "xxo", "xxx" }.Concat(Enumerable.Repeat("", 16)) });

			Assert.Equal(4.10m, (decimal)await _client.Get("/api/results/find-best-pole-vault-trial?resultId=" + rows[0]["id"]));
			var best = await _client.Get($"/api/results/find-best-pole-vault-trials?resultIds=[{rows[0]["id"]},{rows[1]["id"]}]");
			Assert.Equal(new[] { 4.10m, 4.20m }, best.Select(x => (decimal)x["value"]));

			// Ranking from trials puts row 1 first and writes its bar height as bestResult.
			await _client.Post($"/api/results/assign-order?disciplineIds=[{vault}]&includeTrials=true");
			Assert.Equal(1, (int?)(await _api.ResultAsync(rows[1]))["order"]);
			Assert.Equal("4.20", (string)(await _api.ResultAsync(rows[1]))["bestResult"]);
		}

		[Fact]
		public async Task OrderAdvance_RanksThrowsOnTheFirstThreeTrials()
		{
			var shot = await _api.DisciplineAsync(ShotPut);
			var rows = await _api.RegisterAsync(shot, 2);
			await _client.Get("/api/results/trials?disciplineId=" + shot);
			// Row 0's 15.00 is its fourth trial; within the first three its best is 12.00.
			await _client.Put("/api/results/trials", new { resultId = (int)rows[0]["id"], trials = new[] { "12.00", "x", "x", "15.00", "", "" } });
			await _client.Put("/api/results/trials", new { resultId = (int)rows[1]["id"], trials = new[] { "13.00", "x", "x", "", "", "" } });

			// Order-advance counts only the first three trials, so row 1's 13.00 ranks above row
			// 0's 12.00 despite row 0's later 15.00.
			await _client.Post($"/api/results/assign-order-advance?disciplineIds=[{shot}]");

			var advance = await _client.Get("/api/results/order-advance?disciplineId=" + shot);
			Assert.Equal(2, (int?)advance.Single(x => (int)x["resultId"] == (int)rows[0]["id"])["orderAdvance"]);
			Assert.Equal(1, (int?)advance.Single(x => (int)x["resultId"] == (int)rows[1]["id"])["orderAdvance"]);
		}

		[Fact]
		public async Task PairParticipant_TakesTheRegisteredAthletesIdentity()
		{
			var run = await _api.DisciplineAsync(Run100m);
			var row = (await _api.RegisterAsync(run, 1))[0];
			// The participant behind the registered result row, taken from its first registration
			// member.
			var participantId = (int)row["registrationMembers"][0]["participantId"];
			var unregistered = (await _api.AthletesAsync(1))[0];
			// Only the athlete created with an external id is accepted for pairing; the one
			// without is refused with the message below.
			var registered = (await _api.AthletesAsync(1, externalId: 4711))[0];

			var refused = await _client.Fails("PUT", $"/api/results/statistics/pair?participantId={participantId}&athleteId={unregistered.Id}");
			Assert.Equal("Cannot pair with unregistered athlete!", refused);
			await _client.Put($"/api/results/statistics/pair?participantId={participantId}&athleteId={registered.Id}");

			var paired = await _api.ResultAsync(row);
			Assert.True((bool)paired["isRegistered"]);
			// After pairing, the result row carries the athlete's ean and is marked registered.
			Assert.Equal(registered.Ean, (long)paired["ean"]);
		}

		[Fact]
		public async Task AssignOrder_MarksQualifiersByTheRunSettings()
		{
			// A heat (phaseOrder "1") feeding a final that starts later.
			var heat = await _api.DisciplineAsync(Run100m, Heat, phaseOrder: "1");
			var final = await _api.DisciplineAsync(Run100m, Final, hour: 15);
			var rows = await _api.RegisterAsync(heat, 3);
			await _api.UpdateAsync(rows[0], new { bestResult = "10.9" });
			await _api.UpdateAsync(rows[1], new { bestResult = "10.7" });
			await _api.UpdateAsync(rows[2], new { bestResult = "11.2" });
			// The rule comes after the results, so only the ResultsOrderAssigned handler can mark them.
			var settings = await _client.Get($"/api/qualification-settings/definitions/run?disciplineClassId={Run100m}&categoryClassId={Men}&phaseClassId={Heat}");
			// Definition: order 1, at most 2 athletes, advancing to the final.
			await _client.Post("/api/qualification-settings/definitions/run/" + settings["id"], new { order = 1, maximumAthletes = 2, advanceDisciplineId = final });

			await _client.Post($"/api/results/assign-order?disciplineIds=[{heat}]&includeTrials=false");

			// The two fastest qualify: 10.7 gets "Q" and 10.9 gets "q"; 11.2 gets no mark.
			Assert.Equal(new[] { "q", "Q", null }, await Task.WhenAll(rows.Select(async x => (string)(await _api.ResultAsync(x))["qualify"])));
			// Marking qualifiers does not register anyone into the final.
			Assert.Empty(await _client.ResultsAsync(final));
		}

		[Fact]
		public async Task QualificationDefinitions_AreCreatedReadUpdatedAndDeleted()
		{
			var query = $"?disciplineClassId={LongJump}&categoryClassId={Men}&phaseClassId=7";
			// A settings record with an id and no definitions comes back before any is added;
			// definitions are posted under that id.
			var technical = await _client.Get("/api/qualification-settings/definitions/technical" + query);
			Assert.Empty(technical["definitions"]);
			// The comma in "7,45" comes back as "7.45".
			var created = await _client.Post("/api/qualification-settings/definitions/technical/" + technical["id"], new { performance = "7,45", maximumAthletes = 12, advanceDisciplineId = 5 });
			Assert.Equal("7.45", (string)created["performance"]);
			await _client.Put("/api/qualification-settings/definitions/technical", new { id = created["id"], performance = "7.60", maximumAthletes = 8, advanceDisciplineId = 5 });
			var definition = (await _client.Get("/api/qualification-settings/definitions/technical" + query))["definitions"].Single();
			Assert.Equal(("7.60", 8), ((string)definition["performance"], (int)definition["maximumAthletes"]));

			var run = await _client.Get($"/api/qualification-settings/definitions/run?disciplineClassId={Run100m}&categoryClassId={Men}&phaseClassId={Heat}");
			var runDefinition = await _client.Post("/api/qualification-settings/definitions/run/" + run["id"], new { order = 2, maximumAthletes = 8, advanceDisciplineId = 5 });
			await _client.Put("/api/qualification-settings/definitions/run", new { id = runDefinition["id"], order = 3, maximumAthletes = 6, advanceDisciplineId = 5 });
			Assert.Equal(3, (int)(await _client.Get($"/api/qualification-settings/definitions/run?disciplineClassId={Run100m}&categoryClassId={Men}&phaseClassId={Heat}"))["definitions"].Single()["order"]);

			// Deleting uses only the definition id, without the technical or run segment.
			await _client.Delete("/api/qualification-settings/definitions/" + created["id"]);
			Assert.Empty((await _client.Get("/api/qualification-settings/definitions/technical" + query))["definitions"]);
		}

		[Fact]
		public async Task TotalScoreStatus_SumsCupPointsPerClub()
		{
			var cup = await _api.DisciplineAsync(RadioCup);
			var first = await _api.RegisterAsync(cup, 2);
			// RegisterAsync returns every row in the discipline, so Except with a deep JSON
			// comparison isolates the one new row.
			var second = (await _api.RegisterAsync(cup, 1, await _api.AthletesAsync(1))).Except(first, new JTokenEqualityComparer()).Single();
			await _api.UpdateAsync(first[0], new { bestResult = "100" });
			await _api.UpdateAsync(first[1], new { bestResult = "50" });
			await _api.UpdateAsync(second, new { bestResult = "120" });

			var status = await _client.Get("/api/results/total-score-status?days=[1]");

			// The first two athletes share a club: 100 + 50 = 150 ranks 1 over the other club's
			// 120.
			Assert.Equal(new[] { ((string)first[0]["clubAbbreviation"], 150m, 1), ((string)second["clubAbbreviation"], 120m, 2) },
				status.Select(x => ((string)x["clubAbbreviation"], (decimal)x["score"], (int)x["order"])));
		}

		[Fact]
		public async Task Statistics_CountOfficialPlacesWinnersAndStarts()
		{
			var run = await _api.DisciplineAsync(Run100m);
			var rows = await _api.RegisterAsync(run, 3);
			await _api.UpdateAsync(rows[0], new { bestResult = "10.9" });
			await _api.UpdateAsync(rows[1], new { bestResult = "10.7" });
			// resultType 2 with no time.
			await _api.UpdateAsync(rows[2], new { resultType = 2 });
			await _client.Post($"/api/results/assign-order?disciplineIds=[{run}]&includeTrials=false");
			await _api.OfficialResultsAsync(run);

			var counts = (await _client.Get("/api/results/order-counts?maxOrder=3")).Single();
			// One first place, one second, no third; the row with resultType 2 takes no place.
			Assert.Equal(new[] { 1, 1, 0 }, counts["orderCounts"].ToObject<int[]>());
			var winners = (await _client.Get("/api/statistical/vinners")).Single();
			// Winners list the faster 10.7 before 10.9.
			Assert.Equal(new[] { rows[1]["ean"], rows[0]["ean"] }.Select(x => (long)x), winners["results"].Select(x => (long)x["ean"]));
			var overview = await _client.Get("/api/statistical/overview");
			Assert.Equal(3, (int)overview["participantsCount"]["males"]);
			// Three participants but two starts: the row with resultType 2 is not counted as a
			// start.
			Assert.Equal(2, (int)overview["startsCount"]["males"]);
			Assert.Equal(1, (int)overview["disciplinesCount"]["males"]);
		}
	}
}
