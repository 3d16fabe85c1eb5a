using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using PritaRel.Application.BackgroundJobs;
using PritaRel.Application.PhotoFinish;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using Xunit;

namespace PritaRel.Tests.Camera
{
	/// <summary>
	/// Photo-finish images in AppData/PhotoFinish/: the upload job, the race status and clearing the folder.
	/// </summary>
	public class PhotoFinishTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public PhotoFinishTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task PhotoFinishIsNotSentWithoutTheLicenceAndTheFolderIsCleared()
		{
			await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(3);
			var folder = Path.Combine(_app.Directory, "AppData", "PhotoFinish");
			Directory.CreateDirectory(Path.Combine(folder, "kept"));
			File.WriteAllBytes(Path.Combine(folder, $"{run.CameraId}.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
			File.WriteAllBytes(Path.Combine(folder, "kept", $"{run.CameraId}.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });

			// The job needs the licence scope "pho" and stops before it looks at the folder: no file is taken up to send.
			using (var scope = DI.Manager.Container.BeginLifetimeScope())
			{
				Assert.False(await scope.Resolve<ILicenseService>().HasPhotoFinishScopeAsync());
				await scope.Resolve<IEnumerable<IRecurringJob>>().OfType<PhotoFinishJob>().Single().ExecuteAsync(null);
				Assert.Empty(scope.Resolve<IPhotoFinishTracker>().GetCurrent());
			}

			// Only a race from the federation (ExternalDatabaseId) has a status; this one is made here.
			Assert.Empty(await _app.Client.CallAsync("GET", "/api/data/race-status"));

			await _app.Client.CallAsync("POST", "/api/common/clear-photo-finish-folder");

			Assert.Empty(Directory.GetFiles(folder));
			Assert.True(File.Exists(Path.Combine(folder, "kept", $"{run.CameraId}.jpg")));
		}
	}
}
