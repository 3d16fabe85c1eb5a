using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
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
		/// Listens on /hubs/application with the SignalR client while the action runs, and returns the first argument of
		/// the first message with the target name.
		/// </summary>
		public static async Task<JToken> HubMessageAsync(this TestApp app, string target, Func<Task> action)
		{
			var hub = app.Hub("hubs/application");
			var received = new TaskCompletionSource<JToken>();
			hub.On<JToken>(target, x => received.TrySetResult(x));
			await hub.StartAsync();
			try
			{
				await action();
				Assert.True(await Task.WhenAny(received.Task, Task.Delay(TimeSpan.FromSeconds(30))) == received.Task, "no hub message " + target);
				return await received.Task;
			}
			finally
			{
				await hub.DisposeAsync();
			}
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
