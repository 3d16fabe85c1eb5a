/*
 * Checks the CSV import and export routes end to end over HTTP, on one TestApp that all tests of
 * the class share. Each test makes an active race and a discipline of class 3 and fills it from a
 * registrations file built by MeetSetup. It then reads the stored rows back through ResultsAsync
 * or the export route. Refused files are posted through CallAsync expecting 400, and their user
 * message is compared word for word.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace PritaRel.Tests.Csv
{
	/// <summary>
	/// Registrations and results imported from CSV (multipart file + disciplineId), results exported as CSV.
	/// The readers read the whole file before anything is stored, so a bad row refuses the file (400, the row in
	/// the user message) and nothing of it is imported.
	/// </summary>
	public class CsvJobsTests : IClassFixture<TestApp>
	{
		private readonly TestApp _app;

		public CsvJobsTests(TestApp app)
		{
			_app = app;
		}

		[Fact]
		public async Task RegistrationsCsvCreatesAthletesClubsAndRegistrations()
		{
			await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(3);

			// The discipline is for men: the woman of the file becomes an athlete but is not registered. (Names differ
			// from the other tests: an athlete already in the club is reused as stored.)
			await _app.Client.ImportRegistrationsAsync(run.Id, "1;21;Svoboda;Tomáš;1999;1;AK Kladno;11.20;cze", "2;22;Černý;Adam;2000-03-04;1;AK Brno;;", "3;23;Svobodová;Jana;2001;2;AK Kladno;;");

			var results = await _app.Client.ResultsAsync(run.Id);
			// Birth year 1999 comes back as 1999-01-01, while a full date is kept as given.
			// Lowercase cze is stored as CZE, and an empty season best or country gives an empty
			// field. Only tracks 1 and 2 appear, because the woman on track 3 got no registration.
			Assert.Equal(new[] { "1|21|Svoboda|Tomáš|AK Kladno|11.20|CZE|1999-01-01", "2|22|Černý|Adam|AK Brno|||2000-03-04" },
				results.OrderBy(x => (int)x["track"]).Select(x => string.Join("|", x["track"], x["bib"], x["lastName"], x["firstName"], x["clubTitle"],
					x["seasonalBest"], x["registrationMembers"][0]["country"], $"{x["birthDate"].ToObject<System.DateTime>():yyyy-MM-dd}")));
		}

		[Fact]
		public async Task RegistrationsCsvWithABadRowIsRefusedNamingTheRow()
		{
			await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(3);
			const string good = "1;11;Novák;Jan;1999;1;AK Praha;;\r\n";

			// Each converter reports the file line of the bad value (the header is line 1).
			foreach (var (badRow, userMessage) in new[]
			{
				("2;12;Dvořák;Petr;19x9;1;AK Brno;;", "Datum narození na pozici 3 není ve správném tvaru"),
				("2;12;Dvořák;Petr;19990512;1;AK Brno;;", "Datum narození na pozici 3 není ve správném tvaru"),
				("2;12;Dvořák;Petr;1999;M;AK Brno;;", "Pro pohlaví na pozici 3 se požaduje buď 'M' nebo 'Z'"),
				("2;12;Dvořák;Petr;1999;1;AK Brno;;XYZ", "Kód země 'XYZ' na pozici 3 není platným ISO 3166-1 kódem"),
				("x;12;Dvořák;Petr;1999;1;AK Brno;;", "Soubor s výsledky je poškozen - chyba na řádku 3, pozice 1, znak'x'")
			})
			{
				var error = await _app.Client.CallAsync("POST", "/api/data/import-registrations-csv",
					MeetSetup.CsvForm(MeetSetup.RegistrationsHeader + good + badRow + "\r\n", run.Id), status: HttpStatusCode.BadRequest);
				Assert.Equal(userMessage, (string)error["userMessage"]);
			}

			// Checked once after all five refusals: not even the good row of any of the files was
			// stored.
			Assert.Empty(await _app.Client.ResultsAsync(run.Id));
		}

		[Fact]
		public async Task ResultsCsvSetsBestResultsByTrack()
		{
			await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(3);
			await _app.Client.ImportRegistrationsAsync(run.Id, "1;11;Novák;Jan;1999;1;AK Praha;;", "2;12;Dvořák;Petr;2000;1;AK Brno;;", "3;13;Horák;Karel;2001;1;AK Praha;;");

			var error = await _app.Client.CallAsync("POST", "/api/data/import-results-csv",
				MeetSetup.CsvForm("Track;BestResult\r\n1;10.5\r\nx;10.8\r\n", run.Id), status: HttpStatusCode.BadRequest);
			Assert.Equal("Soubor s výsledky je poškozen - chyba na řádku 3, pozice 1, znak'x'", (string)error["userMessage"]);
			// Row 1 of the refused file was valid, yet no registration has a best result, so
			// nothing of that file was applied.
			Assert.All(await _app.Client.ResultsAsync(run.Id), x => Assert.Null((string)x["bestResult"]));

			// Lane 3 has no row, lane 5 no registration.
			await _app.Client.CallAsync("POST", "/api/data/import-results-csv", MeetSetup.CsvForm("Track;BestResult\r\n2;10.8\r\n1;10.5\r\n5;11.0\r\n", run.Id));

			var results = await _app.Client.ResultsAsync(run.Id);
			// The rows arrive out of track order (2 before 1). Lane 3 stays empty, and the row for
			// lane 5 is dropped without failing the import.
			Assert.Equal(new[] { "1 10.5", "2 10.8", "3 " }, results.OrderBy(x => (int)x["track"]).Select(x => $"{x["track"]} {x["bestResult"]}"));
		}

		[Fact]
		public async Task ResultsAreExportedAsCsv()
		{
			await _app.Client.CreateActiveRaceAsync();
			var run = await Api.CreateDisciplineAsync(3);
			await _app.Client.ImportRegistrationsAsync(run.Id, "1;11;Novák;Jan;1999;1;AK Praha;;", "2;12;Dvořák;Petr;2000;1;AK Brno;;");
			await _app.Client.CallAsync("POST", "/api/data/import-results-csv", MeetSetup.CsvForm("Track;BestResult\r\n1;10.5\r\n2;10.8\r\n", run.Id));

			var response = await _app.Client.GetAsync($"/api/results/export-csv?disciplineIds=[{run.Id}]");

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("text/csv", response.Content.Headers.ContentType.MediaType);
			Assert.Equal("Results.csv", response.Content.Headers.ContentDisposition.FileName);
			// RemoveEmptyEntries drops the empty piece after the trailing line break, so lines
			// holds only the header and the data rows.
			var lines = (await response.Content.ReadAsStringAsync()).Split("\r\n", System.StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal("Id;DisciplineId;DisciplineClass;DisciplineCategory;DisciplinePhase;Order;Bib;Track;LastName;FirstName;ClubTitle;ClubAbbreviation;Team;BestResult;BestResultFormatted;Score;BestWind;Record;Qualify", lines[0]);
			// Sorted by the Track column as text, which for these single-digit tracks puts 1
			// before 2, as a numeric sort would.
			var rows = lines.Skip(1).Select(x => x.Split(';')).OrderBy(x => x[7]).ToArray();
			// Compared columns by header index: 1 DisciplineId, 2 class, 3 category, 4 phase, 6
			// Bib, 7 Track, 8 LastName, 10 ClubTitle and 14 BestResultFormatted.
			Assert.Equal(new[] { $"{run.Id};100 m;Muži;Finále;11;1;Novák;AK Praha;10.5", $"{run.Id};100 m;Muži;Finále;12;2;Dvořák;AK Brno;10.8" },
				rows.Select(x => string.Join(";", x[1], x[2], x[3], x[4], x[6], x[7], x[8], x[10], x[14])));
			// Column 0, the row Id, is left out of the comparison above; only the fact that the
			// two rows carry different ids is checked.
			Assert.NotEqual(rows[0][0], rows[1][0]);
		}
	}
}
