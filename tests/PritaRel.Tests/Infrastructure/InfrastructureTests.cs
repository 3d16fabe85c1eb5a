using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autofac;
using Hangfire;
using Hangfire.Storage;
using PdfSharp.Pdf.IO;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using Xunit;
using Manager = PritaRel.DI.Manager;

namespace PritaRel.Tests.Infrastructure
{
	public class InfrastructureTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public InfrastructureTests(TestApp app)
		{
			_app = app;
		}

		/// <summary>
		/// Last names found by GET /api/registrations/athletes (the search through the athlete index).
		/// </summary>
		private async Task<string> SearchAsync(string query)
		{
			var data = (await _app.Client.Get("/api/registrations/athletes?skip=0&take=50&" + query))["data"];
			return string.Join(",", data.Select(x => (string)x["firstName"] + " " + (string)x["lastName"]));
		}

		[Fact]
		public async Task AthleteSearch_FoldsDiacriticsMatchesPrefixesFiltersAndFollowsChanges()
		{
			var sokol = await _app.Client.CreateClubAsync("SKB", "Sokol Brno");
			var dukla = await _app.Client.CreateClubAsync("DUP", "Dukla Praha");
			await _app.Client.CreateAthleteAsync((int)sokol["id"], "Jiří", "Šťastný", 1, new DateTime(2000, 1, 1));
			await _app.Client.CreateAthleteAsync((int)sokol["id"], "Jana", "Šťastná", 2, new DateTime(2001, 1, 1));
			var novak = await _app.Client.CreateAthleteAsync((int)dukla["id"], "Petr", "Novák", 1);

			Assert.Equal("Jana Šťastná,Jiří Šťastný", await SearchAsync("searchText=stastn"));
			Assert.Equal("Jana Šťastná,Jiří Šťastný", await SearchAsync("searchText=ŠŤAST"));
			Assert.Equal("Jiří Šťastný", await SearchAsync("searchText=ji%20st"));
			Assert.Equal("Petr Novák,Jiří Šťastný", await SearchAsync("searchText=nov,%20jiri"));
			Assert.Equal("Jana Šťastná", await SearchAsync("searchText=stastn&sex=Female"));
			Assert.Equal("", await SearchAsync($"searchText=novak&searchOnlySelectedClub=true&clubId={sokol["id"]}"));
			Assert.Equal("Petr Novák", await SearchAsync($"searchText=novak&searchOnlySelectedClub=true&clubId={dukla["id"]}"));

			// An update of the athlete's document: renamed and hosted by the other club.
			var builder = Manager.Container.Resolve<ISearchIndexBuilder<Athlete>>();
			builder.CreateOrUpdateDocument((int)novak["id"], new Athlete
			{
				Id = (int)novak["id"], Ean = (long)novak["ean"], FirstName = "Pavel", LastName = "Novák", ClubId = (int)dukla["id"],
				ClubNumberHost = (int)sokol["number"], Club = new Club { Title = "Dukla Praha", Abbreviation = "DUP" }, Sex = PritaRel.Domain.Enums.Sex.Male
			});
			builder.Commit();
			Assert.Equal("", await SearchAsync("searchText=petr"));
			Assert.Equal("Pavel Novák", await SearchAsync($"searchText=novak&searchOnlySelectedClub=true&clubId={sokol["id"]}"));

			// Athletes made here are unregistered (no federation id): the clean-up deletes them from the index too.
			await _app.Client.Delete("/api/athletes/unregistered");
			Assert.Equal("", await SearchAsync("searchText=stastn,novak"));
		}

