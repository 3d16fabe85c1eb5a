/*
 * Imports race-meeting data from a remote service into the local database: races and hurdle
 * heights, clubs and athletes, registrations for the active race, season and personal bests, and
 * statistic results. Most imports follow one pattern. They fetch remote models through the remote
 * data service and match them to local entities by an external id or a natural key. Matched
 * entities are updated in place, the rest are created, and the changes are saved through the user
 * entity repository. Registration imports build a RaceImport of per-discipline groups, can reshape
 * it from the remote time schedule, and pass it to the race import service with a removal
 * behavior. Progress is reported through Mediator notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PritaRel.Application.Events;
using PritaRel.Application.Localization;
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Application.Services.ApplicationSettingsService.Models;
using PritaRel.Application.Utils;
using PritaRel.Application.WebServices;
using PritaRel.Application.WebServices.Models;
using PritaRel.Domain.Common;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Shared;
using PritaRel.Shared.Diagnostics;

namespace PritaRel.Application.Services.ImportDataService
{
	/// <summary>
	/// Application service behind IImportDataService. Logger, Mediator and GetLocalizedString are
	/// not declared in this class, so they come from ApplicationServiceBase. The public entry
	/// points share the active race, the application settings and the repository.
	/// </summary>
	internal class ImportDataService : ApplicationServiceBase<ImportDataService>, IImportDataService
	{
		private readonly IAthleteService _athleteService;
		private readonly IAthleteDomainService _athleteDomainService;
		private readonly ISearchIndexBuilder<Athlete> _athleteSearchIndexBuilder;
		private readonly IRaceDomainService _raceDomainService;
		private readonly IActiveRaceService _activeRaceService;
		private readonly IRaceImportService _raceImportService;
		private readonly IRemoteDataService _remoteDataService;
		private readonly IDisciplineService _disciplineService;
		private readonly ICombinedEventsService _combinedEventsService;
		private readonly IRegistrationDomainService _registrationDomainService;
		private readonly IRegistrationService _registrationService;
		/// <summary>
		/// Most methods end with SaveChangesAsync on this repository. That call persists the
		/// in-place property changes made to entities returned by the domain services, together
		/// with any entities queued through CreateAsync.
		/// </summary>
		private readonly IUserEntityRepository _userEntityRepository;
		private readonly IApplicationSettingsService _applicationSettingsService;
		private readonly ILocalizationService _localizationService;
		private readonly IValidationService _validationService;
		private readonly IDisciplineDomainService _disciplineDomainService;
		private readonly IMapper _mapper;

		/// <summary>
		/// Only stores each dependency in its readonly field. Nothing is checked for null here, and
		/// no field is reassigned after construction.
		/// </summary>
		public ImportDataService(IAthleteService athleteService, IAthleteDomainService athleteDomainService, ISearchIndexBuilder<Athlete> athleteSearchIndexBuilder,
			IRaceDomainService raceDomainService, IActiveRaceService activeRaceService, IRaceImportService raceImportService, IRemoteDataService remoteDataService,
			IDisciplineService disciplineService, ICombinedEventsService combinedEventsService, IRegistrationDomainService registrationDomainService,
			IRegistrationService registrationService, IUserEntityRepository userEntityRepository, IApplicationSettingsService applicationSettingsService,
			ILocalizationService localizationService, IValidationService validationService, IMapper mapper, IDisciplineDomainService disciplineDomainService)
		{
			_mapper = mapper;
			_athleteService = athleteService;
			_athleteDomainService = athleteDomainService;
			_athleteSearchIndexBuilder = athleteSearchIndexBuilder;
			_raceDomainService = raceDomainService;
			_activeRaceService = activeRaceService;
			_raceImportService = raceImportService;
			_remoteDataService = remoteDataService;
			_disciplineService = disciplineService;
			_combinedEventsService = combinedEventsService;
			_registrationDomainService = registrationDomainService;
			_registrationService = registrationService;
			_userEntityRepository = userEntityRepository;
			_applicationSettingsService = applicationSettingsService;
			_localizationService = localizationService;
			_validationService = validationService;
			_disciplineDomainService = disciplineDomainService;
		}

		/// <summary>
		/// Syncs the races of the configured season. A remote race that matches a local one by
		/// ExternalDatabaseId updates that local race; every other remote race is inserted as new.
		/// Hurdle heights are reloaded afterwards, even when the server returned no races.
		/// </summary>
		public async Task ImportRacesAsync()
		{
			var measure = new Measure();
			measure.Begin();

			// settings.Season drives both the remote query and the local lookup, so only races of
			// the same season are ever compared.
			var settings = await _applicationSettingsService.GetApplicationSettingsAsync();
			// The mapped races are materialized once, so Length and the loop below do not run the
			// mapping again.
			var remoteRaces = _mapper.Map<IEnumerable<Race>>(await _remoteDataService.GetRacesAsync(settings.Season)).ToArray();
			Logger.LogInformation(string.Format("{0} races loaded from the server", remoteRaces.Length));

			// If zero then all local races were deleted manully.
			if (remoteRaces.Any())
			{
				// Local races are loaded once. Each remote race then scans this array, so matching
				// costs remote count times local count comparisons.
				var existingRaces = (await _raceDomainService.GetRacesFromSeasonAsync(settings.Season)).ToArray();
				var entities = new List<Race>();
				var newEntitiesCounter = 0;
				foreach (var remoteRace in remoteRaces)
				{
					// ExternalDatabaseId is the match key. If several local races share it, only
					// the first one found is updated.
					var race = existingRaces.FirstOrDefault((x) => x.ExternalDatabaseId == remoteRace.ExternalDatabaseId);
					if (race is null)
					{
						// The mapped remote object itself becomes the new entity; no copy is made
						// here.
						entities.Add(remoteRace);
						newEntitiesCounter++;
					}
					else
					{
						// Update properties.
						race.Title = remoteRace.Title;
						race.OpenDate = remoteRace.OpenDate;
						race.CloseDate = remoteRace.CloseDate;
						race.Venue = remoteRace.Venue;
						race.RaceType = remoteRace.RaceType;
						race.RaceTypeDescription = remoteRace.RaceTypeDescription;
						// IsDeleted is copied like the other fields, so a deletion flag on the
						// server also shows on the local race.
						race.IsDeleted = remoteRace.IsDeleted;

						// Referee and director fields are only taken from the server when the
						// build culture is cs-CZ. Builds for other cultures keep the local values
						// of these four fields.
						if (_localizationService.GetBuildCultureName() == "cs-CZ")
						{
							race.ChiefReferee = remoteRace.ChiefReferee;
							race.ChiefRefereeId = remoteRace.ChiefRefereeId;
							race.TechnicalDelegate = remoteRace.TechnicalDelegate;
							race.RaceDirector = remoteRace.RaceDirector;
						}
					}
				}

				Logger.LogInformation(string.Format("Inserting {0} new races into the local database", newEntitiesCounter));

				// Runs even when every remote race matched an existing one and the list of new
				// races is empty.
				await _raceDomainService.CreateRacesAsync(entities);
				Logger.LogInformation("Load races done");
			}

			// This timing covers only the races; the hurdles are timed separately inside
			// LoadHurdlesAsync.
			Logger.LogDebug(string.Format("Loaded races in {0}", measure.End()));
			// Runs on both branches, including when the server returned zero races.
			await LoadHurdlesAsync();
		}

		/// <summary>
		/// Upserts hurdle heights. The composite key is CategoryClassId, DisciplineClassId and
		/// SeasonType, and the repository is queried once for each remote hurdle.
		/// </summary>
		private async Task LoadHurdlesAsync()
		{
			var measure = new Measure();
			measure.Begin();

			var remoteHurdles = await _remoteDataService.GetHurdlesAsync();
			foreach (var hurdle in remoteHurdles)
			{
				var entity = await _userEntityRepository.SingleOrDefaultAsync<Hurdle>((x) => x.CategoryClassId == hurdle.CategoryClassId
					&& x.DisciplineClassId == hurdle.DisciplineClassId && x.SeasonType == hurdle.SeasonType);
				if (entity != null)
				{
					entity.Height = hurdle.Height;
					// SeasonType is part of the lookup key, so this assignment writes back the
					// value that already matched.
					entity.SeasonType = hurdle.SeasonType;
				}
				else
				{
					await _userEntityRepository.CreateAsync(new Hurdle()
					{
						CategoryClassId = hurdle.CategoryClassId,
						DisciplineClassId = hurdle.DisciplineClassId,
						Height = hurdle.Height,
						SeasonType = hurdle.SeasonType,
					});
				}
			}

			// One save at the end persists both the updated heights and the hurdles queued through
			// CreateAsync in the loop.
			await _userEntityRepository.SaveChangesAsync();
			Logger.LogDebug(string.Format("Loaded hurdles in {0}", measure.End()));
		}

		/// <summary>
		/// Upserts the clubs of a season, matched by club Number. The method then queries the
		/// season's clubs again, so the caller also sees the clubs created here.
		/// </summary>
		private async Task<IEnumerable<Club>> ProcessClubsAsync(int season)
		{
			var clubs = (await _athleteDomainService.GetClubsBySeasonAsync(season)).ToArray();
			var importedClubs = (await _remoteDataService.GetClubsAsync(season)).Select((x) => _mapper.Map<Club>(x)).ToArray();

			foreach (var importedClub in importedClubs)
			{
				// A matched club keeps its Number and Season. Only its external id, abbreviation,
				// title and country are overwritten.
				var club = clubs.FirstOrDefault((x) => x.Number == importedClub.Number);
				if (club != null)
				{
					club.ExternalDatabaseId = importedClub.ExternalDatabaseId;
					club.Abbreviation = importedClub.Abbreviation;
					club.Title = importedClub.Title;
					club.Country = importedClub.Country;
				}
				else
				{
					await _userEntityRepository.CreateAsync(importedClub);
				}
			}

			await _userEntityRepository.SaveChangesAsync();
			// This second query runs after the save, so it returns the newly created clubs
			// together with the updated ones.
			return await _athleteDomainService.GetClubsBySeasonAsync(season);
		}

		/// <summary>
		/// Updates known athletes and creates new ones from the remote database for the settings'
		/// season. It also stamps LastAthletesImport. It is called inside the transaction opened by
		/// ImportAthletesAsync.
		/// </summary>
		private async Task ProcessAthletesAsync(ApplicationSettingsDto applicationSettings)
		{
			var season = applicationSettings.Season;

			// Clubs are keyed by Number. ToDictionary throws if two clubs of the season share a
			// Number, so this assumes Numbers are unique within a season.
			var clubs = (await ProcessClubsAsync(season)).ToDictionary((c) => c.Number);

			// Download new athletes database.
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Description = GetLocalizedString(LocalizationStrings.ImportDataServiceDownloadingData) + "..."
			}));

			var importedAthletes = (await _remoteDataService.GetAthletesAsync(season)).Select((x) => _mapper.Map<Athlete>(x)).ToArray();

			// It was detected that two different TE can have the same athlete ID -> the ID is NOT unique!
			// We need to leave out duplicates to prevent 'System.ArgumentException: An item with the same key has already been added.'
			var deduplicatedAthletes = importedAthletes.GroupBy(a => a.ExternalDatabaseId).Select(a => a.Last()).ToArray();

			// Holds every local athlete that has an external id, not only the current season's
			// athletes. Keying by that id again assumes it is unique among local athletes.
			var athletes = (await _athleteDomainService.GetAthletesAsync(x => x.ExternalDatabaseId != null)).ToDictionary((a) => a.ExternalDatabaseId);

			// Load athletes database to the local database context.
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Description = GetLocalizedString(LocalizationStrings.ImportDataServiceCreatingAthletes) + "..."
			}));

			// Counts processed athletes only to drive the progress notifications in the loop.
			var importedAthleteIndex = 0;
			var comparer = new AthleteComparer();
			var createAthletes = new List<Athlete>();
			foreach (var athlete in deduplicatedAthletes)
			{
				// Every imported athlete is assigned the current country code, whatever value the
				// mapping produced. The value then goes into both the update and the create paths.
				athlete.Country = _localizationService.GetCurrentCountryCode();
				// An existing athlete is always updated. Its club link changes only when the
				// imported club number is among this season's clubs; otherwise it keeps its
				// previous club.
				if (athletes.ContainsKey(athlete.ExternalDatabaseId))
				{
					var entity = athletes[athlete.ExternalDatabaseId];
					// Update athlete entity properties.
					entity.Ean = athlete.Ean;
					entity.FirstName = athlete.FirstName;
					entity.LastName = athlete.LastName;
					entity.BirthDate = athlete.BirthDate;
					entity.Sex = athlete.Sex;
					entity.Address = athlete.Address;
					entity.City = athlete.City;
					entity.ZipCode = athlete.ZipCode;
					entity.Country = athlete.Country;
					// The club
					entity.ClubNumberHost = athlete.ClubNumberHost;
					entity.TransferDeleted = athlete.TransferDeleted;
					entity.Foreigner = athlete.Foreigner;
					if (clubs.ContainsKey(athlete.ClubNumber))
					{
						var club = clubs[athlete.ClubNumber];
						entity.Club = club;
						entity.ClubSeason = club.Season;
						entity.ClubNumber = club.Number;
					}
				}
				else if (clubs.ContainsKey(athlete.ClubNumber))
				{
					// Create new athlete entity.
					var club = clubs[athlete.ClubNumber];
					// A new athlete is created only when its club number is known. An imported
					// athlete whose club is unknown and who is not yet in the local database is
					// neither created nor updated.
					athlete.Club = club;
					athlete.ClubNumber = club.Number;
					athlete.ClubSeason = club.Season;
					createAthletes.Add(athlete);
				}

				// The counter is pre-incremented, so the first report comes after the 1000th
				// athlete. For 2500 athletes, reports go out at 1000 and 2000, and the final 100
				// follows after the loop.
				if (++importedAthleteIndex % 1000 == 0)
				{
					await Mediator.Publish(new ProgressNotification(new ProgressPayload()
					{
						Progress = MathUtils.Percent(importedAthleteIndex, deduplicatedAthletes.Length)
					}));
				}
			}

			// Sent unconditionally, so a run with fewer than 1000 athletes still ends the bar at
			// 100.
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Progress = 100
			}));

			// CreateRangeAsync is skipped when there are no new athletes.
			if (createAthletes.Any())
			{
				await _userEntityRepository.CreateRangeAsync(createAthletes);
			}

			// The settings are mapped to an update DTO so that only LastAthletesImport changes.
			// ImportAthletesAsync uses this timestamp on its next run to decide whether importing
			// is needed.
			var applicationSettingsInput = _mapper.Map<ApplicationSettingsDto, ApplicationSettingsUpdateDto>(applicationSettings);
			applicationSettingsInput.LastAthletesImport = DateTime.Now;
			await _applicationSettingsService.UpdateApplicationSettingsAsync(applicationSettingsInput);
			// One save persists the club links, the updated athlete fields and the created
			// athletes.
			await _userEntityRepository.SaveChangesAsync();
		}

		/// <summary>
		/// Download the improved athletes database from the competition portal.
		/// The new athletes will be added to the database while old athletes,
		/// which are no longer in the athletes database, will stay the same.
		/// This is necessary, because we need historical data.
		/// </summary>
		public async Task ImportAthletesAsync()
		{
			// Opens the progress bracket. EndProgressNotification is only reached when no
			// exception escapes, because the catch below rethrows.
			await Mediator.Publish(new BeginProgressNotification());

			var measure = new Measure();
			measure.Begin();

			// The athlete import and the search index rebuild run inside one repository
			// transaction. Commit is called only inside the import branch; when the import is
			// skipped, no commit happens.
			using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
			{
				try
				{
					await Mediator.Publish(new ProgressNotification(new ProgressPayload()
					{
						Title = string.Concat(GetLocalizedString(LocalizationStrings.VerifyAthleteDataChangesFromLastImport), "..."),
						Description = string.Empty
					}));

					// Verify data changes on the remote server.
					var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();
					// Both flags default to true, so missing settings or a missing previous
					// timestamp always lead to an import.
					var hasAthletesDataChanged = true;
					var moreThanWeeksFromLastImport = true;
					if (applicationSettings != null && applicationSettings.LastAthletesImport != null)
					{
						hasAthletesDataChanged = await _remoteDataService.CheckAthletesChanged(applicationSettings.LastAthletesImport.Value);
						// TimeSpan.Days counts whole days only. For example, 6 days 23 hours gives
						// 6, so false; 7 days gives 7, so true. A week-old import is therefore
						// redone even if the server reports no changes.
						moreThanWeeksFromLastImport = (DateTime.Now - applicationSettings.LastAthletesImport.Value).Days > 6;
					}

					// If data have changed, then import.
					if (applicationSettings.LastAthletesImport is null || hasAthletesDataChanged || moreThanWeeksFromLastImport)
					{
						// Importing starts here, when there was no previous import, the server
						// reports changes, or at least seven days have passed.
						await Mediator.Publish(new ProgressNotification(new ProgressPayload()
						{
							Title = string.Concat(GetLocalizedString(LocalizationStrings.ImportDataServiceImportingAthletes), "..."),
							Description = string.Empty
						}));

						// Must run before the index rebuild, which reads the athletes this call
						// has just written.
						await ProcessAthletesAsync(applicationSettings);

						await Mediator.Publish(new ProgressNotification(new ProgressPayload()
						{
							Description = string.Concat(GetLocalizedString(LocalizationStrings.ImportDataServiceUpdatingSearchIndex), "...")
						}));

						// Update full-text search index.
						var athletes = await _athleteDomainService.GetAthletesAsync((x) => x.Include(i => i.Club));
						// The index is built from every local athlete, with Club loaded. Athletes
						// no longer in the remote database stay searchable.
						_athleteSearchIndexBuilder.CreateIndex(athletes);

						// The database transaction is committed before the search index. If the
						// index commit fails, the catch rolls back only the index builder.
						_userEntityRepository.GetContext().Commit(transaction);
						_athleteSearchIndexBuilder.Commit();
					}
				}
				catch (Exception)
				{
					// Any failure discards the pending index changes. The exception is then
					// rethrown with its original stack trace.
					_athleteSearchIndexBuilder.Rollback();
					throw;
				}
			}

			// The measured time includes the change check, so a skipped import is logged as well.
			Logger.LogDebug(string.Format("Athletes imported in {0}", measure.End()));

			await Mediator.Publish(new EndProgressNotification());
		}

		/// <summary>
		/// Copies season and personal bests from the server onto the registrations of the active
		/// race. A null or empty filter means all disciplines; otherwise only disciplines whose Id
		/// is in the filter are used.
		/// </summary>
		public async Task UpdateRegistrationsSeasonBestsAsync(IEnumerable<int> disciplinesFilter = null)
		{
			// Get master disciplines.
			IEnumerable<DisciplineDto> disciplines;
			// Count() may enumerate the filter. The filter is enumerated again later inside the
			// discipline query.
			if (disciplinesFilter != null && disciplinesFilter.Count() > 0)
			{
				// Load all disciplines included child disciplines.
				disciplines = await _disciplineService.GetDisciplinesAsync((x) => disciplinesFilter.Contains(x.Id));
			}
			else
			{
				disciplines = await _disciplineService.GetDisciplinesAsync();
			}

			// With no disciplines, the method returns without a progress notification and without
			// a save.
			if (disciplines.Any())
			{
				await Mediator.Publish(new ProgressNotification(new ProgressPayload()
				{
					Title = GetLocalizedString(LocalizationStrings.ImportDataServiceImportingRegistrations) + "...",
					Description = GetLocalizedString(LocalizationStrings.ImportDataServiceUpdatingSeasonBests) + "..."
				}));

				// Unlike the import methods, a race with no external id makes this method return
				// quietly instead of throwing.
				var race = await _activeRaceService.GetActiveRaceAsync();
				if (race.ExternalDatabaseId is null)
				{
					return;
				}

				// Filter out only registration import registration.
				var allRegistrations = await _registrationDomainService.GetRegistrationsByDisciplineIdAsync(disciplines.Select((d) => d.Id).ToArray());
				// Keeps registrations with at least one participant that has an external id, which
				// is the kind the listed registration import creates. The query is deferred, so it
				// is evaluated again each time it is enumerated below.
				var registrations = allRegistrations.Where((x) => x.RegistrationParticipants.Any((p) => p.Participant.ExternalDatabaseId != null));

				// Each discipline sends its class ids together with the EANs of the participants
				// registered in it. A discipline with no matching registrations sends an empty EAN
				// list.
				var disciplinesInput = disciplines.Select((d) => new DisciplineCategoryResourceModel()
				{
					DisciplineClassId = d.DisciplineClassId,
					CategoryClassId = d.CategoryClassId,
					Eans = registrations.Where((r) => r.DisciplineId == d.Id).SelectMany((r) => r.RegistrationParticipants.Select((rp) => rp.Participant.Ean))
				});

				var response = await _remoteDataService.GetSeasonBestForDisciplines(race.ExternalDatabaseId.Value, disciplinesInput);
				var progressIndex = 0;
				// The total is the number of result entries across all responses. The counter
				// advances once per response.
				var total = response.Sum((a) => a.Results.Count);
				foreach (var disciplineSeasonBests in response)
				{
					await Mediator.Publish(new ProgressNotification(new ProgressPayload()
					{
						Progress = MathUtils.Percent(progressIndex++, total)
					}));

					// Registrations are matched to a response by DisciplineClassId alone. A
					// registration whose discipline class appears in several responses is checked
					// against each of them.
					foreach (var registration in registrations.Where((r) => r.Discipline.DisciplineClassId == disciplineSeasonBests.DisciplineClassId))
					{
						// There should be a control to prevent from multiple results. However, it was not the case...
						var participant = registration.RegistrationParticipants.First().Participant;
						// Only the first participant's EAN is looked up. For a relay registration,
						// that is the first listed member.
						if (disciplineSeasonBests.Results.ContainsKey(participant.Ean))
						{
							// An empty or null value from the server never overwrites a value that
							// is already stored.
							if (!string.IsNullOrEmpty(disciplineSeasonBests.Results[participant.Ean].PersonalBest))
							{
								registration.PersonalBest = disciplineSeasonBests.Results[participant.Ean].PersonalBest;
							}

							if (!string.IsNullOrEmpty(disciplineSeasonBests.Results[participant.Ean].SeasonBest))
							{
								registration.SeasonBest = disciplineSeasonBests.Results[participant.Ean].SeasonBest;
							}
						}
					}
				}

				// One save persists all the bests changed in the loops.
				await _userEntityRepository.SaveChangesAsync();
			}
		}

		/// <summary>
		/// Download registrations for the current competition (race).
		/// The function will first delete all data before the import. The deleted
		/// data are: competition registrants, athlete's season best and personal best.
		/// </summary>
		public async Task<RaceImportResult> ImportCommonRegistrationsAsync()
		{
			// Opens a progress bracket that covers both registration steps.
			await Mediator.Publish(new BeginProgressNotification());

			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Title = GetLocalizedString(LocalizationStrings.ImportDataServiceImportingRegistrations) + "...",
				Description = string.Empty
			}));

			// The listed registrations are imported first with full removal. The unlisted ones
			// follow with PreserveAll, so the second step does not wipe the disciplines and
			// registrations the first step created.
			var importResult = await ImportRegistrationsAsync(RaceImportRemoveDataBehavior.RemoveAllData, true);

			// The listed import has already run with RemoveAllData. This second step must follow
			// it, not come before it.
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Title = GetLocalizedString(LocalizationStrings.ImportDataServiceImportingRegistrationsUnregistered) + "...",
				Description = string.Empty
			}));

			// A null cup type creates no cup disciplines. The time schedule is not applied,
			// because updateTimeSchedule keeps its default of false.
			var importUnlistedRegistrationsResult = await ImportUnlistedRegistrationsAsync(null, RaceImportRemoveDataBehavior.PreserveAll);

			// The bracket closes before the season bests update, so that update's progress
			// messages fall outside it.
			await Mediator.Publish(new EndProgressNotification());

			// Adds the counts of both steps, so the caller receives a single total.
			importResult.DisciplinesCount += importUnlistedRegistrationsResult.DisciplinesCount;
			importResult.RegistrationsCount += importUnlistedRegistrationsResult.RegistrationsCount;
			importResult.ParticipantsCount += importUnlistedRegistrationsResult.ParticipantsCount;

			// Update Season bests.
			await UpdateRegistrationsSeasonBestsAsync();

			// Returns the first step's result object, now carrying the combined counts.
			return importResult;
		}

		/// <summary>
		/// Builds a RaceImport from the active race's listed registrations. Throws a
		/// DomainException when the active race has no external id.
		/// </summary>
		private async Task<RaceImportResult> ImportRegistrationsAsync(RaceImportRemoveDataBehavior removeDataBehavior = RaceImportRemoveDataBehavior.RemoveAllData, bool updateTimeSchedule = false)
		{
			var race = await _activeRaceService.GetActiveRaceAsync();
			if (race.ExternalDatabaseId is null)
			{
				throw new DomainException("Cannot load registrations for user created race!");
			}

			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Description = GetLocalizedString(LocalizationStrings.ImportDataServiceDownloadingData) + "..."
			}));

			var registrations = await _remoteDataService.GetRegistrationsAsync(race.ExternalDatabaseId.Value);
			// The anonymous-type key compares by value, so each pair of DisciplineClassId and
			// CategoryClassId forms one discipline.
			var groups = registrations.GroupBy((x) => new { x.DisciplineClassId, x.CategoryClassId });
			// Each discipline starts as day 1 at 08:00 on the date of DateTime.MinValue. These
			// placeholders stay in place unless the time schedule step below replaces them.
			var raceImport = new RaceImport()
			{
				Disciplines = groups.Select((group) => new DisciplineImport()
				{
					DisciplineClassId = group.Key.DisciplineClassId,
					CategoryClassId = group.Key.CategoryClassId,
					PhaseClassId = GlobalConstants.DefaultPhaseClassId,
					Day = 1,
					Start = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 8, 0, 00),
					Registrations = CreateRegistrations(group.ToArray())
				}).ToArray()
			};

			// Only the common import passes true here. It applies the schedule's phase, day and
			// start, and adds disciplines that have no registrations.
			if (updateTimeSchedule)
			{
				await UpdateRaceImportByTimeScheduleAsync(race.ExternalDatabaseId.Value, raceImport, race.OpenDate);
			}

			var result = new RaceImportResult();
			// The race import service fills in the counts of the result object passed to it.
			await _raceImportService.ImportAsync(raceImport, removeDataBehavior, result);
			return result;
		}

		/// <summary>
		/// Imports the radio cup's unlisted registrations into per-category cup disciplines, then
		/// refreshes bests for all disciplines. Unlike the common import, it publishes no Begin or
		/// End notification.
		/// </summary>
		public async Task<RaceImportResult> ImportRadioCupRegistrationsAsync()
		{
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Title = GetLocalizedString(LocalizationStrings.ImportDataServiceImportingRegistrationsRadioCup) + "...",
				Description = string.Empty
			}));

			// For cup imports the time schedule is applied only in a build whose culture is cs-CZ. Only registrations are
			// removed: the cup disciplines made first must stay for the registrations to go into.
			var result = await ImportUnlistedRegistrationsAsync(CupType.RadioCup, RaceImportRemoveDataBehavior.RemoveOnlyRegistrations, _localizationService.GetBuildCultureName() == "cs-CZ");

			// Called without a filter, so bests are refreshed for every discipline of the race,
			// not only the cup disciplines.
			await UpdateRegistrationsSeasonBestsAsync();

			return result;
		}

		/// <summary>
		/// Works like the radio cup import, but targets the intermediate school cup discipline
		/// class.
		/// </summary>
		public async Task<RaceImportResult> ImportIntermediateSchoolCupRegistrationsAsync()
		{
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Title = GetLocalizedString(LocalizationStrings.ImportDataServiceImportingRegistrationsSchoolCup) + "...",
				Description = string.Empty
			}));

			// The time schedule is applied only in a build whose culture is cs-CZ. Only
			// registrations are removed, so the cup disciplines stay.
			var result = await ImportUnlistedRegistrationsAsync(CupType.IntermediateSchoolCup, RaceImportRemoveDataBehavior.RemoveOnlyRegistrations, _localizationService.GetBuildCultureName() == "cs-CZ");

			await UpdateRegistrationsSeasonBestsAsync();

			return result;
		}

		/// <summary>
		/// Imports registrations of athletes outside the athlete database, identified by name and
		/// birth date instead of an external id. When a cup type is given, the cup disciplines are
		/// first created or reused. Throws a DomainException for a race with no external id.
		/// </summary>
		private async Task<RaceImportResult> ImportUnlistedRegistrationsAsync(CupType? cupType = null, RaceImportRemoveDataBehavior removeDataBehavior = RaceImportRemoveDataBehavior.RemoveAllData,
			bool updateTimeSchedule = false)
		{
			var race = await _activeRaceService.GetActiveRaceAsync();
			if (race.ExternalDatabaseId is null)
			{
				throw new DomainException("Cannot load registrations for user created race!");
			}

			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Description = GetLocalizedString(LocalizationStrings.ImportDataServiceDownloadingData) + "..."
			}));

			// Materialized because the array is read twice: once for the cup disciplines and once
			// for grouping.
			var registrations = (await _remoteDataService.GetUnlistedRegistrationsAsync(race.ExternalDatabaseId.Value)).ToArray();

			// Create cup disciplines if defined.
			var cupDisciplinesCount = 0;
			if (cupType != null)
			{
				// Cup disciplines are created before the RaceImport is built and imported, so they
				// already exist by the time the registrations are imported.
				cupDisciplinesCount = await CreateCupDisciplines(registrations, cupType.Value);
			}

			var registrationsDisciplines = registrations.GroupBy((x) => new { x.DisciplineClassId, x.CategoryClassId });
			// The season's clubs are loaded once and passed to CreateRegistrations to resolve club
			// abbreviations from club titles.
			var clubsCache = await _athleteDomainService.GetClubsBySeasonAsync(race.Season);

			var raceImport = new RaceImport()
			{
				Disciplines = registrationsDisciplines.Select((group) => new DisciplineImport()
				{
					DisciplineClassId = group.Key.DisciplineClassId,
					CategoryClassId = group.Key.CategoryClassId,
					PhaseClassId = GlobalConstants.DefaultPhaseClassId,
					Day = 1,
					Start = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 8, 0, 00),
					Registrations = CreateRegistrations(group.ToArray(), clubsCache)
				}).ToArray()
			};

			// Both cup imports pass true only in a build whose culture is cs-CZ; the common import
			// leaves this false.
			if (updateTimeSchedule)
			{
				await UpdateRaceImportByTimeScheduleAsync(race.ExternalDatabaseId.Value, raceImport, race.OpenDate);
			}

			// In RadioCup registrations, the country may not be defined,
			// If so, then we set the default country.
			var participantImports = raceImport.Disciplines.SelectMany((x) => x.Registrations.SelectMany((y) => y.Participants));
			// CreateRegistrations returns arrays, and the disciplines are materialized too. The
			// assignments below therefore change the same objects that are later imported; with
			// deferred queries, each enumeration would build new objects and the changes would be
			// lost.
			foreach (var participant in participantImports)
			{
				// This catches both a missing country and one that CreateRegistrations set to null
				// because it failed validation.
				if (string.IsNullOrEmpty(participant.Country))
				{
					participant.Country = _localizationService.GetCurrentCountryCode();
				}
			}

			var result = new RaceImportResult();
			await _raceImportService.ImportAsync(raceImport, removeDataBehavior, result);
			// Adds the cup disciplines created or decomposed beforehand, which the race import
			// service does not count.
			result.DisciplinesCount += cupDisciplinesCount;
			return result;
		}

		/// <summary>
		/// Applies the remote time schedule to a RaceImport. Each schedule entry updates the first
		/// discipline with the same class and category, or becomes a new discipline with no
		/// registrations. Disciplines absent from the schedule keep day 1 at 08:00.
		/// </summary>
		private async Task UpdateRaceImportByTimeScheduleAsync(int externalRaceId, RaceImport raceImport, DateTime openDate)
		{
			// Update order and start using Time Schedule service.
			var timeSchedule = await _remoteDataService.GetTimeScheduleAsync(externalRaceId);
			// This is a working copy. Removing a matched discipline from it makes a second
			// schedule entry for the same class and category, such as another phase, create a new
			// discipline instead of overwriting the first.
			var raceImportDisciplines = raceImport.Disciplines.ToList();
			var newImportDisciplines = new List<DisciplineImport>();
			foreach (var timeScheduleOutput in timeSchedule)
			{
				var importDiscipline = raceImportDisciplines.FirstOrDefault((x) => x.DisciplineClassId == timeScheduleOutput.DisciplineClassId
						&& x.CategoryClassId == timeScheduleOutput.CategoryClassId);

				// Discipline registrations may exists if the race weekend already began.
				if (importDiscipline is null)
				{
					// NOTE: For some reason the results xml payload missing PhaseClassId on 
					// multi-event disciplines ... replace with default class id.
					int dayDiff = ((timeScheduleOutput.Start - openDate).Days) + 1;
					// The day is the number of whole days from openDate to the start, plus one.
					// For example, an open date at midnight and a start 33 hours later give Days
					// 1, so Day 2.
					newImportDisciplines.Add(new DisciplineImport()
					{
						DisciplineClassId = timeScheduleOutput.DisciplineClassId,
						CategoryClassId = timeScheduleOutput.CategoryClassId,
						PhaseClassId = timeScheduleOutput.PhaseClassId ?? GlobalConstants.DefaultPhaseClassId,
						PhaseOrder = NormalizePhaseOrder(timeScheduleOutput.PhaseOrder),
						Day = dayDiff,
						Start = timeScheduleOutput.Start,
						Registrations = Enumerable.Empty<RegistrationImport>(),
						PoleVaultDeclaration = timeScheduleOutput.PoleVaultDeclaration
					});
				}
				else
				{
					// The entry is removed from the working list only; raceImport.Disciplines
					// still holds this same object, and the changes below apply to it.
					raceImportDisciplines.Remove(importDiscipline);
					importDiscipline.PhaseClassId = timeScheduleOutput.PhaseClassId ?? GlobalConstants.DefaultPhaseClassId;
					importDiscipline.PhaseOrder = NormalizePhaseOrder(timeScheduleOutput.PhaseOrder);
					int dayDiff = ((timeScheduleOutput.Start - openDate).Days) + 1;
					importDiscipline.Day = dayDiff;
					importDiscipline.Start = timeScheduleOutput.Start;
					importDiscipline.PoleVaultDeclaration = timeScheduleOutput.PoleVaultDeclaration;
				}
			}

			if (newImportDisciplines.Any())
			{
				// New disciplines are appended after the existing ones, and the result is stored
				// as an array again.
				raceImport.Disciplines = raceImport.Disciplines.Concat(newImportDisciplines).ToArray();
			}
		}

		/// <summary>
		/// Returns the phase order unchanged unless it parses as an integer; in that case it is
		/// left-padded with zeros to two characters. For example, "3" becomes "03", "12" stays
		/// "12", and null is returned as null.
		/// </summary>
		private string NormalizePhaseOrder(string value)
		{
			// Necessary for sorting in lists. If the phase order is a number with
			// only one digit, then it must be left-padding with another zerro.
			if (!int.TryParse(value, out int number))
			{
				return value;
			}

			return value.PadLeft(2, '0');
		}

		/// <summary>
		/// Makes sure each category in the registrations has a discipline of the cup's class.
		/// Missing ones are created and then every one is decomposed. Returns the number of
		/// disciplines created plus the counts returned by each decomposition.
		/// </summary>
		private async Task<int> CreateCupDisciplines(IEnumerable<RemoteUnlistedRegistration> registrations, CupType cupType)
		{
			var count = 0;

			// Distinct category ID from regiestrations.
			var cupDisciplineClassId = 0;
			// Only the two cup types handled below are supported. Any other value throws
			// NotImplementedException before anything is created.
			switch (cupType)
			{
				case CupType.RadioCup:
					cupDisciplineClassId = GlobalConstants.RadioCupDisciplineClassId;
					break;
				case CupType.IntermediateSchoolCup:
					cupDisciplineClassId = GlobalConstants.IntermediateSchoolCupDisciplineClassId;
					break;
				default:
					throw new NotImplementedException();
			}

			// The existing cup disciplines are read once, before the loop. Each category therefore
			// makes at most one new discipline per call.
			var currentCupDisciplines = (await _disciplineService.GetDisciplinesAsync((x) => x.DisciplineClassId == cupDisciplineClassId)).ToArray();
			var cupDisciplines = new List<DisciplineDto>();
			// Distinct removes repeated categories, so each category is handled once, however many
			// registrations it has.
			foreach (var categoryClassId in registrations.Select((x) => x.CategoryClassId).Distinct())
			{
				// Get any existing discipline by category we want to import.
				var cupDiscipline = currentCupDisciplines.FirstOrDefault((x) => x.CategoryClassId == categoryClassId);
				if (cupDiscipline is null)
				{
					// No discipline found, lets create new one.
					Logger.LogDebug(string.Format("Creating new '{0}' discipline with category id '{1}'", cupType, categoryClassId));
					var createDisciplineInput = new CreateDisciplineInput()
					{
						Day = 1,
						Start = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, 8, 0, 00),
						DisciplineClassId = cupDisciplineClassId,
						CategoryClassId = categoryClassId,
						PhaseClassId = GlobalConstants.DefaultPhaseClassId
					};
					// The discipline service saves the new discipline at once.
					cupDisciplines.Add(await _disciplineService.CreateDisciplineAsync(createDisciplineInput));
					// Counts only disciplines created by this call; reused disciplines add nothing
					// here.
					count++;
				}
				else
				{
					cupDisciplines.Add(cupDiscipline);
				}
			}

			// All cup disciplines are decomposed; the combined events service saves the children.
			foreach (var cupDiscipline in cupDisciplines)
			{
				// Existing cup disciplines are decomposed again along with the new ones.
				// Registrations are not copied into the children.
				count += await _combinedEventsService.DecomposeDisciplineAsync(cupDiscipline.Id, copyRegistrations: false);
			}

			return count;
		}

		/// <summary>
		/// Finds registrations in child disciplines, meaning those with a MasterDisciplineId. It
		/// groups them by master and copies each group into its master discipline through the
		/// registration service.
		/// </summary>
		private async Task CopyRegistrationsIntoMasterDisciplinesAsync()
		{
			var registrations = (await _registrationDomainService.GetRegistrationsAsync((x) => x.Include((i) => i.Discipline)))
				.Where((x) => x.Discipline.MasterDisciplineId != null).ToArray();

			// Registrations whose disciplines have a null master were filtered out above, so
			// masterId.Value below always has a value.
			var masterIds = registrations.Select((x) => x.Discipline.MasterDisciplineId).Distinct();
			foreach (var masterId in masterIds)
			{
				var ids = registrations.Where((x) => x.Discipline.MasterDisciplineId == masterId).Select((x) => x.Id);
				await _registrationService.CopyRegistrationsToDisciplineAsync(ids, masterId.Value);
			}
		}

		/// <summary>
		/// Turns one discipline group of listed registrations into import registrations. If any row
		/// has a RelayOrder, the whole group is treated as relays; otherwise each row becomes a
		/// single-participant registration. The result is returned as a deferred query.
		/// </summary>
		private IEnumerable<RegistrationImport> CreateRegistrations(RemoteRegistration[] registrations)
		{
			// In combined events (dvoj-bj, lvx-cxt), clubs can use "RelayOrder" attribute.
			var hasRelayOrder = registrations.Any((x) => !string.IsNullOrEmpty(x.RelayOrder));
			if (hasRelayOrder)
			{
				// Index 1: Create tuple
				var relayRegistrations = registrations.Select((x) =>
				{
					// Each row is paired with its parsed relay position. A row with an empty
					// RelayOrder gets number 0 and order 0.
					return new
					{
						Relay = ParseRelayOrderInfo(x.RelayOrder),
						Registration = x
					};
				});

				// Index 2: Group by relay number.
				var relayGroups = relayRegistrations.GroupBy((x) => new
				{
					relayClubId = x.Registration.ClubId,
					relayNumber = x.Relay.Number
				});

				// Index 3: Generate sorted registrants.
				return relayGroups.Select((x) => new RegistrationImport()
				{
					SeasonBest = x.First().Registration.SeasonBest,
					PersonalBest = x.First().Registration.PersonalBest,
					Team = x.First().Registration.Team,
					OutOfCompetition = x.First().Registration.OutOfCompetition,
					RelayTeamLabel = x.First().Relay.RelayTeamLabel,
					Participants = x.OrderBy((relayRegistration) => relayRegistration.Relay.Order).Select((relayRegistration) =>
					{
						// TryParse leaves 0 in number when the bib is null or not numeric, so such
						// participants get bib 0.
						int.TryParse(relayRegistration.Registration.Bib, out int number);
						return new ParticipantImport()
						{
							ExternalDatabaseId = relayRegistration.Registration.AthleteId,
							IsHost = relayRegistration.Registration.IsGuest,
							Bib = number
						};
					})
				});
			}

			// Each row becomes one registration with exactly one participant, carrying that row's
			// bests, team flag and out-of-competition flag.
			return registrations.Select((x) =>
			{
				int.TryParse(x.Bib, out int number);
				return new RegistrationImport()
				{
					SeasonBest = x.SeasonBest,
					PersonalBest = x.PersonalBest,
					Team = x.Team,
					OutOfCompetition = x.OutOfCompetition,
					Participants = new[]
					{
						new ParticipantImport()
						{
							ExternalDatabaseId = x.AthleteId,
							IsHost = x.IsGuest,
							Bib = number
						}
					}
				};
			});
		}

		/// <summary>
		/// Builds import registrations for unlisted athletes, so participants have no external id
		/// and are described by name, sex, birth date and club. Relay rows are grouped by club name
		/// and relay number instead of club id. Unlike the listed version, it does not set
		/// PersonalBest.
		/// </summary>
		private IEnumerable<RegistrationImport> CreateRegistrations(RemoteUnlistedRegistration[] registrations, IEnumerable<Club> clubCache)
		{
			var hasRelayOrder = registrations.Any((x) => !string.IsNullOrEmpty(x.RelayOrder));
			if (hasRelayOrder)
			{
				return registrations.Select((x) =>
				{
					return new
					{
						Relay = ParseRelayOrderInfo(x.RelayOrder),
						Registration = x
					};
				})
				.GroupBy((x) => new
				{
					relayClubShortcut = x.Registration.Club,
					relayNumber = x.Relay.Number
				})
				.Select((x) => new RegistrationImport()
				{
					SeasonBest = x.First().Registration.SeasonBest,
					Team = x.First().Registration.Team,
					OutOfCompetition = x.First().Registration.OutOfCompetition,
					RelayTeamLabel = x.First().Relay.RelayTeamLabel,
					Participants = x.OrderBy((relayRegistration) => relayRegistration.Relay.Order).Select((relayRegistration) =>
					{
						// The abbreviation comes from the first club whose Title equals the
						// trimmed club name. It is null when no club matches, and a country that
						// fails validation is also replaced by null.
						return new ParticipantImport()
						{
							ExternalDatabaseId = null,
							ClubAbbreviation = clubCache.FirstOrDefault((c) => c.Title == relayRegistration.Registration.Club.Trim())?.Abbreviation,
							ClubTitle = relayRegistration.Registration.Club,
							FirstName = relayRegistration.Registration.FirstName,
							LastName = relayRegistration.Registration.LastName,
							Sex = relayRegistration.Registration.Sex,
							BirthDate = relayRegistration.Registration.BirthDate,
							Country = (_validationService.IsCountryValid(relayRegistration.Registration.Country) ? relayRegistration.Registration.Country : null),
							Bib = relayRegistration.Registration.Bib ?? 0
						};
					}).ToArray()
				}).ToArray();
			}

			// Non-relay rows each become one registration with one participant. A null bib becomes
			// 0.
			return registrations.Select((x) =>
			{
				return new RegistrationImport()
				{
					SeasonBest = x.SeasonBest,
					Team = x.Team,
					OutOfCompetition = x.OutOfCompetition,
					Participants = new[] // Needs to be array, otherwise synchronous operations will not work.
					{
						new ParticipantImport()
						{
							ExternalDatabaseId = null,
							ClubAbbreviation = clubCache.FirstOrDefault((c) => c.Title == x.Club.Trim())?.Abbreviation,
							ClubTitle = x.Club,
							FirstName = x.FirstName,
							LastName = x.LastName,
							Sex = x.Sex,
							BirthDate = x.BirthDate,
							Country = (_validationService.IsCountryValid(x.Country) ? x.Country : null),
							Bib = x.Bib ?? 0
						}
					}
				};
			}).ToArray();
		}

		/// <summary>
		/// Imports statistic results for the active race. It checks that the race has an external
		/// id and that the server returned data for that same race. It then removes unregistered
		/// clubs and athletes, imports with PreserveAll, and flags the race as statistic.
		/// </summary>
		public async Task<RaceImportResult> ImportStatisticResultsAsync()
		{
			await Mediator.Publish(new ProgressNotification(new ProgressPayload()
			{
				Title = GetLocalizedString(LocalizationStrings.ImportDataServiceImportingStatisticResults) + "...",
				Description = GetLocalizedString(LocalizationStrings.ImportDataServiceDownloadingData) + "..."
			}));

			var race = await _activeRaceService.GetActiveRaceAsync();
			if (race.ExternalDatabaseId is null)
			{
				throw new DomainException("Cannot load registrations for user created race!");
			}

			var importRace = await _remoteDataService.GetStatisticResultsAsync(race.ExternalDatabaseId.Value);
			if (importRace is null)
			{
				// The technical message goes to the exception, while the localized text is passed
				// separately as the user message.
				throw new DomainException("The request did not return any data!", userMessage: GetLocalizedString("IMPORT_DATA_SERVICE_STATISTIC_RESULTS_NO_DATA"));
			}

			// Rejects a payload that belongs to a different race before anything is removed or
			// imported.
			if (importRace.ExternalDatabaseId != race.ExternalDatabaseId.Value)
			{
				throw new DomainException("Imported race ID is not valid for the current active race!");
			}

			// Statistic by its definition only count with 50 best athletes in each discipline.
			// All other athletes need to be removed.
			Logger.LogInformation("Removing unregistered clubs and athletes...");

			// Both removals run before the import and before the race is flagged. A failure here
			// leaves the race not flagged as statistic.
			await _athleteService.RemoveUnregisteredClubsAsync();
			await _athleteService.RemoveUnregisteredAthletesAsync();

			var result = new RaceImportResult();
			// PreserveAll is passed because the removals above have already pruned the data.
			await _raceImportService.ImportAsync(importRace, RaceImportRemoveDataBehavior.PreserveAll, result);

			// Mark race as statistic.
			race.IsStatistic = true;
			// Persists the IsStatistic flag set on the active race.
			await _userEntityRepository.SaveChangesAsync();

			return result;
		}

		/// <summary>
		/// Parses a relay position written as relay number, slash, order. For example, "2/3" gives
		/// Number 2, Order 3 and label "B". The regex can match anywhere inside the string.
		/// </summary>
		private RelayOrderInfo ParseRelayOrderInfo(string value)
		{
			try
			{
				if (!string.IsNullOrEmpty(value))
				{
					// expected "1/1" => first relay / first order
					var match = System.Text.RegularExpressions.Regex.Match(value, @"(?'RelayNumber'\d+)\/(?'RelayOrder'\d+)");
					if (match.Success)
					{
						var number = int.Parse(match.Groups["RelayNumber"].Value);
						return new RelayOrderInfo()
						{
							Number = number,
							Order = int.Parse(match.Groups["RelayOrder"].Value),
							RelayTeamLabel = GetRelayTeamLabel(number)
						};
					}
				}

				// Logged both for an empty value and for a non-empty value that does not match the
				// pattern. In both cases number and order are 0 and there is no team label.
				Logger.LogWarning("Relay info was expected but got NULL!");
				return new RelayOrderInfo()
				{
					Number = 0,
					Order = 0
				};
			}
			catch (Exception)
			{
				// Any failure, such as digits too large for int or a relay number of 0, is
				// replaced by this DomainException; the original exception is not kept.
				throw new DomainException("Failed to parse 'RelayOrder' attribute value!");
			}
		}

		/// <summary>
		/// Maps relay number 1 to "A" up to 26 to "Z", and returns null above 26. Number 0 indexes
		/// position -1 and throws, which ParseRelayOrderInfo turns into its DomainException.
		/// </summary>
		private static string GetRelayTeamLabel(int number)
		{
			string value = null;
			if (number <= "ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length)
			{
				value = "ABCDEFGHIJKLMNOPQRSTUVWXYZ"[number - 1].ToString();
			}

			return value;
		}
	}
}
