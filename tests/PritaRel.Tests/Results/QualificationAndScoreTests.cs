/*
 * Tests qualification marks and advancement, score resolvers and team totals by resolving the
 * program's services from Manager.Container inside short-lived Autofac lifetime scopes. Most tests
 * create a new active race, build Discipline graphs of registrations, participants, results and
 * trials in memory, and save them through IUserEntityRepository. They then call the service under
 * test in a new scope and read the outcome back through the repository. The resolver tests skip
 * the database and feed hand-built inputs to resolvers picked by ScoreResolverType, then read the
 * Score written on each result. Each InScope call disposes its scope, so later steps use earlier
 * objects only for their Ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using Microsoft.EntityFrameworkCore;
using PritaRel.Application.Score;
using PritaRel.Application.Score.Models;
using PritaRel.Application.ScoreTeams;
using PritaRel.Application.Services.QualificationService;
using PritaRel.Application.Services.ResultService;
using PritaRel.Application.Services.ResultService.TotalScore;
using PritaRel.DI;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Score;
using PritaRel.Domain.Values;
using Xunit;

namespace PritaRel.Tests.Results
{
	/// <summary>
	/// Qualification, score resolvers and team totals through the program's services, resolved from the
	/// container of the running program; the data goes in through its repository.
	/// </summary>
	public class QualificationAndScoreTests : IClassFixture<TestApp>
	{
		/// <summary>
		/// Men and Women are used as category class ids and the rest as discipline or phase class
		/// ids; NoPhase is 0.
		/// </summary>
		private const int Men = 1, Women = 2, Sprint100 = 3, LongJump = 42, NoPhase = 0, Heats = 2, Final = 4, QualificationRound = 7;

		// The fixture starts the program; the tests use its container.
		public QualificationAndScoreTests(TestApp app)
		{
		}

		/// <summary>
		/// Runs the action in a child scope of the running program's container, so scoped services
		/// such as the repository are fresh for each call. The scope is disposed once the awaited
		/// action ends, so anything read must be materialized (ToArray, ToDictionary) inside the
		/// action.
		/// </summary>
		private static async Task<T> InScope<T>(Func<ILifetimeScope, Task<T>> action)
		{
			using (var scope = Manager.Container.BeginLifetimeScope())
			{
				return await action(scope);
			}
		}

		/// <summary>
		/// Overload for actions with no result: it wraps the action and returns 0, which is
		/// discarded, so the generic form can run it.
		/// </summary>
		private static Task InScope(Func<ILifetimeScope, Task> action) => InScope(async scope => { await action(scope); return 0; });

		/// <summary>
		/// UpdateRaceSettingAsync is given no race id, so it runs after SetActiveRaceAsync. The
		/// returned id becomes RaceId of the disciplines and qualification settings.
		/// </summary>
		private static Task<int> NewActiveRaceAsync(RaceType raceType = RaceType.Individual) => InScope(async scope =>
		{
			var race = await scope.Resolve<IRaceService>().CreateRaceAsync(new CreateRaceInput { Title = "Test", Venue = "Test", OpenDate = DateTime.Today });
			var activeRace = scope.Resolve<IActiveRaceService>();
			await activeRace.SetActiveRaceAsync(race.Id);
			await activeRace.UpdateRaceSettingAsync(new RaceSettingUpdateDto { RaceType = raceType });
			return race.Id;
		});

		/// <summary>
		/// Puts the discipline in the Men category.
		/// </summary>
		private static Discipline NewDiscipline(int raceId, int disciplineClassId, int phaseClassId, params Registration[] registrations) =>
			NewDiscipline(raceId, Men, disciplineClassId, phaseClassId, registrations);

		/// <summary>
		/// Builds an unsaved discipline with its registrations attached, so a single save stores
		/// the whole graph.
		/// </summary>
		private static Discipline NewDiscipline(int raceId, int categoryClassId, int disciplineClassId, int phaseClassId, params Registration[] registrations) => new Discipline
		{
			RaceId = raceId, CategoryClassId = categoryClassId, DisciplineClassId = disciplineClassId, PhaseClassId = phaseClassId,
			Start = DateTime.Today, Registrations = registrations.ToList(),
		};

		/// <summary>
		/// Builds a registration with exactly one participant, whose first and last names are both
		/// set to name. MarksAsync and EntrantsAsync call Single on the participants and key on the
		/// last name, so every entry needs one participant and a name unique within the disciplines
		/// read. Trials are numbered from 1 in the given order.
		/// </summary>
		private static Registration Entry(string name, decimal? best, ResultType type = ResultType.Ok, bool outOfCompetition = false,
			string club = "SKP", string team = null, int? order = null, Sex sex = Sex.Male, params string[] trials) => new Registration
		{
			OutOfCompetition = outOfCompetition,
			Team = team,
			RegistrationParticipants = new List<RegistrationParticipant>
			{
				new RegistrationParticipant { Participant = new Participant { FirstName = name, LastName = name, Sex = sex, ClubAbbreviation = club, ClubTitle = club } },
			},
			Result = new Result
			{
				BestResult = best, ResultType = type, Order = order,
				Trials = trials.Select((value, i) => new Trial { Number = i + 1, Value = value }).ToList(),
			},
		};

		/// <summary>
		/// Returns the same instances that were passed in; the tests read their Id after the save.
		/// </summary>
		private static Task<Discipline[]> SaveAsync(params Discipline[] disciplines) => InScope(async scope =>
		{
			var repository = scope.Resolve<IUserEntityRepository>();
			await repository.CreateRangeAsync(disciplines);
			await repository.SaveChangesAsync();
			return disciplines;
		});

		/// <summary>
		/// Maps each registration of the given disciplines to its Qualify value by last name, or to
		/// null when there is none. ToDictionary throws if a last name repeats.
		/// </summary>
		private static Task<Dictionary<string, string>> MarksAsync(params Discipline[] disciplines) => InScope(async scope =>
		{
			var ids = disciplines.Select(x => x.Id).ToArray();
			var registrations = await scope.Resolve<IUserEntityRepository>().GetRegistrationsAsync(x => ids.Contains(x.DisciplineId),
				x => x.Include(i => i.Result).Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant));
			return registrations.ToDictionary(x => x.RegistrationParticipants.Single().Participant.LastName, x => x.Result.Qualify?.GetValue());
		});

		/// <summary>
		/// Returns the sorted last names registered in one discipline, used to check who reached a
		/// final.
		/// </summary>
		private static Task<string[]> EntrantsAsync(Discipline discipline) => InScope(async scope =>
			(await scope.Resolve<IUserEntityRepository>().GetRegistrationsInDisciplineAsync(discipline.Id,
				x => x.Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant)))
			.Select(x => x.RegistrationParticipants.Single().Participant.LastName).OrderBy(x => x).ToArray());

		/// <summary>
		/// Pads a series to six trials with "x"; for example, Series("7.40", "7.10") gives 7.40,
		/// 7.10, x, x, x, x.
		/// </summary>
		private static string[] Series(params string[] marks) => marks.Concat(Enumerable.Repeat("x", 6 - marks.Length)).ToArray();

		[Fact]
		public async Task FieldQualification_StandardGivesQ_BestSeriesFillUpToTheMaximum_QualifiersAdvance()
		{
			var raceId = await NewActiveRaceAsync();
			// F starts with a "q" left from an earlier assignment. The expected null for F shows
			// that assignment clears old marks, because F's 7.00 is outside the best four.
			var stale = Entry("F", 7.00m, trials: Series("7.00"));
			stale.Result.Qualify = new QualifyValueObject("q");
			// G jumps furthest but is out of competition, and H did not start; the expected marks
			// give both null.
			var disciplines = await SaveAsync(
				NewDiscipline(raceId, LongJump, QualificationRound,
					Entry("A", 7.80m, trials: Series("7.80")),
					Entry("B", 7.55m, trials: Series("7.55")),
					Entry("C", 7.40m, trials: Series("7.40", "7.10")),
					Entry("D", 7.30m, trials: Series("7.30", "7.20", "7.00")),
					Entry("E", 7.30m, trials: Series("7.00", "7.30", "7.20")),
					stale,
					Entry("G", 7.90m, outOfCompetition: true, trials: Series("7.90")),
					Entry("H", null, ResultType.DidNotStart, trials: Series())),
				NewDiscipline(raceId, LongJump, Final));
			// SaveAsync keeps the input order, so the qualification round comes first and the
			// final second.
			var (round, final) = (disciplines[0], disciplines[1]);
			// A (7.80) and B (7.55) reach the 7.50 standard. MaximumAthletes 4 is expected to
			// cover Q and q together, with the D/E tie taking one more place.
			var definition = new QualificationDefinition { Performance = 7.50m, MaximumAthletes = 4, AdvanceDisciplineId = final.Id };
			await InScope(async scope =>
			{
				var repository = scope.Resolve<IUserEntityRepository>();
				// The settings carry the round's own race, discipline, category and phase class
				// ids.
				await repository.CreateAsync(new QualificationSettings
				{
					RaceId = raceId, DisciplineClassId = LongJump, CategoryClassId = Men, PhaseClassId = QualificationRound,
					QualificationDefinitions = new List<QualificationDefinition> { definition },
				});
				await repository.SaveChangesAsync();
				await scope.Resolve<IQualificationService>().AssignQualificationAsync(round.Id);
			});

			// Two reach the standard, two places remain: C, then D and E whose series are identical.
			Assert.Equal(new Dictionary<string, string> { ["A"] = "Q", ["B"] = "Q", ["C"] = "q", ["D"] = "q", ["E"] = "q", ["F"] = null, ["G"] = null, ["H"] = null },
				await MarksAsync(round));

			// A maximum that the standard already fills leaves no place for "q".
			await InScope(async scope =>
			{
				// Lowering the maximum to 2 and assigning again must also remove the q marks given
				// to C, D and E in the first run.
				var repository = scope.Resolve<IUserEntityRepository>();
				(await repository.GetAsync<QualificationDefinition>(definition.Id)).MaximumAthletes = 2;
				await repository.SaveChangesAsync();
				await scope.Resolve<IQualificationService>().AssignQualificationAsync(round.Id);
			});
			// Only keys with a mark are compared, sorted so that dictionary order plays no part.
			Assert.Equal(new[] { "A", "B" }, (await MarksAsync(round)).Where(x => x.Value != null).Select(x => x.Key).OrderBy(x => x));
		}

		[Fact]
		public async Task RunQualification_HeatPlacesGoToFinalA_FastestOthersToFinalB_TieAtTheCutMarked()
		{
			var raceId = await NewActiveRaceAsync();
			// Times are whole numbers; the comment below calls 10700 "10.70". H1ooc is fastest but
			// out of competition, and H2dq is disqualified, so neither gets a mark.
			var disciplines = await SaveAsync(
				NewDiscipline(raceId, Sprint100, Heats,
					Entry("H1a", 10500), Entry("H1b", 10600), Entry("H1c", 10700), Entry("H1d", 10900), Entry("H1ooc", 10000, outOfCompetition: true)),
				NewDiscipline(raceId, Sprint100, Heats,
					Entry("H2a", 10400), Entry("H2b", 10650), Entry("H2c", 10700), Entry("H2d", 10950), Entry("H2dq", 10300, ResultType.Disqualified)),
				NewDiscipline(raceId, Sprint100, Final),
				NewDiscipline(raceId, Sprint100, Final));
			await InScope(async scope =>
			{
				var repository = scope.Resolve<IUserEntityRepository>();
				// The settings belong to the heats phase. The first definition (Order 2, four
				// places) sends the first two of each heat to disciplines[2]. The second (one
				// place, no Order) sends the fastest of the rest to disciplines[3].
				await repository.CreateAsync(new QualificationSettings
				{
					RaceId = raceId, DisciplineClassId = Sprint100, CategoryClassId = Men, PhaseClassId = Heats,
					QualificationDefinitions = new List<QualificationDefinition>
					{
						new QualificationDefinition { Order = 2, MaximumAthletes = 4, AdvanceDisciplineId = disciplines[2].Id },
						new QualificationDefinition { MaximumAthletes = 1, AdvanceDisciplineId = disciplines[3].Id },
					},
				});
				await repository.SaveChangesAsync();
				// The call is given only the first heat's id, yet marks are read from both heats,
				// so it is expected to cover every heat of the phase.
				await scope.Resolve<IQualificationService>().AssignQualificationAsync(disciplines[0].Id);
			});

			// Two per heat fill final A; one place is left for final B, and the tie at 10.70 takes both.
			Assert.Equal(new Dictionary<string, string>
			{
				["H1a"] = "QA", ["H1b"] = "QA", ["H1c"] = "qB*", ["H1d"] = null, ["H1ooc"] = null,
				["H2a"] = "QA", ["H2b"] = "QA", ["H2c"] = "qB*", ["H2d"] = null, ["H2dq"] = null,
			}, await MarksAsync(disciplines[0], disciplines[1]));

			// QualifyAsync is run for each heat and is expected to register that heat's marked
			// athletes in the final named by their mark.
			await InScope(async scope =>
			{
				await scope.Resolve<IQualificationService>().QualifyAsync(disciplines[0].Id);
				await scope.Resolve<IQualificationService>().QualifyAsync(disciplines[1].Id);
			});
			Assert.Equal(new[] { "H1a", "H1b", "H2a", "H2b" }, await EntrantsAsync(disciplines[2]));
			// Final B takes both tied qB* runners even though its maximum is one.
			Assert.Equal(new[] { "H1c", "H2c" }, await EntrantsAsync(disciplines[3]));
		}

		private static ScoreResolverDisciplineInput Input(int disciplineClassId, DisciplineType type, params decimal[] bests) => new ScoreResolverDisciplineInput
		{
			IsCombinedEventsMember = true, DisciplineClassId = disciplineClassId, DisciplineType = type, Sex = Sex.Male,
			TrackLength = type == DisciplineType.Run ? 100 : (int?)null,
			Results = bests.Select(x => new ScoreResolverResultInput { BestResult = x }).ToArray(),
		};

		private static decimal?[] Scores(ScoreResolverDisciplineInput input) => input.Results.Select(x => x.Score).ToArray();

		[Fact]
		public async Task CombinedEventsResolver_IaafPointsPerDisciplineType_HandTimingAddsToTheTime()
		{
			await InScope(async scope =>
			{
				// The resolver is taken from Autofac's keyed index by ScoreResolverType.
				var resolver = scope.Resolve<IIndex<ScoreResolverType, IScoreResolver>>()[ScoreResolverType.CombinedEvents];
				// The second result, 18500, lies beyond the table and is expected to score 0.
				var sprint = Input(Sprint100, DisciplineType.Run, 10395, 18500);
				var longJump = Input(LongJump, DisciplineType.LongJump, 7.76m);
				var shotPut = Input(44, DisciplineType.Throws, 18.40m);
				// This input has the same time as the sprint's first result but is not a combined
				// events member, so it is expected to get no score at all.
				var notMember = Input(Sprint100, DisciplineType.Run, 10395);
				notMember.IsCombinedEventsMember = false;
				foreach (var input in new[] { sprint, longJump, shotPut, notMember })
				{
					await resolver.ResolveAsync(input);
				}

				// 10.395 s counts as 10.40 s, plus 0.24 s without a camera; a time beyond the table gives 0.
				Assert.Equal(new decimal?[] { 942, 0 }, Scores(sprint));
				Assert.Equal(new decimal?[] { 1000 }, Scores(longJump));
				Assert.Equal(new decimal?[] { 1000 }, Scores(shotPut));
				Assert.Equal(new decimal?[] { null }, Scores(notMember));

				// The camera type is changed in the stored application settings and saved, then
				// the sprint is resolved again. With Lynx the 0.24 s addition drops, so 942
				// becomes 999.
				var settings = await scope.Resolve<IApplicationSettingsDomainService>().GetApplicationSettingsAsync();
				settings.CameraType = CameraType.Lynx;
				await scope.Resolve<IUserEntityRepository>().SaveChangesAsync();
				await resolver.ResolveAsync(sprint);
				Assert.Equal(new decimal?[] { 999, 0 }, Scores(sprint));
			});
		}

		[Fact]
		public async Task ParticipantCountsResolvers_TiesShareTheAverage_ZeroAndOutOfCompetitionUnscored()
		{
			await InScope(async scope =>
			{
				var resolvers = scope.Resolve<IIndex<ScoreResolverType, IScoreResolver>>();
				// Builds a fresh set of six throws for each resolver, because resolving writes
				// Score into the results. The 0 mark and the out-of-competition 16.0 are left
				// unranked.
				ScoreResolverDisciplineInput Field()
				{
					var input = Input(44, DisciplineType.Throws, 12.0m, 14.5m, 14.5m, 0m, 16.0m, 13.0m);
					input.Results.ElementAt(4).OutOfCompetition = true;
					return input;
				}

				// Descending counts down from six, the number of all results, though two are not ranked.
				var descending = Field();
				await resolvers[ScoreResolverType.ParticipantCountsDescending].ResolveAsync(descending);
				// Places among the ranked throws are 14.5, 14.5, 13.0, 12.0. Descending points are
				// 7 minus the place, and a tie averages its places: places 1 and 2 give 6 and 5,
				// so each gets 5.5; 13.0 gets 4 and 12.0 gets 3.
				Assert.Equal(new decimal?[] { 3, 5.5m, 5.5m, null, null, 4 }, Scores(descending));

				var ascending = Field();
				await resolvers[ScoreResolverType.ParticipantCountsAscending].ResolveAsync(ascending);
				// Ascending points equal the place, with the tie averaged: (1 + 2) / 2 = 1.5.
				Assert.Equal(new decimal?[] { 4, 1.5m, 1.5m, null, null, 3 }, Scores(ascending));

				// Runs rank the lowest time first.
				var run = Input(Sprint100, DisciplineType.Run, 10500, 10300, 10900);
				// 10300 is the lowest time, so it gets 1, then 10500 gets 2 and 10900 gets 3.
				await resolvers[ScoreResolverType.ParticipantCountsAscending].ResolveAsync(run);
				Assert.Equal(new decimal?[] { 2, 1, 3 }, Scores(run));
			});
		}

		[Fact]
		public async Task SlovakChildCompetitions_TablePoints_TeamCountsTwoBestPerDisciplineAndOneRelay()
		{
			await InScope(async scope =>
			{
				var input = Input(2, DisciplineType.Run, 7900, 8200, 100000);
				// The third result is preset to 5; the expected null shows that the resolver
				// replaces it.
				input.Results.ElementAt(2).Score = 5;
				await scope.Resolve<IIndex<ScoreResolverType, IScoreResolver>>()[ScoreResolverType.SlovakChildCompetitions].ResolveAsync(input);
				Assert.Equal(new decimal?[] { 10, 8, null }, Scores(input));

				TotalScoreResolverResult Scored(string club, decimal score, int order) =>
					new TotalScoreResolverResult { ClubAbbreviation = club, ClubTitle = club, Score = score, Order = order };
				// Every discipline here is official and in category 9; only the class, type, phase
				// and results vary.
				TotalScoreResolverDiscipline Discipline(int disciplineClassId, DisciplineType type, int phaseClassId, params TotalScoreResolverResult[] results) =>
					new TotalScoreResolverDiscipline { DisciplineClassId = disciplineClassId, CategoryClassId = 9, PhaseClassId = phaseClassId, IsOfficial = true, DisciplineType = type, Results = results };

				// The expectation drops ZS1's third run score (6) and its second relay score (8),
				// and adds ZS2's final throw scores 8 + 7.
				var totals = (await scope.Resolve<IScoreResolverManager>().GetTotalScoreResolver(ScoreResolverType.SlovakChildCompetitions).ResolveAsync(new TotalScoreResolverInput
				{
					Disciplines = new[]
					{
						Discipline(2, DisciplineType.Run, NoPhase, Scored("ZS1", 10, 1), Scored("ZS1", 8, 3), Scored("ZS1", 6, 4), Scored("ZS2", 9, 2)),
						Discipline(20, DisciplineType.Relay, NoPhase, Scored("ZS1", 10, 1), Scored("ZS1", 8, 3), Scored("ZS2", 9, 2)),
						Discipline(48, DisciplineType.Throws, Heats, Scored("ZS2", 10, 1)),
						Discipline(48, DisciplineType.Throws, Final, Scored("ZS2", 8, 1), Scored("ZS2", 7, 2)),
					},
				})).ToArray();

				// ZS1: 10 + 8 in the run, 10 in the relay; ZS2: 9 + 9 + 15 (heats do not count).
				Assert.Equal(new[] { ("ZS2", 33m, 1), ("ZS1", 28m, 2) }, totals.Select(x => (x.ClubAbbreviation, x.Score.Value, x.Order)));
			});
		}

		[Fact]
		public async Task MasterDisciplineTotal_DefaultSumsScoresAndVoidsIncompleteEntries_UnconstrainedSumsAll()
		{
			await InScope(scope =>
			{
				var factory = scope.Resolve<IMasterDisciplineScoreServiceFactory>();
				Result Child(decimal? score, ResultType type = ResultType.Ok) => new Result { Score = score, ResultType = type };
				// Builds a master registration with one participant (id 7) and passes all children
				// as a single group keyed 7. The service then fills the master's result; the total
				// is its BestResult, and its ResultType comes back through the out parameter.
				decimal? Total(IMasterDisciplineScoreService service, out ResultType type, params Result[] children)
				{
					var master = new Registration
					{
						RegistrationParticipants = new List<RegistrationParticipant> { new RegistrationParticipant { ParticipantId = 7 } },
						Result = new Result(),
					};
					service.UpdateRegistrations(master, children.GroupBy(x => 7).ToArray());
					type = master.Result.ResultType;
					return master.Result.BestResult;
				}

				// For a default Race, a child with a null score but an Ok type adds nothing, so
				// 700 + 650 = 1350. A child that did not start sets the total to 0: it becomes
				// DidNotFinish when another child scored and DidNotStart when none did. No
				// children also gives 0.
				var standard = factory.GetScoreService(new Race());
				Assert.Equal(1350m, Total(standard, out var type, Child(700), Child(null), Child(650)));
				Assert.Equal(ResultType.Ok, type);
				Assert.Equal(0m, Total(standard, out type, Child(700), Child(null, ResultType.DidNotStart)));
				Assert.Equal(ResultType.DidNotFinish, type);
				Assert.Equal(0m, Total(standard, out type, Child(null, ResultType.DidNotStart)));
				Assert.Equal(ResultType.DidNotStart, type);
				Assert.Equal(0m, Total(standard, out type));

				// With RaceType 4, the child that did not start adds nothing, and the total of 700
				// stays Ok.
				var unconstrained = factory.GetScoreService(new Race { RaceType = 4 });
				Assert.Equal(700m, Total(unconstrained, out type, Child(700), Child(null, ResultType.DidNotStart)));
				Assert.Equal(ResultType.Ok, type);
				// The action has no awaits, so it returns a completed task to fit InScope.
				return Task.CompletedTask;
			});
		}

		[Fact]
		public async Task TeamTotalScore_PlacesScoredFromTheScale_TeamsRankedPerCategoryAndGroup_TiesByBetterPlacings()
		{
			var raceId = await NewActiveRaceAsync(RaceType.Teams);
			// In the men's 100 m, 5 is out of competition and 6 did not start; 3 and 4 tie at
			// 10700.
			var disciplines = await SaveAsync(
				NewDiscipline(raceId, Sprint100, NoPhase,
					Entry("1", 10500, club: "SKP", team: "A"), Entry("2", 10600, club: "DUK", team: "A"),
					Entry("3", 10700, club: "SKP", team: "B"), Entry("4", 10700, club: "DUK", team: "B"),
					Entry("5", 10400, club: "SKP", team: "A", outOfCompetition: true), Entry("6", null, ResultType.DidNotStart, club: "DUK", team: "A")),
				NewDiscipline(raceId, LongJump, NoPhase,
					Entry("7", 7.50m, club: "SKP", team: "B"), Entry("8", 7.40m, club: "DUK", team: "B"),
					Entry("9", 7.30m, club: "DUK", team: "A"), Entry("10", 7.20m, club: "SKP", team: "A")),
				NewDiscipline(raceId, Women, Sprint100, NoPhase,
					Entry("11", 12000, club: "SKP", team: "A", sex: Sex.Female), Entry("12", 12100, club: "DUK", team: "A", sex: Sex.Female)));
			var ids = disciplines.Select(x => x.Id).ToArray();

			var totals = await InScope(async scope =>
			{
				// A category group of Men and Women makes GetTotalScoreAsync also return one row
				// per club and team with CategoryTeamGroupId set; these rows are checked last.
				await scope.Resolve<ITotalScoreCategoryGroupConfigurationService>().CreateTotalScoreCategoryGroupAsync(new CreateTotalScoreCategoryGroupInput { CategoryClassIds = new[] { Men, Women } });
				// Places and scores are assigned first, and all three disciplines are then marked
				// official before totals are read. SKP A and DUK A both reach 13 for men; SKP A
				// ranks ahead through a better single placing (second in the 100 m, where DUK A's
				// best anywhere is third).
				await scope.Resolve<IResultService>().AssignOrderWithScoreAsync(ids, false);
				var repository = scope.Resolve<IUserEntityRepository>();
				foreach (var discipline in await repository.GetAsync<Discipline>(ids))
				{
					discipline.IsOfficialResults = true;
				}
				await repository.SaveChangesAsync();
				return (await scope.Resolve<ITotalScoreService>().GetTotalScoreAsync(ids)).ToArray();
			});

			// Men: 100 m places 2, 3, 4, 4 score 8, 7, 5.5, 5.5 (the first, out of competition, takes no points); long jump 8, 7, 6, 5.
			Assert.Equal(new[]
			{
				(Men, "SKP", "B", 13.5m, 1), (Men, "SKP", "A", 13m, 2), (Men, "DUK", "A", 13m, 3), (Men, "DUK", "B", 12.5m, 4),
				(Women, "SKP", "A", 8m, 1), (Women, "DUK", "A", 7m, 2),
			}, totals.Where(x => x.CategoryClassId.HasValue).Select(x => (x.CategoryClassId.Value, x.ClubAbbreviation, x.Team, x.Score.Value, x.Order)));
			// Group rows add each team's category scores: SKP A gets 13 + 8 = 21 and DUK A gets 13
			// + 7 = 20. The B teams have no women's entries, so they keep their men's totals.
			Assert.Equal(new[] { ("SKP", "A", 21m, 1), ("DUK", "A", 20m, 2), ("SKP", "B", 13.5m, 3), ("DUK", "B", 12.5m, 4) },
				totals.Where(x => x.CategoryTeamGroupId.HasValue).Select(x => (x.ClubAbbreviation, x.Team, x.Score.Value, x.Order)));
		}
	}
}
