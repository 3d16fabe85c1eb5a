using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using Xunit;

namespace PritaRel.Tests
{
	/// <summary>
	/// The calls every test area makes on the started program (TestApp): JSON requests over HTTP, the program's
	/// services from its container, and the setup data made through them (races, disciplines, clubs, athletes,
	/// registrations).
	/// </summary>
	internal static class Api
	{
		/// <summary>
		/// Sends a request (an HttpContent body as it is, any other body as JSON, optional PritaRel-ActiveRace-Id
		/// header), asserts the status and returns the parsed body (null when empty).
		/// </summary>
		public static async Task<JToken> CallAsync(this HttpClient client, string method, string url, object body = null,
			HttpStatusCode status = HttpStatusCode.OK, int? activeRaceId = null)
		{
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			if (body is HttpContent content)
				request.Content = content;
			else if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			if (activeRaceId != null)
				request.Headers.Add("PritaRel-ActiveRace-Id", activeRaceId.ToString());
			var response = await client.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(status == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
			return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
		}

		public static Task<JToken> Get(this HttpClient client, string url) => client.CallAsync("GET", url);

		public static Task<JToken> Post(this HttpClient client, string url, object body = null) => client.CallAsync("POST", url, body);

		public static Task<JToken> Put(this HttpClient client, string url, object body = null) => client.CallAsync("PUT", url, body);

		public static Task<JToken> Delete(this HttpClient client, string url, object body = null) => client.CallAsync("DELETE", url, body);

		/// <summary>
		/// Expects the program's 400 ApiError and returns its message.
		/// </summary>
		public static async Task<string> Fails(this HttpClient client, string method, string url, object body = null)
		{
			return (string)(await client.CallAsync(method, url, body, HttpStatusCode.BadRequest))["message"];
		}

		/// <summary>
		/// A value as JSON in a query string (e.g. the id arrays the grids take).
		/// </summary>
		public static string Q(object value) => Uri.EscapeDataString(JsonConvert.SerializeObject(value));

		/// <summary>
		/// Calls a service of the running program (for steps no route offers).
		/// </summary>
		public static async Task Service<T>(Func<T, Task> call)
		{
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			await call(scope.Resolve<T>());
		}

		public static async Task<TResult> Service<T, TResult>(Func<T, Task<TResult>> call)
		{
			using var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope();
			return await call(scope.Resolve<T>());
		}

		/// <summary>
		/// A race made over HTTP; answers its id. The open date defaults to 18 May 2024, 10:00.
		/// </summary>
		public static async Task<int> CreateRaceAsync(this HttpClient client, string title, string venue = "Praha", DateTime? openDate = null, string organiser = null)
		{
			var race = await client.Post("/api/races", new { title, venue, organiser, openDate = openDate ?? new DateTime(2024, 5, 18, 10, 0, 0) });
			return (int)race["id"];
		}

		/// <summary>
		/// A race made over HTTP and set active; answers its id.
		/// </summary>
		public static async Task<int> CreateActiveRaceAsync(this HttpClient client, string title = "Velká cena", string venue = "Praha", DateTime? openDate = null, string organiser = null)
		{
			var id = await client.CreateRaceAsync(title, venue, openDate, organiser);
			await client.Put($"/api/races/active?raceId={id}");
			return id;
		}

		/// <summary>
		/// A discipline of the active race, made by the program's IDisciplineService (no route creates one). Class ids of
		/// Content/*.cs-CZ.json: disciplines 2 = 60 m, 3 = 100 m, 6 = 400 m, 20 = 4 x 100 m relay, 41 = pole vault,
		/// 42 = long jump, 44 = shot put, 50 = 200 m, 70 = radio cup; categories 1 = men, 2 = women, 11 = mixed;
		/// phases 0 = none, 1 = run, 2 = heat, 4 = final. Start defaults to 18 May 2024, 10:00, day 1.
		/// </summary>
		public static Task<DisciplineDto> CreateDisciplineAsync(int disciplineClassId, int categoryClassId = 1, int phaseClassId = 4,
			string phaseOrder = null, bool handicap = false, DateTime? start = null)
		{
			return Service<IDisciplineService, DisciplineDto>(x => x.CreateDisciplineAsync(new CreateDisciplineInput
			{
				DisciplineClassId = disciplineClassId,
				CategoryClassId = categoryClassId,
				PhaseClassId = phaseClassId,
				PhaseOrder = phaseOrder,
				Day = 1,
				Start = start ?? new DateTime(2024, 5, 18, 10, 0, 0),
				Guid = Guid.NewGuid(),
				Handicap = handicap
			}));
		}

		public static Task<DisciplineDto> GetDisciplineAsync(int disciplineId) =>
			Service<IDisciplineService, DisciplineDto>(x => x.GetDisciplineByIdAsync(disciplineId));

		/// <summary>
		/// POST /api/registrations/club; answers the club.
		/// </summary>
		public static Task<JToken> CreateClubAsync(this HttpClient client, string abbreviation, string title)
		{
			return client.Post("/api/registrations/club", new { abbreviation, title });
		}

		/// <summary>
		/// POST /api/registrations/athlete; answers the athlete. Sex: 1 male, 2 female.
		/// </summary>
		public static Task<JToken> CreateAthleteAsync(this HttpClient client, int clubId, string firstName, string lastName, int sex,
			DateTime? birthDate = null, string country = null)
		{
			return client.Post($"/api/registrations/athlete?clubId={clubId}", new { firstName, lastName, sex, birthDate, country });
		}

		/// <summary>
		/// Registers the athletes into the disciplines through POST /api/registrations.
		/// </summary>
		public static Task RegisterAsync(this HttpClient client, IEnumerable<int> athleteIds, params int[] disciplineIds)
		{
			return client.Post("/api/registrations", new { athletes = athleteIds.Select(id => new { athleteId = id }), disciplineIds });
		}

		/// <summary>
		/// The result rows of the disciplines, through the results grid request.
		/// </summary>
		public static async Task<JArray> ResultsAsync(this HttpClient client, params int[] disciplineIds)
		{
			return (JArray)(await client.Get($"/api/results/v3?disciplineIds=[{string.Join(",", disciplineIds)}]"))["data"];
		}
	}
}
