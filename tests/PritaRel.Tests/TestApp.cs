using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.TestHost;
using PritaRel.Backend;
using Xunit;

// The program keeps process-wide state (Paths, the Autofac container, Hangfire's storage, log4net), so
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PritaRel.Tests
{
	/// <summary>
	/// The real Startup, in-process on a TestServer (environment "Test"), with its own application
	/// directory: a temporary folder linking the config and content of the program's output. Use it as a
	/// class fixture (IClassFixture&lt;TestApp&gt;), so each test class gets its own databases and folders.
	/// </summary>
	public class TestApp : IDisposable
	{
		public TestApp()
			: this("Test")
		{
		}

		/// <summary>
		/// A test app in another environment (Startup leaves Swagger out in "Test").
		/// </summary>
		protected TestApp(string environment)
		{
			Directory = Path.Combine(Path.GetTempPath(), "PritaRel.Tests", Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(Directory);
			foreach (var file in new[] { "appsettings.json", "log4net.xml" })
				File.CreateSymbolicLink(Path.Combine(Directory, file), Path.Combine(AppContext.BaseDirectory, file));
			foreach (var folder in new[] { "Content", "wwwroot", "Data" })
				System.IO.Directory.CreateSymbolicLink(Path.Combine(Directory, folder), Path.Combine(AppContext.BaseDirectory, folder));

			// DomainStartup runs once per process (a static flag); each test app is a fresh start of the program.
			Type.GetType("PritaRel.Domain.Core.DomainStartup, PritaRel.Domain.Core")
				.GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

			// Program's own host builder (configuration, Paths, log4net, logging), on the temporary folder.
			Server = new TestServer(Program.CreateConsoleWebHostBuilder()
				.UseContentRoot(Directory)
				.UseEnvironment(environment)
				.UseStartup<Startup>());
			Client = Server.CreateClient();
		}

		/// <summary>
		/// The application directory (content root); the program writes its data under AppData here.
		/// </summary>
		public string Directory { get; }

		public TestServer Server { get; }

		public HttpClient Client { get; }

		/// <summary>
		/// A SignalR client of the hub at the path (e.g. "hubs/application"), not started yet.
		/// </summary>
		public HubConnection Hub(string path) =>
			new HubConnectionBuilder()
				.WithUrl(new Uri(Server.BaseAddress, path), options =>
				{
					options.Transports = HttpTransportType.LongPolling;
					options.HttpMessageHandlerFactory = _ => Server.CreateHandler();
				})
				.Build();

		public void Dispose()
		{
			Client.Dispose();
			Server.Dispose();
			// log4net keeps its log file open until it is shut down; the next test app configures it again.
			log4net.LogManager.Shutdown();
			System.IO.Directory.Delete(Directory, true);
		}
	}
}
