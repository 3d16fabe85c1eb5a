/*
 * Runs the camera integration end to end against the shared TestApp. For each camera type, the
 * theory sets the application's camera type and creates an active race with a 100 m run and a shot
 * put. It imports three registrations and has the program write start lists into the race's camera
 * folder. It then writes that camera's result files by hand and reads them back through the
 * camera-results route. StartLists gives, per camera type, the start-list file pattern, its
 * encoding and one line it must contain; ResultFiles builds the result files from the run's camera
 * id. The other two tests cover wind beyond 200 m and results pushed straight into
 * IResultImportService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json.Linq;
using PritaRel.Application.Services.ResultsImportService;
using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Tests.Csv;
using Xunit;

namespace PritaRel.Tests.Camera
{
	/// <summary>
	/// Through the files: the camera chosen in the application settings gets the start lists in its format
	/// under AppData/Camera/{raceId}/, and the result files it writes there (a time, a DNF, a DNS, the wind) come
	/// back into the results by bib and lane.
	/// </summary>
	public class CameraJobsTests : IClassFixture<TestApp>
	{
		/// <summary>
		/// One TestApp per class through IClassFixture, so races from earlier tests stay in its
		/// database; each test therefore creates its own active race and works only on that.
		/// </summary>
		private readonly TestApp _app;

		public CameraJobsTests(TestApp app)
		{
			_app = app;
		}

		/// <summary>
		/// File.WriteAllText writes the preamble of the encoding it is given, so the UTF-16 files
		/// and the UTF8Encoding(true) files start with a byte-order mark, while code page 1250
		/// files have none.
		/// </summary>
		private static readonly Encoding Utf16 = Encoding.Unicode, Cp1250 = Encoding.GetEncoding(1250), Utf8 = new UTF8Encoding(true);

		/// <summary>
		/// File is a string.Format pattern whose {0} becomes the run's camera id (fixed names have
		/// no {0}); Line must equal one whole line of that file, leading and trailing tabs or
		/// spaces included. The club shows as AK0001, not the club name given in the import rows.
		/// </summary>
		private static readonly Dictionary<string, (string File, Encoding Encoding, string Line)> StartLists = new()
		{
			["Alge"] = ("p{0}.txt", Cp1250, "\t11\t1\tJan\tNovák\tAK0001\t99\t\t\t"),
			["AlgeV3"] = ("{0}.heatxml", Utf8, "  <Competitor Bib=\"11\" Lane=\"1\" Lastname=\"Novák\" Firstname=\"Jan\" Club=\"AK0001\" State=\"\" Disqualification=\"\" />"),
			["Lynx"] = ("Lynx.evt", Utf16, ",11,1,Novák,Jan,AK0001"),
			["Omega"] = ("STARTLIST.CSV", Cp1250, ";;;1;11;Novák;Jan;AK0001"),
			["Timetronics"] = ("{0}_100m_M_F.txt", Utf8, "11\t1\tNovák\tAK0001\t[LN 1]")
		};

		/// <summary>
		/// What each camera writes after the race: Novák (bib 11, lane 1) 10.51 s, Dvořák (12, lane 2) did not
		/// finish, Horák (13, lane 3) did not start, wind +1.2 m/s.
		/// </summary>
		private static readonly Dictionary<string, Func<int, (string Name, Encoding Encoding, string[] Lines)[]>> ResultFiles = new()
		{
			["Alge"] = camera => new[]
			{
				($"{camera}.txt", Utf8, new[] { "1\t11\t1\tJan\tNovák\tAK0001\t99\t10.51", "\t12\t2\tPetr\tDvořák\tAK0002\t00\tDid not finish", "\t13\t3\tKarel\tHorák\tAK0001\t01\tDid not start" }),
				($"{camera}.sav", Utf8, new[] { "[Race]", "Wind=+1.2 m/s" })
			},
			["AlgeV3"] = camera => new[]
			{
				($"{camera}.heatresultxml", Utf8, new[]
				{
					"<HeatResult Name=\"" + camera + "\" Wind=\"+1.2\" WindUnit=\"meterPerSecond\"><Results>",
					"<Competitor Bib=\"11\" Lane=\"1\" Rank=\"1\" Runtime=\"10.51\" RuntimeFullPrecision=\"10.507\" State=\"\" />",
					"<Competitor Bib=\"12\" Lane=\"2\" State=\"DNF\" />",
					"<Competitor Bib=\"13\" Lane=\"3\" State=\"DNS\" />",
					"</Results></HeatResult>"
				})
			},
			["Lynx"] = camera => new[]
			{
				($"{camera:000}-1-01.lif", Utf16, new[] { $"{camera},1,1,100 m Muži Finále,+1.2,m/s", "1,11,1,Novák,Jan,AK0001,10.51", ",12,2,Dvořák,Petr,AK0002,DNF", ",13,3,Horák,Karel,AK0001,DNS" })
			},
			["Omega"] = camera => new[]
			{
				("LSTRSLT.TXT", Cp1250, new[] { $"1;1;{camera};1;\"11\";1;0;105040;\"10.51\";1", $"1;1;{camera};2;\"12\";2;3;0;\"\";", $"1;1;{camera};3;\"13\";3;2;0;\"\";" }),
				("LSTRRSLT.TXT", Cp1250, new[] { $"1;1;{camera};\"10.51\";\"10:00:00\";\"+1.2\"" })
			},
			["Timetronics"] = camera => new[]
			{
				($"{camera}.txt", Utf8, new[] { "100m Wind: +1.2 m/s", "Pl\tLn\tTime\tBib", "1\t1\t10.51\t11", "2\t2\tDNF\t12", "3\t3\tDNS\t13" })
			}
		};

		/// <summary>
		/// noCameraError is the errorCode the camera-results route answers with 400 for a
		/// discipline without a camera id; null marks the one source that answers an empty list
		/// instead.
		/// </summary>
		[Theory]
		[InlineData("Alge", "No camera assigned")]
		[InlineData("AlgeV3", "No camera assigned")]
		[InlineData("Lynx", "CommonError")]
		[InlineData("Omega", null)]
		[InlineData("Timetronics", "CommonError")]
		public async Task CameraGetsStartListsAndGivesResults(string cameraType, string noCameraError)
		{
			// An application-wide setting, not a per-race one: it stays in force for the tests
			// that run after this one in the fixture.
			await _app.Client.CallAsync("PUT", $"/api/settings/application/camera-type?cameraType={cameraType}");
			var raceId = await _app.Client.CreateActiveRaceAsync();
			// Class 3 is the 100 m and class 44 the shot put; the run gets a camera id, and the
			// shot put is left without one for the closing check.
			var run = await Api.CreateDisciplineAsync(3);
			var shotPut = await Api.CreateDisciplineAsync(44);
			// Bibs 11, 12 and 13 are the ones the result files refer to; bib 11 is expected in
			// lane 1 of the start list.
			await _app.Client.ImportRegistrationsAsync(run.Id, "1;11;Novák;Jan;1999;1;AK Praha;;", "2;12;Dvořák;Petr;2000;1;AK Brno;;", "3;13;Horák;Karel;2001;1;AK Praha;;");

			// This call writes the start lists, so it must come before the folder is read below.
			await _app.Client.CallAsync("PUT", "/api/registrations/camera");

			// The folder is keyed by race id, so files from earlier races in the fixture are never
			// read here.
			var folder = Path.Combine(_app.Directory, "AppData", "Camera", raceId.ToString());
			var startList = StartLists[cameraType];
			Assert.Contains(startList.Line, File.ReadAllLines(Path.Combine(folder, string.Format(startList.File, run.CameraId)), startList.Encoding));

			// The files are written only after the start list exists, joined with CRLF and ending
			// in one. CameraId.Value requires the run to have a camera id.
			foreach (var file in ResultFiles[cameraType](run.CameraId.Value))
				File.WriteAllText(Path.Combine(folder, file.Name), string.Join("\r\n", file.Lines) + "\r\n", file.Encoding);

			// Reads the camera's files for the run and answers one row per bib; errorCode 0 on all
			// three means the DNF and DNS rows matched too, not only the time.
			var import = await _app.Client.CallAsync("GET", $"/api/results/camera?disciplineId={run.Id}");

			// Both sides are sorted strings, so the order the route returns rows in does not
			// matter.
			Assert.Equal(new[] { "11 0", "12 0", "13 0" }, import.Select(x => $"{x["bib"]} {x["errorCode"]}").OrderBy(x => x));
			var results = await _app.Client.ResultsAsync(run.Id);
			// resultType is 0 for a time, 1 for did not finish and 2 for did not start. bestResult
			// is empty for the last two, hence the double space, e.g. "12  1".
			Assert.Equal(new[] { "11 10.51 0", "12  1", "13  2" }, results.Select(x => $"{x["bib"]} {x["bestResult"]} {x["resultType"]}").OrderBy(x => x));
			// Every format states +1.2 m/s in its own way; each must end as the decimal 1.2 on the
			// discipline.
			Assert.Equal(1.2m, (await Api.GetDisciplineAsync(run.Id)).Wind);
			// Only this format's result line carries a finer time field, so only here is
			// bestResultAccurate expected as 10.504 beside the rounded 10.51.
			if (cameraType == "Omega")
				Assert.Equal("10.504", (string)results.Single(x => (int)x["bib"] == 11)["bestResultAccurate"]);

			// A discipline without a camera id (shot put): refused by every source but Omega, which reads nothing.
			if (noCameraError == null)
				Assert.Empty(await _app.Client.CallAsync("GET", $"/api/results/camera?disciplineId={shotPut.Id}"));
			else
				Assert.Equal(noCameraError, (string)(await _app.Client.CallAsync("GET", $"/api/results/camera?disciplineId={shotPut.Id}", status: HttpStatusCode.BadRequest))["errorCode"]);
		}
	
		/// <summary>
		/// A 400 m run (class 6) whose file still states a wind: the time is imported but the wind
		/// is not.
		/// </summary>
		[Fact]
		public async Task WindIsKeptOnlyUpTo200Metres()
		{
			// Sets its own camera type, so it does not depend on which theory case ran last.
			await _app.Client.CallAsync("PUT", "/api/settings/application/camera-type?cameraType=Timetronics");
			var raceId = await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(6);
			await _app.Client.ImportRegistrationsAsync(run.Id, "1;11;Novák;Jan;1999;1;AK Praha;;");
			// No start lists are requested here, so the folder may not exist yet and is created
			// first.
			var folder = Directory.CreateDirectory(Path.Combine(_app.Directory, "AppData", "Camera", raceId.ToString())).FullName;
			File.WriteAllText(Path.Combine(folder, $"{run.CameraId}.txt"), "400m Wind: +1.2 m/s\r\nPl\tLn\tTime\tBib\r\n1\t1\t48.20\t11\r\n", Utf8);

			await _app.Client.CallAsync("GET", $"/api/results/camera?disciplineId={run.Id}");

			// Single works because the only registration is bib 11.
			Assert.Equal("48.20", (string)(await _app.Client.ResultsAsync(run.Id)).Single()["bestResult"]);
			// Null although the file says +1.2: 400 m is over the 200 m limit the test name
			// states.
			Assert.Null((await Api.GetDisciplineAsync(run.Id)).Wind);
		}

		/// <summary>
		/// Pushed results: results sent by an outside tool need the photo-finish licence scope, so the route answers 401 here;
		/// behind the check the service finds the discipline by camera id, matches rows by bib and lane, then bib,
		/// then lane, clears the registrations left out, ranks, and refuses disciplines with official results.
		/// </summary>
		[Fact]
		public async Task PushedResultsNeedTheLicenceAndAreImportedBehindIt()
		{
			await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(3);
			await _app.Client.ImportRegistrationsAsync(run.Id, "1;11;Novák;Jan;1999;1;AK Praha;;", "2;12;Dvořák;Petr;2000;1;AK Brno;;", "3;13;Horák;Karel;2001;1;AK Praha;;");
			// The camera id is the key both the pushed route and the service use to find the
			// discipline.
			var camera = run.CameraId.Value;
			// Order 0 with "didnotfinish" below is how a non-finisher is pushed; its order is then
			// expected empty.
			static ImportDisciplineResultsInput Row(int track, int bib, int order, string result) => new() { Track = track, Bib = bib, Order = order, Result = result };

			// Without the photo-finish scope the route answers 401 with InvalidLicenseError, and
			// the next assert checks that nothing was written.
			var refused = await _app.Client.CallAsync("POST", $"/api/data/import-camera-results/{camera}?wind=0.8",
				new[] { Row(1, 11, 1, "10.51") }, HttpStatusCode.Unauthorized);
			Assert.Equal("InvalidLicenseError", (string)refused["errorCode"]);
			Assert.All(await _app.Client.ResultsAsync(run.Id), x => Assert.Null((string)x["bestResult"]));

			// Resolving the service from the container goes past the route's licence check.
			using (var scope = DI.Manager.Container.BeginLifetimeScope())
			{
				var service = scope.Resolve<IResultImportService>();
				await service.ImportDisciplineResultsByCameraIdAsync(camera, new[] { Row(1, 11, 1, "10.51"), Row(2, 12, 2, "10.62"), Row(3, 13, 0, "didnotfinish") }, 0.8m);
				// Each string is "bib bestResult resultType order": bib 13 gets type 1 and no
				// order, the two times are ranked 1 and 2.
				Assert.Equal(new[] { "11 10.51 0 1", "12 10.62 0 2", "13  1 " }, (await _app.Client.ResultsAsync(run.Id))
					.Select(x => $"{x["bib"]} {x["bestResult"]} {x["resultType"]} {x["order"]}").OrderBy(x => x));

				// Bib 12 in a wrong lane is found by its bib, a row without a bib by its lane; bib 13 is left out.
				var output = await service.ImportDisciplineResultsByCameraIdAsync(camera, new[] { Row(7, 12, 1, "10.40"), Row(1, 0, 2, "10.45") }, null);

				// The output lists every registration of the discipline, the one left out
				// included, which is reported as UnknownTrackOrBib.
				Assert.Equal(new[] { "11 Ok", "12 Ok", "13 UnknownTrackOrBib" }, output.Select(x => $"{x.Bib} {x.ErrorCode}").OrderBy(x => x));
				// Lane 7 does not exist, so the first row was matched by bib 12; bib 0 was matched
				// by lane 1 to bib 11. Bib 13 was cleared back to type 0 with an empty result.
				Assert.Equal(new[] { "11 10.45 0 2", "12 10.40 0 1", "13  0 " }, (await _app.Client.ResultsAsync(run.Id))
					.Select(x => $"{x["bib"]} {x["bestResult"]} {x["resultType"]} {x["order"]}").OrderBy(x => x));
				// A null wind leaves the 0.8 from the first import in place.
				Assert.Equal(0.8m, (await Api.GetDisciplineAsync(run.Id)).Wind);

				// No discipline has this camera id.
				await Assert.ThrowsAsync<DomainException>(() => service.ImportDisciplineResultsByCameraIdAsync(camera + 100, new[] { Row(1, 11, 1, "10.30") }, null));
				await scope.Resolve<IDisciplineService>().SetResultsOfficialAsync(run.Id, true);
				// Once results are official, the import is refused.
				await Assert.ThrowsAsync<DomainException>(() => service.ImportDisciplineResultsByCameraIdAsync(camera, new[] { Row(1, 11, 1, "10.30") }, null));
			}
			// Checked after both refusals: the last accepted time of bib 11 is unchanged.
			Assert.Equal("10.45", (string)(await _app.Client.ResultsAsync(run.Id)).Single(x => (int)x["bib"] == 11)["bestResult"]);
		}
	}
}
