/*
 * Checks that a fresh TestApp answers its API with a non-empty build version and zero races, and
 * that the application hub's negotiate endpoint returns a connectionId.
 */
using System.Net.Http;
using System.Threading.Tasks;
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
			Assert.False(string.IsNullOrEmpty((string)(await _app.Client.Get("/api/common/build-info"))["version"]));
			Assert.Equal(0, (int)(await _app.Client.Get("/api/races"))["total"]);
			Assert.NotNull((string)(await _app.Client.Post("/hubs/application/negotiate", new StringContent("")))["connectionId"]);
		}
	}
}
