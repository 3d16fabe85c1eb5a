/*
 * Serves race results to callers as DTOs, writes edited results back, and recomputes everything
 * that depends on them: ranking order, scores, PB/SB record marks, qualification and
 * master-discipline totals. Entities are loaded through the user entity repository and changed in
 * memory, and each SaveChangesAsync call persists them. UpdateResultsAsync saves the edits first,
 * then recomputes the totals of affected master disciplines, then assigns qualification.
 * AssignOrderWithScoreAsync ranks each requested discipline through AssignOrderAsync, which can
 * rebuild best results from trials, rank, score and mark records. It then publishes a
 * notification, re-ranks the master disciplines from their recomputed totals and, in team races,
 * runs team scoring last.
 */
using PritaRel.Application.Events;
using PritaRel.Application.Results;
using PritaRel.Application.Score;
using PritaRel.Application.ScoreTeams;
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Application.Services.ApplicationSettingsService.Models;
using PritaRel.Application.Services.QualificationService;
using PritaRel.Application.Services.ResultService.Models;
using PritaRel.Application.Services.ResultService.TotalScore;
using PritaRel.Application.Utils;
using PritaRel.Domain.Common;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Repository;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Models;
using PritaRel.Domain.Utils;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.ResultService
{
    /// <summary>
    /// Uses the Mediator and Logger members of its base class alongside the injected logger.
    /// </summary>
    internal class ResultService : ApplicationServiceBase<ResultService>, IResultService
    {
        private readonly IResultDomainService _resultDomainService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IDisciplineService _disciplineService;
        private readonly ITrialService _trialService;
        private readonly IParticipantDomainService _participantDomainService;
        private readonly IAthleteDomainService _athleteDomainService;
        private readonly IScoreResolverManager _scoreResolverManager;
        private readonly IScoringTeamsService _scoringTeamsService;
        private readonly IQualificationService _qualificationService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IActiveRaceService _activeRaceService;
        /// <summary>
        /// Most reads and every save go through this repository, so entity changes made in the
        /// methods below become persistent only at their SaveChangesAsync calls.
        /// </summary>
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly AutoMapper.IMapper _mapper;
        /// <summary>
        /// Chooses the score service used to sum child results into a master discipline, keyed by
        /// that discipline's race.
        /// </summary>
        private readonly IMasterDisciplineScoreServiceFactory _scoringServiceFactory;
        private readonly ILogger<ResultService> _logger;

        public ResultService(
            IResultDomainService resultDomainService,
            IDisciplineDomainService disciplineDomainService,
            IDisciplineService disciplineService,
            ITrialService trialService,
            IParticipantDomainService participantDomainService,
            IAthleteDomainService athleteDomainService,
            IScoreResolverManager scoreResolverManager,
            IScoringTeamsService scoringTeamsService,
            IQualificationService qualificationService,
            IApplicationSettingsService applicationSettingsService,
            IActiveRaceService activeRaceService,
            IUserEntityRepository userEntityRepository,
            AutoMapper.IMapper mapper,
            IMasterDisciplineScoreServiceFactory scoringServiceFactory,
            ILogger<ResultService> logger)
        {
            this._resultDomainService = resultDomainService;
            this._disciplineDomainService = disciplineDomainService;
            this._disciplineService = disciplineService;
            this._trialService = trialService;
            this._participantDomainService = participantDomainService;
            this._athleteDomainService = athleteDomainService;
            this._scoreResolverManager = scoreResolverManager;
            this._scoringTeamsService = scoringTeamsService;
            this._qualificationService = qualificationService;
            this._applicationSettingsService = applicationSettingsService;
            this._activeRaceService = activeRaceService;
            this._userEntityRepository = userEntityRepository;
            this._mapper = mapper;
            this._scoringServiceFactory = scoringServiceFactory;
            this._logger = logger;
        }

        /// <summary>
        /// Eager-loads what the DTO mapping, the regular-trial lookup and the search filters use:
        /// discipline class, registration participants with their participant, and trials.
        /// </summary>
        private static readonly Func<IQueryable<Result>, IQueryable<Result>>
            DefaultResultIncludesWithTrials = x => x.Include(i => i.Registration.Discipline.DisciplineClass)
                .Include(i => i.Registration.RegistrationParticipants)
                .ThenInclude(i => i.Participant)
                .Include(i => i.Trials);

        /// <summary>
        /// Changes target in place and also returns it, so callers can use either the return value
        /// or their own reference. When no regular trial is found, the mapped RegularTrialValue and
        /// RegularTrialWind are left as they are.
        /// </summary>
        private ResultDto UpdateRegularTrial(Result result, ResultDto target)
        {
            var regularTrial = _trialService.FindRegularTrial(result);

            if (regularTrial != null)
            {
                target.RegularTrialValue = regularTrial.Value;
                target.RegularTrialWind = regularTrial.Wind;
            }

            return target;
        }

        public async Task<ResultDto> GetResultAsync(int resultId)
        {
            var result = await this._resultDomainService.GetResultAsync(resultId, DefaultResultIncludesWithTrials);
            return UpdateRegularTrial(result, _mapper.Map<ResultDto>(result));
        }

        /// <summary>
        /// With search text, the disciplineIds argument is ignored and every result is loaded, so a
        /// search covers all disciplines. Each filter looks at the participant returned by
        /// GetLastByOrder on the registration's participants.
        /// </summary>
        public async Task<IEnumerable<ResultDto>> GetResultsFromDisciplinesAsync(int[] disciplineIds, ResultFilter resultFilter = null)
        {
            IEnumerable<Result> results;
            if (!String.IsNullOrEmpty(resultFilter?.SearchText))
            {
                results = await this._resultDomainService.GetResultsAsync(DefaultResultIncludesWithTrials);
            }
            else
            {
                results = await this._resultDomainService.GetResultsFromDisciplinesAsync(disciplineIds, DefaultResultIncludesWithTrials);
            }

            if (resultFilter != null)
            {
                if (resultFilter.OnlyUnregisteredParticipants)
                {
                    // A participant with no ExternalDatabaseId counts as unregistered, so only
                    // those results remain.
                    results = results.Where(x => !x.Registration.RegistrationParticipants.GetLastByOrder().Participant.ExternalDatabaseId.HasValue);
                }

                if (!String.IsNullOrEmpty(resultFilter.SearchText))
                {
                    // Text that parses as an integer is matched only against the bib number; for
                    // example "42" keeps bib 42 and never matches a name or club that contains
                    // "42".
                    if (int.TryParse(resultFilter.SearchText, out var bib))
                    {
                        results = results.Where(x => x.Registration.RegistrationParticipants.GetLastByOrder().Participant.Bib == bib);
                    }
                    else
                    {
                        // IndexOf with IgnoreCase and IgnoreNonSpace finds the text anywhere in
                        // the field, ignoring case and diacritics, so "novak" matches "Novák". A
                        // result matches when any one of last name, first name, club abbreviation
                        // or club title contains it.
                        var culture = CultureInfo.InvariantCulture;
                        results = results.Where(x =>
                        {
                            var par = x.Registration.RegistrationParticipants.GetLastByOrder().Participant;

                            return (!String.IsNullOrEmpty(par.LastName) && culture.CompareInfo.IndexOf(par.LastName, resultFilter.SearchText, CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreCase) > -1) ||
                                (!String.IsNullOrEmpty(par.FirstName) && culture.CompareInfo.IndexOf(par.FirstName, resultFilter.SearchText, CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreCase) > - 1) || 
                                (!String.IsNullOrEmpty(par.ClubAbbreviation) && culture.CompareInfo.IndexOf(par.ClubAbbreviation, resultFilter.SearchText, CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreCase) > -1) ||
                                (!String.IsNullOrEmpty(par.ClubTitle) && culture.CompareInfo.IndexOf(par.ClubTitle, resultFilter.SearchText, CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreCase) > -1);
                        });
                    }
                }
            }

            // The DTO list is built once. The join below pairs each entity with its DTO by Id, so
            // the regular trial is written into the same DTO objects that are returned.
            var resultDtos = results.Select(result => _mapper.Map<Result, ResultDto>(result)).ToList();

            results.Join(resultDtos, x => x.Id, x => x.Id, (result, dto) => new Tuple<Result, ResultDto>(result, dto))
                .ForEach(x => UpdateRegularTrial(x.Item1, x.Item2));

            return DetermineOrderHelpEquality(resultDtos);
        }

        public async Task<ResultDto> GetResultByRegistrationIdAsync(int registrationId)
        {
            var result = await this._resultDomainService.GetResultByRegistrationIdAsync(registrationId, DefaultResultIncludesWithTrials);

            return UpdateRegularTrial(result, _mapper.Map<ResultDto>(result));
        }

        /// <summary>
        /// Changes the DTOs in place and flags ties; an incoming array is returned as the same
        /// instance. Within one discipline, any order value held by more than one result marks its
        /// Ok results that have a best result. For example, two Ok results in discipline 5 with
        /// Order 3 are both flagged, while a DNF in that group is not. Results with a null Order
        /// group together too, and the flag is never set back to false.
        /// </summary>
        public IEnumerable<ResultDto> DetermineOrderHelpEquality(IEnumerable<ResultDto> results)
        {
            var enumResult = results as ResultDto[] ?? results.ToArray();

            enumResult
                .GroupBy(x => new { x.DisciplineId, x.Order })
                .ForEach(x =>
                {
                    if (x.Count() > 1)
                    {
                        x.Where(y => y.ResultType == ResultType.Ok && y.BestResult != null)
                            .ForEach(y => y.OrderHelpEquality = true);
                    }
                });

            return enumResult;
        }

        public async Task UpdateResultsAsync(IEnumerable<ResultDto> results)
        {
            var applicationSettings = await this._applicationSettingsService.GetApplicationSettingsAsync();

            var masterDisciplineIds = new HashSet<int>();
            // Loads all targeted results in one query, as tracked entities with discipline and
            // class, so the changes made in the loop are saved by the single SaveChangesAsync
            // below.
            var dbResults = (await this._userEntityRepository.QueryAsync<Result>(x => results.Select(r => r.Id).Contains(x.Id), x => x
                .Include(i => i.Registration.Discipline)
                .ThenInclude(i => i.DisciplineClass))).ToArray();
            var assignQualificationDisciplines = new HashSet<int>();

            foreach (var result in results)
            {
                // First throws when an incoming Id has no stored result, and the throw happens
                // before anything is saved.
                var dbResult = dbResults.First(x => x.Id == result.Id);
                // The change checks must be taken before Map and the conversion below overwrite
                // dbResult with the incoming values.
                var updateResultType = result.ResultType != dbResult.ResultType;
                var updateScore = result.Score != dbResult.Score;
                var previousBestResult = dbResult.BestResult;

                this._mapper.Map(result, dbResult);
                var disciplineClass = dbResult.Registration.Discipline.DisciplineClass;

                // Whether a camera is in use is taken from the application settings and is passed
                // to every time conversion below.
                dbResult.WithCamera = !Domain.Enums.CameraType.None.Equals(applicationSettings.CameraType);

                // In handicap disciplines the submitted text is converted to BestResult and
                // NetResult is derived from it with the registration's handicap. Otherwise both
                // hold the same converted value.
                if (dbResult.Registration.Discipline.Handicap.GetValueOrDefault())
                {
                    dbResult.HasHandicapAdjustment = true;
                    dbResult.BestResult = result.BestResult.GetResultMilliseconds(result.ResultType, disciplineClass, dbResult.WithCamera);
                    dbResult.NetResult = dbResult.BestResult.GetNetResultMilliseconds(dbResult.Registration.Handicap, result.ResultType);
                }
                else
                {
                    dbResult.NetResult = dbResult.BestResult = result.BestResult.GetResultMilliseconds(result.ResultType, disciplineClass, dbResult.WithCamera);
                    dbResult.HasHandicapAdjustment = false;
                }

                // Qualification for the discipline is queued when the mark appears or is cleared,
                // or when the previously stored value no longer converts to the submitted text. A mark
                // that is unchanged in value triggers nothing.
                if ((!previousBestResult.HasValue && result.BestResult != null) ||
                    (previousBestResult.HasValue &&
                     (string.IsNullOrEmpty(result.BestResult) ||
                      ResultConverter.ConvertFrom(previousBestResult.Value, disciplineClass, dbResult.WithCamera) != result.BestResult)))
                {
                    assignQualificationDisciplines.Add(result.DisciplineId);
                }

                // A master discipline is queued only when the score or the result type changed; a
                // changed mark alone does not recompute the total.
                if (dbResult.Registration.Discipline.MasterDisciplineId.HasValue &&
                    (updateScore || updateResultType))
                {
                    masterDisciplineIds.Add(dbResult.Registration.Discipline.MasterDisciplineId.Value);
                }
            }

            // Saved once for the whole batch, before the totals and qualification steps, so those
            // steps work from the stored edits.
            await this._userEntityRepository.SaveChangesAsync();

            foreach (var masterDisciplineId in masterDisciplineIds)
            {
                await this.UpdateTotalScoreAsync(masterDisciplineId);
            }

            // The try covers the whole loop, so the first failing discipline stops qualification
            // for the rest. The error is only logged, and the saved edits and totals stand.
            try
            {
                foreach (var disciplineId in assignQualificationDisciplines)
                {
                    await this._qualificationService.AssignQualificationAsync(disciplineId);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Assign qualification failed!");
            }
        }

        /// <summary>
        /// Only ReactionTime is written. Single throws when a given ResultId has no stored result,
        /// and if one result appears twice, the later entry's value is kept.
        /// </summary>
        public async Task UpdateReactionTimesAsync(IEnumerable<ReactionTimeDto> reactionTimes)
        {
            var reactionTimeArray = reactionTimes as ReactionTimeDto[] ?? reactionTimes.ToArray();
            var resultIds = reactionTimeArray.Select(x => x.ResultId);
            var results = (await this._userEntityRepository.QueryAsync<Result>(x => resultIds.Contains(x.Id))).ToArray();

            foreach (var reactionTime in reactionTimeArray)
            {
                results
                    .Single(x => x.Id == reactionTime.ResultId)
                    .ReactionTime = reactionTime.ReactionTime;
            }

            await this._userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the IDs skipped because their results are official, whether a requested
        /// discipline or a master discipline. Per-discipline scoring runs only in non-team races
        /// (computeScore is !isTeams); team races instead score all requested IDs at the end,
        /// including the skipped ones.
        /// </summary>
        public async Task<int[]> AssignOrderWithScoreAsync(IEnumerable<int> disciplineIds, bool includeTrials)
        {
            _logger.LogDebug("Start of AssignOrderWithScoreAsync");
            var omittedIds = new List<int>();
            var disciplineIdsArray = disciplineIds as int[] ?? disciplineIds.ToArray();

            _logger.LogDebug($"Have {disciplineIdsArray.Length} disciplines!");
            var disciplines = (await this._disciplineDomainService.GetDisciplinesByIdAsync(disciplineIdsArray)).ToArray();
            _logger.LogDebug($"Found {disciplines.Length} disciplines in DB!");
            var raceSetting = await this._activeRaceService.GetRaceSettingAsync();

            var isTeams = raceSetting.RaceType == RaceType.Teams;
            _logger.LogDebug($"Racing teams? {isTeams}");
            foreach (var discipline in disciplines)
            {
                _logger.LogDebug($"Procesing {discipline.Id} discipline...");
                if (!discipline.IsOfficialResults)
                {
                    await this.AssignOrderAsync(discipline.Id, includeTrials, !isTeams);
                    _logger.LogDebug($"Assigned for {discipline.Id} discipline...");
                }
                else
                {
                    omittedIds.Add(discipline.Id);
                    _logger.LogDebug($"Ommited...");
                }

                _logger.LogDebug($"Done for {discipline.Id} discipline...");
            }

            _logger.LogDebug($"Done Assign order for {disciplines.Length} disciplines!");

            // The notification lists only the disciplines that were ranked and is published before
            // the master disciplines are recomputed.
            await this.Mediator.Publish(new ResultsOrderAssignedNotification(disciplines
                .Select(x => x.Id)
                .Except(omittedIds)));
            _logger.LogDebug($"Sent notification...");

            // Each master discipline of a requested discipline is handled once, even when several
            // of its children were requested.
            var masterDisciplineIds = disciplines
                .Where(x => x.MasterDisciplineId.HasValue)
                .Select(x => x.MasterDisciplineId.Value)
                .Distinct();

            _logger.LogDebug($"Got master {masterDisciplineIds.Count()} discipline IDs!");
            var masterDisciplines = (await this._disciplineDomainService.GetDisciplinesByIdAsync(masterDisciplineIds)).ToArray();

            _logger.LogDebug($"Got master {masterDisciplines.Length} discipline objects from DB!");
            foreach (var discipline in masterDisciplines)
            {
                _logger.LogDebug($"Procesing {discipline.Id} master discipline...");
                if (!discipline.IsOfficialResults)
                {
                    // The total is recomputed before ranking, because the master ranking is built
                    // from the new totals. Trials are not used for master disciplines.
                    await this.UpdateTotalScoreAsync(discipline.Id);
                    _logger.LogDebug($"Updated total scores for {discipline.Id} discipline...");
                    await this.AssignOrderAsync(discipline.Id, false, !isTeams);
                    _logger.LogDebug($"Assigned for {discipline.Id} discipline...");
                }
                else
                {
                    omittedIds.Add(discipline.Id);
                    _logger.LogDebug($"Ommited...");
                }

                _logger.LogDebug($"Done for {discipline.Id} master discipline...");
            }

            _logger.LogDebug($"Done Update total score in the master disciplines for {disciplines.Length} disciplines!");

            if (isTeams)
            {
                _logger.LogDebug("starting Compute Score for disciplines!");
                await this._scoringTeamsService.ComputeScoreAsync(disciplineIdsArray);
                _logger.LogDebug($"Done Compute Score for disciplines...");
            }

            // Distinct drops an ID that was skipped both as a requested discipline and as a master
            // discipline.
            var result = omittedIds.Distinct().ToArray();
            _logger.LogDebug("End of AssignOrderWithScoreAsync");
            return result;
        }

        /// <summary>
        /// Clears and rebuilds Order, OrderInternal and OrderHelp for one discipline. It then saves
        /// them and, in the same transaction, optionally computes scores and marks records.
        /// </summary>
        private async Task AssignOrderAsync(
            int disciplineId,
            bool includeTrials,
            bool computeScore)
        {
            _logger.LogDebug("Start of AssignOrderAsync");
            var discipline = await this._userEntityRepository.GetAsync<Discipline>(disciplineId, x => x
                .Include(m => m.MasterDiscipline)
                .Include(m => m.DisciplineClass)
                .Include(m => m.CategoryClass));
            _logger.LogDebug($"Got discipline {disciplineId}");

            // The loaded registrations are assigned onto the discipline, so the trial, scoring and
            // record steps below all read this same set of tracked results.
            discipline.Registrations = (await this._userEntityRepository.GetRegistrationsAsync(x => x.DisciplineId == discipline.Id, q => q
                    .Include(r => r.Result).ThenInclude(r => r.Trials)
                    .Include(r => r.RegistrationParticipants).ThenInclude(r => r.Participant)))
                .ToList();
            _logger.LogDebug($"Got registrations {discipline.Registrations.Count}");
            var results = discipline.Registrations.Select(x => x.Result).ToArray();
            var disciplineType = discipline.DisciplineClass.DisciplineType;

            // Order and OrderInternal are cleared first, so a result the ranking does not return
            // ends with none. OrderHelp is not cleared here.
            results.ForEach(x =>
            {
                x.Order = null;
                x.OrderInternal = null;
            });

            _logger.LogDebug($"Init Results");

            // With trials, best result, result type and order help are rebuilt from the trial
            // entries before ranking, so the ranking uses the rebuilt values.
            if (includeTrials)
            {
                _logger.LogDebug($"Trial calcs");
                var st = DateTime.Now;
                await this.AssignBestResultFromTrialsAsync(discipline);
                await this.AssignOrderHelpFromTrialsAsync(discipline);
                _logger.LogDebug($"Trial calcs done in {DateTime.Now - st:G}");
            }

            var appSettings = await this._applicationSettingsService.GetApplicationSettingsAsync();
            var allowSortOutOfCompetition = appSettings.AllowSortOutOfCompetition;
            _logger.LogDebug($"Done GetApplicationSettingsAsync");

            // Run types and relays use the run ranking, where a lower time is better. Every other
            // type, SprintHurdlesRelay included, uses the technical ranking.
            if (disciplineType.IsRunType() ||
                (DisciplineClass.IsDisciplineTypeRelay(disciplineType) && disciplineType != DisciplineType.SprintHurdlesRelay))
            {
                ResultsProcessing
                    .FindOrderRun(results, !allowSortOutOfCompetition)
                    .ForEach(x =>
                    {
                        // When out-of-competition sorting is not allowed, such a result gets no
                        // public Order but still keeps OrderHelp and OrderInternal.
                        x.Result.Order = x.Result.Registration.OutOfCompetition && !allowSortOutOfCompetition
                            ? null
                            : x.Order;

                        x.Result.OrderHelp = x.OrderHelp;
                        x.Result.OrderInternal = x.OrderInternal;
                    });
                _logger.LogDebug($"Done FindOrderRun");
            }
            else
            {
                ResultsProcessing
                    .FindOrderTechnical(results, !allowSortOutOfCompetition)
                    .ForEach(x =>
                    {
                        x.Result.Order = x.Result.Registration.OutOfCompetition && !allowSortOutOfCompetition
                            ? null
                            : x.Order;

                        x.Result.OrderHelp = x.OrderHelp;
                        x.Result.OrderInternal = x.OrderInternal;
                    });

                _logger.LogDebug($"Done FindOrderTechnical");
            }

            // The saved orders, the score computation and the record marks all run inside one
            // transaction, and the commit happens only after all of them finish.
            using (var transaction = this._userEntityRepository.GetContext().BeginTransaction())
            {
                _logger.LogDebug("Starting transaction...");
                await this._userEntityRepository.SaveChangesAsync();

                if (computeScore)
                {
                    _logger.LogDebug("ComputeScoreAsync...");
                    await ComputeScoreAsync(disciplineId);
                    _logger.LogDebug("done...");
                }

                _logger.LogDebug("Got Application Settings...");
                var applicationSettings = await this._applicationSettingsService.GetApplicationSettingsAsync();
                _logger.LogDebug("Get Application Settings...");

                if (applicationSettings.EvaluateRecords)
                {
                    _logger.LogDebug("ProcessRecordsAsync...");
                    await this.ProcessRecordsAsync(discipline);
                    _logger.LogDebug("done...");
                }

                _logger.LogDebug("Commiting transaction...");
                this._userEntityRepository.GetContext().Commit(transaction);
                _logger.LogDebug("Commited transaction!");
            }

            _logger.LogDebug("End of AssignOrderAsync");
        }

        /// <summary>
        /// Rebuilds the Score of the discipline's results, or of every discipline in the same
        /// classes when the resolver needs the full input, and saves it.
        /// </summary>
        private async Task ComputeScoreAsync(int disciplineId)
        {
            var scoreResolver = await this._scoreResolverManager.GetScoreResolverAsync();

            Func<IQueryable<Discipline>, IQueryable<Discipline>> setDisciplineQueryInclude = x => x
                .Include(i => i.MasterDiscipline)
                .Include(i => i.DisciplineClass)
                .Include(i => i.CategoryClass)
                .Include(i => i.Registrations).ThenInclude(i => i.Result);

            Discipline[] disciplines;
            if (scoreResolver.GetOptions().RequireFullDisciplineInput) //multiple
            {
                disciplines = (await this._disciplineDomainService.GetDisciplinesBySameClassesAsync(disciplineId, setDisciplineQueryInclude))
                    .ToArray();
            }
            else //single
            {
                var discipline = await this._userEntityRepository.GetAsync<Discipline>(disciplineId, setDisciplineQueryInclude);
                disciplines = new[] { discipline };
            }

            var results = disciplines
                .SelectMany(x => x.Registrations)
                .Select(x => x.Result)
                .ToArray();

            // All scores are cleared before filtering, so a result that is filtered out ends with
            // a null score.
            results.ForEach(x => x.Score = null);

            // Unless the resolver asks for invalid results too, only in-competition results with a
            // best result and an Ok type are passed on to it.
            if (!scoreResolver.GetOptions().IncludeInvalidResults)
            {
                results = results.Where(x => x.Registration.OutOfCompetition == false && x.BestResult.HasValue && x.ResultType == ResultType.Ok).ToArray();
            }

            // Class, type, track length, category and sex are all taken from the first discipline,
            // so the disciplines scored together are expected to share them.
            var resolverInput = new Score.Models.ScoreResolverDisciplineInput
            {
                IsCombinedEventsMember = await this._disciplineDomainService.IsCombinedEventsMemberAsync(disciplines.First()),
                DisciplineClassId = disciplines.First().DisciplineClassId,
                DisciplineType = disciplines.First().DisciplineClass.DisciplineType,
                TrackLength = disciplines.First().DisciplineClass.TrackLength,
                CategoryClassId = disciplines.First().CategoryClassId,
                Sex = disciplines.First().CategoryClass.Sex,
                Results = results.Select(x => new Score.Models.ScoreResolverResultInput
                {
                    BestResult = x.BestResult.GetValueOrDefault(),
                    OutOfCompetition = x.Registration.OutOfCompetition,
                }).ToArray(),
            };

            // The resolver writes each Score into the input objects. Zip then copies the scores
            // back by position, which works because the inputs were built from results in the same
            // order.
            await (await this._scoreResolverManager.GetScoreResolverAsync()).ResolveAsync(resolverInput);
            results.Zip(resolverInput.Results, (result, resultInput) => new { result, input = resultInput })
                .ForEach(x => x.result.Score = x.input.Score);

            await this._userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// Rewrites the PB/SB mark of every registration's result. Record is cleared first, so a
        /// result skipped for wind, type or camera ends with no mark.
        /// </summary>
        private async Task ProcessRecordsAsync(Discipline discipline)
        {
            var disciplineType = discipline.DisciplineClass.DisciplineType;
            foreach (var registration in discipline.Registrations)
            {
                registration.Result.Record = null;
                // Without a camera no marks are given at all; the settings are read again for each
                // registration.
                var withCamera = !((await this._applicationSettingsService.GetApplicationSettingsAsync()).CameraType == Domain.Enums.CameraType.None);

                if (registration.Result.ResultType == ResultType.Ok && registration.Result.BestResult.HasValue && withCamera)
                {
                    var personalBest = ResultConverter.ConvertTo(registration.PersonalBest, discipline.DisciplineClass, withCamera).GetValueOrDefault();
                    var seasonalBest = ResultConverter.ConvertTo(registration.SeasonBest, discipline.DisciplineClass, withCamera).GetValueOrDefault();

                    // In runs and relays a lower value is better. For example, with a personal
                    // best of 1200 and a season best of 1230, a result of 1190 gets "PB", 1210
                    // gets "SB" and 1250 gets nothing.
                    if (disciplineType.IsRunType() || DisciplineClass.IsDisciplineTypeRelay(disciplineType))
                    {
                        // A run counts for a record only with discipline wind at most 2.0 or no
                        // wind recorded; 2.1 skips it with the mark left cleared.
                        if (discipline.Wind.HasValue && discipline.Wind > 2.0M)
                        {
                            continue; //NOK
                        }

                        if (registration.Result.BestResult.Value <= personalBest)
                        {
                            registration.Result.Record = "PB";
                        }
                        else if (registration.Result.BestResult > personalBest && registration.Result.BestResult <= seasonalBest)
                        {
                            registration.Result.Record = "SB";
                        }
                    }
                    else
                    {
                        // Long jump uses the result's own best wind rather than the discipline
                        // wind. In the other technical types a higher value is better, so the
                        // comparisons are reversed.
                        if (disciplineType == DisciplineType.LongJump && registration.Result.BestWind.HasValue && registration.Result.BestWind > 2.0M)
                        {
                            continue; //NOK
                        }

                        if (registration.Result.BestResult.Value >= personalBest)
                        {
                            registration.Result.Record = "PB";
                        }
                        else if (registration.Result.BestResult.Value < personalBest && registration.Result.BestResult.Value >= seasonalBest)
                        {
                            registration.Result.Record = "SB";
                        }
                    }
                }
            }

            await this._userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// Rebuilds BestResult, and BestWind for long jump, from the trials. Pole vault uses the
        /// discipline's heights; other types use the best trial.
        /// </summary>
        private async Task AssignBestResultFromTrialsAsync(Discipline discipline)
        {
            var useBestWind = discipline.DisciplineClass.DisciplineType == DisciplineType.LongJump;
            var isPoleVault = discipline.DisciplineClass.DisciplineType == DisciplineType.PoleVault;
            var heights = (await this._disciplineService.GetPoleVaultHeightsAsync(discipline.Id)).ToArray();

            foreach (var result in discipline.Registrations.Select(x => x.Result))
            {
                //determine valid best trial
                if (isPoleVault)
                {
                    result.BestResult = await this._trialService.FindBestPoleVaultTrialAsync(result, heights);
                }
                else
                {
                    var bestTrial = this._trialService.FindBestTrial(result);
                    result.BestResult = bestTrial?.GetValueAsDecimal();

                    if (useBestWind)
                    {
                        result.BestWind = bestTrial?.Wind;
                    }
                }

                //find closing trial -> DNF
                if ((result.BestResult == null || result.BestResult == 0) &&
                   this._trialService.HasClosingTrial(result))
                {
                    result.ResultType = ResultType.DidNotFinish;
                    continue;
                }

                // A DidNotFinish left from an earlier pass returns to Ok once the best-result
                // condition no longer holds. Other result types are left as they are.
                if (result.ResultType == ResultType.DidNotFinish)
                {
                    result.ResultType = ResultType.Ok;
                }
            }
        }

        /// <summary>
        /// Each entry pairs a result Id with its position from the trials, and position 0 means
        /// none, so it becomes a null OrderHelp. First throws if a registration's result is not in
        /// that list.
        /// </summary>
        private async Task AssignOrderHelpFromTrialsAsync(Discipline discipline)
        {
            var trialsOrder = (await this._trialService.DetermineTrialsOrderAsync(discipline.Id)).ToArray();

            foreach (var result in discipline.Registrations.Select(x => x.Result))
            {
                result.OrderHelp = trialsOrder
                        .First(x => x.Item1 == result.Id).Item2 switch
                        {
                            0 => null,
                            var x => new int?(x)
                        };
            }
        }

        /// <summary>
        /// Only throws and long jump are handled; every other type returns without changes.
        /// </summary>
        public async Task AssignOrderAdvanceAsync(int disciplineId)
        {
            var discipline = await this._userEntityRepository.GetAsync<Discipline>(disciplineId, x => x
                .Include(i => i.MasterDiscipline)
                .Include(i => i.DisciplineClass)
                .Include(i => i.CategoryClass)
                .Include(i => i.Registrations).ThenInclude(i => i.Result).ThenInclude(i => i.Trials)
                .Include(i => i.Registrations).ThenInclude(i => i.RegistrationParticipants).ThenInclude(i => i.Participant));

            //only for a kindf of trials
            var disciplineType = discipline.DisciplineClass.DisciplineType;
            if (disciplineType != DisciplineType.Throws &&
                disciplineType != DisciplineType.LongJump)
            {
                return;
            }

            var results = discipline.Registrations
                .Select(x => x.Result)
                .ToArray();

            // Each result contributes its first three trials by number, padded with default values
            // to the fixed technical trial count. For example, two trials give two values plus
            // padding.
            var trialsOrder = results.Select(result => new TrialsOrder(
                    result.Id,
                    result.Trials.OrderBy(x => x.Number)
                        .Take(3)
                        .Select(x => x.Value)
                        .Pad(GlobalConstants.TechnicalDisciplineTrialsCount)
                        .ToArray()))
                    .ToArray();

            // The return value is ignored; Order is read afterwards from the same TrialsOrder
            // objects, so DetermineOrder sets it on them.
            new TechnicalTrialsOrder(trialsOrder).DetermineOrder();

            foreach (var trial in trialsOrder)
            {
                results.First(x => x.Id == trial.ResultId).OrderAdvance = trial.Order;
            }

            await this._userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// The returned sequence is a lazy projection over the registrations already loaded with
        /// their results.
        /// </summary>
        public async Task<IEnumerable<OrderAdvanceOutput>> GetOrderAdvanceAsync(int disciplineId)
        {
            var discipline = await this._userEntityRepository.GetAsync<Discipline>(disciplineId, x => x
                .Include(i => i.Registrations).ThenInclude(i => i.Result));

            return discipline.Registrations.Select(x => new OrderAdvanceOutput
            {
                ResultId = x.Result.Id,
                OrderAdvance = x.Result.OrderAdvance
            });
        }

        /// <summary>
        /// Copies Ean and ExternalDatabaseId from a registered athlete onto the participant. A
        /// participant that already has an external ID is rejected only when its Ean equals the
        /// athlete's; with a different Ean it is paired again.
        /// </summary>
        public async Task PairParticipantWithAthleteAsync(int participantId, int athleteId)
        {
            var participant = await this._participantDomainService.GetParticipantByIdAsync(participantId);
            if (participant == null)
            {
                throw new PritaRel.Domain.Exceptions.DomainException($"Participant with ID '{participantId}' does not exists!");
            }

            var athlete = await this._athleteDomainService.GetAthleteByIdAsync(athleteId);
            if (athlete == null)
            {
                throw new PritaRel.Domain.Exceptions.DomainException($"Athlete with ID '{athleteId}' does not exists!");
            }

            if (!athlete.ExternalDatabaseId.HasValue)
            {
                throw new PritaRel.Domain.Exceptions.DomainException("Cannot pair with unregistered athlete!");
            }

            if (participant.ExternalDatabaseId.HasValue &&
                participant.Ean == athlete.Ean)
            {
                throw new PritaRel.Domain.Exceptions.DomainException("Cannot pair an already registered participant!");
            }

            participant.Ean = athlete.Ean;
            participant.ExternalDatabaseId = athlete.ExternalDatabaseId;
            await this._userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// Loads a master discipline with its children, registrations, results and race. It sums
        /// the child results into the master registrations with the score service for that race,
        /// then saves.
        /// </summary>
        private async Task UpdateTotalScoreAsync(
            int masterDisciplineId)
        {
            var masterDiscipline = await this._userEntityRepository.GetAsync<Discipline>(masterDisciplineId, x => x
                .Include(i => i.DisciplineClass)
                .Include(i => i.ChildDisciplines)
                .Include(i => i.Registrations).ThenInclude(i => i.RegistrationParticipants)
                .Include(i => i.Registrations).ThenInclude(i => i.Result)
                .Include(i => i.Race));

            var childResults = await this._resultDomainService
                .GetResultsFromDisciplinesAsync(masterDiscipline
                    .ChildDisciplines
                    .Select(x => x.Id)
                    .ToArray());

            var countingService = this._scoringServiceFactory.GetScoreService(masterDiscipline.Race);

            // The two cup classes count only the best child results per club and team; every other
            // master discipline counts all child results.
            if (masterDiscipline.DisciplineClass.Id == GlobalConstants.RadioCupDisciplineClassId ||
                masterDiscipline.DisciplineClass.Id == GlobalConstants.IntermediateSchoolCupDisciplineClassId)
            {
                this.SumRadioCupRegistrationsScore(countingService, masterDiscipline.Registrations, childResults);
            }
            else
            {
                this.SumCommonRegistrationsScore(countingService, masterDiscipline.Registrations, childResults);
            }

            await this._userEntityRepository.SaveChangesAsync();
        }

        public void SumCommonRegistrationsScore(IMasterDisciplineScoreService countingService, IEnumerable<Registration> masterRegistrations, IEnumerable<Result> childResults)
        {
            SumRegistrationScore(countingService, masterRegistrations, childResults);
        }

        /// <summary>
        /// Groups child results by discipline class and type, then by the club abbreviation of the
        /// first participant and the team. Relays keep the one highest score per group and other
        /// types the two highest. For example, one club team scoring 50, 40 and 30 in an individual
        /// class counts 50 and 40.
        /// </summary>
        public void SumRadioCupRegistrationsScore(IMasterDisciplineScoreService countingService, IEnumerable<Registration> masterRegistrations, IEnumerable<Result> childResults)
        {
            var groupByResults = childResults
                .GroupBy(result => new { result.Registration.Discipline.DisciplineClassId, result.Registration.Discipline.DisciplineClass.DisciplineType })
                .SelectMany(disciplineGroup => disciplineGroup.GroupBy(result => new
                {
                    result.Registration.RegistrationParticipants.GetFirstByOrder().Participant.ClubAbbreviation,
                    result.Registration.Team
                }), (disciplineGroup, clubGroup) => new { disciplineGroup, clubGroup })
                .GroupBy(x => x.disciplineGroup.Key, x => x.clubGroup)
                .SelectMany(discip => discip.SelectMany(clubTeam =>
                {
                    return DisciplineClass.IsDisciplineTypeRelay(discip.Key.DisciplineType)
                        ? clubTeam.OrderByDescending(x => x.Score).Take(1)
                        : clubTeam.OrderByDescending(x => x.Score).Take(2);
                }));

            SumRegistrationScore(countingService, masterRegistrations, groupByResults);
        }

        /// <summary>
        /// Results are grouped by the first participant of their registration. Every group is
        /// handed to the score service for each master registration, and the service updates that
        /// registration from them.
        /// </summary>
        private static void SumRegistrationScore(
            IMasterDisciplineScoreService countingService,
            IEnumerable<Registration> masterRegistrations,
            IEnumerable<Result> results)
        {
            var groupedResultsByParticipant = results.GroupBy(x => x.Registration.RegistrationParticipants.GetFirstByOrder().ParticipantId).ToArray();

            foreach (var masterRegistration in masterRegistrations)
            {
                countingService.UpdateRegistrations(masterRegistration, groupedResultsByParticipant);
            }
        }
    }
}
