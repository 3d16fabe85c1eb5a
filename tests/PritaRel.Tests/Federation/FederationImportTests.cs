/*
 * Runs each federation import of IImportDataService against the replacement held by the shared
 * FederationApp fixture. The local database is then read back through Db or Registrations, and the
 * race through the program's HTTP API. Tests that need other federation data first call
 * RestartFederation with a change to the sample JSON. The active race is shared state, so each
 * registration test first activates its own race. Imports write into the one local database the
 * fixture has already filled with season 2026 races, athletes and race 1001's registrations.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using Xunit;

namespace PritaRel.Tests.Federation
{
	/// <summary>
	/// The licensed downloads from the federation (load-races, -athletes, -registrations, cup registrations,
	/// import-statistic-results), through their service behind the licence check, against the replacement.
	/// Each test makes its own race active and starts the replacement on the data it needs.
	/// </summary>
	public class FederationImportTests : IClassFixture<FederationApp>
	{
		private readonly FederationApp _fixture;

		public FederationImportTests(FederationApp fixture)
		{
			_fixture = fixture;
		}

		[Fact]
		public async Task LoadRacesUpdatesRacesOfTheSeasonInPlaceAndLoadsHurdles()
		{
			// Renames federation race 1003 so the import has a change to carry into the existing
			// local race.
			_fixture.RestartFederation(data => data["races"].Single(x => (int)x["id"] == 1003)["title"] = "Renamed Indoor Meeting");

			await Api.Service<IImportDataService>(x => x.ImportRacesAsync());

			var races = await _fixture.Db(x => x.GetQueryable<Race>());
			// The fixture already imported these races once, so still having exactly three
			// external ids shows they were updated in place rather than added again.
			Assert.Equal(new int?[] { 1001, 1002, 1003 }, races.Select(x => x.ExternalDatabaseId).OrderBy(x => x));
			Assert.Equal("Renamed Indoor Meeting", races.Single(x => x.ExternalDatabaseId == 1003).Title);
			var hurdles = await _fixture.Db(x => x.GetQueryable<Hurdle>());
			Assert.Equal(3, hurdles.Length);
			Assert.Equal(838, hurdles.Single(x => x.CategoryClassId == 2 && x.DisciplineClassId == 16).Height);
		}

		[Fact]
		public async Task LoadAthletesKeepsOneAthletePerFederationAthleteWithItsClub()
		{
			// Imported by the fixture; this second load asks athletes/update-required and changes nothing.
			await Api.Service<IImportDataService>(x => x.ImportAthletesAsync());

			// Only athletes carrying a federation id are counted, which leaves out athletes
			// created locally.
			var athletes = await _fixture.Db(x => x.GetQueryable<Athlete>(a => a.ExternalDatabaseId != null, q => q.Include(a => a.Club)));
			Assert.Equal(6, athletes.Length);
			var david = athletes.Single(x => x.ExternalDatabaseId == 2004);
			Assert.Equal(("ACSAM", 102), (david.Club.Abbreviation, david.ClubNumberHost));
			Assert.Equal("TJEXA", athletes.Single(x => x.Ean == 9990000000059).Club.Abbreviation);
			// The last name is URL-escaped. The hit is registered because the fixture imported
			// race 1001's registrations.
			var found = await _fixture.App.Client.Get($"/api/registrations/athletes?searchText={System.Uri.EscapeDataString(david.LastName)}&onlyRegistered=true&take=10");
			Assert.True((bool)found["data"].First()["isRegistered"]);
		}

		[Fact]
		public async Task LoadRegistrationsImportsListedUnlistedScheduleAndSeasonBests()
		{
			// Race 1001 is activated again because another test may have made a different race
			// active.
			var raceId = await _fixture.Activate(1001);

			// The result is turned into a JObject so that all three counts are compared in one
			// assertion.
			var result = JObject.FromObject(await Api.Service<IImportDataService, RaceImportResult>(x => x.ImportCommonRegistrationsAsync()));

			Assert.Equal(new JObject { ["DisciplinesCount"] = 4, ["RegistrationsCount"] = 6, ["ParticipantsCount"] = 7 }, result);
			var registrations = await _fixture.Registrations(raceId);
			var relay = registrations.Single(x => x.Discipline.DisciplineClassId == 20);
			// Relay legs are ordered by Order, and a participant without a federation id would
			// show as 0.
			Assert.Equal(new[] { 2001, 2002, 2003, 2004 }, relay.RegistrationParticipants.OrderBy(x => x.Order).Select(x => x.Participant.ExternalDatabaseId ?? 0));
			// The unlisted guest is registered but marked out of competition.
			Assert.Contains(registrations, x => x.RegistrationParticipants.First().Participant.LastName == "Guest" && x.OutOfCompetition);
			// Boris has no bests in his registration; the season-best refresh at the end fills them.
			Assert.Equal("11.02/10.94", FederationApp.Bests(registrations, 9990000000028, 3));
			var highJump = (await _fixture.Db(x => x.GetQueryable<Discipline>(d => d.RaceId == raceId && d.DisciplineClassId == 40))).Single();
			// The high jump (discipline class 40) is scheduled on day 2 with its start in hour 10.
			Assert.Equal((2, 10), (highJump.Day, highJump.Start.Hour));
		}

		[Fact]
		public async Task LoadRadioCupRegistrationsRegistersPupilsIntoTheCupDisciplines()
		{
			var raceId = await _fixture.Activate(1002);

			var result = await Api.Service<IImportDataService, RaceImportResult>(x => x.ImportRadioCupRegistrationsAsync());

			// A cup discipline per category (U14 boys, girls), each decomposed into 4 disciplines.
			Assert.Equal(10, result.DisciplinesCount);
			var hugo = (await _fixture.Registrations(raceId)).Where(x => x.RegistrationParticipants.First().Participant.FirstName == "Hugo").ToArray();
			var cup = hugo.Single(x => x.Discipline.DisciplineClassId == GlobalConstants.RadioCupDisciplineClassId).Discipline;
			// Hugo's sub-disciplines are found through MasterDisciplineId pointing at his cup
			// discipline.
			Assert.Equal(new[] { 3, 42 }, hugo.Where(x => x.Discipline.MasterDisciplineId == cup.Id).Select(x => x.Discipline.DisciplineClassId).OrderBy(x => x));
		}

		[Fact]
		public async Task LoadIntermediateSchoolCupRegistrationsRegistersPupilsIntoTheCupDisciplines()
		{
			// Adds two unlisted rows for race 1003, one pupil in classes 3 and 42, category class
			// 6, bib 301.
			_fixture.RestartFederation(data => data["unlistedRegistrations"]["1003"] = JArray.FromObject(new[] { 3, 42 }.Select(x => new
			{
				disciplineClassId = x, categoryClassId = 6, bib = 301, firstName = "Jana", lastName = "Student", sex = "F", club = "AC Sample"
			})));

			var raceId = await _fixture.Activate(1003);

			var result = await Api.Service<IImportDataService, RaceImportResult>(x => x.ImportIntermediateSchoolCupRegistrationsAsync());

			// One cup discipline plus its 4 decomposed disciplines gives 5.
			Assert.Equal(5, result.DisciplinesCount);
			var jana = await _fixture.Registrations(raceId);
			var cup = jana.Single(x => x.Discipline.DisciplineClassId == GlobalConstants.IntermediateSchoolCupDisciplineClassId).Discipline;
			// The cup discipline takes its category class from the imported rows.
			Assert.Equal(6, cup.CategoryClassId);
			Assert.Equal(new[] { 3, 42 }, jana.Where(x => x.Discipline.MasterDisciplineId == cup.Id).Select(x => x.Discipline.DisciplineClassId).OrderBy(x => x));
		}

		[Fact]
		public async Task ImportStatisticResultsLoadsResultsAndMarksTheRaceStatistic()
		{
			// The federation's statistic results of race 1001, for race 1003 (whose disciplines have none of its athletes).
			_fixture.RestartFederation(data =>
			{
				// The clone leaves race 1001's entry unchanged in the data file.
				var results = data["statisticResults"]["1001"].DeepClone();
				// The copied payload is relabelled so it names race 1003.
				results["externalDatabaseId"] = 1003;
				data["statisticResults"]["1003"] = results;
			});

			var raceId = await _fixture.Activate(1003);

			await Api.Service<IImportDataService, RaceImportResult>(x => x.ImportStatisticResultsAsync());

			var race = await _fixture.App.Client.Get($"/api/races/{raceId}");
			// After the import the race is flagged as statistic, with the processed-by text and
			// the certified camera value set.
			Assert.Equal((true, "Federation statistics", 11), ((bool)race["isStatistic"], (string)race["resultsProcessedBy"], (int)race["certifiedCamera"]));
			// Only the class 3 disciplines of category class 1 are checked.
			var sprint = (await _fixture.Registrations(raceId)).Where(x => x.Discipline.DisciplineClassId == 3 && x.Discipline.CategoryClassId == 1);
			// 10.79 s and 10.98 s, kept in milliseconds.
			Assert.Equal(new[] { (2001, 10790m), (2002, 10980m) },
				sprint.Select(x => (x.RegistrationParticipants.Single().Participant.ExternalDatabaseId ?? 0, x.Result.BestResult ?? 0)).OrderBy(x => x.Item1));
		}
	}
}
