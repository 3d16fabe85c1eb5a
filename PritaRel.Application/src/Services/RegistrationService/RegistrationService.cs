/*
 * Runs the registration workflow for a competition: reading and filtering registrations, creating
 * them in bulk or one at a time, editing and removing them, copying and moving them between
 * disciplines, splitting a discipline that has too many entrants, and assigning tracks. Reads go
 * through the domain services and _userEntityRepository, and most writes end in
 * _userEntityRepository.SaveChangesAsync, sometimes inside a transaction opened on its context.
 * The split methods are built on MoveRegistrationsToDisciplineAsync, and
 * CreateUnregisteredAthleteRegistrationAsync is built on CreateRegistrationsAsync, so a change to
 * either of those also affects its callers. Copies, moves and handicap edits are announced through
 * Mediator only after saving.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PritaRel.Domain.Common;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Domain.Utils;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using MoreLinq;
using RegistrationDto = PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model.RegistrationDto;
using RegistrationsFilter = PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model.RegistrationsFilter;

namespace PritaRel.Application.Services.RegistrationService
{
 /// <summary>
 /// Registration use cases built over the domain services; Mediator comes from
 /// ApplicationServiceBase and announces copies, moves and handicap changes.
 /// </summary>
 internal class RegistrationService : ApplicationServiceBase<RegistrationService>, IRegistrationService
 {
  /// <summary>
  /// Collaborators come in through the constructor; _userEntityRepository supplies the shared
  /// context used here for saving, for switching change detection and for opening transactions.
  /// </summary>
  private readonly IRegistrationDomainService _registrationDomainService;
  private readonly IDisciplineDomainService _disciplineDomainService;
  private readonly ParticipantService.IParticipantService _participantService;
  private readonly ApplicationSettingsService.IApplicationSettingsService _applicationSettingsService;
  private readonly IUserEntityRepository _userEntityRepository;
  private readonly IRegistrationRepository _registrationRepository;
  private readonly IStringLocalizer<RegistrationService> _stringLocalizer;
  private readonly IMapper _mapper;
  private readonly IParticipantDomainService _participantDomainService;
  private readonly IAthleteDomainService _athleteDomainService;
  private readonly IAthleteService _athleteService;
  private readonly IDisciplineService _disciplineService;
  private readonly ITrialService _trialService;

  public RegistrationService(
   IRegistrationDomainService registrationDomainService,
   IDisciplineDomainService disciplineDomainService,
   IDisciplineService disciplineService,
   ITrialService trialService,
   IAthleteDomainService athleteDomainService,
   IAthleteService athleteService,
   ParticipantService.IParticipantService participantService,
   IParticipantDomainService participantDomainService,
   ApplicationSettingsService.IApplicationSettingsService applicationSettingsService,
   IUserEntityRepository userEntityRepository,
   IRegistrationRepository registrationRepository,
   IStringLocalizer<RegistrationService> stringLocalizer,
   IMapper mapper)
  {
   _registrationDomainService = registrationDomainService;
   _disciplineDomainService = disciplineDomainService;
   _disciplineService = disciplineService;
   _trialService = trialService;
   _athleteDomainService = athleteDomainService;
   _athleteService = athleteService;
   _participantService = participantService;
   _participantDomainService = participantDomainService;
   _applicationSettingsService = applicationSettingsService;
   _userEntityRepository = userEntityRepository;
   _registrationRepository = registrationRepository;
   _stringLocalizer = stringLocalizer;
   _mapper = mapper;
  }

  public async Task<RegistrationDto> GetRegistrationAsync(int registrationId)
  {
   // Eagerly includes the discipline, its child disciplines and the participant links, so that the
   // mapping to RegistrationDto has them loaded.
   var registration = await _registrationDomainService.GetRegistrationByIdAsync(registrationId,
    x => x.Include(i => i.Discipline).ThenInclude(i => i.ChildDisciplines)
     .Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant));

   return _mapper.Map<RegistrationDto>(registration);
  }

  /// <summary>
  /// Maps every registration of the given disciplines to RegistrationDto, then narrows the array in
  /// memory; with a null filter, everything is returned unfiltered.
  /// </summary>
  public async Task<IEnumerable<RegistrationDto>> GetRegistrationsAsync(int[] disciplineIds, RegistrationsFilter filter = null)
  {
   var registrations = (await _registrationDomainService.GetRegistrationsByDisciplineIdAsync(disciplineIds,
    x => x.Include(i => i.Discipline).ThenInclude(i => i.ChildDisciplines)
     .Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant)))
    .Select(x => _mapper.Map<RegistrationDto>(x))
    .ToArray();

   if (filter != null)
   {
    // Keeps only rows whose IsRegistered flag is false.
    if (filter.OnlyUnregisteredParticipants)
    {
     registrations = registrations.Where(x => !x.IsRegistered).ToArray();
    }

    if (!string.IsNullOrEmpty(filter.SearchText))
    {
     // A purely numeric search text is treated as a bib number and matched exactly, so "12" finds
     // bib 12 but not a name that contains 12.
     if (int.TryParse(filter.SearchText, out var bib))
     {
      registrations = registrations.Where(x => x.Bib == bib).ToArray();
     }
     else
     {
      // Otherwise the text is matched as a substring of last name, first name, club abbreviation
      // or club title, ignoring case and diacritics, so "novak" matches "Novák"; empty fields are
      // skipped before IndexOf is called.
      var culture = CultureInfo.InvariantCulture;

      registrations = registrations.Where(x =>
       (!string.IsNullOrEmpty(x.LastName) &&
        culture.CompareInfo.IndexOf(x.LastName, filter.SearchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1) ||
       (!string.IsNullOrEmpty(x.FirstName) &&
        culture.CompareInfo.IndexOf(x.FirstName, filter.SearchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1) ||
       (!string.IsNullOrEmpty(x.ClubAbbreviation) &&
        culture.CompareInfo.IndexOf(x.ClubAbbreviation, filter.SearchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1) ||
       (!string.IsNullOrEmpty(x.ClubTitle) &&
        culture.CompareInfo.IndexOf(x.ClubTitle, filter.SearchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1)).ToArray();
     }
    }
   }

   return registrations;
  }

  /// <summary>
  /// Maps the registrations into groups and sets each group's GroupOrder to its discipline's
  /// position in the sorted discipline list.
  /// </summary>
  public async Task<IEnumerable<RegistrationGroupDto>> ToSortedGroupsAsync(IEnumerable<RegistrationDto> registrations)
  {
   var registrationGroups = _mapper.Map<IEnumerable<RegistrationGroupDto>>(registrations).ToArray();

   var disciplines = await _disciplineDomainService.GetDisciplinesByIdAsync(registrationGroups.Select(x => x.DisciplineId));

   // Sort keys in priority order: start, discipline class Sort, category class id, phase order,
   // then id as the final tie breaker.
   var groupsOrder = disciplines
    .OrderBy(x => x.Start)
    .ThenBy(x => x.DisciplineClass.Sort)
    .ThenBy(x => x.CategoryClassId)
    .ThenBy(x => x.PhaseOrder)
    .ThenBy(x => x.Id)
    .Select(x => x.Id)
    .ToArray();

   // FindIndex gives -1 for a group whose discipline was not returned; for example, with the order
   // [7, 3, 9], a group for discipline 3 gets GroupOrder 1.
   registrationGroups.ForEach(registration => registration.GroupOrder = groupsOrder.ToList().FindIndex(x => x == registration.DisciplineId));

   return registrationGroups;
  }



  /// <summary>
  /// Registers the same set of athletes into each given discipline, and also into its master
  /// discipline when it has one; returns all created registrations and the sum of the participant
  /// counts reported by the domain service.
  /// </summary>
  public async Task<CreateRegistrationsOutput> CreateRegistrationsAsync(IEnumerable<CreateRegistrationInput> registrationImportOptions,
   IEnumerable<int> disciplineIds)
  {
   var registrationOptionsArray = registrationImportOptions.ToArray();
   var athleteIds = registrationOptionsArray.Select(x => x.AthleteId);
   // Athletes and disciplines are loaded once, with the club, the discipline class, the category
   // class and the master discipline with its class included.
   var athletes = await _userEntityRepository.QueryAsync<Athlete>(x => athleteIds.Contains(x.Id), x => x.Include(i => i.Club));
   var disciplines = (await _userEntityRepository.QueryAsync<Discipline>(x => disciplineIds.Contains(x.Id),
    x => x.Include(i => i.DisciplineClass).Include(i => i.CategoryClass).Include(i => i.MasterDiscipline)
     .ThenInclude(i => i.DisciplineClass))).ToList();

   var participantsCount = 0;
   var newRegistrations = new List<Registration>();

   // Each input is resolved to its athlete entity once and reused for every discipline; Single
   // throws if an AthleteId is missing from the loaded athletes.
   var createRegistrationInputs = registrationOptionsArray.Select(options =>
   {
    return new CreateRegistrationFastInput
    {
     Athlete = athletes.Single(x => x.Id == options.AthleteId),
     IsGuest = options.IsGuest,
     Bib = options.Bib,
     Track = options.Track,
     SeasonBest = options.SeasonBest,
     PersonalBest = options.PersonalBest,
     Handicap = options.Handicap,
     Team = options.Team,
     OutOfCompetition = options.OutOfCompetition,
     Result = _mapper.Map<ResultImport>(options.Result),
    };
   })
    .ToArray();

   try
   {
    // Automatic change detection is off during the bulk inserts and is turned back on in the
    // finally block, so an exception in any discipline still restores the normal mode.
    _userEntityRepository.GetContext().SetAutoDetectChangesEnabled(false);

    foreach (var discipline in disciplines)
    {
     var newRegistrationsData =
      await _registrationDomainService.CreateRegistrationsFastAsync(discipline, createRegistrationInputs);

     newRegistrations.AddRange(newRegistrationsData.Item1);
     participantsCount += newRegistrationsData.Item2;

     // Each discipline's registrations are saved before the next discipline or the master
     // discipline is processed.
     await _userEntityRepository.SaveChangesAsync();

     // The master discipline receives the same inputs; if two listed disciplines share a master,
     // it is processed once for each of them.
     if (discipline.MasterDiscipline != null)
     {
      newRegistrationsData =
       await _registrationDomainService.CreateRegistrationsFastAsync(discipline.MasterDiscipline, createRegistrationInputs);

      newRegistrations.AddRange(newRegistrationsData.Item1);
      participantsCount += newRegistrationsData.Item2;

      await _userEntityRepository.SaveChangesAsync();
     }
    }
   }
   finally
   {
    _userEntityRepository.GetContext().SetAutoDetectChangesEnabled(true);
   }

   return new CreateRegistrationsOutput()
   {
    CreatedRegistrations = _mapper.Map<IEnumerable<RegistrationDto>>(newRegistrations),
    CreatedParticipantsCount = participantsCount,
   };
  }

  public async Task<RegistrationDto> CreateUnregisteredAthleteRegistrationAsync(CreateUnregisteredAthleteRegistrationInput input, int disciplineId)
  {
   // An explicit bib that is already in use is rejected before anything is created; with no bib,
   // the check is skipped and the registration later gets bib 0 through GetValueOrDefault.
   if (input.Bib.HasValue && await _participantService.IsBibExistsAsync(input.Bib.Value))
   {
    throw new DomainException($"The BIB '{input.Bib}' already exists in an active race!");
   }

   var clubs = (await _athleteDomainService.GetClubsAsync()).ToArray();

   ClubDto targetClub = null;

   //Team member from a club that is already registered in the competition
   if (input.ClubId.HasValue)
   {
    targetClub = _mapper.Map<ClubDto>(clubs.FirstOrDefault(x => x.Id == input.ClubId));
   }
   else //Unregistered athlete from unregistered club, create new one
   {
    // Finds the highest generated abbreviation: those that start with "AK" and match
    // ClubAbbreviationGenerator.Pattern, sorted as text, with the last one taken; the result is
    // null when there are none, and it is passed to GenerateOrIncrement as it is.
    var lastClubItem = clubs
     .Where(x => x.Abbreviation.StartsWith("AK") && Regex.IsMatch(x.Abbreviation, ClubAbbreviationGenerator.Pattern))
     .OrderBy(x => x.Abbreviation)
     .LastOrDefault()?.Abbreviation;

    targetClub = await _athleteService.CreateClubAsync(new CreateClubInput()
    {
     Abbreviation = ClubAbbreviationGenerator.GenerateOrIncrement(lastClubItem),
     Title = input.ClubTitle
    });
   }

   // The new athlete is attached to the chosen existing club or to the club just created.
   var athlete = await _athleteService.CreateAthleteAsync(new CreateAthleteInput()
   {
    FirstName = input.FirstName,
    LastName = input.LastName,
    BirthDate = input.BirthDate,
    Country = input.Country,
    Sex = input.Sex,
   }, targetClub.Id);

   var createRegistration = new CreateRegistrationInput()
   {
    Bib = input.Bib.GetValueOrDefault(),
    AthleteId = athlete.Id,
   };

   // This goes through the bulk path so that master-discipline registration applies here too.
   // The first registration returned is the one in the requested discipline.
   var result = await CreateRegistrationsAsync(new[] { createRegistration }, new[] { disciplineId });

   return result.CreatedRegistrations.First();
  }

  /// <summary>
  /// Copies the editable fields from the DTO onto the tracked entity, updates one participant's
  /// bib, saves, and only afterwards raises RegistrationHandicapUpdated if the handicap changed.
  /// </summary>
  public async Task UpdateRegistrationAsync(RegistrationDto registration)
  {
   var registrationEntity = await _userEntityRepository.GetAsync<Registration>(registration.Id, x => x.Include(i => i.RegistrationParticipants));

   // Captured before it is overwritten, so that a change can be detected after saving.
   var previousHandicap = registrationEntity.Handicap;

   // A null track is stored as 0.
   registrationEntity.Track = registration.Track.GetValueOrDefault();
   // An empty season best or personal best is stored as null; otherwise decimal commas become
   // dots, so "10,52" is stored as "10.52".
   registrationEntity.SeasonBest = string.IsNullOrEmpty(registration.SeasonBest) ? null : registration.SeasonBest.Replace(",", ".");
   registrationEntity.PersonalBest = string.IsNullOrEmpty(registration.PersonalBest) ? null : registration.PersonalBest.Replace(",", ".");
   registrationEntity.Handicap = registration.Handicap;
   registrationEntity.Team = registration.Team;
   registrationEntity.OutOfCompetition = registration.OutOfCompetition;

   // The bib is kept on the Participant picked by GetLastByOrder from the registration's links; a
   // null bib in the DTO sets it to 0.
   var participant = await _userEntityRepository.GetAsync<Participant>(registrationEntity.RegistrationParticipants.GetLastByOrder().ParticipantId);
   if (participant.Bib != registration.Bib)
   {
    participant.Bib = registration.Bib.GetValueOrDefault();
   }

   await _userEntityRepository.SaveChangesAsync();

   if (previousHandicap != registrationEntity.Handicap)
   {
    await Mediator.Send(new Events.RegistrationHandicapUpdated()
    {
     RegistrationId = registration.Id,
    });
   }
  }

  /// <summary>
  /// Each registration is updated and saved separately, in sequence, so a failure partway through
  /// leaves the earlier ones saved.
  /// </summary>
  public async Task UpdateRegistrationsAsync(IEnumerable<RegistrationDto> registrations)
  {
   foreach (var registration in registrations)
   {
    await UpdateRegistrationAsync(registration);
   }
  }

  /// <summary>
  /// Deletes every participant and every registration with a single SaveChangesAsync call.
  /// </summary>
  public async Task RemoveAllRegistrationsAsync()
  {
   var participants = await _participantDomainService.GetParticipantsAsync();
   _userEntityRepository.RemoveRange(participants);

   var registrations = await _userEntityRepository.GetRegistrationsAsync();
   _userEntityRepository.RemoveRange(registrations);

   await _userEntityRepository.SaveChangesAsync();
  }


  /// <summary>
  /// Removes one id at a time through the domain service, awaiting each removal before starting the
  /// next.
  /// </summary>
  public async Task RemoveRegistrationsAsync(IEnumerable<int> registrationIds)
  {
   foreach (var registrationId in registrationIds)
   {
    await RemoveSingleRegistrationAsync(registrationId);
   }
  }


  private Task RemoveSingleRegistrationAsync(int registrationId)
  {
   return _registrationDomainService.RemoveRegistrationByIdAsync(registrationId);
  }

  /// <summary>
  /// Returns Male or Female only when the participant picked by GetLastByOrder has that sex in
  /// every registration; an empty array or a mix gives Unknown.
  /// </summary>
  internal Sex DetermineRegistrationsSex(Registration[] registrations)
  {
   if (!registrations.Any()) return Sex.Unknown;

   var sex = Sex.Unknown;
   if (registrations.All(x => x.RegistrationParticipants.GetLastByOrder().Participant.Sex == Sex.Male))
   {
    sex = Sex.Male;
   }
   else if (registrations.All(x => x.RegistrationParticipants.GetLastByOrder().Participant.Sex == Sex.Female))
   {
    sex = Sex.Female;
   }

   return sex;
  }

  /// <summary>
  /// Creates new registrations in the target discipline for the chosen sources and leaves the
  /// sources in place; then publishes RegistrationsCopiedNotification with the ids and discipline
  /// ids of the sources that were actually copied.
  /// </summary>
  public async Task CopyRegistrationsToDisciplineAsync(IEnumerable<int> registrationIds, int targetDisciplineId)
  {
   // An empty id list returns before any data is loaded.
   var registrationIdArray = registrationIds as int[] ?? registrationIds.ToArray();
   if (!registrationIdArray.Any()) return;

   var targetDiscipline = await _disciplineDomainService.GetDisciplineByIdAsync(targetDisciplineId);
   var targetDisciplineRegistrations = (await _userEntityRepository.GetRegistrationsInDisciplinesAsync(new[] { targetDisciplineId })).ToList();

   // All registrations are loaded and then filtered by id in memory, with the result, discipline
   // class and participants included for the copy.
   var sourceRegistrations = (await _userEntityRepository.GetRegistrationsAsync(x =>
    x.Include(i => i.Result)
     .Include(i => i.Discipline.DisciplineClass)
     .Include(i => i.RegistrationParticipants)
     .ThenInclude(i => i.Participant))).Where(x => registrationIdArray.Contains(x.Id)).ToArray();

   // Keeps one registration for each participant with the lowest Order, so two selected
   // registrations with the same lead participant are copied only once.
   sourceRegistrations = MoreEnumerable.DistinctBy(sourceRegistrations, x => MoreEnumerable.MinBy(x.RegistrationParticipants, y => y.Order).First().ParticipantId).ToArray();

   var copiedSourceRegistrations = new List<Registration>();

   // When the target category has a sex, the whole selection must have that sex; a mixed selection
   // gives Unknown from DetermineRegistrationsSex and is rejected.
   if (targetDiscipline.CategoryClass.Sex != Sex.Unknown)
   {
    if (DetermineRegistrationsSex(sourceRegistrations) != targetDiscipline.CategoryClass.Sex)
     throw new DomainException("Cannot copy participant to the discipline. The sex of participant is different than the sex of the discipline.");
   }

   foreach (var sourceRegistration in sourceRegistrations)
   {
    // A source whose participant already has a registration in the target discipline is skipped
    // without error and is not reported as copied.
    if (!targetDisciplineRegistrations.Any(x => x.RegistrationParticipants.GetLastByOrder().ParticipantId == sourceRegistration.RegistrationParticipants.GetLastByOrder().ParticipantId))
    {
     // Relay sources are recreated with all of their participants; other sources are recreated
     // with only their first participant link.
     var registration = sourceRegistration.Discipline.DisciplineClass.IsRelay()
      ? await _registrationRepository.CreateRelayFastAsync(targetDisciplineId, sourceRegistration.RegistrationParticipants.Select(x => x.Participant))
      : await _registrationRepository.CreateRegistrationFastAsync(targetDisciplineId, sourceRegistration.RegistrationParticipants.First().Participant);

     // Season best and record carry over only within the same discipline class. A stored best
     // result is converted back to text through ResultConverter; otherwise the source's SeasonBest
     // text is kept.
     if (targetDiscipline.DisciplineClass.Id == sourceRegistration.Discipline.DisciplineClass.Id)
     {
      registration.SeasonBest = sourceRegistration.Result.BestResult.HasValue
       ? ResultConverter.ConvertFrom(sourceRegistration.Result.BestResult.Value, sourceRegistration.Discipline.DisciplineClass,
        sourceRegistration.Result.WithCamera)
       : sourceRegistration.SeasonBest;

      registration.Result.Record = sourceRegistration.Result.Record;
     }

     registration.Team = sourceRegistration.Team;
     registration.OutOfCompetition = sourceRegistration.OutOfCompetition;

     // The relay leg order and the team label are copied so that the new relay matches the source
     // line-up.
     if (sourceRegistration.Discipline.DisciplineClass.IsRelay())
     {
      foreach (var member in sourceRegistration.RegistrationParticipants)
      {
       registration.RegistrationParticipants.Single(x => x.ParticipantId == member.ParticipantId).Order = member.Order;
      }

      registration.RelayTeamLabel = sourceRegistration.RelayTeamLabel;
     }

     copiedSourceRegistrations.Add(sourceRegistration);
    }
   }

   // A single save covers all the copies.
   await _userEntityRepository.SaveChangesAsync();

   if (copiedSourceRegistrations.Any())
   {
    await Mediator.Publish(new Events.RegistrationsCopiedNotification(copiedSourceRegistrations.Select(x => x.Id),
     copiedSourceRegistrations.Select(x => x.DisciplineId).Distinct(), targetDisciplineId));
   }
  }

  /// <summary>
  /// Moves registrations by changing their DisciplineId inside a transaction, clears data that no
  /// longer fits the target, and publishes RegistrationsMovedNotification for the registrations
  /// that moved.
  /// </summary>
  public async Task MoveRegistrationsToDisciplineAsync(IEnumerable<int> registrationIds, int targetDisciplineId)
  {
   var targetDiscipline = await _disciplineDomainService.GetDisciplineByIdAsync(targetDisciplineId);

   var distinctTargetDisciplineRegistrations = await _userEntityRepository.GetRegistrationsInDisciplinesAsync(new[] { targetDisciplineId }, x => x.Include(i => i.RegistrationParticipants));
   var targetDisciplineRegistrations = (distinctTargetDisciplineRegistrations).ToList();

   var sourceRegistrations = (await _userEntityRepository.GetRegistrationsAsync(x =>
    x.Include(i => i.Discipline.DisciplineClass)
     .Include(i => i.RegistrationParticipants)
     .ThenInclude(i => i.Participant))).Where(x => registrationIds.Contains(x.Id)).ToArray();

   // As in copying, duplicates by lowest-Order participant are reduced to one registration.
   sourceRegistrations = MoreEnumerable.DistinctBy(sourceRegistrations, x => MoreEnumerable.MinBy(x.RegistrationParticipants, y => y.Order).First().ParticipantId).ToArray();

   var movedSourceRegistrations = new List<Registration>();

   // The same sex check as in copying; it runs before the transaction opens, so a mismatch changes
   // nothing.
   if (targetDiscipline.CategoryClass.Sex != Sex.Unknown)
   {
    if (DetermineRegistrationsSex(sourceRegistrations) != targetDiscipline.CategoryClass.Sex)
     throw new DomainException("Cannot move participant to the discipline. The sex of participant is different than the sex of the discipline.");
   }

   using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
   {
    foreach (var registration in sourceRegistrations)
    {
     // A registration whose first participant link matches one already in the target discipline
     // stays where it is.
     if (!targetDisciplineRegistrations.Any(x => x.RegistrationParticipants.First().ParticipantId == registration.RegistrationParticipants.First().ParticipantId))
     {
      registration.DisciplineId = targetDisciplineId;

      // A different discipline class clears SeasonBest; a different discipline type also removes
      // the result trials.
      if (targetDiscipline.DisciplineClass.Id != registration.Discipline.DisciplineClass.Id)
      {
       registration.SeasonBest = null;
      }

      if (targetDiscipline.DisciplineClass.DisciplineType != registration.Discipline.DisciplineClass.DisciplineType)
      {
       await _trialService.RemoveResultTrialsAsync(registration.Id);
      }

      movedSourceRegistrations.Add(registration);
     }
    }

    // The save happens before Commit so that these changes belong to this transaction.
    await _userEntityRepository.SaveChangesAsync();
    _userEntityRepository.GetContext().Commit(transaction);
   }

   if (movedSourceRegistrations.Any())
   {
    await Mediator.Publish(new Events.RegistrationsMovedNotification(movedSourceRegistrations.Select(x => x.Id),
     movedSourceRegistrations.Select(x => x.DisciplineId).Distinct(), targetDisciplineId));
   }
  }

  /// <summary>
  /// Because &amp;&amp; binds tighter than ||, a phase class outside the four listed ones, or a
  /// missing track length, returns false; otherwise the method compares the number of registrations
  /// with the tracks count, so 10 registrations on 8 straight tracks gives true.
  /// </summary>
  public async Task<bool> CanSplitDisciplineAsync(int disciplineId)
  {
   var sourceDiscipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId, x => x.Include(i => i.Registrations).Include(i => i.DisciplineClass));

   if (sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassRunId
       && sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassHeatId
       && sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassFirstSeries
       && sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassSecondSeries
       || !sourceDiscipline.DisciplineClass.TrackLength.HasValue)
   {
    return false;
   }

   var tracksCount = 0;
   // Track lengths up to MaxStraightTrackLength use the straight tracks count; longer ones use the
   // curved count.
   if (sourceDiscipline.DisciplineClass.TrackLength <= GlobalConstants.MaxStraightTrackLength)
   {
    tracksCount = await _applicationSettingsService.GetTracksCountAsync(TrackType.Straight);
   }
   else
   {
    tracksCount = await _applicationSettingsService.GetTracksCountAsync(TrackType.Curved);
   }

   return sourceDiscipline.Registrations.Count > tracksCount;
  }

  /// <summary>
  /// Checks the same conditions as CanSplitDisciplineAsync but throws instead of returning false,
  /// and also rejects a zero tracks count; it then sends heats to the snake split and runs or
  /// series to the block split, and both return the ids of the target disciplines.
  /// </summary>
  public async Task<int[]> SplitDisciplineBySeasonBestAsync(int disciplineId)
  {
   var sourceDiscipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId, x => x.Include(i => i.Registrations).Include(i => i.DisciplineClass));

   if (sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassRunId
       && sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassHeatId
       && sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassFirstSeries
       && sourceDiscipline.PhaseClassId != GlobalConstants.PhaseClassSecondSeries)
   {
    throw new DomainException("Only Run phase class and Heat phase class are allowed!");
   }

   if (!sourceDiscipline.DisciplineClass.TrackLength.HasValue)
   {
    throw new DomainException("Discipline has no track length defined!");
   }

   var tracksCount = 0;
   if (sourceDiscipline.DisciplineClass.TrackLength <= GlobalConstants.MaxStraightTrackLength)
   {
    tracksCount = await _applicationSettingsService.GetTracksCountAsync(TrackType.Straight);
   }
   else
   {
    tracksCount = await _applicationSettingsService.GetTracksCountAsync(TrackType.Curved);
   }

   // Both split methods divide by this count, so zero is rejected here.
   if (tracksCount == 0)
   {
    throw new DomainException("No tracks defined!");
   }

   if (sourceDiscipline.PhaseClassId == GlobalConstants.PhaseClassHeatId)
   {
    return await SplitDisciplineBySeasonBestPhaseHeatAsync(sourceDiscipline, tracksCount);
   }
   else if (sourceDiscipline.PhaseClassId == GlobalConstants.PhaseClassRunId
            || sourceDiscipline.PhaseClassId == GlobalConstants.PhaseClassFirstSeries
            || sourceDiscipline.PhaseClassId == GlobalConstants.PhaseClassSecondSeries)
   {
    return await SplitDisciplineBySeasonBestPhaseRunAsync(sourceDiscipline, tracksCount);
   }

   // Every allowed phase class is dispatched above, so this return is reached only if those checks
   // change.
   return Array.Empty<int>();
  }


  /// <summary>
  /// Builds a snake-order discipline index for each position in the sorted registration list,
  /// alternating forward and reverse passes; for example, 3 disciplines and 7 registrations give
  /// the passes 0,1,2 / 2,1,0 / 0,1,2, cut to 0,1,2,2,1,0,0.
  /// </summary>
  private int[] MakeDisciplineSplitIndices(int disciplinesCount, int registrationsCount)
  {
   // Returns the indices 0 to count-1, reversed when reverse is true.
   int[] GetIndices(int count, bool reverse)
   {
    var indicesEnumerable = new int[count].Select((_, index) => index);

    return reverse ? indicesEnumerable.Reverse().ToArray() : indicesEnumerable.ToArray();
   }

   var indices = new List<int>();
   var iterations = Math.Ceiling(registrationsCount / (double)disciplinesCount);
   for (var i = 0; i < iterations; i++)
   {
    indices.AddRange(GetIndices(disciplinesCount, i % 2 > 0));
   }

   if (indices.Count > registrationsCount)
   {
    return indices.Slice(0, registrationsCount).ToArray();
   }

   return indices.ToArray();
  }

  /// <summary>
  /// Heat split: registrations are dealt across the disciplines in snake order by season best, so
  /// each heat gets a spread of faster and slower entrants.
  /// </summary>
  internal async Task<int[]> SplitDisciplineBySeasonBestPhaseHeatAsync(Discipline sourceDiscipline, int trackCount)
  {
   // Entries that have a season best come first, ordered by SeasonBest as text, followed by those
   // without one.
   var sourceRegistrations = sourceDiscipline.Registrations.OrderBy(x => string.IsNullOrEmpty(x.SeasonBest)).ThenBy(x => x.SeasonBest).ToArray();

   // The number of heats needed; for example, 7 registrations on 3 tracks gives 3.
   var disciplinesCount = (int)Math.Ceiling(sourceRegistrations.Length / (double)trackCount);

   using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
   {
    // Other disciplines with the same discipline class, category class and phase class are reused
    // as targets; only the shortfall is created by copying the source.
    var existingDisciplines = (await _disciplineService.GetDisciplinesAsync(x =>
     x.Id != sourceDiscipline.Id
     && x.DisciplineClassId == sourceDiscipline.DisciplineClassId
     && x.CategoryClassId == sourceDiscipline.CategoryClassId
     && x.PhaseClassId == sourceDiscipline.PhaseClassId)).ToArray();

    var targetDisciplines = Array.Empty<DisciplineDto>();

    // The source discipline itself counts as one heat, hence the minus 1; with 3 heats needed and
    // 1 existing discipline, one copy is made.
    var requiredTargetDisciplines = disciplinesCount - 1 - existingDisciplines.Length;
    if (requiredTargetDisciplines > 0)
    {
     targetDisciplines = (await _disciplineService.CopyDisciplineAsync(sourceDiscipline.Id, requiredTargetDisciplines)).ToArray();
    }

    // Ordering the targets by PhaseOrder decides which discipline indices 1, 2 and so on point to;
    // there can be more targets than needed when enough already exist.
    targetDisciplines = targetDisciplines.Concat(existingDisciplines).OrderBy(x => x.PhaseOrder).ToArray();
    var splitIndices = MakeDisciplineSplitIndices(disciplinesCount, sourceRegistrations.Length);

    var splitRegistrations = new Dictionary<int, List<int>>();

    // Index 0 leaves the registration in the source, and index k sends it to targetDisciplines[k -
    // 1]; registrations are grouped by target so each target needs one move call.
    for (var i = 0; i < splitIndices.Length; i++)
    {
     var index = splitIndices[i];
     if (index == 0) continue; //Starting registration list, registrations not moved
     var regId = sourceRegistrations.ElementAt(i).Id;
     var disciplineId = targetDisciplines.ElementAt(index - 1).Id;

     if (splitRegistrations.ContainsKey(disciplineId))
     {
      splitRegistrations[disciplineId].Add(regId);
     }
     else
     {
      splitRegistrations.Add(disciplineId, new List<int>() { regId });
     }
    }

    if (splitRegistrations.Any())
    {
     foreach (var toMove in splitRegistrations)
     {
      // Each call to MoveRegistrationsToDisciplineAsync opens its own transaction and publishes
      // its own notification.
      await MoveRegistrationsToDisciplineAsync(toMove.Value.ToArray(), toMove.Key);
     }
    }

    _userEntityRepository.GetContext().Commit(transaction);

    // Returns every target id, including reused disciplines that received no registrations.
    return targetDisciplines.Select(x => x.Id).ToArray();
   }
  }

  /// <summary>
  /// Run split: the sorted list is cut into contiguous blocks; the fastest block stays in the
  /// source, and each later block goes to the next target in PhaseOrder.
  /// </summary>
  internal async Task<int[]> SplitDisciplineBySeasonBestPhaseRunAsync(Discipline sourceDiscipline, int trackCount)
  {
   var sourceRegistrations = sourceDiscipline.Registrations.OrderBy(x => string.IsNullOrEmpty(x.SeasonBest)).ThenBy(x => x.SeasonBest).ToArray();

   var disciplinesCount = (int)Math.Ceiling(sourceRegistrations.Length / (double)trackCount);
   using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
   {
    var existingDisciplines = (await _disciplineService.GetDisciplinesAsync(x =>
     x.Id != sourceDiscipline.Id
     && x.DisciplineClassId == sourceDiscipline.DisciplineClassId
     && x.CategoryClassId == sourceDiscipline.CategoryClassId
     && x.PhaseClassId == sourceDiscipline.PhaseClassId)).ToArray();

    var targetDisciplines = Array.Empty<DisciplineDto>();

    var requiredTargetDisciplines = disciplinesCount - 1 - existingDisciplines.Length;
    if (requiredTargetDisciplines > 0)
    {
     targetDisciplines = (await _disciplineService.CopyDisciplineAsync(sourceDiscipline.Id, requiredTargetDisciplines)).ToArray();
    }

    targetDisciplines = targetDisciplines.Concat(existingDisciplines).OrderBy(x => x.PhaseOrder).ToArray();

    var splitRegistrations = new List<Registration[]>();

    //Allocate remaining registrations, starting from last
    var sourceRegistrationsCount = sourceRegistrations.Length;
    var processed = 0;
    // Each step takes the ceiling of the remaining count over the remaining blocks, so block sizes
    // differ by at most one and the larger blocks come first; for example, 7 registrations over 3
    // blocks gives 3, 2, 2.
    for (var i = disciplinesCount; i > 0; i--)
    {
     var take = (int)Math.Ceiling(sourceRegistrationsCount / (double)i);
     splitRegistrations.Add(sourceRegistrations.Skip(processed).Take(take).ToArray());
     processed += take;
     sourceRegistrationsCount -= take;
    }

    //Skip one batch (to starting list)
    splitRegistrations = splitRegistrations.Skip(1).ToList();

    var index = 0;
    // The n-th block left after the skip goes to targetDisciplines[n].
    while(index < splitRegistrations.Count)
    {
     await MoveRegistrationsToDisciplineAsync(
      splitRegistrations.ElementAt(index).Select(x => x.Id),
      targetDisciplines.ElementAt(index).Id
     );
     index++;
    }

    _userEntityRepository.GetContext().Commit(transaction);

    return targetDisciplines.Select(x => x.Id).ToArray();
   }
  }


  /// <summary>
  /// Clears every track in the discipline, then assigns new ones: runs use the straight or curved
  /// track settings, and disciplines without a track length get a plain start order.
  /// </summary>
  public async Task DeployIntoTracksAsync(int disciplineId)
  {
   var discipline =
    await _userEntityRepository.GetAsync<Discipline>(disciplineId, x => x.Include(i => i.DisciplineClass));

   var registrations = (await _userEntityRepository.GetRegistrationsInDisciplineAsync(disciplineId, x => x.Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant))).ToArray();

   //Reset tracks
   registrations.ForEach(x => x.Track = 0);

   if (discipline.DisciplineClass.TrackLength.HasValue)
   {
    if (discipline.DisciplineClass.TrackLength <= GlobalConstants.MaxStraightTrackLength)
    {
     await DeployIntoTracksRunsAsync(registrations, TrackType.Straight);
    }
    else
    {
     await DeployIntoTracksRunsAsync(registrations, TrackType.Curved);
    }
   }
   else
   {
    await DeployIntoTracksTechnicalAsync(registrations);
   }
  }

  /// <summary>
  /// Assigns run tracks by position in the season-best order; SeasonBest is compared as text with
  /// the default string comparer and is not parsed as a number.
  /// </summary>
  private async Task DeployIntoTracksRunsAsync(IEnumerable<Registration> registrations, TrackType trackType)
  {
   var tracksCount = await _applicationSettingsService.GetTracksCountAsync(trackType);

   //Order by season best and lastname
   registrations = registrations.OrderBy(x => string.IsNullOrEmpty(x.SeasonBest)).ThenBy(x => x.SeasonBest)
    .ThenBy(x => x.RegistrationParticipants.GetFirstByOrder().Participant.LastName);

   // With more entrants than tracks, tracks are simply numbered 1 to n in that order.
   if (registrations.Count() > tracksCount)
   {
    //This cannot be done, assign default track order
    var trackOrder = 1;
    foreach (var registration in registrations)
    {
     registration.Track = trackOrder++;
    }
   }
   else
   {
    //Take fastest available track in track order
    var tracks = (await _applicationSettingsService.GetTracksAsync(trackType)).ToArray();

    var order = 1;
    foreach (var registration in registrations)
    {
     // The k-th entrant gets the TrackNumber of the track whose Order is k; if no track has that
     // Order, the entrant keeps track 0 from the reset.
     var track = tracks.SingleOrDefault(x => x.Order == order);

     if (track != null)
     {
      registration.Track = track.TrackNumber;
     }

     order++;
    }
   }

   await _userEntityRepository.SaveChangesAsync();
  }

  private async Task DeployIntoTracksTechnicalAsync(IEnumerable<Registration> registrations)
  {
   // Unlike runs, entrants without a season best come first here, then come season best text, last
   // name and first name, and Track holds the position from 1 to n.
   registrations = registrations.OrderByDescending(x => string.IsNullOrEmpty(x.SeasonBest)).ThenBy(x => x.SeasonBest)
    .ThenBy(x => x.RegistrationParticipants.GetFirstByOrder().Participant.LastName).ThenBy(x => x.RegistrationParticipants.GetFirstByOrder().Participant.FirstName);

   //Just fill in the registrations
   var order = 1;
   foreach (var registration in registrations)
   {
    registration.Track = order++;
   }

   await _userEntityRepository.SaveChangesAsync();
  }



  /// <summary>
  /// Sets OutOfCompetition on each registration loaded for the given ids and saves them with a
  /// single call.
  /// </summary>
  public async Task SetOutOfCompetitionAsync(int[] registrationIds, bool value)
  {
   var registrations = await _registrationDomainService.GetRegistrationsByIdsAsync(registrationIds);

   foreach (var registration in registrations)
   {
    registration.OutOfCompetition = value;
   }

   await _userEntityRepository.SaveChangesAsync();
  }
 }
}
