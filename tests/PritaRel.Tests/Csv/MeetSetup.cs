using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace PritaRel.Tests.Csv
{
	/// <summary>
	/// The CSV upload the CSV and camera jobs need: a file form, and registrations imported from a CSV file.
	/// </summary>
	internal static class MeetSetup
	{
		/// <summary>
		/// Header row of a registrations CSV: track;bib;last name;first name;birth year;sex;club;season best;country.
		/// </summary>
		public const string RegistrationsHeader = "Track;Bib;LastName;FirstName;BirthDate;Sex;Club;SeasonBest;Country\r\n";

		public static MultipartFormDataContent CsvForm(string csv, int disciplineId)
		{
			return new MultipartFormDataContent
			{
				{ new ByteArrayContent(new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8.GetBytes(csv)).ToArray()), "file", "import.csv" },
				{ new StringContent(disciplineId.ToString()), "disciplineId" }
			};
		}

		/// <summary>
		/// Registrations CSV of the rows (the header row first).
		/// </summary>
		public static Task<JToken> ImportRegistrationsAsync(this HttpClient client, int disciplineId, params string[] rows)
		{
			return client.CallAsync("POST", "/api/data/import-registrations-csv",
				CsvForm(RegistrationsHeader + string.Join("\r\n", rows) + "\r\n", disciplineId));
		}
	}
}
