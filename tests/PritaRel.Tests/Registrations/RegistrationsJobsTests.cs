/*
 * Exercises the club, athlete, registration, participant and relay routes over HTTP, with four
 * test classes that each hold their own TestApp. The RegistrationsApi helpers make the active race
 * when it is first needed, then create clubs, athletes and disciplines and read registrations back
 * through the grid route. Api's Q, RegisterAsync and Fails build array query values, register
 * athletes and return the text of a refusal. Within a class every test sees what earlier tests
 * stored, so each registration test uses a club abbreviation of its own.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using static PritaRel.Tests.Api;

namespace PritaRel.Tests.Registrations
{
	// Class ids of the catalogues in Content/*.cs-CZ.json: disciplines 3 = 100 m (straight), 50 = 200 m (curved),
	// 20 = 4 x 100 m relay, 42 = long jump; categories 1 = men, 2 = women, 11 = mixed; phases 0 = none, 1 = run.

	/// <summary>
	/// Clubs and athletes. Deleting the unregistered ones empties the club list, so they have a program of their own.
	/// </summary>
	public class ClubsAndAthletesTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public ClubsAndAthletesTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task ClubsAreListedFilteredCheckedAndCreated()
		{
			var sumava = await _app.CreateClubAsync("SUM", "TJ Šumava Klatovy");
			var praha = await _app.CreateClubAsync("ACP", "AC Praha");

			var all = await _app.Client.Get("/api/registrations/clubs");
			// The clubs were made out of alphabetical order, but the list comes back sorted by
			// abbreviation, ACP first.
			Assert.Equal(new[] { "ACP", "SUM" }, all.Select(x => (string)x["abbreviation"]));
			// The filter has a leading space and no diacritics, yet it finds TJ Šumava Klatovy and
			// nothing else.
			var filtered = await _app.Client.Get("/api/registrations/clubs?filterText=%20sumava");
			Assert.Equal(sumava, (int)filtered.Single()["id"]);
			Assert.Equal("AC Praha", (string)(await _app.Client.Get($"/api/registrations/club?clubId={praha}"))["title"]);

			// Spaces around the abbreviation are ignored here. Creating a club ignores case as
			// well: sum collides with SUM below.
			Assert.True((bool)await _app.Client.Get("/api/registrations/check-club?abbreviation=%20SUM%20"));
			Assert.False((bool)await _app.Client.Get("/api/registrations/check-club?abbreviation=XYZ"));
			Assert.Contains("already exists", await _app.Client.Fails("POST", "/api/registrations/club", new { Abbreviation = "sum", Title = "Other" }));

			// Used clubs are those of a participant; a club made for an athlete without one gets the next AK number.
			var discipline = await _app.CreateDisciplineAsync(3, 1, 1);
			await _app.Client.RegisterAsync(new[] { (int)(await _app.CreateAthleteAsync(praha, "Jan", "Mach", 1))["id"] }, discipline);
			// The two club titles that match no existing club become new clubs AK0001 and AK0002,
			// numbered in turn.
			await _app.Client.Post($"/api/registrations/unregistered?disciplineId={discipline}", new { FirstName = "Ota", LastName = "Král", Sex = 1, ClubTitle = "Nový klub" });
			await _app.Client.Post($"/api/registrations/unregistered?disciplineId={discipline}", new { FirstName = "Eva", LastName = "Malý", Sex = 1, ClubTitle = "Jiný klub" });
			var used = await _app.Client.Get("/api/registrations/clubs?used=true");
			// SUM has no participant, so it is left out; ACP counts through Mach's registration.
			Assert.Equal(new[] { "ACP", "AK0001", "AK0002" }, used.Select(x => (string)x["abbreviation"]));
		}

		[Fact]
		public async Task AthletesAreSearchedCreatedAndRemovedWithTheIndex()
		{
			var club = await _app.CreateClubAsync("SKB", "SK Brno");
			var jiri = await _app.CreateAthleteAsync(club, "Jiří", "Novák", 1);
			await _app.CreateAthleteAsync(club, "Jana", "Nováková", 2, 2002);
			await _app.CreateAthleteAsync(club, "Petr", "Dvořák", 1);
			// The creation answer already carries the club abbreviation and the ean that is used
			// below to discard Jiří.
			Assert.Equal("SKB", (string)jiri["clubAbbreviation"]);

			// novak without diacritics matches Novák and Nováková but not Dvořák, and Novák sorts
			// before Nováková.
			var found = await _app.Client.Get("/api/registrations/athletes?searchText=novak&take=10");
			Assert.Equal(new[] { "Novák", "Nováková" }, found["data"].Select(x => (string)x["lastName"]));
			var page = await _app.Client.Get("/api/registrations/athletes?searchText=NOVÁK&skip=1&take=1");
			// total counts every match (2), while data holds only the single item of the page
			// after skipping one.
			Assert.Equal(2, (int)page["total"]);
			Assert.Equal("Nováková", (string)page["data"].Single()["lastName"]);
			// discardEans drops Jiří by his ean, leaving Jana as the only one of the two matches.
			var discarded = await _app.Client.Get($"/api/registrations/athletes?searchText=novak&take=10&discardEans={Q(new[] { (long)jiri["ean"] })}");
			Assert.Equal("Jana", (string)discarded["data"].Single()["firstName"]);
			// Both words, separated by two spaces, must match, and only Jiří Novák does.
			Assert.Equal("Jiří", (string)(await _app.Client.Get("/api/registrations/athletes?searchText=novak%20%20jiri&take=10"))["data"].Single()["firstName"]);
			// A search text made only of a comma and spaces finds nothing: total 0.
			Assert.Equal(0, (int)(await _app.Client.Get("/api/registrations/athletes?searchText=%20,%20&take=10"))["total"]);
			// Filtering by club and sex without a search text gives the two men, sorted by last
			// name.
			var men = await _app.Client.Get($"/api/registrations/athletes?clubId={club}&sex=1&take=10");
			Assert.Equal(new[] { "Dvořák", "Novák" }, men["data"].Select(x => (string)x["lastName"]));

			// None of the athletes made in this test is registered. Afterwards the club list is
			// empty and the search finds nothing.
			await _app.Client.Delete("/api/athletes/unregistered");
			Assert.Empty(await _app.Client.Get("/api/registrations/clubs"));
			Assert.Equal(0, (int)(await _app.Client.Get("/api/registrations/athletes?searchText=novak&take=10"))["total"]);
		}
	}

	/// <summary>
	/// Registrations of athletes to disciplines.
	/// </summary>
	public class RegistrationsTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public RegistrationsTests(TestApp app)
		{
			_app = app;
		}

		/// <summary>
		/// Makes a club with the given abbreviation (title "Club " plus it) and one athlete of the
		/// given sex per last name, each with first name Athlete. Answers their ids in the order of
		/// the names.
		/// </summary>
		private async Task<int[]> AthletesAsync(string club, int sex, params string[] lastNames)
		{
			var clubId = await _app.CreateClubAsync(club, "Club " + club);
			var ids = new int[lastNames.Length];
			for (var i = 0; i < lastNames.Length; i++)
				ids[i] = (int)(await _app.CreateAthleteAsync(clubId, "Athlete", lastNames[i], sex))["id"];
			return ids;
		}

		[Fact]
		public async Task AthletesAndAnUnlistedOneAreRegisteredAndListed()
		{
			// A 100 m men's run and a men's long jump without a phase. Registering the two
			// athletes in both gives four registrations, and the unlisted one makes a fifth.
			var run = await _app.CreateDisciplineAsync(3, 1, 1);
			var jump = await _app.CreateDisciplineAsync(42, 1, 0);
			await _app.Client.RegisterAsync(await AthletesAsync("REG", 1, "Beran", "Adam"), run, jump);
			await _app.Client.Post($"/api/registrations/unregistered?disciplineId={run}", new { FirstName = "Ota", LastName = "Cejka", Sex = 1, Bib = 7, ClubTitle = "Nový" });

			var registrations = await _app.Registrations(run, jump);
			Assert.Equal(5, registrations.Count);
			Assert.Equal(new[] { "Adam", "Beran", "Cejka" }, registrations.Where(x => (int)x["disciplineId"] == run).Select(x => (string)x["lastName"]).OrderBy(x => x));
			Assert.Equal(7, (int)registrations.Single(x => (string)x["lastName"] == "Cejka")["bib"]);
			// The five registrations of the two disciplines carry two distinct groupOrder values.
			Assert.Equal(2, registrations.Select(x => (int)x["groupOrder"]).Distinct().Count());
			var searched = await _app.Client.Get($"/api/registrations/v2?disciplineIds={Q(new[] { run })}&searchText=cejka");
			Assert.Single(searched["data"]);

			// Bib 7 already belongs to Cejka in the same discipline, so this registration is
			// refused, and the club title it named is not created.
			Assert.Contains("already exists", await _app.Client.Fails("POST", $"/api/registrations/unregistered?disciplineId={run}",
				new { FirstName = "Eva", LastName = "Dvorak", Sex = 1, Bib = 7, ClubTitle = "Jiný" }));
			Assert.DoesNotContain("Jiný", (await _app.Client.Get("/api/registrations/clubs")).Select(x => (string)x["title"]));
		}

		[Fact]
		public async Task UpdateOfTheHandicapResavesTheResult()
		{
			var run = await _app.CreateDisciplineAsync(3, 1, 1, handicap: true);
			await _app.Client.RegisterAsync(await AthletesAsync("HAN", 1, "Hora"), run);
			var result = (JObject)(await _app.Client.ResultsAsync(run)).Single();
			result["bestResult"] = "12.50";
			await _app.Client.Put("/api/results/v3", result);

			var registration = (await _app.Registrations(run)).Single();
			registration["handicap"] = "1.5";
			// Written with a decimal comma; it comes back as 12.10.
			registration["seasonBest"] = "12,10";
			registration["track"] = 4;
			await _app.Client.Put("/api/registrations/v2", registration);

			var updated = (await _app.Registrations(run)).Single();
			Assert.Equal("12.10", (string)updated["seasonBest"]);
			Assert.Equal(4, (int)updated["track"]);
			// Net result 11.0 = best 12.50 less handicap 1.5, so saving the registration
			// recomputed the stored result.
			Assert.Equal("11.0", (string)(await _app.Client.Get($"/api/results/{result["id"]}"))["netResult"]);
		}

		[Fact]
		public async Task RegistrationsAreDeletedOneAndSeveral()
		{
			var run = await _app.CreateDisciplineAsync(3, 2, 1);
			await _app.Client.RegisterAsync(await AthletesAsync("DEL", 2, "Ada", "Bea", "Cyp"), run);
			var ids = (await _app.Registrations(run)).Select(x => (int)x["id"]).ToArray();

			// One registration is deleted by id in the route, then the other two together in one
			// request whose body lists their ids.
			await _app.Client.Delete($"/api/registrations/{ids[0]}");
			Assert.Equal(2, (await _app.Registrations(run)).Count);
			await _app.Client.Delete("/api/registrations", new[] { new { Id = ids[1] }, new { Id = ids[2] } });
			Assert.Empty(await _app.Registrations(run));
		}

		[Fact]
		public async Task RegistrationsAreCopiedAndMovedWithAHubMessage()
		{
			// The copy target is a 200 m for men, the move target a second 100 m men's run (phase
			// order 2), and women a 100 m whose category differs in sex.
			var source = await _app.CreateDisciplineAsync(3, 1, 1);
			var copyTarget = await _app.CreateDisciplineAsync(50, 1, 1);
			var moveTarget = await _app.CreateDisciplineAsync(3, 1, 1, "2");
			var women = await _app.CreateDisciplineAsync(3, 2, 1);
			await _app.Client.RegisterAsync(await AthletesAsync("COP", 1, "Kos", "Lis"), source);
			var ids = (await _app.Registrations(source)).Select(x => (int)x["id"]).ToArray();

			var copied = await _app.HubMessageAsync("RegistrationsCopied",
				() => _app.Client.Get($"/api/registrations/copy-to-discipline?registrationIds={Q(ids)}&targetDisciplineId={copyTarget}"));
			// Copying leaves both registrations in the source and adds two to the target; the hub
			// message names the target.
			Assert.Equal(copyTarget, (int)copied["targetDisciplineId"]);
			Assert.Equal(2, (await _app.Registrations(source)).Count);
			Assert.Equal(2, (await _app.Registrations(copyTarget)).Count);

			var moved = await _app.HubMessageAsync("RegistrationsMoved",
				() => _app.Client.Get($"/api/registrations/move-to-discipline?registrationIds={Q(new[] { ids[0] })}&targetDisciplineId={moveTarget}"));
			Assert.Equal(new[] { ids[0] }, moved["registrationIds"].Select(x => (int)x));
			// Moving takes the registration itself, so the target lists it under the same id.
			Assert.Equal(ids[0], (int)(await _app.Registrations(moveTarget)).Single()["id"]);

			// Copying men into the women's discipline is refused with a message that mentions sex.
			Assert.Contains("sex", await _app.Client.Fails("GET", $"/api/registrations/copy-to-discipline?registrationIds={Q(ids)}&targetDisciplineId={women}"));
		}

		[Fact]
		public async Task RegistrationsAreDeployedIntoTracksInTheSettingsOrder()
		{
			// Straight lanes 1..3 ranked 2, 3, 1; curved lanes 1..4 ranked 4, 3, 1, 2.
			await SetTracksAsync(0, 2, 3, 1);
			await SetTracksAsync(1, 4, 3, 1, 2);
			var straight = await _app.CreateDisciplineAsync(3, 1, 1);
			var curved = await _app.CreateDisciplineAsync(50, 1, 1);
			var jump = await _app.CreateDisciplineAsync(42, 1, 0);
			await _app.Client.RegisterAsync(await AthletesAsync("TRK", 1, "Slow", "Fast", "Mid"), straight, curved, jump);
			foreach (var registration in await _app.Registrations(straight, curved, jump))
			{
				var lastName = (string)registration["lastName"];
				// Slow gets no season best, Fast 11.00 and Mid 12.00; each registration is saved
				// by its own request.
				registration["seasonBest"] = lastName == "Fast" ? "11.00" : lastName == "Mid" ? "12.00" : null;
				await _app.Client.Put("/api/registrations/v2", registration);
			}

			await _app.Client.Post("/api/registrations/deploy-into-tracks", new[] { straight, curved, jump });

			string Order(JArray registrations) => string.Join(",", registrations.OrderBy(x => (int)x["track"]).Select(x => $"{x["track"]}:{x["lastName"]}"));
			// Straight rank 1 is lane 3, rank 2 lane 1 and rank 3 lane 2. By season best, Fast
			// (11.00), Mid (12.00) and then Slow (none) take ranks 1 to 3, which gives lanes 3, 1
			// and 2.
			Assert.Equal("1:Mid,2:Slow,3:Fast", Order(await _app.Registrations(straight)));
			// Curved ranks 1 to 3 are lanes 3, 4 and 2, so Fast gets 3, Mid 4 and Slow 2; lane 1
			// (rank 4) stays empty.
			Assert.Equal("2:Slow,3:Fast,4:Mid", Order(await _app.Registrations(curved)));
			// Technical disciplines: those without a season best first, then by season best.
			Assert.Equal("1:Slow,2:Fast,3:Mid", Order(await _app.Registrations(jump)));
		}

		/// <summary>
		/// Sets the track count of a type (0 straight and 1 curved, as the tests use them). Then
		/// gives each track the rank orders[trackNumber - 1], with track numbers counting from 1.
		/// </summary>
		private async Task SetTracksAsync(int trackType, params int[] orders)
		{
			await _app.Client.CallAsync("POST", $"/api/settings/application/change-track-count?newCount={orders.Length}&trackType={trackType}", status: System.Net.HttpStatusCode.NoContent);
			foreach (var track in (await _app.Client.Get($"/api/settings/application/tracks?trackType={trackType}"))["data"])
			{
				track["order"] = orders[(int)track["trackNumber"] - 1];
				await _app.Client.Put("/api/settings/application/tracks", track);
			}
		}

		[Fact]
		public async Task DisciplineIsSplitIntoHeats()
		{
			// With two straight tracks the five runners split as 2, 2 and 1: the discipline keeps
			// two, and two new heats are made.
			await _app.Client.CallAsync("POST", "/api/settings/application/change-track-count?newCount=2&trackType=0", status: System.Net.HttpStatusCode.NoContent);
			var run = await _app.CreateDisciplineAsync(3, 2, 1);
			var jump = await _app.CreateDisciplineAsync(42, 2, 0);
			await _app.Client.RegisterAsync(await AthletesAsync("SPL", 2, "A1", "A2", "A3", "A4", "A5"), run, jump);

			// Only the run can be split; the long jump is refused both by can-split and by the
			// split itself.
			Assert.True((bool)await _app.Client.Get($"/api/registrations/can-split-discipline?disciplineId={run}"));
			Assert.False((bool)await _app.Client.Get($"/api/registrations/can-split-discipline?disciplineId={jump}"));
			var heats = (await _app.Client.Put($"/api/registrations/split-discipline?disciplineId={run}")).Select(x => (int)x).ToArray();

			Assert.Equal(2, heats.Length);
			Assert.Equal(new[] { 2, 2, 1 }, new[] { (await _app.Registrations(run)).Count, (await _app.Registrations(heats[0])).Count, (await _app.Registrations(heats[1])).Count });
			Assert.Contains("Only Run", await _app.Client.Fails("PUT", $"/api/registrations/split-discipline?disciplineId={jump}"));
		}

		[Fact]
		public async Task RegistrationsAreSetOutOfCompetition()
		{
			var run = await _app.CreateDisciplineAsync(50, 2, 1);
			await _app.Client.RegisterAsync(await AthletesAsync("OOC", 2, "Out", "In"), run);
			var outId = (int)(await _app.Registrations(run)).Single(x => (string)x["lastName"] == "Out")["id"];

			// Only the one id is flagged, so In stays in competition.
			await _app.Client.Put($"/api/registrations/set-out-of-competition?registrationIds={Q(new[] { outId })}&value=true");

			Assert.Equal(new[] { "Out" }, (await _app.Registrations(run)).Where(x => (bool)x["outOfCompetition"]).Select(x => (string)x["lastName"]));
		}
	}

	/// <summary>
	/// Participants and bibs.
	/// </summary>
	public class ParticipantsTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public ParticipantsTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task BibsAreGeneratedAndParticipantsUpdatedAndDeleted()
		{
			// Category 11 is mixed, so men and women register together; club BBB is made before
			// AAA.
			var run = await _app.CreateDisciplineAsync(3, 11, 1);
			var bbb = await _app.CreateClubAsync("BBB", "Club B");
			var aaa = await _app.CreateClubAsync("AAA", "Club A");
			var ids = new[]
			{
				(int)(await _app.CreateAthleteAsync(bbb, "Jan", "Zeman", 1))["id"],
				(int)(await _app.CreateAthleteAsync(aaa, "Eva", "Vrba", 2))["id"],
				(int)(await _app.CreateAthleteAsync(aaa, "Petr", "Zika", 1))["id"],
				(int)(await _app.CreateAthleteAsync(aaa, "Ivo", "Adam", 1))["id"]
			};
			await _app.Client.RegisterAsync(ids, run);

			// By club, then sex, then name.
			await _app.Client.Post("/api/registrations/generate-bibs", new { GenerateBibsOrdering = 2, RangeFrom = 10, RangeTo = 20 });
			JToken ByName(JArray registrations, string lastName) => registrations.Single(x => (string)x["lastName"] == lastName);
			var registrations = await _app.Registrations(run);
			// AAA sorts before BBB even though it was made later. Within AAA the men Adam and Zika
			// (by name) come before the woman Vrba. So the bibs run Adam 10, Zika 11, Vrba 12,
			// Zeman 13.
			Assert.Equal("Adam,Zika,Vrba,Zeman", string.Join(",", registrations.OrderBy(x => (int)x["bib"]).Select(x => (string)x["lastName"])));
			Assert.Equal(10, (int)ByName(registrations, "Adam")["bib"]);
			// check-bib answers whether a bib is taken: 13 belongs to Zeman, 14 is unused.
			Assert.True((bool)await _app.Client.Get("/api/registrations/check-bib?bib=13"));
			Assert.False((bool)await _app.Client.Get("/api/registrations/check-bib?bib=14"));

			var adam = (int)ByName(registrations, "Adam")["participantId"];
			// Changes the bib and names and gives club AAA the title Atletika A. The athlete
			// search below shows the new last name too.
			await _app.Client.Put($"/api/registrations/participant/v2/{adam}", new { Bib = 30, FirstName = "Ivan", LastName = "Adámek", Country = "SVK", ClubAbbreviation = "AAA", ClubTitle = "Atletika A" });
			// Bib 11 already belongs to Zika, so this update is refused.
			Assert.Contains("already exists", await _app.Client.Fails("PUT", $"/api/registrations/participant/v2/{adam}",
				new { Bib = 11, FirstName = "Ivan", LastName = "Adámek", ClubAbbreviation = "AAA" }));
			registrations = await _app.Registrations(run);
			Assert.Equal(30, (int)ByName(registrations, "Adámek")["bib"]);
			Assert.Equal("Atletika A", (string)ByName(registrations, "Adámek")["clubTitle"]);
			Assert.Equal("Adámek", (string)(await _app.Client.Get($"/api/registrations/athletes?clubId={aaa}&take=10"))["data"].First()["lastName"]);

			// The participant goes with the registrations; the athlete turns female.
			await _app.Client.Put($"/api/registrations/participant/change-athlete-sex/{ByName(registrations, "Zika")["participantId"]}");
			// Zika, created as a man (1), now has sex 2.
			Assert.Equal(2, (int)(await _app.Client.Get($"/api/registrations/athletes?clubId={aaa}&take=10"))["data"].Single(x => (string)x["lastName"] == "Zika")["sex"]);
			await _app.Client.Delete($"/api/registrations/participant?registrationId={ByName(registrations, "Zeman")["id"]}");
			// Zeman's participant is deleted through his registration id. Zika no longer appears
			// either after the sex change, which leaves Adámek and Vrba.
			Assert.Equal(new[] { "Adámek", "Vrba" }, (await _app.Registrations(run)).Select(x => (string)x["lastName"]).OrderBy(x => x));
		}
	}

	/// <summary>
	/// Relay teams.
	/// </summary>
	public class RelaysTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public RelaysTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task RelayTeamsAreBuiltAndLabelled()
		{
			// A 4 x 100 m relay for men, and a 100 m run that is used at the end to show a
			// non-relay discipline refusing teams.
			var relay = await _app.CreateDisciplineAsync(20, 1, 0);
			var single = await _app.CreateDisciplineAsync(3, 1, 1);
			var club = await _app.CreateClubAsync("REL", "Relay club");
			var athletes = new int[5];
			for (var i = 0; i < athletes.Length; i++)
				athletes[i] = (int)(await _app.CreateAthleteAsync(club, "Runner", "R" + i, 1))["id"];

			// The first three runners form one team; the fourth is then added to it, taking order
			// 4 after R0 to R2.
			await _app.Client.Post($"/api/registrations/relays/{relay}", athletes.Take(3));
			var team = (await _app.Client.Get($"/api/registrations/relays/{relay}")).Single();
			var teamId = (int)team["registrationId"];
			await _app.Client.Post($"/api/registrations/relays/members/{teamId}", new[] { athletes[3] });
			var members = (await _app.Client.Get($"/api/registrations/relays/{relay}")).Single()["relayMembers"];
			Assert.Equal("R0,R1,R2,R3", string.Join(",", members.OrderBy(x => (int)x["order"]).Select(x => (string)x["lastName"])));
			int Member(JToken teamMembers, string lastName) => (int)teamMembers.Single(x => (string)x["lastName"] == lastName)["participantId"];

			// R3 moved to order 1 leads its team, R1 leaves into a new team of its own, and R2 is
			// removed. That leaves the teams R3,R0 and R1.
			await _app.Client.Put($"/api/registrations/relays/members/move/{teamId}?order=1", new { RegistrationId = teamId, ParticipantId = Member(members, "R3") });
			await _app.Client.Post("/api/registrations/relays/from-member", new { RegistrationId = teamId, ParticipantId = Member(members, "R1") });
			await _app.Client.Delete("/api/registrations/relays/members", new { RegistrationId = teamId, ParticipantId = Member(members, "R2") });
			var teams = await _app.Client.Get($"/api/registrations/relays/{relay}");
			string Team(JToken t) => string.Join(",", t["relayMembers"].OrderBy(x => (int)x["order"]).Select(x => (string)x["lastName"]));
			Assert.Equal(new[] { "R1", "R3,R0" }, teams.Select(Team).OrderBy(x => x));
			var secondId = (int)teams.Single(x => Team(x) == "R1")["registrationId"];

			// With no label set yet, all eight letters A to H are free. After the first team takes
			// b, stored as B, the second team no longer sees B, and setting B there is refused.
			Assert.Equal("ABCDEFGH", string.Concat(await _app.Client.Get($"/api/registrations/relays/unused-relay-team-labels?registrationId={teamId}")));
			await _app.Client.Put($"/api/registrations/relays/relay-team-labels?registrationId={teamId}&label=b");
			Assert.Equal("ACDEFGH", string.Concat(await _app.Client.Get($"/api/registrations/relays/unused-relay-team-labels?registrationId={secondId}")));
			Assert.Contains("already used", await _app.Client.Fails("PUT", $"/api/registrations/relays/relay-team-labels?registrationId={secondId}&label=B"));
			Assert.Equal("B", (string)(await _app.Client.Get($"/api/registrations/relays/{relay}")).Single(x => (int)x["registrationId"] == teamId)["teamLabel"]);

			// Teams can only be posted to a relay discipline; the 100 m refuses them.
			Assert.Contains("non relay", await _app.Client.Fails("POST", $"/api/registrations/relays/{single}", new[] { athletes[4] }));
		}
	}
}
