using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PritaRel.Tests.Registrations
{
	/// <summary>
	/// The setup the registration jobs need (made through Api): an active race made once per test app, disciplines,
	/// clubs and athletes in it; the registrations grid and the application hub.
	/// </summary>
	internal static class RegistrationsApi
	{
		/// <summary>
		/// A race made and set active over HTTP, once per test app.
		/// </summary>
		public static async Task EnsureActiveRaceAsync(this TestApp app)
		{
			if ((await app.Client.Get("/api/races/active")).Type != JTokenType.Null)
				return;
			await app.Client.CreateActiveRaceAsync("Meeting", "Stadium", DateTime.Today);
		}

		public static async Task<int> CreateDisciplineAsync(this TestApp app, int disciplineClassId, int categoryClassId, int phaseClassId, string phaseOrder = null, bool handicap = false)
		{
			await app.EnsureActiveRaceAsync();
			return (await Api.CreateDisciplineAsync(disciplineClassId, categoryClassId, phaseClassId, phaseOrder, handicap, DateTime.Today.AddHours(10))).Id;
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
			return (int)(await app.Client.CreateClubAsync(abbreviation, title))["id"];
		}

		/// <summary>
		/// Sex: 1 male, 2 female.
		/// </summary>
		public static Task<JToken> CreateAthleteAsync(this TestApp app, int clubId, string firstName, string lastName, int sex, int birthYear = 2000)
		{
			return app.Client.CreateAthleteAsync(clubId, firstName, lastName, sex, new DateTime(birthYear, 1, 1), "CZE");
		}

		/// <summary>
		/// The registrations of the disciplines, through the grid request.
		/// </summary>
		public static async Task<JArray> Registrations(this TestApp app, params int[] disciplineIds)
		{
			return (JArray)(await app.Client.Get($"/api/registrations/v2?disciplineIds={Api.Q(disciplineIds)}"))["data"];
		}
	}
}
