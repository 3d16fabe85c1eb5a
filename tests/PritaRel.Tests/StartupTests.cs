using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PritaRel.Tests
{
	public class StartupTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public StartupTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task ApiAndHubsAnswer()
		{
			var buildInfo = await _app.Client.GetAsync("/api/common/build-info");
			Assert.Equal(HttpStatusCode.OK, buildInfo.StatusCode);
			Assert.False(string.IsNullOrEmpty((string)JObject.Parse(await buildInfo.Content.ReadAsStringAsync())["version"]));

			var races = await _app.Client.GetAsync("/api/races");
			Assert.Equal(HttpStatusCode.OK, races.StatusCode);
			Assert.Equal(0, (int)JObject.Parse(await races.Content.ReadAsStringAsync())["total"]);

			var negotiate = await _app.Client.PostAsync("/hubs/application/negotiate", new StringContent(""));
			Assert.Equal(HttpStatusCode.OK, negotiate.StatusCode);
			Assert.NotNull((string)JObject.Parse(await negotiate.Content.ReadAsStringAsync())["connectionId"]);
		}
	}
}
