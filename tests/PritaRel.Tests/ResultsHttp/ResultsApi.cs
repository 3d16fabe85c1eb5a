using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.DomainServices;

namespace PritaRel.Tests.ResultsHttp
{
	/// <summary>
	/// Set-up of the results tests through the running program: a new active race, athletes of one club,
	/// disciplines (created by the program's IDisciplineService, as no route creates them) and registrations.
	/// </summary>
	public class ResultsApi
	{
		public const int Run100m = 3, RaceWalk3000m = 30, PoleVault = 41, LongJump = 42, ShotPut = 44, RadioCup = 70;
		public const int Men = 1, NoPhase = 0, Heat = 2, Final = 4;

		private readonly HttpClient _client;
		private static int _athleteCount, _clubCount;

		public ResultsApi(HttpClient client)
		{
			_client = client;
		}

		public async Task NewRaceAsync()
		{
			await _client.CreateActiveRaceAsync("Results test", "Stadium", DateTime.Today, "Club");
		}

		public async Task<int> DisciplineAsync(int disciplineClassId, int phaseClassId = NoPhase, int hour = 10, string phaseOrder = null)
		{
			return (await Api.CreateDisciplineAsync(disciplineClassId, Men, phaseClassId, phaseOrder, start: DateTime.Today.AddHours(hour))).Id;
		}

		public Task OfficialResultsAsync(int disciplineId) => Api.Service<IDisciplineService>(x => x.SetResultsOfficialAsync(disciplineId, true));

		/// <summary>
		/// New male athletes of a new club, made by the program's IAthleteDomainService (batch forms; the
		/// single club and athlete routes belong to the athletes job).
		/// </summary>
		public async Task<Athlete[]> AthletesAsync(int count, int? externalId = null)
		{
			return await Api.Service<IAthleteDomainService, Athlete[]>(async service =>
			{
				var club = new Club { Abbreviation = "CLB" + ++_clubCount, Title = "Club " + _clubCount };
				await service.CreateClubsAsync(new[] { club });
				var athletes = Enumerable.Range(0, count).Select(x => new Athlete
				{
					FirstName = "A" + ++_athleteCount, LastName = "Athlete" + _athleteCount, BirthDate = new DateTime(2000, 1, 1), Sex = Sex.Male, ExternalDatabaseId = externalId
				}).ToArray();
				await service.CreateAthletesAsync(athletes, club.Id);
				return athletes;
			});
		}

		/// <summary>
		/// Registers the athletes (or that many new ones) through the route; returns the discipline's result rows by last name.
		/// </summary>
		public async Task<JToken[]> RegisterAsync(int disciplineId, int count, Athlete[] athletes = null)
		{
			athletes = athletes ?? await AthletesAsync(count);
			await _client.RegisterAsync(athletes.Select(x => x.Id), disciplineId);
			return (await _client.ResultsAsync(disciplineId)).OrderBy(x => (string)x["lastName"]).ToArray();
		}

		public async Task<JToken> ResultAsync(JToken row) => await _client.Get("/api/results/" + row["id"]);

		/// <summary>
		/// PUT /api/results/v3 with the row as read, changed by the given values.
		/// </summary>
		public async Task UpdateAsync(JToken row, object changes)
		{
			var result = await ResultAsync(row);
			((JObject)result).Merge(JObject.FromObject(changes));
			await _client.Put("/api/results/v3", result);
		}
	}
}
