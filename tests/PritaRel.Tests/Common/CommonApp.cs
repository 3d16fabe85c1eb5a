using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

namespace PritaRel.Tests.Common
{
	/// <summary>
	/// The test app with one active race holding a 60 m discipline and two athletes with results, made once per class.
	/// </summary>
	public class CommonApp : TestApp
	{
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
			// The registrations are stored through the repository: POST /api/registrations stops in ParticipantDomainService
			// (a query EF Core 8 cannot translate, issue 9).
			var repository = PritaRel.DI.Manager.Container.Resolve<IUserEntityRepository>();
			foreach (var (first, last, bib) in new[] { ("Jan", "Novák", 7), ("Petr", "Král", 8) })
			{
				await repository.CreateAsync(new Registration
				{
					DisciplineId = discipline.Id,
					Result = new PritaRel.Domain.Entities.User.Result(),
					RegistrationParticipants = new List<RegistrationParticipant>
					{
						new RegistrationParticipant
						{
							Order = 1,
							Participant = new Participant { FirstName = first, LastName = last, Bib = bib, Sex = Sex.Male, ClubTitle = "AC Praha", ClubAbbreviation = "ACP" }
						}
					}
				});
			}
			await repository.SaveChangesAsync();

			var results = await Client.ResultsAsync(discipline.Id);
			foreach (var result in results)
			{
				result["bestResult"] = (string)result["lastName"] == "Novák" ? "7.6" : "7.8";
				await Client.CallAsync("PUT", "/api/results/v3", result);
			}
			await Client.CallAsync("POST", $"/api/results/assign-order?disciplineIds=[{discipline.Id}]&includeTrials=false");

			return new Race { RaceId = raceId, DisciplineId = discipline.Id, ResultIds = results.Select(x => (int)x["id"]).ToArray() };
		}
	}
}
