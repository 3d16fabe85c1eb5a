/*
 * Runs the domain services for clubs, athletes, disciplines and registrations from one lifetime
 * scope of the program's container, on clubs, athletes and a race the test builds itself. The
 * steps depend on their order. The race and its two disciplines are written through the repository
 * and read back through the discipline service, and then athletes are registered. SaveChanges
 * after each registration call stores what the next call must see: the sprint entries that make a
 * later call skip an athlete, and the participants the relay reuses.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Microsoft.EntityFrameworkCore;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Xunit;
using Manager = PritaRel.DI.Manager;

namespace PritaRel.Tests.Infrastructure
{
	/// <summary>
	/// The domain services' rules under the registration and relay jobs, resolved from the program's container.
	/// </summary>
	public class DomainServiceTests : IClassFixture<TestApp>
	{
		/// <summary>
		/// The fixture is taken but not kept; the services come from Manager.Container.
		/// </summary>
		public DomainServiceTests(TestApp app)
		{
		}

		/// <summary>
		/// Every athlete gets the same guest flag, and repeated athletes are passed on as given, so
		/// the test checks how the service itself handles duplicates.
		/// </summary>
		private static CreateRegistrationFastInput[] Inputs(bool isGuest, params Athlete[] athletes) =>
			athletes.Select(x => new CreateRegistrationFastInput { Athlete = x, IsGuest = isGuest }).ToArray();

		[Fact]
		public async Task Registrations_FollowTheSexOfTheCategoryReuseParticipantsAndFormRelays()
		{
			using var scope = Manager.Container.BeginLifetimeScope();
			var athleteService = scope.Resolve<IAthleteDomainService>();
			var repository = scope.Resolve<IUserEntityRepository>();
			var registrationService = scope.Resolve<IRegistrationDomainService>();
			var disciplineService = scope.Resolve<IDisciplineDomainService>();

			var home = new Club { Abbreviation = "HOM", Title = "Home" };
			var away = new Club { Abbreviation = "AWY", Title = "Away" };
			await athleteService.CreateClubAsync(home);
			await athleteService.CreateClubAsync(away);
			async Task<Athlete> AthleteAsync(string name, Sex sex, Club club, int? host = null)
			{
				// host goes into ClubNumberHost: the guest below gets the home club's number, and
				// the lost athlete gets the number 1.
				var athlete = new Athlete { FirstName = name, LastName = "X", Sex = sex, ClubNumberHost = host };
				await athleteService.CreateAthleteAsync(athlete, club.Id);
				return athlete;
			}
			var w1 = await AthleteAsync("W1", Sex.Female, home);
			var w2 = await AthleteAsync("W2", Sex.Female, home);
			var w3 = await AthleteAsync("W3", Sex.Female, home);
			var w4 = await AthleteAsync("W4", Sex.Female, home);
			var man = await AthleteAsync("M", Sex.Male, home);
			var guest = await AthleteAsync("G", Sex.Female, away, home.Number);
			var lost = await AthleteAsync("L", Sex.Female, away, 1);

			// Women's 100 m on the first day, women's 4 x 100 m on the second (catalogue ids 2, 3, 20).
			var race = new Race { Title = "Meeting", Venue = "Brno", OpenDate = new DateTime(2024, 6, 1), Season = 2024, IsActive = true, RaceSetting = new RaceSetting() };
			repository.Create(race);
			var sprint = new Discipline { Race = race, CategoryClassId = 2, DisciplineClassId = 3, PhaseClassId = 0, Start = race.OpenDate.AddHours(10) };
			var relay = new Discipline { Race = race, CategoryClassId = 2, DisciplineClassId = 20, PhaseClassId = 0, Start = race.OpenDate.AddDays(1).AddHours(10) };
			repository.CreateRange(new[] { sprint, relay });
			repository.SaveChanges();
			// Read back through the discipline service, so the registration calls get the
			// disciplines as that service loads them rather than the objects just written.
			sprint = await disciplineService.GetDisciplineByIdAsync(sprint.Id);
			relay = await disciplineService.GetDisciplineByIdAsync(relay.Id);

			// A repeated athlete counts once, the man is left out, the guest runs for the hosting club.
			var first = await registrationService.CreateRegistrationsFastAsync(sprint, Inputs(true, w1, w1, man, guest));
			repository.SaveChanges();
			// Four inputs give two registrations, W1 once and the guest; the man is dropped from
			// the women's category.
			Assert.Equal(2, first.Item1.Count());
			Assert.Equal(2, first.Item2);
			var guestEntry = first.Item1.Single(x => x.RegistrationParticipants.Single().Participant.FirstName == "G").RegistrationParticipants.Single().Participant;
			// The guest's participant takes the hosting club's abbreviation and is marked as host,
			// not as a member of the away club.
			Assert.Equal(("HOM", true), (guestEntry.ClubAbbreviation, guestEntry.IsHost));
			// An athlete whose ClubNumberHost is 1 is refused with a DomainException.
			await Assert.ThrowsAsync<DomainException>(() => registrationService.CreateRegistrationsFastAsync(sprint, Inputs(true, lost)));

			// An athlete already registered in the discipline is skipped.
			var second = await registrationService.CreateRegistrationsFastAsync(sprint, Inputs(false, w1, w2));
			repository.SaveChanges();
			// Only W2 comes back, because W1 was stored by the first call.
			Assert.Equal("W2", second.Item1.Single().RegistrationParticipants.Single().Participant.FirstName);

			// A relay discipline makes one registration of all; participants of the sprint are reused.
			var team = await registrationService.CreateRegistrationsFastAsync(relay, Inputs(false, w1, w2, w3, w4));
			repository.SaveChanges();
			Assert.Equal(2, team.Item2);
			// The legs take orders 1 to 4 in the order the athletes were given.
			var legs = team.Item1.Single().RegistrationParticipants.OrderBy(x => x.Order).ToArray();
			Assert.Equal(new[] { 1, 2, 3, 4 }, legs.Select(x => x.Order));
			// There are four participants named W in all: the sprint made them for W1 and W2, and
			// the relay adds only W3 and W4.
			Assert.Equal(4, repository.GetContext().Set<Participant>().Count(x => x.FirstName.StartsWith("W")));
			// Creating a relay in the sprint discipline is refused with a DomainException.
			await Assert.ThrowsAsync<DomainException>(() => registrationService.CreateRelaysFastAsync(sprint, new[] { Inputs(false, w3) }));

			// The third leg moved to the first place: the others move down.
			var registrationId = legs[0].RegistrationId;
			// Traced: W1 to W4 hold orders 1, 2, 3 and 4. W3 moves to 1, W1 and W2 step down to 2
			// and 3, and W4 keeps 4.
			await registrationService.MoveRelayMemberAsync(registrationId, new MoveRelayMemberInput { RegistrationId = registrationId, ParticipantId = legs[2].ParticipantId, Order = 1 });
			// Read with AsNoTracking so the orders come from the database and not from entities
			// the context already tracks.
			var orders = repository.GetContext().Set<RegistrationParticipant>().AsNoTracking().Where(x => x.RegistrationId == registrationId).ToDictionary(x => x.ParticipantId, x => x.Order);
			Assert.Equal(new[] { 2, 3, 1, 4 }, legs.Select(x => orders[x.ParticipantId]));

			// Day 2 of the race is the day after its open date.
			Assert.Equal(new[] { relay.Id }, (await disciplineService.GetDisciplinesByDayAsync(new[] { 2 })).Select(x => x.Id));
		}
	}
}
