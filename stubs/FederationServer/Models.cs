// Working replacement for the federation results web service that RemoteDataService calls
// (PritaRel.Application/src/WebServices/RemoteDataService.cs): the shapes it serves and receives.
// They mirror PritaRel.Domain.Models (RemoteData.cs, RaceImport.cs) and PritaRel.Application.WebServices.Models;
// names are written camelCase and read in any case.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FederationServer
{
	public enum SeasonType { Outdoor = 0, Indoor = 1 }

	public enum CertifiedDeviceType { Camera = 1, Windspeed = 2 }

	public enum Sex : byte { Unknown = 0, Male = 1, Female = 2 }

	public enum ResultType { Ok = 0, DidNotFinish = 1, DidNotStart = 2, Disqualified = 3, BestTime = 4 }

	/// <summary>
	/// The data file (--data path.json). Race-scoped sections are keyed by the race id. AthletesVersion is when the
	/// athletes last changed (athletes/update-required compares it with the caller's last import; absent: the start
	/// of the server). StatisticResults holds a RaceImport per race.
	/// </summary>
	public class FederationData
	{
		public DateTime? AthletesVersion;
		public List<RemoteRace> Races = new();
		public List<RemoteHurdle> Hurdles = new();
		public List<RemoteClub> Clubs = new();
		public List<RemoteAthlete> Athletes = new();
		public List<JudgeDto> Judges = new();
		public List<CertifiedDevice> CertifiedDevices = new();
		public List<SeasonBestEntry> SeasonBests = new();
		public Dictionary<int, List<RemoteRegistration>> Registrations = new();
		public Dictionary<int, List<RemoteUnlistedRegistration>> UnlistedRegistrations = new();
		public Dictionary<int, List<TimeScheduleOutput>> TimeSchedules = new();
		public Dictionary<int, JToken> StatisticResults = new();
	}

	public class RemoteRace
	{
		public int Id, Season;
		public int? RaceType, ChiefRefereeId;
		public string Title, Venue, Organiser, RaceTypeDescription, Note, RaceDirector, ChiefReferee, TechnicalDelegate;
		public DateTime OpenDate;
		public DateTime? CloseDate, RegistrationOpenDate, RegistrationCloseDate;
		public SeasonType SeasonType;
		public bool IsDeleted;
	}

	public class RemoteHurdle { public int CategoryClassId, DisciplineClassId, Height; public SeasonType SeasonType; }

	/// <summary>
	/// Season is text, as the federation writes it.
	/// </summary>
	public class RemoteClub { public int Id, ClubNumber; public string Season, Abbreviation, Title, Country; }

	/// <summary>
	/// Sex is "M" or "F"; the club is its number and season (text).
	/// </summary>
	public class RemoteAthlete
	{
		public int Id, ClubNumber;
		public int? ClubNumberHost;
		public long Ean;
		public string FirstName, LastName, Sex, Address, City, ZipCode, Country, ClubSeason;
		public DateTime? BirthDate;
		public bool Foreigner, TransferDeleted;
	}

	/// <summary>
	/// RelayOrder is "relay number/running order", e.g. "1/2".
	/// </summary>
	public class RemoteRegistration { public int DisciplineClassId, CategoryClassId, AthleteId, ClubId; public string Bib, SeasonBest, PersonalBest, Team, RelayOrder; public bool IsGuest, OutOfCompetition; }

	/// <summary>
	/// Sex is "M" or "F" (read by the program's SexConverter); Club is the club title.
	/// </summary>
	public class RemoteUnlistedRegistration
	{
		public int DisciplineClassId, CategoryClassId;
		public int? Bib;
		public string FirstName, LastName, Sex, Country, Club, SeasonBest, Team, RelayOrder;
		public DateTime? BirthDate;
		public bool OutOfCompetition;
	}

	/// <summary>
	/// PoleVaultDeclaration is a PoleVaultDeclarationImport (height1..height20), kept as given.
	/// </summary>
	public class TimeScheduleOutput
	{
		public int DisciplineClassId, CategoryClassId;
		public int? PhaseClassId;
		public string PhaseOrder;
		public DateTime Start;
		public JObject PoleVaultDeclaration;
	}

	public class JudgeDto { public int Id; public string Name; }

	public class CertifiedDevice
	{
		public int Id;
		public CertifiedDeviceType DeviceType;
		public string Owner;
		public DateTime ValidTo;
	}

	/// <summary>
	/// A season and personal best of an athlete (by ean) in a discipline class; a null category class fits every category.
	/// </summary>
	public class SeasonBestEntry
	{
		public long Ean;
		public int DisciplineClassId;
		public int? CategoryClassId;
		public string SeasonBest, PersonalBest;
	}

	public class RegistrationSeasonBest { public string SeasonBest, PersonalBest; }

	public class RegistrationSeasonBestWrap { public int DisciplineClassId, CategoryClassId; public IDictionary<long, RegistrationSeasonBest> Results; }

	/// <summary>
	/// Body of POST season-bests/v4.
	/// </summary>
	public class SeasonBestsRequest { public int? ExternalDatabaseId; public List<DisciplineCategoryResourceModel> Data; }

	public class DisciplineCategoryResourceModel { public int DisciplineClassId, CategoryClassId; public List<long> Eans; }

	public class RaceStatus { public Guid Guid; public DateTime? LastSendTime; public bool ResultsReceived, PhotoFinishReceived; }

	// The parts of a posted RaceImport the server reads.
	public class RaceImport { public int? ExternalDatabaseId; public List<DisciplineImport> Disciplines; }

	public class DisciplineImport { public Guid Guid; public int DisciplineClassId, CategoryClassId; public List<RegistrationImport> Registrations; }

	public class RegistrationImport
	{
		public string SeasonBest, PersonalBest, Team, RelayTeamLabel;
		public bool OutOfCompetition;
		public ResultImport Result;
		public List<ParticipantImport> Participants;
	}

	public class ResultImport { public ResultType ResultType; public string BestResult; }

	public class ParticipantImport
	{
		public int? ExternalDatabaseId;
		public long Ean;
		public int Bib;
		public bool IsHost;
		public string FirstName, LastName, Country, ClubAbbreviation, ClubTitle;
		public DateTime? BirthDate;
		public Sex Sex;
	}
}
