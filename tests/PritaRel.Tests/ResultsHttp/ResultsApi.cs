using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using Xunit;

namespace PritaRel.Tests.ResultsHttp
{
	/// <summary>
	/// Set-up of the results tests through the running program: a new active race, athletes of one club,
	/// disciplines (created by the program's IDisciplineService, as no route creates them) and registrations.
	/// </summary>
	public class ResultsApi
	{
		public const int Run100m = 3, PoleVault = 41, LongJump = 42, ShotPut = 44, RadioCup = 70;
		public const int Men = 1, NoPhase = 0, Heat = 2, Final = 4;

		private readonly HttpClient _client;
		private static int _athlete, _club;

		public ResultsApi(HttpClient client)
		{
			_client = client;
		}

		public async Task<JToken> SendAsync(HttpMethod method, string url, object body = null, HttpStatusCode expected = HttpStatusCode.OK)
		{
			var request = new HttpRequestMessage(method, url);
			if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			var response = await _client.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(expected == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
			return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
		}

		public Task<JToken> GetAsync(string url) => SendAsync(HttpMethod.Get, url);

		public Task<JToken> PutAsync(string url, object body = null) => SendAsync(HttpMethod.Put, url, body);

		public Task<JToken> PostAsync(string url, object body = null) => SendAsync(HttpMethod.Post, url, body);

		public async Task NewRaceAsync()
		{
			var race = await PostAsync("/api/races", new { title = "Results test", venue = "Stadium", organiser = "Club", openDate = DateTime.Today });
			await PutAsync("/api/races/active?raceId=" + race["id"]);
		}

		public async Task<int> DisciplineAsync(int disciplineClassId, int phaseClassId = NoPhase, int hour = 10, string phaseOrder = null)
		{
			using (var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope())
			{
				var created = await scope.Resolve<IDisciplineService>().CreateDisciplineAsync(new CreateDisciplineInput
				{
					DisciplineClassId = disciplineClassId,
					CategoryClassId = Men,
					PhaseClassId = phaseClassId,
					PhaseOrder = phaseOrder,
					Day = 1,
					Start = DateTime.Today.AddHours(hour),
					Guid = Guid.NewGuid()
				});
				return created.Id;
			}
		}

		/// <summary>
		/// Calls a service of the running program (for steps no route offers).
		/// </summary>
		public async Task UseAsync<T>(Func<T, Task> use)
		{
			using (var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope())
				await use(scope.Resolve<T>());
		}

		public Task OfficialResultsAsync(int disciplineId) => UseAsync<IDisciplineService>(x => x.SetResultsOfficialAsync(disciplineId, true));

		/// <summary>
		/// New male athletes of a new club, made by the program's IAthleteDomainService (batch forms; the
		/// single club and athlete routes belong to the athletes job).
		/// </summary>
		public async Task<Athlete[]> AthletesAsync(int count, int? externalId = null)
		{
			using (var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope())
			{
				var service = scope.Resolve<IAthleteDomainService>();
				var club = new Club { Abbreviation = "CLB" + ++_club, Title = "Club " + _club };
				await service.CreateClubsAsync(new[] { club });
				var athletes = Enumerable.Range(0, count).Select(x => new Athlete
				{
					FirstName = "A" + ++_athlete, LastName = "Athlete" + _athlete, BirthDate = new DateTime(2000, 1, 1), Sex = Sex.Male, ExternalDatabaseId = externalId
				}).ToArray();
				await service.CreateAthletesAsync(athletes, club.Id);
				return athletes;
			}
		}

		/// <summary>
		/// Registers the athletes (or that many new ones) through the route; returns the discipline's result rows by last name.
		/// </summary>
		public async Task<JToken[]> RegisterAsync(int disciplineId, int count, Athlete[] athletes = null)
		{
			athletes = athletes ?? await AthletesAsync(count);
			await PostAsync("/api/registrations", new { athletes = athletes.Select(x => new { athleteId = x.Id }), disciplineIds = new[] { disciplineId } });
			return (await ResultsAsync(disciplineId)).OrderBy(x => (string)x["lastName"]).ToArray();
		}

		public async Task<JToken[]> ResultsAsync(params int[] disciplineIds)
		{
			var grid = await GetAsync($"/api/results/v3?disciplineIds=[{string.Join(",", disciplineIds)}]");
			return grid["data"].ToArray();
		}

		public async Task<JToken> ResultAsync(JToken row) => await GetAsync("/api/results/" + row["id"]);

		/// <summary>
		/// PUT /api/results/v3 with the row as read, changed by the given values.
		/// </summary>
		public async Task UpdateAsync(JToken row, object changes)
		{
			var result = await ResultAsync(row);
			((JObject)result).Merge(JObject.FromObject(changes));
			await PutAsync("/api/results/v3", result);
		}
	}
}
