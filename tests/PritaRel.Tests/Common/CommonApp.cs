using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using Xunit;

namespace PritaRel.Tests.Common
{
	/// <summary>
	/// The test app with one active race holding a 60 m discipline and two athletes with results, made once per class.
	/// </summary>
	public class CommonApp : TestApp
	{
		private readonly SemaphoreSlim _lock = new SemaphoreSlim(1);
		private Race _race;

		public class Race
		{
			public int RaceId;
			public int DisciplineId;
			public int[] ResultIds;
		}

		public async Task<Race> RaceAsync()
		{
			await _lock.WaitAsync();
			try
			{
				return _race ?? (_race = await CreateRaceAsync());
			}
			finally
			{
				_lock.Release();
			}
		}

		private async Task<Race> CreateRaceAsync()
		{
			var raceId = (int)(await Client.CallAsync("POST", "/api/races", new { title = "Jarní mítink", venue = "Praha", openDate = "2024-05-18T00:00:00" }))["id"];
			await Client.CallAsync("PUT", $"/api/races/active?raceId={raceId}");
			// No route creates disciplines; 60 m (class 2), men (1), race phase (1).
			var discipline = await PritaRel.DI.Manager.Container.Resolve<IDisciplineService>().CreateDisciplineAsync(new CreateDisciplineInput
			{
				DisciplineClassId = 2, CategoryClassId = 1, PhaseClassId = 1, Day = 1, Start = new DateTime(2024, 5, 18, 10, 0, 0)
			});
			// The registrations are stored through the repository: POST /api/registrations stops in ParticipantDomainService
			// (a query EF Core 8 cannot translate, issue 9).
			var repository = PritaRel.DI.Manager.Container.Resolve<IUserEntityRepository>();
			foreach (var (first, last, bib) in new[] { ("Jan", "Novák", 7), ("Petr", "Král", 8) })
			{
				await repository.CreateAsync(new Registration
				{
					DisciplineId = discipline.Id,
					Result = new PritaRel.Domain.Entities.User.Result(),
					RegistrationParticipants = new List<RegistrationParticipant>
					{
						new RegistrationParticipant
						{
							Order = 1,
							Participant = new Participant { FirstName = first, LastName = last, Bib = bib, Sex = Sex.Male, ClubTitle = "AC Praha", ClubAbbreviation = "ACP" }
						}
					}
				});
			}
			await repository.SaveChangesAsync();

			var results = (JArray)(await Client.CallAsync("GET", $"/api/results/v3?disciplineIds=[{discipline.Id}]"))["data"];
			foreach (var result in results)
			{
				result["bestResult"] = (string)result["lastName"] == "Novák" ? "7.6" : "7.8";
				await Client.CallAsync("PUT", "/api/results/v3", result);
			}
			await Client.CallAsync("POST", $"/api/results/assign-order?disciplineIds=[{discipline.Id}]&includeTrials=false");

			return new Race { RaceId = raceId, DisciplineId = discipline.Id, ResultIds = results.Select(x => (int)x["id"]).ToArray() };
		}
	}

	internal static class Http
	{
		/// <summary>
		/// Sends a request (body as JSON), asserts the status and returns the parsed body (null when empty).
		/// </summary>
		public static async Task<JToken> CallAsync(this HttpClient client, string method, string url, object body = null,
			HttpStatusCode status = HttpStatusCode.OK)
		{
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			var response = await client.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(status == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
			return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
		}
	}
}
