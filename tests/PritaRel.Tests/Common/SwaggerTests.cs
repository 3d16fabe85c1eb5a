using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PritaRel.Tests.Common
{
	/// <summary>
	/// The program in the Development environment: Startup adds Swagger in Debug builds unless the environment is "Test".
	/// </summary>
	public class DevelopmentApp : TestApp
	{
		public DevelopmentApp()
			: base("Development")
		{
		}
	}

	public class SwaggerTests : IClassFixture<DevelopmentApp>
	{
		private readonly DevelopmentApp _app;

		public SwaggerTests(DevelopmentApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task SwaggerDescribesTheApiInDebugBuilds()
		{
			var response = await _app.Client.GetAsync("/swagger/v1/swagger.json");
#if DEBUG
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			var document = JObject.Parse(await response.Content.ReadAsStringAsync());
			Assert.Equal("PritaRel API", (string)document["info"]["title"]);
			var paths = ((JObject)document["paths"]).Properties().Select(x => x.Name).ToArray();
			Assert.Contains("/api/common/stash/{key}", paths);
			// ReportingController is hidden from the API explorer.
			Assert.DoesNotContain(paths, x => x.StartsWith("/api/Reporting"));
#else
			Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
#endif
		}
	}
}
