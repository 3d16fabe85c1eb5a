using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PritaRel.Tests.Races
{
	internal static class Http
	{
		/// <summary>
		/// Sends a request (body as JSON, optional PritaRel-ActiveRace-Id header), asserts the status and
		/// returns the parsed body (null when empty).
		/// </summary>
		public static async Task<JToken> CallAsync(this HttpClient client, string method, string url, object body = null,
			HttpStatusCode status = HttpStatusCode.OK, int? activeRaceId = null)
		{
			var request = new HttpRequestMessage(new HttpMethod(method), url);
			if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			if (activeRaceId != null)
				request.Headers.Add("PritaRel-ActiveRace-Id", activeRaceId.ToString());
			var response = await client.SendAsync(request);
			var text = await response.Content.ReadAsStringAsync();
			Assert.True(status == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
			return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
		}

		public static async Task<int> CreateRaceAsync(this HttpClient client, string title, string venue = "Praha")
		{
			var race = await client.CallAsync("POST", "/api/races", new { title, venue, openDate = "2024-05-18T10:00:00" });
			return (int)race["id"];
		}
	}
}
