// Working replacement for the federation results web service that RemoteDataService calls
// (PritaRel.Application/src/WebServices/RemoteDataService.cs); the real hosts can't be reached from here.
// A small Kestrel program on 127.0.0.1 serving every route RemoteDataService calls at the root of its address,
// holding its data in memory, loaded from a JSON file named at its start and from what is posted to it.
// The program finds it through the setting Application:OverrideApiBaseUrl = http://127.0.0.1:PORT/.
//
//   dotnet run --project stubs/FederationServer -- --urls http://127.0.0.1:9095 --data stubs/FederationServer/sample-data.json
//
// It is not a licence server: the PritaRel-License header is not read.
// An unknown race answers 404, a bad query or JSON body 400, with {message, code, codeText}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FederationServer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			Build(args).Run();
		}

		/// <summary>
		/// Builds the server from the command line (--urls, default http://127.0.0.1:9095; --data, optional data file).
		/// A test may start it on http://127.0.0.1:0; the bound address is then in IServerAddressesFeature.
		/// </summary>
		public static IWebHost Build(string[] args)
		{
			var config = new ConfigurationBuilder().AddCommandLine(args).Build();
			var store = FederationStore.Load(config["data"]);
			return new WebHostBuilder()
				.UseKestrel()
				.UseUrls(config["urls"] ?? "http://127.0.0.1:9095")
				.ConfigureServices(services => services.AddRouting())
				.Configure(app => app.UseRouter(routes => MapRoutes(routes, store)))
				.Build();
		}

		private static void MapRoutes(IRouteBuilder routes, FederationStore store)
		{
			Get(routes, store, "races", c => store.Races(Int(c, "season")));
			Get(routes, store, "hurdles", c => store.Data.Hurdles);
			Get(routes, store, "clubs", c => store.Clubs(Int(c, "season")));
			Get(routes, store, "athletes/v2", c => store.Athletes(Int(c, "season")));
			Get(routes, store, "athletes/update-required", c => store.AthletesChanged(c.Request.Query["version"].FirstOrDefault()));
			Get(routes, store, "registrations", c => store.Registrations(Int(c, "raceId")));
			Get(routes, store, "unlisted-registrations", c => store.UnlistedRegistrations(Int(c, "raceId")));
			Get(routes, store, "time-schedule/{externalRaceId}", c => store.TimeSchedule(Int(c, "externalRaceId")));
			Get(routes, store, "season-bests/v2", c =>
			{
				store.Race(Int(c, "externalRaceId"));
				var eans = (c.Request.Query["eans"].FirstOrDefault() ?? string.Empty).Split('-')
					.Select(x => long.TryParse(x, out var ean) ? ean : throw new FederationError(400, $"'{x}' is not an ean.")).ToArray();
				return store.SeasonBests(Int(c, "disciplineClassId"), Int(c, "categoryClassId"), eans);
			});
			Get(routes, store, "results/statistics", c => store.StatisticResults(Int(c, "raceId")));
			Get(routes, store, "results/state", c => store.State(Int(c, "raceId")));
			Get(routes, store, "certified-devices", c => store.Data.CertifiedDevices);
			Get(routes, store, "judges", c => store.Data.Judges);

			Post(routes, store, "season-bests/v4", (c, body) => store.SeasonBests(body.ToObject<SeasonBestsRequest>(JsonSerializer.Create(FederationStore.JsonSettings))));
			foreach (var resource in new[] { "registrations", "v2/results", "v2/results/live", "results/statistics" })
			{
				Post(routes, store, resource, (c, body) =>
				{
					store.Receive(resource, body);
					return null;
				});
			}

			routes.MapPost("photo-finish", async c =>
			{
				var contents = new List<(string Name, byte[] Bytes)>();
				foreach (var file in (await c.Request.ReadFormAsync()).Files.GetFiles("file"))
				{
					using var stream = new MemoryStream();
					await file.CopyToAsync(stream);
					contents.Add((file.FileName, stream.ToArray()));
				}

				await Answer(c, store, () =>
				{
					contents.ForEach(x => store.ReceivePhotoFinish(x.Name, x.Bytes));
					return null;
				});
			});
		}

		private static void Get(IRouteBuilder routes, FederationStore store, string template, Func<HttpContext, object> handler) =>
			routes.MapGet(template, c => Answer(c, store, () => handler(c)));

		private static void Post(IRouteBuilder routes, FederationStore store, string template, Func<HttpContext, JToken, object> handler) =>
			routes.MapPost(template, async c =>
			{
				var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
				await Answer(c, store, () =>
				{
					var body = JToken.ReadFrom(new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None });
					return handler(c, body);
				});
			});

		/// <summary>
		/// Runs a handler under the store's lock: a value is written as JSON, null as 204 No Content, an error as
		/// its status with {message, code, codeText}.
		/// </summary>
		private static Task Answer(HttpContext c, FederationStore store, Func<object> handler)
		{
			object result;
			var status = 200;
			try
			{
				lock (store)
				{
					result = handler();
				}
			}
			catch (Exception e) when (e is FederationError || e is JsonException || e is ArgumentException)
			{
				status = (e as FederationError)?.Status ?? 400;
				result = new { message = e.Message, code = status, codeText = status == 404 ? "NOT_FOUND" : "BAD_REQUEST" };
			}

			Console.WriteLine($"{c.Request.Method} {c.Request.Path}{c.Request.QueryString} -> {(result == null ? 204 : status)}");
			if (result == null)
			{
				c.Response.StatusCode = 204;
				return Task.CompletedTask;
			}

			c.Response.StatusCode = status;
			c.Response.ContentType = "application/json; charset=utf-8";
			return c.Response.WriteAsync(JsonConvert.SerializeObject(result, FederationStore.JsonSettings));
		}

		private static int Int(HttpContext c, string name)
		{
			var value = c.GetRouteValue(name)?.ToString() ?? c.Request.Query[name].FirstOrDefault();
			return int.TryParse(value, out var number) ? number : throw new FederationError(400, $"Parameter '{name}' must be a whole number, not '{value}'.");
		}
	}
}
