using System;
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

namespace PritaRel.Tests.Registrations
{
	/// <summary>
	/// JSON calls on the started program and the setup the registration jobs need: an active race,
	/// disciplines (through IDisciplineService, no route creates them), clubs and athletes.
	/// </summary>
	internal static class RegistrationsApi
	{
		public static Task<JToken> Get(this HttpClient client, string url) => client.Call(HttpMethod.Get, url);

		public static Task<JToken> Post(this HttpClient client, string url, object body = null) => client.Call(HttpMethod.Post, url, body);

		public static Task<JToken> Put(this HttpClient client, string url, object body = null) => client.Call(HttpMethod.Put, url, body);

		public static Task<JToken> Delete(this HttpClient client, string url, object body = null) => client.Call(HttpMethod.Delete, url, body);

		public static async Task<JToken> Call(this HttpClient client, HttpMethod method, string url, object body = null, HttpStatusCode expected = HttpStatusCode.OK)
		{
			var request = new HttpRequestMessage(method, url);
			if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			var response = await client.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(expected == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
			return text.Length == 0 ? null : JToken.Parse(text);
		}

		/// <summary>
		/// Expects the program's 400 ApiError and returns its message.
		/// </summary>
		public static async Task<string> Fails(this HttpClient client, HttpMethod method, string url, object body = null)
		{
			return (string)(await client.Call(method, url, body, HttpStatusCode.BadRequest))["message"];
		}

		public static string Q(object value) => Uri.EscapeDataString(JsonConvert.SerializeObject(value));

		/// <summary>
		/// A race made and set active over HTTP, once per test app.
		/// </summary>
		public static async Task EnsureActiveRaceAsync(this TestApp app)
		{
			if ((await app.Client.Get("/api/races/active")).Type != JTokenType.Null)
				return;
			var race = await app.Client.Post("/api/races", new { Title = "Meeting", OpenDate = DateTime.Today, Venue = "Stadium" });
			await app.Client.Put($"/api/races/active?raceId={race["id"]}");
		}

		public static async Task<int> CreateDisciplineAsync(this TestApp app, int disciplineClassId, int categoryClassId, int phaseClassId, string phaseOrder = null, bool handicap = false)
		{
			await app.EnsureActiveRaceAsync();
			using (var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope())
			{
				var discipline = await scope.Resolve<IDisciplineService>().CreateDisciplineAsync(new CreateDisciplineInput
				{
					DisciplineClassId = disciplineClassId,
					CategoryClassId = categoryClassId,
					PhaseClassId = phaseClassId,
					PhaseOrder = phaseOrder,
					Start = DateTime.Today.AddHours(10),
					Day = 1,
					Guid = Guid.NewGuid(),
					Handicap = handicap
				});
				return discipline.Id;
			}
		}

		/// <summary>
		/// Listens on /hubs/application as a SignalR client over long polling while the action runs, and returns the
		/// first argument of the first message with the target name.
		/// </summary>
		public static async Task<JToken> HubMessageAsync(this TestApp app, string target, Func<Task> action)
		{
			var client = app.Client;
			var id = (string)(await client.Post("/hubs/application/negotiate"))["connectionId"];
			var url = $"/hubs/application?id={id}";
			(await client.PostAsync(url, new StringContent("{\"protocol\":\"json\",\"version\":1}\u001e"))).EnsureSuccessStatusCode();
			// The handshake answer ("{}" and the record separator) arrives on a poll; from then on the client is connected.
			var received = "";
			while (!received.Contains("\u001e"))
				received += await client.GetStringAsync(url);
			var listening = Task.Run(async () =>
			{
				var messages = "";
				while (!messages.Contains($"\"target\":\"{target}\""))
					messages += await client.GetStringAsync(url);
				return messages;
			});
			await action();
			Assert.True(await Task.WhenAny(listening, Task.Delay(TimeSpan.FromSeconds(30))) == listening, "no hub message " + target);
			await client.DeleteAsync(url);
			return (await listening).Split('\u001e').Select(x => x.Length == 0 ? null : JObject.Parse(x))
				.First(x => (string)x?["target"] == target)["arguments"][0];
		}

		public static async Task<int> CreateClubAsync(this TestApp app, string abbreviation, string title)
		{
			await app.EnsureActiveRaceAsync();
			return (int)(await app.Client.Post("/api/registrations/club", new { Abbreviation = abbreviation, Title = title }))["id"];
		}

		/// <summary>
		/// Sex: 1 male, 2 female.
		/// </summary>
		public static async Task<JToken> CreateAthleteAsync(this TestApp app, int clubId, string firstName, string lastName, int sex, int birthYear = 2000)
		{
			return await app.Client.Post($"/api/registrations/athlete?clubId={clubId}",
				new { FirstName = firstName, LastName = lastName, Sex = sex, BirthDate = new DateTime(birthYear, 1, 1), Country = "CZE" });
		}

		public static Task Register(this TestApp app, int[] athleteIds, params int[] disciplineIds)
		{
			return app.Client.Post("/api/registrations", new { Athletes = Array.ConvertAll(athleteIds, id => new { AthleteId = id }), DisciplineIds = disciplineIds });
		}

		/// <summary>
		/// The registrations of the disciplines, through the grid request.
		/// </summary>
		public static async Task<JArray> Registrations(this TestApp app, params int[] disciplineIds)
		{
			return (JArray)(await app.Client.Get($"/api/registrations/v2?disciplineIds={Q(disciplineIds)}"))["data"];
		}
	}
}
