/*
 * Builds the shared race lazily on the first RaceAsync call; later calls get the cached Race.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PritaRel.Tests.Common
{
	/// <summary>
	/// The test app with one active race holding a 60 m discipline and two athletes with results, made once per class.
	/// </summary>
	public class CommonApp : TestApp
	{
		/// <summary>
		/// A semaphore, not a lock statement, because the build awaits while holding it; concurrent
		/// callers wait and then reuse the result.
		/// </summary>
		private readonly SemaphoreSlim _lock = new SemaphoreSlim(1);
		private Race _race;

		public class Race
		{
			public int RaceId;
			public int DisciplineId;
			public int[] ResultIds;
		}

		public async Task<Race> RaceAsync()
		{
			await _lock.WaitAsync();
			try
			{
				// If the build throws, _race stays null and the next call tries again.
				return _race ?? (_race = await CreateRaceAsync());
			}
			finally
			{
				_lock.Release();
			}
		}

		private async Task<Race> CreateRaceAsync()
		{
			var raceId = await Client.CreateActiveRaceAsync("Jarní mítink", "Praha", new DateTime(2024, 5, 18));
			// No route creates disciplines; 60 m (class 2), men (1), race phase (1).
			var discipline = await Api.CreateDisciplineAsync(2, 1, 1);
			var club = (int)(await Client.CreateClubAsync("ACP", "AC Praha"))["id"];
			var novak = await Client.CreateAthleteAsync(club, "Jan", "Novák", 1);
			var kral = await Client.CreateAthleteAsync(club, "Petr", "Král", 1);
			await Client.RegisterAsync(new[] { (int)novak["id"], (int)kral["id"] }, discipline.Id);

			// One row per registered athlete; each row is given a time and sent back whole with
			// PUT.
			var results = await Client.ResultsAsync(discipline.Id);
			foreach (var result in results)
			{
				result["bestResult"] = (string)result["lastName"] == "Novák" ? "7.6" : "7.8";
				await Client.CallAsync("PUT", "/api/results/v3", result);
			}
			// Ranks by time, so the 7.6 s athlete gets 1st place and the 7.8 s one 2nd, as the
			// diploma test expects.
			await Client.CallAsync("POST", $"/api/results/assign-order?disciplineIds=[{discipline.Id}]&includeTrials=false");

			return new Race { RaceId = raceId, DisciplineId = discipline.Id, ResultIds = results.Select(x => (int)x["id"]).ToArray() };
		}
	}
}
