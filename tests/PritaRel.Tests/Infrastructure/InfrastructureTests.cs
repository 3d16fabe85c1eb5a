/*
 * Checks services the program relies on, some through the shared fixture's HTTP client and some
 * resolved straight from the program's root container. They are the duplicate-athlete rule, PDF
 * page sizes, file paths written with backslashes under the data folder, and the recurring jobs
 * Hangfire stored at start.
 */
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

		[Fact]
		public async Task Athletes_RefuseDuplicatesWithinTheSeason()
		{
			var club = (int)(await _app.Client.CreateClubAsync("ABC", "Atletika Beroun"))["id"];

			await _app.Client.CreateAthleteAsync(club, "Eva", "Malá", 2, new DateTime(2005, 5, 5));
			// The same club, names, birth date and sex as the athlete just created: refused with
			// 400.
			await _app.Client.CallAsync("POST", $"/api/registrations/athlete?clubId={club}", new { firstName = "Eva", lastName = "Malá", birthDate = "2005-05-05", sex = 2 }, HttpStatusCode.BadRequest);
			// The same name born on another day is another athlete.
			await _app.Client.CreateAthleteAsync(club, "Eva", "Malá", 2, new DateTime(2006, 6, 6));
		}

		[Fact]
		public void PdfService_RendersEveryPageInTheSizeAndOrientationAsked()
		{
			var pdfService = Manager.Container.Resolve<IPdfService>();

			var landscape = pdfService.FromHtml(new[] { "<html><body><h1>Diplom</h1></body></html>", "<html><body>Druhá strana</body></html>" },
				new PdfSettings { PaperSize = PdfPaperSize.A5, Orientation = PdfOrientation.Landscape });
			// Landscape swaps the sides of A5, so each page is 595 points wide and 420 high.
			using (var document = PdfReader.Open(new MemoryStream(landscape), PdfDocumentOpenMode.Import))
			{
				Assert.Equal(2, document.PageCount);
				// A5 is 148 x 210 mm: 420 x 595 points.
				Assert.All(document.Pages.Cast<PdfSharp.Pdf.PdfPage>(), page => Assert.Equal((595, 420), ((int)Math.Round(page.Width.Point), (int)Math.Round(page.Height.Point))));
			}

			// With no orientation set the page comes out portrait; A3 is 297 x 420 mm, which is
			// 842 x 1191 points once rounded.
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
			// The backslashes become folders under Paths.ApplicationDataDirectory, whatever the
			// platform's separator.
			Assert.True(File.Exists(Path.Combine(Paths.ApplicationDataDirectory, "Camera", "5", "007-1.lif")));
			Assert.True(fileSystem.IsExists(@"Camera\5\007-1.lif"));
			Assert.False(fileSystem.IsExists(@"Camera\5\008-1.lif"));

			// The pattern wants a backslash before the file name, so the paths FindByRegex matches
			// against keep backslashes, and the path it finds is accepted again by IsExists and
			// ReadFileAsync.
			var found = fileSystem.FindByRegex(@"Camera\5\", new Regex(@"\\007.*\.lif")).ToList();
			Assert.Single(found);
			Assert.True(fileSystem.IsExists(found[0]));
			Assert.Equal("Jiri;10.5", await fileSystem.ReadFileAsync(found[0], encoding));
			// With no file 012 in the folder the result is empty, not an error.
			Assert.Empty(fileSystem.FindByRegex(@"Camera\5\", new Regex(@"\\012.*\.lif")));
		}

		[Fact]
		public void RecurringJobs_AreStoredAtStartWithTheirCronExpressions()
		{
			// JobStorage.Current is the storage Hangfire was set up with at start.
			using var connection = JobStorage.Current.GetConnection();
			// Keyed by job class name; a type stored under two recurring jobs would make
			// ToDictionary throw.
			var jobs = connection.GetRecurringJobs().ToDictionary(x => x.Job.Type.Name, x => x.Cron);
			// Intervals from appsettings.json: auto-send every 5 minutes, photo finish every minute; the broadcast every minute.
			Assert.Equal("*/5 * * * *", jobs["AutoSendResultsJob"]);
			Assert.Equal("*/1 * * * *", jobs["PhotoFinishJob"]);
			Assert.Equal("*/1 * * * *", jobs["BroadcastApplicationInfoJob"]);
		}
	}
}
