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

namespace PritaRel.Tests.Csv
{
	/// <summary>
	/// HTTP calls and the setup data the CSV and camera jobs need: an active race, disciplines (made through
	/// IDisciplineService, there is no discipline route) and registrations imported from a CSV file.
	/// </summary>
	internal static class MeetSetup
	{
		public static async Task<JToken> CallAsync(this HttpClient client, string method, string url, object body = null,
			HttpStatusCode status = HttpStatusCode.OK)
		{
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			if (body is HttpContent content)
				request.Content = content;
			else if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			var response = await client.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(status == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
			return string.IsNullOrEmpty(text) || !text.TrimStart().StartsWith("{") && !text.TrimStart().StartsWith("[") ? null : JToken.Parse(text);
		}

		public static async Task<int> CreateActiveRaceAsync(this HttpClient client)
		{
			var race = await client.CallAsync("POST", "/api/races", new { title = "Velká cena", venue = "Praha", openDate = "2024-05-18T10:00:00" });
			await client.CallAsync("PUT", $"/api/races/active?raceId={(int)race["id"]}");
			return (int)race["id"];
		}

		/// <summary>
		/// Discipline class ids of Content/DisciplineClasses: 3 = 100 m, 6 = 400 m, 44 = shot put. Category 1 = men,
		/// phase 4 = final.
		/// </summary>
		public static async Task<DisciplineDto> CreateDisciplineAsync(int disciplineClassId, int categoryClassId = 1, int phaseClassId = 4)
		{
			using var scope = DI.Manager.Container.BeginLifetimeScope();
			return await scope.Resolve<IDisciplineService>().CreateDisciplineAsync(new CreateDisciplineInput
			{
				DisciplineClassId = disciplineClassId,
				CategoryClassId = categoryClassId,
				PhaseClassId = phaseClassId,
				Day = 1,
				Start = new DateTime(2024, 5, 18, 10, 0, 0),
				Guid = Guid.NewGuid()
			});
		}

		public static async Task<DisciplineDto> GetDisciplineAsync(int disciplineId)
		{
			using var scope = DI.Manager.Container.BeginLifetimeScope();
			return await scope.Resolve<IDisciplineService>().GetDisciplineByIdAsync(disciplineId);
		}

		public static MultipartFormDataContent CsvForm(string csv, int disciplineId)
		{
			return new MultipartFormDataContent
			{
				{ new ByteArrayContent(new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8.GetBytes(csv)).ToArray()), "file", "import.csv" },
				{ new StringContent(disciplineId.ToString()), "disciplineId" }
			};
		}

		/// <summary>
		/// Registrations CSV: track;bib;last name;first name;birth year;sex;club;season best;country (header row first).
		/// </summary>
		public static Task<JToken> ImportRegistrationsAsync(this HttpClient client, int disciplineId, params string[] rows)
		{
			return client.CallAsync("POST", "/api/data/import-registrations-csv",
				CsvForm("Track;Bib;LastName;FirstName;BirthDate;Sex;Club;SeasonBest;Country\r\n" + string.Join("\r\n", rows) + "\r\n", disciplineId));
		}

		public static async Task<JArray> GetResultsAsync(this HttpClient client, int disciplineId)
		{
			return (JArray)(await client.CallAsync("GET", $"/api/results/v3?disciplineIds=[{disciplineId}]"))["data"];
		}
	}
}
