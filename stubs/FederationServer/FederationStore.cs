// Working replacement for the federation results web service that RemoteDataService calls
// (PritaRel.Application/src/WebServices/RemoteDataService.cs): the data it holds in memory, loaded from
// the data file and changed by what is posted to it. Callers lock the store around each use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FederationServer
{
	// An answer other than 200: its status and message go back to the caller.
	public class FederationError : Exception
	{
		public int Status { get; }

		public FederationError(int status, string message) : base(message)
		{
			Status = status;
		}
	}

	public class FederationStore
	{
		public static readonly JsonSerializerSettings JsonSettings = new()
		{
			ContractResolver = new CamelCasePropertyNamesContractResolver(),
			DateParseHandling = DateParseHandling.None
		};

		private readonly DateTime _athletesVersion;
		// Discipline guids of each race, known from posted registrations and results.
		private readonly Dictionary<int, Dictionary<Guid, RaceStatus>> _states = new();

		public FederationData Data { get; }

		// Photo-finish images by file name ("{discipline guid}.jpeg").
		public Dictionary<string, byte[]> PhotoFinish { get; } = new(StringComparer.OrdinalIgnoreCase);

		public FederationStore(FederationData data)
		{
			Data = data ?? new FederationData();
			_athletesVersion = Data.AthletesVersion ?? DateTime.Now;
		}

		public static FederationStore Load(string path) =>
			new(path == null ? null : JsonConvert.DeserializeObject<FederationData>(File.ReadAllText(path), JsonSettings));

		public RemoteRace Race(int raceId) =>
			Data.Races.FirstOrDefault(x => x.Id == raceId) ?? throw new FederationError(404, $"Unknown race {raceId}.");

		public IEnumerable<RemoteRace> Races(int season) => Data.Races.Where(x => x.Season == season).ToArray();

		public IEnumerable<RemoteClub> Clubs(int season) => Data.Clubs.Where(x => x.Season == season.ToString()).ToArray();

		public IEnumerable<RemoteAthlete> Athletes(int season) => Data.Athletes.Where(x => x.ClubSeason == season.ToString()).ToArray();

		// The version is the caller's DateTime written in its culture (RestSharp writes query values with ToString()).
		public object AthletesChanged(string version)
		{
			var culture = version != null && version.Contains('.') && !version.Contains('T') ? new CultureInfo("cs-CZ") : CultureInfo.InvariantCulture;
			if (!DateTime.TryParse(version, culture, DateTimeStyles.None, out var lastImport))
			{
				throw new FederationError(400, $"Query parameter 'version' is not a date: '{version}'.");
			}

			return new { changed = _athletesVersion > lastImport };
		}

		public IEnumerable<RemoteRegistration> Registrations(int raceId) =>
			Data.Registrations.GetValueOrDefault(Race(raceId).Id) ?? new List<RemoteRegistration>();

		public IEnumerable<RemoteUnlistedRegistration> UnlistedRegistrations(int raceId) =>
			Data.UnlistedRegistrations.GetValueOrDefault(Race(raceId).Id) ?? new List<RemoteUnlistedRegistration>();

		public IEnumerable<TimeScheduleOutput> TimeSchedule(int raceId) =>
			Data.TimeSchedules.GetValueOrDefault(Race(raceId).Id) ?? new List<TimeScheduleOutput>();

		public JToken StatisticResults(int raceId) => Data.StatisticResults.GetValueOrDefault(Race(raceId).Id);

		public IDictionary<long, RegistrationSeasonBest> SeasonBests(int disciplineClassId, int categoryClassId, IEnumerable<long> eans) =>
			eans.Distinct()
				.Select(ean => Data.SeasonBests.FirstOrDefault(x => x.Ean == ean && x.DisciplineClassId == disciplineClassId
					&& (x.CategoryClassId == null || x.CategoryClassId == categoryClassId)))
				.Where(x => x != null)
				.ToDictionary(x => x.Ean, x => new RegistrationSeasonBest { SeasonBest = x.SeasonBest, PersonalBest = x.PersonalBest });

		public IEnumerable<RegistrationSeasonBestWrap> SeasonBests(SeasonBestsRequest request)
		{
			if (request?.ExternalDatabaseId == null || request.Data == null)
			{
				throw new FederationError(400, "The body needs externalDatabaseId and data.");
			}

			Race(request.ExternalDatabaseId.Value);
			return request.Data.Select(x => new RegistrationSeasonBestWrap
			{
				DisciplineClassId = x.DisciplineClassId,
				CategoryClassId = x.CategoryClassId,
				Results = SeasonBests(x.DisciplineClassId, x.CategoryClassId, x.Eans ?? new List<long>())
			}).ToArray();
		}

		public IEnumerable<RaceStatus> State(int raceId) =>
			States(Race(raceId).Id).Values.Select(x => new RaceStatus
			{
				Guid = x.Guid,
				LastSendTime = x.LastSendTime,
				ResultsReceived = x.ResultsReceived,
				PhotoFinishReceived = PhotoFinish.Keys.Any(name => Guid.TryParse(Path.GetFileNameWithoutExtension(name), out var guid) && guid == x.Guid)
			}).ToArray();

		/// <summary>
		/// Takes in a posted RaceImport: registrations replaces the race's registrations (those of athletes of the
		/// database and the unlisted ones); v2/results, v2/results/live and results/statistics mark the disciplines'
		/// results as received; results/statistics also becomes what GET results/statistics answers.
		/// </summary>
		public void Receive(string resource, JToken body)
		{
			var race = body.ToObject<RaceImport>(JsonSerializer.Create(JsonSettings));
			if (race?.ExternalDatabaseId == null || race.Disciplines == null || race.Disciplines.Any(x => x == null))
			{
				throw new FederationError(400, "The body is not a race with externalDatabaseId and disciplines.");
			}

			var raceId = Race(race.ExternalDatabaseId.Value).Id;
			var now = DateTime.Now;
			var states = States(raceId);
			foreach (var discipline in race.Disciplines)
			{
				states.TryAdd(discipline.Guid, new RaceStatus { Guid = discipline.Guid });
				var state = states[discipline.Guid];
				if (resource != "registrations")
				{
					state.LastSendTime = now;
					state.ResultsReceived = (discipline.Registrations ?? new List<RegistrationImport>())
						.Any(x => x?.Result != null && (!string.IsNullOrEmpty(x.Result.BestResult) || x.Result.ResultType != ResultType.Ok));
				}
			}

			if (resource == "registrations")
			{
				ReplaceRegistrations(raceId, race);
			}
			else if (resource == "results/statistics")
			{
				Data.StatisticResults[raceId] = body;
			}
		}

		public void ReceivePhotoFinish(string fileName, byte[] bytes)
		{
			if (!Guid.TryParse(Path.GetFileNameWithoutExtension(fileName ?? string.Empty), out _))
			{
				throw new FederationError(400, $"A photo-finish file is named after its discipline guid, not '{fileName}'.");
			}

			PhotoFinish[Path.GetFileName(fileName)] = bytes;
		}

		private Dictionary<Guid, RaceStatus> States(int raceId)
		{
			_states.TryAdd(raceId, new Dictionary<Guid, RaceStatus>());
			return _states[raceId];
		}

		/// <summary>
		/// Writes the exported registrations as the federation lists them; a relay team's members get
		/// RelayOrder "team number/running order", the team number from its label (A = 1) or counted per club.
		/// </summary>
		private void ReplaceRegistrations(int raceId, RaceImport race)
		{
			var season = Race(raceId).Season.ToString();
			var listed = new List<RemoteRegistration>();
			var unlisted = new List<RemoteUnlistedRegistration>();
			foreach (var discipline in race.Disciplines)
			{
				var registrations = (discipline.Registrations ?? new List<RegistrationImport>()).Where(x => x != null).ToArray();
				var relay = registrations.Any(x => x.Participants?.Count > 1 || !string.IsNullOrEmpty(x.RelayTeamLabel));
				var teamsPerClub = new Dictionary<string, int>();
				foreach (var registration in registrations)
				{
					var participants = registration.Participants ?? new List<ParticipantImport>();
					var club = participants.FirstOrDefault()?.ClubTitle ?? string.Empty;
					teamsPerClub[club] = teamsPerClub.GetValueOrDefault(club) + 1;
					var label = registration.RelayTeamLabel;
					var team = label?.Length == 1 && char.IsAsciiLetterUpper(label[0]) ? label[0] - 'A' + 1 : teamsPerClub[club];
					for (var i = 0; i < participants.Count; i++)
					{
						var p = participants[i];
						var relayOrder = relay ? $"{team}/{i + 1}" : null;
						if (p.ExternalDatabaseId.HasValue)
						{
							var athlete = Data.Athletes.FirstOrDefault(x => x.Id == p.ExternalDatabaseId);
							var athleteClub = (athlete == null ? null : Data.Clubs.FirstOrDefault(x => x.ClubNumber == athlete.ClubNumber && x.Season == athlete.ClubSeason))
								?? Data.Clubs.FirstOrDefault(x => x.Season == season && x.Abbreviation == p.ClubAbbreviation);
							listed.Add(new RemoteRegistration
							{
								DisciplineClassId = discipline.DisciplineClassId, CategoryClassId = discipline.CategoryClassId,
								AthleteId = p.ExternalDatabaseId.Value, ClubId = athleteClub?.Id ?? 0, Bib = p.Bib.ToString(),
								IsGuest = p.IsHost, SeasonBest = registration.SeasonBest, PersonalBest = registration.PersonalBest,
								Team = registration.Team, OutOfCompetition = registration.OutOfCompetition, RelayOrder = relayOrder
							});
						}
						else
						{
							unlisted.Add(new RemoteUnlistedRegistration
							{
								DisciplineClassId = discipline.DisciplineClassId, CategoryClassId = discipline.CategoryClassId,
								Bib = p.Bib == 0 ? null : p.Bib, FirstName = p.FirstName, LastName = p.LastName,
								Sex = p.Sex == Sex.Male ? "M" : p.Sex == Sex.Female ? "F" : null, BirthDate = p.BirthDate,
								Country = p.Country, Club = p.ClubTitle ?? string.Empty, SeasonBest = registration.SeasonBest, Team = registration.Team,
								OutOfCompetition = registration.OutOfCompetition, RelayOrder = relayOrder
							});
						}
					}
				}
			}

			Data.Registrations[raceId] = listed;
			Data.UnlistedRegistrations[raceId] = unlisted;
		}
	}
}