		[Fact]
		public async Task ClubsAndAthletes_RefuseDuplicatesWithinTheSeason()
		{
			var club = (int)(await _app.Client.CreateClubAsync("ABC", "Atletika Beroun"))["id"];
			await _app.Client.CallAsync("POST", "/api/registrations/club", new { abbreviation = "XYZ", title = " atletika BEROUN " }, HttpStatusCode.BadRequest);

			await _app.Client.CreateAthleteAsync(club, "Eva", "Malá", 2, new DateTime(2005, 5, 5));
			await _app.Client.CallAsync("POST", $"/api/registrations/athlete?clubId={club}", new { firstName = "Eva", lastName = "Malá", birthDate = "2005-05-05", sex = 2 }, HttpStatusCode.BadRequest);
			// The same name born on another day is another athlete.
			await _app.Client.CreateAthleteAsync(club, "Eva", "Malá", 2, new DateTime(2006, 6, 6));
			Assert.Equal("Eva Malá,Eva Malá", await SearchAsync("searchText=mala"));
		}

		[Fact]
		public void PdfService_RendersEveryPageInTheSizeAndOrientationAsked()
		{
			var pdfService = Manager.Container.Resolve<IPdfService>();

			var landscape = pdfService.FromHtml(new[] { "<html><body><h1>Diplom</h1></body></html>", "<html><body>Druhá strana</body></html>" },
				new PdfSettings { PaperSize = PdfPaperSize.A5, Orientation = PdfOrientation.Landscape });
			using (var document = PdfReader.Open(new MemoryStream(landscape), PdfDocumentOpenMode.Import))
			{
				Assert.Equal(2, document.PageCount);
				// A5 is 148 x 210 mm: 420 x 595 points.
				Assert.All(document.Pages.Cast<PdfSharp.Pdf.PdfPage>(), page => Assert.Equal((595, 420), ((int)Math.Round(page.Width.Point), (int)Math.Round(page.Height.Point))));
			}

			var portrait = pdfService.FromHtml(new[] { "<html><body>A3</body></html>" }, new PdfSettings { PaperSize = PdfPaperSize.A3 });
			using (var document = PdfReader.Open(new MemoryStream(portrait), PdfDocumentOpenMode.Import))
			{
				Assert.Equal(1, document.PageCount);
				Assert.Equal((842, 1191), ((int)Math.Round(document.Pages[0].Width.Point), (int)Math.Round(document.Pages[0].Height.Point)));
			}
		}

		[Fact]
		public async Task FileSystemService_ResolvesBackslashPathsInTheDataFolder()
		{
			var fileSystem = Manager.Container.Resolve<IFileSystemService>();
			var encoding = Encoding.GetEncoding("iso-8859-1");

			// As the camera sources write and find their files.
			await fileSystem.WriteFileAsync("Jiri;10.5", @"Camera\5\007-1.lif", encoding);
			Assert.True(File.Exists(Path.Combine(Paths.ApplicationDataDirectory, "Camera", "5", "007-1.lif")));
			Assert.True(fileSystem.IsExists(@"Camera\5\007-1.lif"));
			Assert.False(fileSystem.IsExists(@"Camera\5\008-1.lif"));

			var found = fileSystem.FindByRegex(@"Camera\5\", new Regex(@"\\007.*\.lif")).ToList();
			Assert.Single(found);
			Assert.True(fileSystem.IsExists(found[0]));
			Assert.Equal("Jiri;10.5", await fileSystem.ReadFileAsync(found[0], encoding));
			Assert.Empty(fileSystem.FindByRegex(@"Camera\5\", new Regex(@"\\012.*\.lif")));
		}

		[Fact]
		public void RecurringJobs_AreStoredAtStartWithTheirCronExpressions()
		{
			var cron = Manager.Container.Resolve<ICronHelper>();

			using var connection = JobStorage.Current.GetConnection();
			var jobs = connection.GetRecurringJobs().ToDictionary(x => x.Job.Type.Name, x => x.Cron);
			// Intervals from appsettings.json: auto-send every 5 minutes, photo finish every minute.
			Assert.Equal(cron.MinuteInterval(5), jobs["AutoSendResultsJob"]);
			Assert.Equal(cron.MinuteInterval(1), jobs["PhotoFinishJob"]);
			Assert.Equal(cron.MinuteInterval(1), jobs["BroadcastApplicationInfoJob"]);
		}
	}
}
