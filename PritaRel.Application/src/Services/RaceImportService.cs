/*
 * Imports a race description into the currently active race. It first copies non-empty header
 * values onto the active race and, depending on the chosen behavior, removes disciplines or
 * registrations. It then creates disciplines: each master with its children first, then standalone
 * ones. Next it creates clubs and athletes for participants that have no external database ID, and
 * finally creates relays or plain registrations for each discipline. The order matters because
 * registration creation reads CreatedDiscipline from each discipline input and resolves
 * participants against an athlete cache loaded only after the new athletes exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PritaRel.Application.Events;
using PritaRel.Application.Localization;
using PritaRel.Application.Services.RelayService;
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService.Model;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Shared;
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MoreLinq;
using Microsoft.Extensions.Logging;

namespace PritaRel.Application.Services
{
    internal class RaceImportService : ApplicationServiceBase<RaceImportService>, IRaceImportService
    {
        /// <summary>
        /// The discipline service creates and removes disciplines, while the discipline domain
        /// service is only used here to read the disciplines already in the race.
        /// </summary>
        private readonly IDisciplineService _disciplineService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IRegistrationService _registrationService;
        private readonly IRelayService _relayService;
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IMapper _mapper;
        
        public RaceImportService(
            IDisciplineService disciplineService,
            IDisciplineDomainService disciplineDomainService,
            IRegistrationService registrationService,
            IRelayService relayService,
            IAthleteDomainService athleteDomainService,
            IActiveRaceService activeRaceService,
            IMapper mapper)
        {
            _disciplineService = disciplineService;
            _disciplineDomainService = disciplineDomainService;
            _registrationService = registrationService;
            _relayService = relayService;
            _athleteDomainService = athleteDomainService;
            _activeRaceService = activeRaceService;
            _mapper = mapper;
        }

        /// <summary>
        /// Publishes a localized ProgressNotification through Mediator at each phase. When
        /// raceImportResult is null no counts are kept; otherwise discipline, registration and
        /// participant counts are added to whatever values it already holds.
        /// </summary>
        public async Task ImportAsync(
            RaceImport raceImport, RaceImportRemoveDataBehavior removeDataBehavior = RaceImportRemoveDataBehavior.RemoveAllData, RaceImportResult raceImportResult = null)
        {
            // Header values are applied before any removal, so they change even if the removal or
            // a later step throws.
            await UpdateRaceAsync(raceImport);
            
            // The "removing" message is only shown when the chosen behavior actually removes
            // something.
            if (removeDataBehavior != RaceImportRemoveDataBehavior.PreserveAll)
            {
                await Mediator.Publish(new ProgressNotification(new ProgressPayload
                {
                    Description = GetLocalizedString(LocalizationStrings.RaceImportServiceRemovingPreviousRegistrations) + "..."
                }));
            }
            
            // RemoveAllData drops disciplines, which is assumed to take their registrations with them.
            // RemoveOnlyRegistrations keeps disciplines and drops only registrations.
            switch (removeDataBehavior)
            {
                case RaceImportRemoveDataBehavior.RemoveAllData:
                    Logger.LogInformation("Removing all data from an active race");
                    await _disciplineService.RemoveAllDisciplinesAsync();
                    break;
                case RaceImportRemoveDataBehavior.RemoveOnlyRegistrations:
                    Logger.LogInformation("Removing all registrations from an active race");
                    await _registrationService.RemoveAllRegistrationsAsync();
                    break;
                case RaceImportRemoveDataBehavior.PreserveAll:
                    Logger.LogInformation("Preserving all data in an active race (nothing removed)");
                    break;
            }
            
            // Each import row is kept next to the input built from it, so the import Id,
            // MasterDisciplineId and Registrations stay reachable after the input is passed to the
            // creation calls; the pole vault declaration is converted with AutoMapper.
            var sourceDisciplinePairs = raceImport.Disciplines
                .Select(x => new 
                {
                    DisciplineImport = x,
                    Discipline = new CreateDisciplineInput
                    {
                        Guid = x.Guid,
                        CategoryClassId = x.CategoryClassId,
                        DisciplineClassId = x.DisciplineClassId,
                        PhaseClassId = x.PhaseClassId,
                        PhaseOrder = x.PhaseOrder,
                        NoteResult = x.NoteResult,
                        Wind = x.Wind,
                        Day = x.Day,
                        Start = x.Start,
                        PoleVaultDeclaration = _mapper.Map<PoleVaultDeclaration>(x.PoleVaultDeclaration)
                    }
                })
                .ToArray();
            
            // A child is any imported discipline that names a master through MasterDisciplineId.
            var childDisciplines = sourceDisciplinePairs
                .Where(x => x.DisciplineImport.MasterDisciplineId.HasValue)
                .ToArray();
            
            // This query is deferred, so it is re-enumerated on each Contains call below; children
            // pointing at masters 7, 7 and 9 give the set {7, 9}.
            var masterDisciplineIds = childDisciplines
                .Select(d => d.DisciplineImport.MasterDisciplineId).Distinct();

            // Masters are the imported rows whose Id is referenced by some child; a row no child
            // points at is never treated as a master.
            var masterDisciplines = sourceDisciplinePairs
                .Where(x => masterDisciplineIds.Contains(x.DisciplineImport.Id))
                .ToArray();
            
            // For rows with Id 1 (no master), Id 2 (master 1) and Id 3 (no master), the child set
            // is {2}, the master set is {1} and the regular set is {3}.
            var regularDisciplines = sourceDisciplinePairs
                .Where(x => !x.DisciplineImport.MasterDisciplineId.HasValue && !masterDisciplineIds.Contains(x.DisciplineImport.Id))
                .ToArray();
            
            if (childDisciplines.Any())
            {
                await Mediator.Publish(new ProgressNotification(new ProgressPayload
                {
                    Description = GetLocalizedString(LocalizationStrings.RaceImportServiceCreatingDisciplines) + "..."
                }));
                
                Logger.LogInformation("Creating new master/child disciplines");
                
                // Children are grouped so that each master is created once and all of its children
                // are created under its new Id.
                var disciplineGroupsByMasterDisciplineId = childDisciplines
                    .GroupBy(x => x.DisciplineImport.MasterDisciplineId);

                foreach (var group in disciplineGroupsByMasterDisciplineId)
                {
                    // Every key here comes from a child with a value, so this check always passes.
                    if (group.Key.HasValue)
                    {
                        // First throws if a child references a master Id that is not among the
                        // imported disciplines. The master is created before its children because
                        // their creation needs masterDiscipline.Id.
                        var masterDiscipline = await _disciplineService.CreateDisciplineAsync(masterDisciplines.First(x => x.DisciplineImport.Id == group.Key.Value).Discipline);
                        var childDisciplineDtos = await _disciplineService.CreateDisciplinesAsync(group.Select(x => x.Discipline).ToArray(), masterDiscipline.Id);
                        
                        if (raceImportResult != null)
                        {
                            raceImportResult.DisciplinesCount += 1; // because master discipline for sure exists (children only in that case)
                            raceImportResult.DisciplinesCount += childDisciplineDtos.Count();
                        }
                    }
                }
            }
            
            if (regularDisciplines.Any())
            {
                await Mediator.Publish(new ProgressNotification(new ProgressPayload
                {
                    Description = GetLocalizedString(LocalizationStrings.RaceImportServiceCreatingDisciplines) + "..."
                }));
                
                Logger.LogInformation("Creating new disciplines");

                // Master/child disciplines are always created fresh, even in RemoveOnlyRegistrations/PreserveAll mode.
                // Only regular disciplines are checked against existing ones.
                if (removeDataBehavior == RaceImportRemoveDataBehavior.RemoveOnlyRegistrations || removeDataBehavior == RaceImportRemoveDataBehavior.PreserveAll)
                {
                    // This is read after the master/child creation, so disciplines created there
                    // are also candidates for matching the regular ones.
                    var currentDisciplines = (await _disciplineDomainService.GetDisciplinesAsync()).ToArray();
                    
                    // In RemoveOnlyRegistrations/PreserveAll mode, disciplines stay in the race, so a regular
                    // discipline is created only when no current discipline has the same
                    // DisciplineClassId and CategoryClassId. For example, 5 imported where 3
                    // already match gives 2 creations, and DisciplinesCount grows by 2.
                    var regularDisciplinesToCreate = regularDisciplines
                        .Where(x => !currentDisciplines
                            .Any(d => d.DisciplineClassId == x.Discipline.DisciplineClassId && d.CategoryClassId == x.Discipline.CategoryClassId))
                        .ToArray();
                    
                    if (regularDisciplinesToCreate.Any())
                    {
                        // Passing null as the master Id creates these as standalone disciplines.
                        var newDisciplines = await _disciplineService.CreateDisciplinesAsync(regularDisciplinesToCreate.Select(x => x.Discipline), null);

                        if (raceImportResult != null)
                        {
                            raceImportResult.DisciplinesCount += newDisciplines.Count();
                        }
                    }

                    // A regular discipline still has no CreatedDiscipline when it matched an
                    // existing one and was skipped. Two imported rows with the same class pair
                    // both get the same existing discipline. Because currentDisciplines was read
                    // before the creation above, First only succeeds here if the creation call has
                    // set CreatedDiscipline on the inputs it created.
                    regularDisciplines
                        .Where(x => x.Discipline.CreatedDiscipline == null)
                        .ForEach(regularDiscipline =>
                        {
                            regularDiscipline.Discipline.CreatedDiscipline = currentDisciplines.First(d => d.DisciplineClassId == regularDiscipline.Discipline.DisciplineClassId && d.CategoryClassId == regularDiscipline.Discipline.CategoryClassId);
                        });
                }
                else
                {
                    // In RemoveAllData mode every regular discipline is created without checking
                    // for existing ones.
                    var newDisciplines = await _disciplineService.CreateDisciplinesAsync(regularDisciplines.Select(x => x.Discipline), null);
                
                    if (raceImportResult != null)
                    {
                        raceImportResult.DisciplinesCount += newDisciplines.Count();
                    }  
                }
            }
            
            // A participant without an external database ID is treated as unregistered; it may
            // need a new club and athlete before it can be resolved.
            var participantImports = raceImport.Disciplines
                .SelectMany(x => x.Registrations.SelectMany(y => y.Participants))
                .Where(x => !x.ExternalDatabaseId.HasValue).ToArray();
            
            if (participantImports.Any())
            {
                // This runs before the cache below is loaded, so newly created athletes are part
                // of that cache.
                await CreateUnregisteredAthletesAsync(participantImports);
            }
            
            // Club is included because ResolveAthlete compares the athlete's Club.Title for
            // unregistered participants.
            var athletesCache = (await _athleteDomainService.GetAthletesAsync(x => x
                .Include(i => i.Club))).ToArray();

            await Mediator.Publish(new ProgressNotification(new ProgressPayload
            {
                Description = GetLocalizedString(LocalizationStrings.RaceImportServiceCreatingRegistrations) + "..."
            }));
            
            // Counts only the disciplines that have registrations, matching the denominator used
            // in the progress calculation below.
            var disciplineIndex = 0;
            // Every discipline pair must have CreatedDiscipline set by this point, or this
            // projection throws. The master/child and plain creation paths above are expected to
            // fill it in. In RemoveOnlyRegistrations/PreserveAll mode the fallback loop fills it for disciplines that
            // already existed.
            foreach (var discipline in sourceDisciplinePairs
                .Select(x => new
                {
                    x.Discipline.CreatedDiscipline.Id,
                    x.Discipline.CreatedDiscipline.DisciplineClass.DisciplineType,
                    x.DisciplineImport.Registrations
                })
                .Where(x => x.Registrations.Any()))
            {
                // For relays, each imported registration becomes one group of participant inputs.
                // The result is an array of per-team sequences, and each input carries the
                // resolved Athlete itself rather than its Id.
                if (DisciplineClass.IsDisciplineTypeRelay(discipline.DisciplineType))
                {
                    var inputs = discipline.Registrations.Select(registrationImport => registrationImport.Participants.Select(participantImport =>
                        new CreateRegistrationFastInput
                        {
                            Athlete = ResolveAthlete(participantImport, athletesCache),
                            IsGuest = participantImport.IsHost,
                            Bib = participantImport.Bib,
                            SeasonBest = registrationImport.SeasonBest,
                            PersonalBest = registrationImport.PersonalBest,
                            Track = registrationImport.Track,
                            Team = registrationImport.Team,
                            OutOfCompetition = registrationImport.OutOfCompetition,
                            RelayTeamLabel = registrationImport.RelayTeamLabel,
                            Result = registrationImport.Result
                        })).ToArray();
                    
                    // The logged count is the number of teams, not the number of participants.
                    Logger.LogInformation($"Create new relays (count: {inputs.Count()})");

                    // Relay results expose Registrations, while plain registration results expose
                    // CreatedRegistrations; both report CreatedParticipantsCount.
                    var result = await _relayService.CreateRelaysAsync(discipline.Id, inputs);
                    
                    if (raceImportResult != null)
                    {
                        raceImportResult.RegistrationsCount += result.Registrations.Count();
                        raceImportResult.ParticipantsCount += result.CreatedParticipantsCount;
                    }
                }
                else if (!discipline.Registrations.Any(x => x.Participants.Count() > 1))
                {
                    // This branch is reached only when no registration has more than one
                    // participant. First throws for a registration with no participants at all.
                    var inputs = discipline.Registrations
                        .Select(x => new
                        {
                            Participant = x.Participants.First(),
                            Registration = x
                        })
                        .Select(registrationImport =>
                        new CreateRegistrationInput
                        {
                            AthleteId = ResolveAthlete(registrationImport.Participant, athletesCache).Id,
                            IsGuest =  registrationImport.Participant.IsHost,
                            Bib = registrationImport.Participant.Bib,
                            SeasonBest = registrationImport.Registration.SeasonBest,
                            PersonalBest = registrationImport.Registration.PersonalBest,
                            Track = registrationImport.Registration.Track,
                            Team = registrationImport.Registration.Team,
                            OutOfCompetition = registrationImport.Registration.OutOfCompetition,
                            RelayTeamLabel = registrationImport.Registration.RelayTeamLabel,
                            Result = registrationImport.Registration.Result
                        }).ToArray();
                    
                    Logger.LogInformation($"Create new registrations (count: {inputs.Length})");

                    // All registrations of this discipline are created in one call targeting just
                    // this discipline's Id.
                    var result = await _registrationService.CreateRegistrationsAsync(inputs, new[] {discipline.Id});

                    if (raceImportResult != null)
                    {
                        raceImportResult.RegistrationsCount += result.CreatedRegistrations.Count();
                        raceImportResult.ParticipantsCount += result.CreatedParticipantsCount;
                    }
                }
                else
                {
                    // A non-relay discipline with a multi-participant registration stops the
                    // import here. The lookup only recovers the class ids for the message, and
                    // disciplines handled earlier in this loop are not undone by this method.
                    var disciplineImport = sourceDisciplinePairs.First(x => x.Discipline.CreatedDiscipline.Id == discipline.Id);
                    throw new DomainException($"Cannot import a relay registration into non relay discipline! DisciplineClassId: {disciplineImport.Discipline.DisciplineClassId}, CategoryClassId: {disciplineImport.Discipline.CategoryClassId}",
                        userMessage: GetLocalizedString(LocalizationStrings.RaceImportServiceRelayRegistrationInNonRelayDiscipline));
                }

                disciplineIndex++;
                                
                // For the second of four disciplines with registrations, Percent receives 2 and 4.
                // The denominator is recounted on every iteration.
                await Mediator.Publish(new ProgressNotification(new ProgressPayload
                {
                    Progress = MathUtils.Percent(disciplineIndex, sourceDisciplinePairs.Count(x => x.DisciplineImport.Registrations.Any()))
                }));
            }
        }
        
        /// <summary>
        /// Only non-empty strings and non-null values overwrite the active race, so an import can
        /// set these header fields but never clear them. The values are assigned to the race object
        /// returned by the active race service, and nothing is saved in this method.
        /// </summary>
        private async Task UpdateRaceAsync(RaceImport raceImport)
        {
            var race = await _activeRaceService.GetActiveRaceAsync();

            if (!string.IsNullOrEmpty(raceImport.ResultsProcessedBy))
            {
                race.ResultsProcessedBy = raceImport.ResultsProcessedBy;
            }
            
            if (!string.IsNullOrEmpty(raceImport.ResultsProcessedByPhoneNumber))
            {
                race.ResultsProcessedByPhoneNumber = raceImport.ResultsProcessedByPhoneNumber;
            }
            
            
            if (!string.IsNullOrEmpty(raceImport.RaceDirector))
            {
                race.RaceDirector = raceImport.RaceDirector;
            }
            
            
            if (!string.IsNullOrEmpty(raceImport.ChiefReferee))
            {
                race.ChiefReferee = raceImport.ChiefReferee;
            }
            
            
            if (raceImport.CertifiedCamera.HasValue)
            {
                race.CertifiedCamera = raceImport.CertifiedCamera;
            }
            
            
            if (raceImport.CertifiedWindspeedRuns.HasValue)
            {
                race.CertifiedWindspeedRuns = raceImport.CertifiedWindspeedRuns;
            }
            
            
            if (raceImport.CertifiedWindspeedJumps.HasValue)
            {
                race.CertifiedWindspeedJumps = raceImport.CertifiedWindspeedJumps;
            }
        }
        
        /// <summary>
        /// A participant with an external database ID must match a cached athlete by that ID, or a
        /// DomainException with a localized user message is thrown.
        /// </summary>
        private Athlete ResolveAthlete(ParticipantImport participantImport, Athlete[] athletesCache)
        {
            if (participantImport.ExternalDatabaseId.HasValue)
            {
                return athletesCache.FirstOrDefault(x => x.ExternalDatabaseId == participantImport.ExternalDatabaseId) ??
                       throw new DomainException($"Cannot find a registered athlete by external database ID! ({participantImport.ExternalDatabaseId})",
                           userMessage: GetLocalizedString(LocalizationStrings.RaceImportServiceRegisteredAthleteNotFound));
            }

            // Otherwise the match needs an equal club title and birth date, and first and last
            // names compared case-insensitively in the current culture. Only the imported names
            // are trimmed, so a stored name with surrounding spaces does not match. Trim throws if
            // an imported name is null. Failure throws a DomainException without a user message.
            return athletesCache.FirstOrDefault(x =>
                       x.Club.Title == participantImport.ClubTitle &&
                       string.Compare(x.LastName, participantImport.LastName.Trim(), StringComparison.CurrentCultureIgnoreCase) == 0 &&
                       string.Compare(x.FirstName, participantImport.FirstName.Trim(), StringComparison.CurrentCultureIgnoreCase) == 0 &&
                       x.BirthDate == participantImport.BirthDate) ??
                   throw new DomainException($"Cannot find a unregistered athlete! ({participantImport.LastName} {participantImport.FirstName} {participantImport.BirthDate} {participantImport.ClubAbbreviation} {participantImport.ClubTitle})");
        }

        /// <summary>
        /// Works in two phases: it first finds or creates a club for each distinct
        /// abbreviation/title pair, then creates the athletes missing from each club and reports
        /// progress per club.
        /// </summary>
        private async Task CreateUnregisteredAthletesAsync(ParticipantImport[] participantImports)
        {
            // Both are kept as lists so clubs and athletes added during this method are seen when
            // later groups are checked.
            var currentClubs = (await _athleteDomainService.GetClubsAsync()).ToList();
            var currentAthletes = (await _athleteDomainService.GetAthletesAsync()).ToList();
            var clubAthletesTuples = new List<Tuple<Club, IEnumerable<Athlete>>>();

            Logger.LogInformation("Creating new clubs for unregistered athletes");
            
            await Mediator.Publish(new ProgressNotification(new ProgressPayload
            {
                Description = GetLocalizedString(LocalizationStrings.RaceImportServiceCreatingUnregisteredClubs) + "..."
            }));

            var newlyCreatedClubs = new List<Club>();
            
            // An existing club is reused only when both its abbreviation and its title equal the
            // group key.
            foreach (var group in participantImports.GroupBy(x => new { x.ClubAbbreviation, x.ClubTitle }))
            {
                var club = currentClubs.FirstOrDefault(x => x.Abbreviation == group.Key.ClubAbbreviation && x.Title == group.Key.ClubTitle);
                
                if (club == null)
                {
                    var newClub = new Club { Abbreviation = group.Key.ClubAbbreviation, Title = group.Key.ClubTitle };
                    
                    // A club imported without an abbreviation gets one generated from the highest
                    // existing "AK" abbreviation that fits the generator pattern, or a fresh one
                    // if none exists. Since new clubs are added to currentClubs, a second such
                    // club in the same import continues from the first one's generated value.
                    if (string.IsNullOrEmpty(newClub.Abbreviation))
                    {
                        var lastAbbreviation = currentClubs
                            .Where(x => x.Abbreviation.StartsWith("AK") && Regex.IsMatch(x.Abbreviation, ClubAbbreviationGenerator.Pattern))
                            .OrderBy(x => x.Abbreviation).LastOrDefault()?.Abbreviation;
                        newClub.Abbreviation = ClubAbbreviationGenerator.GenerateOrIncrement(lastAbbreviation);
                    }
                    
                    newlyCreatedClubs.Add(newClub);
                    currentClubs.Add(newClub);
                    club = newClub;
                }
                
                // Athletes are deduplicated within the group by exact last name, first name and
                // birth date before mapping. The Select is deferred and enumerated once in the
                // loop below, so the Athlete objects changed there are the same ones later passed
                // to creation.
                clubAthletesTuples.Add(new Tuple<Club, IEnumerable<Athlete>>(club, MoreEnumerable.DistinctBy(group, x => new { x.LastName, x.FirstName, x.BirthDate }).Select(x => _mapper.Map<Athlete>(x))));
            }
            
            // New clubs are created before any athletes, because the athlete loop reads each
            // club's Id, Season and Number, which new clubs need to have set by this call.
            await _athleteDomainService.CreateClubsAsync(newlyCreatedClubs);
            
            Logger.LogInformation("Creating new unregistered athletes");
            
            await Mediator.Publish(new ProgressNotification(new ProgressPayload
            {
                Description = GetLocalizedString(LocalizationStrings.RaceImportServiceCreatingRegistrationsUnregistered) + "..."
            }));
            
            var clubAthletesTupleIndex = 0;
            foreach (var clubAthletesTuple in clubAthletesTuples)
            {
                var newAthletes = new List<Athlete>();
                
                foreach (var athlete in clubAthletesTuple.Item2)
                {
                    // An athlete is skipped if one with the same club key, the same
                    // case-insensitive trimmed names and the same birth date already exists. Added
                    // athletes join currentAthletes, so they count as existing for the rest of the
                    // run.
                    if (currentAthletes.FirstOrDefault(x => 
                            x.ClubId == clubAthletesTuple.Item1.Id &&
                            x.ClubSeason == clubAthletesTuple.Item1.Season &&
                            x.ClubNumber == clubAthletesTuple.Item1.Number &&
                            string.Compare(x.LastName, athlete.LastName.Trim(), StringComparison.CurrentCultureIgnoreCase) == 0 &&
                            string.Compare(x.FirstName, athlete.FirstName.Trim(), StringComparison.CurrentCultureIgnoreCase) == 0 &&
                            x.BirthDate == athlete.BirthDate) == null)
                    {
                        // The athlete takes the club's full key of Id, Season and Number before
                        // creation.
                        athlete.ClubId = clubAthletesTuple.Item1.Id;
                        athlete.ClubSeason = clubAthletesTuple.Item1.Season;
                        athlete.ClubNumber = clubAthletesTuple.Item1.Number;
                        
                        newAthletes.Add(athlete);
                        currentAthletes.Add(athlete);
                    }
                }

                // Athletes are created one club at a time, and a club with nothing new makes no
                // creation call.
                if (newAthletes.Any())
                {
                    await _athleteDomainService.CreateAthletesAsync(newAthletes, clubAthletesTuple.Item1.Id);
                }

                // The pre-increment makes the first finished club report 1 of N, so the last one
                // reports N of N.
                await Mediator.Publish(new ProgressNotification(new ProgressPayload
                {
                    Progress = MathUtils.Percent(++clubAthletesTupleIndex, clubAthletesTuples.Count)
                }));
            }
        }
    }
}
