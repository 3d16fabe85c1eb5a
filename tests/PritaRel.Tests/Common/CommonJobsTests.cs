/*
 * Exercises diplomas, report data and rendering, application info, the stash, client logging, the
 * reporting profiler hub, the broadcast job and the Hangfire dashboard on CommonApp's shared race.
 * Tests that need to see inside the program do it by wrapping or observing rather than by changing
 * the program's code. The diploma test resolves the real IConverter and registers a recording
 * wrapper in a child lifetime scope. Two tests add logger providers to the host's ILoggerFactory.
 * One switches ApplicationOptions.ReportingProfiler on and back off in a finally, and one listens
 * for the broadcast on UDP port 9091. Logger providers stay added for the host's lifetime, so each
 * capture filters by one logger category.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using DinkToPdf;
using DinkToPdf.Contracts;
using Hangfire;
using Hangfire.Storage;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf.IO;
using PritaRel.Application.Hubs.ReportingProfilerHub;
using PritaRel.Application.Services.DiplomaService;
using PritaRel.Domain.Application.Options;
using PritaRel.Domain.Interfaces;
using Xunit;

namespace PritaRel.Tests.Common
{
	/// <summary>
	/// Diplomas, reports and their data, application info, stash, client log, the reporting profiler hub,
	/// the broadcast job and the Hangfire dashboard.
	/// </summary>
	public class CommonJobsTests : IClassFixture<CommonApp>
	{
		private readonly CommonApp _app;

		public CommonJobsTests(CommonApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task DiplomaTemplatesAreCreatedListedAndActivatedAndThePdfHoldsOnePagePerResult()
		{
			var race = await _app.RaceAsync();
			var client = _app.Client;
			// No active template yet: the GET answers 204.
			Assert.Null(await client.CallAsync("GET", "/api/diplomas/files/active", status: HttpStatusCode.NoContent));

			await client.CallAsync("POST", "/api/diplomas/files", new { name = "Vlastní" });
			// A second template with the same name is refused.
			await client.CallAsync("POST", "/api/diplomas/files", new { name = "Vlastní" }, HttpStatusCode.BadRequest);
			// The expected list puts the created template first and the built-in one second.
			var files = (JArray)await client.CallAsync("GET", "/api/diplomas/files");
			// The first created template becomes active; "Diplom" is the built-in cs template.
			Assert.Equal(new[] { "Vlastní:True", "Diplom:False" }, files.Select(x => $"{x["name"]}:{x["isActive"]}"));
			// path is a file URI; LocalPath turns it into the file system path that must exist.
			Assert.True(File.Exists(new Uri((string)files[0]["path"]).LocalPath));

			await client.CallAsync("PUT", "/api/diplomas/files/active", new { name = "Diplom" });
			// An unknown name is refused and leaves the active template as it was, as the next
			// assert shows.
			await client.CallAsync("PUT", "/api/diplomas/files/active", new { name = "Není" }, HttpStatusCode.BadRequest);
			Assert.Equal("Diplom", (string)(await client.CallAsync("GET", "/api/diplomas/files/active"))["name"]);
			Assert.Equal("Diplom", (string)((JArray)await client.CallAsync("GET", "/api/diplomas/files")).Single(x => (bool)x["isActive"])["name"]);

			// GetAsync rather than CallAsync because the body is PDF bytes, which CallAsync would
			// try to parse as JSON.
			var response = await client.GetAsync($"/api/diplomas/pdf/results?resultIds=[{string.Join(",", race.ResultIds)}]");
			Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
			// Import mode is enough to count pages: one page per result id gives 2.
			using (var pdf = PdfReader.Open(await response.Content.ReadAsStreamAsync(), PdfDocumentOpenMode.Import))
				Assert.Equal(2, pdf.PageCount);

			// The pages handed to the converter: the active template, filled in, in result order.
			var pages = new List<string>();
			// The real converter is taken from the root container first, so the wrapper can still
			// produce the PDF.
			var converter = PritaRel.DI.Manager.Container.Resolve<IConverter>();
			// The instance registered in this child scope replaces IConverter only for what is
			// resolved from the scope, so the diploma service resolved here gets the wrapper.
			using (var scope = PritaRel.DI.Manager.Container.BeginLifetimeScope(b => b.RegisterInstance<IConverter>(new CapturingConverter(converter, pages))))
				await scope.Resolve<IDiplomaService>().CreateResultsDiplomaPdfAsync(race.ResultIds);
			Assert.Equal(2, pages.Count);
			Assert.All(pages, x => Assert.Contains("<h1>DIPLOM</h1>", x));
			// The first page is the 1st-place result (7.6 s), so pages follow result order.
			Assert.Contains("<div class=\"name\">Novák Jan</div>", pages[0]);
			Assert.Contains("1. místo", pages[0]);
			Assert.Contains("Výkon: 7.6 s", pages[0]);
			Assert.Contains("<div class=\"name\">Král Petr</div>", pages[1]);
			Assert.Contains("Jarní mítink", pages[1]);
			// No unfilled template placeholder is left.
			Assert.DoesNotContain("{{", pages[1]);
		}

		[Fact]
		public async Task EveryReportDataRouteAnswersForTheActiveRace()
		{
			var race = await _app.RaceAsync();
			var disciplineId = race.DisciplineId;
			var routes = new[]
			{
				"Reporting/activerace", "Reporting/race-type", "Reporting/disciplines", "Reporting/filtered-disciplines?text=60",
				"Reporting/registrations", $"Reporting/registrations-in-discipline?disciplineId={disciplineId}", $"Reporting/registrations-in-disciplines?disciplineIds=[{disciplineId}]",
				$"Reporting/results-in-discipline?disciplineId={disciplineId}", $"Reporting/results-in-disciplines?disciplineIds=[{disciplineId}]", "Reporting/camera-type",
				"Reporting/has-camera", $"Reporting/pole-vault-heights?disciplineId={disciplineId}", $"Reporting/total-score-status-in-discipline?disciplineId={disciplineId}",
				"Reporting/total-score-status", "reporting-data/registrations-clubs-in-disciplines?clubIds=[]", $"reporting-data/diplomas?disciplineIds=[{disciplineId}]",
				$"reporting-data/overall-phase-results?disciplineIds=[{disciplineId}]"
			};
			var answers = new Dictionary<string, JToken>();
			foreach (var route in routes)
				answers[route.Split('?')[0]] = await _app.Client.CallAsync("GET", "/api/" + route);

			Assert.Equal(race.RaceId, (int)answers["Reporting/activerace"]["id"]);
			// Text 60 matches the fixture's only discipline, the 60 m, so exactly one is expected.
			Assert.Equal(disciplineId, (int)answers["Reporting/filtered-disciplines"].Single()["id"]);
			Assert.Equal("None", (string)answers["Reporting/camera-type"]);
			foreach (var route in new[] { "Reporting/registrations", "Reporting/registrations-in-discipline", "Reporting/results-in-disciplines", "reporting-data/diplomas" })
				Assert.True(answers[route].ToString().Contains("Král"), route + ": " + answers[route]);
		}

		[Fact]
		public async Task RenderPdfResolvesTheReportForTheRequestCulture()
		{
			var reports = Path.Combine(_app.Directory, "Content", "Reports");
			// A fresh name keeps this test's log entries apart from anything else the resolver
			// logs.
			var name = "Probe" + Guid.NewGuid().ToString("N");
			var options = new { report = name + ".trdp", parameters = new[] { new { key = "disciplineIds", value = (object)new[] { 3, 4 } } } };
			// LocalizableReportResolver logs the report file it chose.
			var entries = new List<string>();
			// The provider is added to the host's logger factory for good; it captures only the
			// resolver's category.
			_app.Server.Host.Services.GetRequiredService<ILoggerFactory>()
				.AddProvider(new CapturingLoggerProvider(entries, "PritaRel.Infrastructure.Reporting.Common.LocalizableReportResolver"));

			// No definition for the culture: the file as named.
			await RenderAsync(options);
			// With a definition for the request culture (cs-CZ without a licence), that one.
			var localized = Path.Combine(reports, name + ".cs-CZ.trdp");
			// An empty file is enough: the test checks which path the resolver chooses and logs,
			// not the file's contents.
			File.WriteAllText(localized, "");
			try
			{
				await RenderAsync(options);
			}
			finally
			{
				// Removed even on failure so the localized definition does not exist for later
				// tests.
				File.Delete(localized);
			}

			// Locked because entries are added from request threads.
			lock (entries)
				Assert.Equal(new[]
				{
					$"Information Report {name}.trdp (cs-CZ) resolved to {reports}/{name}.trdp",
					$"Information Report {name}.trdp (cs-CZ) resolved to {localized}"
				}, entries.Where(x => x.Contains(name)));
		}

		private async Task RenderAsync(object options)
		{
			// PostAsync rather than CallAsync because the answer is a PDF, not JSON.
			var response = await _app.Client.PostAsync("/api/Reporting/render/pdf",
				new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(options), Encoding.UTF8, "application/json"));
			// ContentType may be null on an error answer; the null-conditional then turns that
			// case into an assert failure.
			Assert.Equal("application/pdf", response.Content.Headers.ContentType?.MediaType);
		}

		[Fact]
		public async Task WithTheReportingProfilerOnTheTimingsArePushedOnTheHub()
		{
			await _app.RaceAsync();
			// The Value of the options singleton is changed in place, and the next requests see
			// the change.
			var options = _app.Server.Host.Services.GetRequiredService<IOptions<ApplicationOptions>>().Value;
			var hub = _app.Hub("hubs/reporting-profiler");
			var payloads = new List<ProfilePayload>();
			// Completed when the second payload arrives, so the wait below does not depend on
			// timing.
			var two = new TaskCompletionSource<bool>();
			hub.On<ProfilePayload>("Profile", x =>
			{
				// Hub handlers run on other threads.
				lock (payloads)
				{
					payloads.Add(x);
					if (payloads.Count == 2)
						two.TrySetResult(true);
				}
			});
			await hub.StartAsync();
			try
			{
				// Off (the shipped setting): nothing is pushed for this call.
				await _app.Client.CallAsync("GET", "/api/Reporting/has-camera");
				options.ReportingProfiler = true;
				await _app.Client.CallAsync("GET", "/api/Reporting/disciplines");
				await _app.Client.CallAsync("GET", "/api/Reporting/activerace");
				// Waits at most 30 s; Assert.Same fails if the delay finished first.
				Assert.Same(two.Task, await Task.WhenAny(two.Task, Task.Delay(30000)));
				// Exactly two payloads, in call order: the has-camera call made while the profiler
				// was off is absent, disciplines counts as DataSource and activerace as Method.
				Assert.Equal(new[] { "GetDisciplinesAsync /api/Reporting/disciplines DataSource", "GetActiveRaceAsync /api/Reporting/activerace Method" },
					payloads.Select(x => $"{x.MethodName} {x.Path} {x.MethodType}"));
			}
			finally
			{
				// Reset in finally so the other tests in the fixture see the shipped setting.
				options.ReportingProfiler = false;
				await hub.DisposeAsync();
			}
		}

		[Fact]
		public async Task ApplicationInfoAnswersAndTheUpdateChecksAnswerAsWhenOffline()
		{
			var client = _app.Client;
			var buildInfo = await client.CallAsync("GET", "/api/common/build-info");
			// The reported version is the version of the assembly holding PritaRel.Shared.Paths.
			Assert.Equal(typeof(PritaRel.Shared.Paths).Assembly.GetName().Version.ToString(), (string)buildInfo["version"]);
			Assert.Equal("NONE", (string)buildInfo["target"]);
			Assert.Equal("cs-CZ", (string)await client.CallAsync("GET", "/api/common/culture"));
			// The program answers the data directory with a trailing slash.
			var appData = Path.Combine(_app.Directory, "AppData") + "/";
			Assert.Equal(appData, (string)await client.CallAsync("GET", "/api/common/application-data-directory"));
			var paths = await client.CallAsync("GET", "/api/common/paths");
			Assert.Equal(appData, (string)paths["dataDirectory"]);
			Assert.True(File.Exists((string)paths["databaseFile"]), (string)paths["databaseFile"]);
			Assert.True(Directory.Exists((string)paths["logsDirectory"]));

			Assert.True((bool)await client.CallAsync("GET", "/api/common/has-current-season"));
			// Setting last year's season makes has-current-season false; the next PUT sets the
			// current year back for the other tests.
			await client.CallAsync("PUT", "/api/settings/application/season", DateTime.Now.Year - 1);
			Assert.False((bool)await client.CallAsync("GET", "/api/common/has-current-season"));
			await client.CallAsync("PUT", "/api/settings/application/season", DateTime.Now.Year);

			// The update host does not resolve here: release notes are null, and a build without a target never asks.
			Assert.Equal(JTokenType.Null, (await client.CallAsync("GET", "/api/common/release-notes")).Type);
			Assert.False((bool)(await client.CallAsync("GET", "/api/common/check-update"))["hasUpdate"]);
		}

		[Fact]
		public async Task StashPutsGetsAndDeletesAValueByKey()
		{
			var client = _app.Client;
			await client.CallAsync("POST", "/api/common/stash/grid1", new { value = "{\"page\":2}" });
			// Posting the same key again replaces the value.
			await client.CallAsync("POST", "/api/common/stash/grid1", new { value = "{\"page\":3}" });
			Assert.Equal("{\"page\":3}", (string)(await client.CallAsync("GET", "/api/common/stash/grid1"))["value"]);
			await client.CallAsync("DELETE", "/api/common/stash/grid1");
			// A missing key is an error (the service reads it with FirstAsync).
			await client.CallAsync("GET", "/api/common/stash/grid1", status: HttpStatusCode.BadRequest);
			// Keys are 1-16 letters or digits; values at most 2000 characters.
			await client.CallAsync("POST", "/api/common/stash/grid-1", new { value = "x" }, HttpStatusCode.BadRequest);
			await client.CallAsync("POST", "/api/common/stash/grid2", new { value = new string('x', 2001) }, HttpStatusCode.BadRequest);
		}

		[Fact]
		public async Task ClientLogIsWrittenAtItsSeverity()
		{
			var entries = new List<string>();
			// The default category of the capturing provider is the log controller, so only
			// entries logged through that controller are recorded.
			_app.Server.Host.Services.GetRequiredService<ILoggerFactory>().AddProvider(new CapturingLoggerProvider(entries));
			// Severity 0 is sent last, so the expected three entries show that it writes nothing
			// rather than being reordered.
			foreach (var severity in new[] { 1, 2, 3, 0 })
				await _app.Client.CallAsync("POST", "/api/log", new { message = "klient " + severity, severity });
			lock (entries)
				Assert.Equal(new[] { "Information klient 1", "Warning klient 2", "Error klient 3" }, entries);
		}

		[Fact]
		public async Task BroadcastJobSendsItsAddressToTheConfiguredHost()
		{
			// The listener is bound before the job runs so that the socket buffers the datagram;
			// receiving after ExecuteAsync then still finds it.
			using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 9091)))
			{
				// Found by type name among the registered recurring jobs.
				var job = PritaRel.DI.Manager.Container.Resolve<IEnumerable<IRecurringJob>>().Single(x => x.GetType().Name == "BroadcastApplicationInfoJob");
				await job.ExecuteAsync(null);
				var received = listener.ReceiveAsync();
				// Waits at most 30 s for the datagram.
				Assert.Same(received, await Task.WhenAny(received, Task.Delay(30000)));
				var message = JObject.Parse(Encoding.UTF8.GetString(received.Result.Buffer));
				Assert.Equal("PritaRel 2", (string)message["title"]);
				Assert.EndsWith(":9090", (string)message["address"]);
			}
		}

		[Fact]
		public async Task HangfireDashboardAnswersLocalRequestsOnly()
		{
			// TestServer's SendAsync lets the test set a loopback remote address, which the
			// dashboard accepts.
			var local = await _app.Server.SendAsync(c =>
			{
				c.Request.Method = "GET";
				c.Request.Path = "/hangfire/recurring";
				c.Connection.RemoteIpAddress = IPAddress.Loopback;
			});
			Assert.Equal(200, local.Response.StatusCode);
			Assert.Contains("BroadcastApplicationInfoJob", new StreamReader(local.Response.Body).ReadToEnd());
			// TestServer's client has no remote address: Hangfire's local-requests-only filter refuses it.
			Assert.Equal(HttpStatusCode.Unauthorized, (await _app.Client.GetAsync("/hangfire")).StatusCode);
		}

		/// <summary>
		/// Records the HTML of every object in each document into the shared list, then hands the
		/// document to the real converter.
		/// </summary>
		private class CapturingConverter : IConverter
		{
			private readonly IConverter _converter;
			private readonly List<string> _pages;

			public CapturingConverter(IConverter converter, List<string> pages)
			{
				_converter = converter;
				_pages = pages;
			}

			public byte[] Convert(HtmlToPdfDocument document)
			{
				_pages.AddRange(document.Objects.Select(x => x.HtmlContent));
				return _converter.Convert(document);
			}
		}

		/// <summary>
		/// Acts as its own logger for one category and gives NullLogger for every other category,
		/// writing each entry as "Level message".
		/// </summary>
		private class CapturingLoggerProvider : ILoggerProvider, ILogger
		{
			private readonly List<string> _entries;
			private readonly string _category;

			public CapturingLoggerProvider(List<string> entries, string category = "PritaRel.Backend.Controllers.LogController")
			{
				_entries = entries;
				_category = category;
			}

			public ILogger CreateLogger(string categoryName) => categoryName == _category ? this : Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;

			public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
			{
				// Locked because several request threads can log at once.
				lock (_entries)
					_entries.Add($"{logLevel} {formatter(state, exception)}");
			}

			public bool IsEnabled(LogLevel logLevel) => true;

			public IDisposable BeginScope<TState>(TState state) => null;

			public void Dispose()
			{
			}
		}
	}
}
