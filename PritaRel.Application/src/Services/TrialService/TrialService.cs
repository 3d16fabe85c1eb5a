/*
 * Keeps the per-attempt trial records of throws, long jump and pole vault results, reading and
 * writing them through the user entity repository. Reading a discipline's trials creates empty
 * numbered slots for each result that has none (6 for throws and long jump, 20 for pole vault) and
 * saves once at the end, so later updates can expect those slots to exist. Updates write values by
 * trial Number, and a single-trial edit goes through a full read, modify and rewrite cycle.
 * Helpers pick the best numeric mark for throws and long jump and the highest cleared bar for pole
 * vault, and also set the current-trial flag and the attempt order for a discipline.
 */
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Domain.Models;
using PritaRel.Domain.Utils;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Results;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService;

namespace PritaRel.Application.Services.TrialService
{
    internal class TrialService : ITrialService
    {
        /// <summary>
        /// Number of pole vault slots created and rewritten per result. It is also the mantissa of
        /// the wind limit in FindRegularTrial.
        /// </summary>
        private const int PoleVaultTrialsCount = 20; 

        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IDisciplineService _disciplineService;
        private readonly IMapper _mapper;
        private readonly ILogger<TrialService> _logger;

        public TrialService(IUserEntityRepository userEntityRepository, IDisciplineService disciplineService, IMapper mapper, ILogger<TrialService> logger)
        {
            _userEntityRepository = userEntityRepository;
            _disciplineService = disciplineService;
            _mapper = mapper;
            _logger = logger;
        }

        public async Task<IEnumerable<TrialsDto>> GetTrialsAsync(int disciplineId)
        {
            Discipline discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId, x => x.Include(i => i.DisciplineClass));

            // Registrations are loaded separately with each Result, its Trials and the
            // participants, because MakeTrialDto reads all of them.
            discipline.Registrations = (await _userEntityRepository.GetRegistrationsAsync(a => a.DisciplineId == discipline.Id,
                x => x.Include(i => i.Result).ThenInclude(i => i.Trials)
                    .Include(i => i.RegistrationParticipants).ThenInclude(i => i.Participant))).ToList();

            // The type is checked before any slot is created, so an unsupported discipline leaves
            // the database untouched.
            if (discipline.DisciplineClass.DisciplineType != DisciplineType.Throws && discipline.DisciplineClass.DisciplineType != DisciplineType.LongJump && discipline.DisciplineClass.DisciplineType != DisciplineType.PoleVault)
            {
                throw new DomainException("Invalid discipline type!");
            }

            var trialDtos = new List<TrialsDto>();

            // Set when at least one result got new slots, so that a single SaveChangesAsync covers
            // all of them.
            bool shouldSave = false;

            foreach (Registration registration in discipline.Registrations)
            {
                IEnumerable<Trial> trials = null;

                // A result that already has any trial is used as it is. Missing slot numbers are
                // not filled in.
                if (registration.Result.Trials.Any())
                {
                    trials = registration.Result.Trials;
                }
                else
                {
                    // The new trials are only queued through CreateRangeAsync. They are persisted
                    // by the save after the loop.
                    trials = await InitializeTrialsFastAsync(registration.Result);
                    shouldSave = true;
                }

                trialDtos.Add(MakeTrialDto(registration, trials));
            }

            if (shouldSave)
            {
                await _userEntityRepository.SaveChangesAsync();
            }

            return trialDtos;
        }

        /// <summary>
        /// Builds the empty slots for one result, numbered from 1, with no Value or Wind. It reads
        /// the discipline type through result.Registration.Discipline.DisciplineClass, so that
        /// chain must be populated. The entities are returned unsaved, and the caller saves them.
        /// </summary>
        private async Task<IEnumerable<Trial>> InitializeTrialsFastAsync(Result result)
        {
            IEnumerable<Trial> trials;

            // Long jump and throws get 6 slots numbered 1 to 6.
            if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.Throws || result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.LongJump)
            {
                trials = new[]
                {
                    new Trial { ResultId = result.Id, Number = 1 },
                    new Trial { ResultId = result.Id, Number = 2 },
                    new Trial { ResultId = result.Id, Number = 3 },
                    new Trial { ResultId = result.Id, Number = 4 },
                    new Trial { ResultId = result.Id, Number = 5 },
                    new Trial { ResultId = result.Id, Number = 6 }
                };

                // ReSharper disable once PossibleMultipleEnumeration
                await _userEntityRepository.CreateRangeAsync(trials);
            }
            else if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.PoleVault)
            {
                // For pole vault, slots 1 to 20 are created, one entry per index in the heights
                // list used by FindBestPoleVaultTrial.
                trials = new List<Trial>();
                for (var index = 1; index <= PoleVaultTrialsCount; index++)
                {
                    ((List<Trial>)trials).Add(new Trial { ResultId = result.Id, Number = index });
                }

                // ReSharper disable once PossibleMultipleEnumeration
                await _userEntityRepository.CreateRangeAsync(trials);
            }
            else
            {
                throw new DomainException("Invalid discipline type!");
            }

            return trials;
        }

        /// <summary>
        /// Flattens one registration into a row. Participant fields come from the first participant
        /// by order. Trials and Winds are both sorted by Number, so index i in each array belongs
        /// to the same attempt.
        /// </summary>
        private TrialsDto MakeTrialDto(Registration registration, IEnumerable<Trial> trials)
        {
            Participant participant = registration.RegistrationParticipants.GetFirstByOrder().Participant;
            Trial[] trialsArray = trials as Trial[] ?? trials.ToArray();

            // Country is taken from the participant with the lowest Order. A missing participant
            // or country becomes an empty string instead of null.
            string country = registration.RegistrationParticipants.OrderBy(a => a.Order).Select(a => a.Participant?.Country).FirstOrDefault() ?? "";

            // AdvanceResult is the best of the first three attempts by Number. For example, values
            // "12.10", "x", "12.45", "13.00" give the Value "12.45", because the fourth attempt is
            // ignored. If all three are special tokens, AdvanceResult is null.
            return new TrialsDto()
            {
                ResultId = registration.Result.Id,
                BestResult = ResultConverter.ConvertFrom(registration.Result.BestResult ?? 0, registration.Discipline.DisciplineClass, registration.Result.WithCamera),
                AdvanceResult =
                    FindBestTrialFromArray(trialsArray.OrderBy(x => x.Number).Take(3).ToArray())?.Value,
                ResultType = registration.Result.ResultType,
                Bib = participant.Bib,
                FirstName = participant.FirstName,
                LastName = participant.LastName,
                BirthDate = participant.BirthDate,
                Track = registration.Track,
                ClubAbbreviation = participant.ClubAbbreviation,
                ClubTitle = participant.ClubTitle,
                Trials = trialsArray.OrderBy(x => x.Number).Select(x => x.Value),
                Winds = trialsArray.OrderBy(x => x.Number).Select(x => x.Wind),
                Country = country
            };
        }

        /// <summary>
        /// Overwrites trial values by Number from a positional array, where index 0 is trial 1.
        /// Throws and long jump need at least 6 entries and pole vault at least 20. Every targeted
        /// slot must exist, or First throws.
        /// </summary>
        public async Task UpdateTrialsAsync(TrialsUpdateDto trials)
        {
            Result result = await _userEntityRepository.GetAsync<Result>(trials.ResultId,
                x => x
                    .Include(i => i.Trials).Include(i => i.Registration)
                    .ThenInclude(i => i.Discipline).ThenInclude(i => i.DisciplineClass));

            // The input is copied to an array unless it already is one, so the sequence is not
            // enumerated again for each index.
            string[] trialsArray = trials.Trials as string[] ?? trials.Trials.ToArray();

            if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.Throws)
            {
                result.Trials.First(x => x.Number == 1).Value = trialsArray[0];
                result.Trials.First(x => x.Number == 2).Value = trialsArray[1];
                result.Trials.First(x => x.Number == 3).Value = trialsArray[2];
                result.Trials.First(x => x.Number == 4).Value = trialsArray[3];
                result.Trials.First(x => x.Number == 5).Value = trialsArray[4];
                result.Trials.First(x => x.Number == 6).Value = trialsArray[5];
            }
            else if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.LongJump)
            {
                result.Trials.First(x => x.Number == 1).Value = trialsArray[0];
                result.Trials.First(x => x.Number == 2).Value = trialsArray[1];
                result.Trials.First(x => x.Number == 3).Value = trialsArray[2];
                result.Trials.First(x => x.Number == 4).Value = trialsArray[3];
                result.Trials.First(x => x.Number == 5).Value = trialsArray[4];
                result.Trials.First(x => x.Number == 6).Value = trialsArray[5];

                // Wind is stored only for long jump. Throws and pole vault keep their existing
                // winds.
                var windsArray = (trials.Winds as decimal?[]) ?? trials.Winds.ToArray();

                result.Trials.First(x => x.Number == 1).Wind = windsArray[0];
                result.Trials.First(x => x.Number == 2).Wind = windsArray[1];
                result.Trials.First(x => x.Number == 3).Wind = windsArray[2];
                result.Trials.First(x => x.Number == 4).Wind = windsArray[3];
                result.Trials.First(x => x.Number == 5).Wind = windsArray[4];
                result.Trials.First(x => x.Number == 6).Wind = windsArray[5];
            }
            else if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.PoleVault)
            {
                // Pole vault rewrites only the 20 values. Winds are left unchanged.
                for (var number = 1; number <= PoleVaultTrialsCount; number++)
                {
                    result.Trials.First(x => x.Number == number).Value = trialsArray[number - 1];
                }
            }
            else
            {
                throw new DomainException("Invalid discipline type!");
            }

            // Date is stamped with local server time on every bulk update, then everything is
            // saved in one call.
            result.Date = DateTime.Now;
            await _userEntityRepository.SaveChangesAsync();
        }

        /// <summary>
        /// Changes one attempt by rebuilding the whole row. It reads the full DTO through
        /// GetTrialsAsync, which may create and save slots, replaces one position, and sends
        /// everything to UpdateTrialsAsync.
        /// </summary>
        public async Task UpdateTrialAsync(int resultId, TrialUpdateDto trial)
        {
            Result result = await _userEntityRepository.GetAsync<Result>(resultId,
                x => x
                    .Include(i => i.Trials).Include(i => i.Registration));

            // Single throws if the result is not among the discipline's registrations.
            TrialsDto trialsDto = (await GetTrialsAsync(result.Registration.DisciplineId))
                .Single(x => x.ResultId == resultId);

            TrialsUpdateDto trialUpdate = _mapper.Map<TrialsUpdateDto>(trialsDto);
            var updatedTrials = trialUpdate.Trials.ToArray();
            // trial.Number is 1-based. For example, Number 3 replaces index 2 in both the Trials
            // and Winds arrays, and all other positions keep their current values.
            updatedTrials[trial.Number - 1] = trial.Value;
            trialUpdate.Trials = updatedTrials;

            var updatedWinds = trialUpdate.Winds.ToArray();
            updatedWinds[trial.Number - 1] = trial.Wind;
            trialUpdate.Winds = updatedWinds;

            await UpdateTrialsAsync(trialUpdate);
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "X" or "xo" do not count as tokens and are
        /// passed on for numeric parsing.
        /// </summary>
        private bool IsTrialSpecialToken(string value)
        {
            return !String.IsNullOrEmpty(value) && (value == "x" || value == "o" || value == "-");
        }

        private Trial FindBestTrialFromArray(IEnumerable<Trial> trials)
        {
            // Each non-token trial is paired with its decimal value. Null or empty values are not
            // filtered out here, so they go on to GetValueAsDecimal.
            var validTrials = trials.Where(x => !IsTrialSpecialToken(x.Value)).Select(trial => new KeyValuePair<decimal, Trial>(trial.GetValueAsDecimal(), trial)).ToArray();
            if (!validTrials.Any())
            {
                return null;
            }

            // MaxBy yields every trial sharing the top value, and First keeps the earliest of them
            // in input order.
            return MoreEnumerable.MaxBy(validTrials, x => x.Key).First().Value;

        }

        public async Task<TrialDto> FindBestTrialEntityAsync(int resultId)
        {
            Result result = await _userEntityRepository.GetAsync<Result>(resultId,
                x => x.Include(i => i.Trials).Include(i => i.Registration)
                    .ThenInclude(i => i.Discipline).ThenInclude(i => i.DisciplineClass));

            return FindBestTrial(result);
        }

        /// <summary>
        /// Best mark among the first TechnicalDisciplineTrialsCount trials by Number. Pole vault
        /// and other types throw.
        /// </summary>
        public TrialDto FindBestTrial(Result result)
        {
            if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.Throws || result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.LongJump)
            {
                Trial[] trials = result.Trials.OrderBy(x => x.Number).Take(Domain.Common.GlobalConstants.TechnicalDisciplineTrialsCount).ToArray();

                return _mapper.Map<TrialDto>(FindBestTrialFromArray(trials));
            }

            throw new DomainException("Invalid discipline type!");
        }

        /// <summary>
        /// For long jump only, when the best mark's wind is above 2.0, it returns the best mark
        /// among trials whose wind is at most 2.0. It returns null otherwise, including for other
        /// discipline types.
        /// </summary>
        public TrialDto FindRegularTrial(Result result)
        {
            if (result.Registration.Discipline.DisciplineClass.DisciplineType == DisciplineType.LongJump)
            {
                TrialDto bestTrial = FindBestTrial(result);
                // The decimal constructor builds 20 with scale 1, which gives 2.0. A best trial
                // with no recorded wind never triggers the search.
                if (bestTrial != null && bestTrial.Wind.HasValue && bestTrial.Wind.Value > new decimal(PoleVaultTrialsCount, 0, 0, false, 1))
                {
                    // All of the result's trials are considered here, not just the first six.
                    // Trials with a null wind drop out, because a comparison with null is false.
                    IEnumerable<Trial> trials = result.Trials.Where(x => x.Wind <= new decimal(PoleVaultTrialsCount, 0, 0, false, 1));

                    return _mapper.Map<TrialDto>(FindBestTrialFromArray(trials));
                }
            }

            return null;
        }


        /// <summary>
        /// Returns true when at least three 'x' characters appear across the non-empty values in
        /// total. For example, "o", "xo", "xxo" count 1 + 2 = 3 and return true, while "xo", "xo"
        /// count only 2.
        /// </summary>
        public bool HasClosingTrial(Result result)
        {
            IEnumerable<string> trials = result.Trials.Select(x => x.Value).Where(x => !String.IsNullOrEmpty(x));

            var sum = 0;

            foreach (string item in trials)
            {
                // An exact "xxx" stops early. It alone would also reach the count of three.
                if (item == "xxx")
                {
                    return true;
                }

                if (!item.Contains("x")) continue;
                sum += item.Count(x => x.ToString() == "x");
                if (sum >= 3)
                {
                    return true;
                }
            }

            return false;
        }

        public async Task<decimal> FindBestPoleVaultTrialAsync(int resultId, IEnumerable<decimal> heights = null)
        {
            Result result = await _userEntityRepository.GetAsync<Result>(resultId,
                x => x.Include(i => i.Trials).Include(i => i.Registration)
                    .ThenInclude(i => i.Discipline).ThenInclude(i => i.DisciplineClass));

            return await FindBestPoleVaultTrialAsync(result, heights);
        }

        /// <summary>
        /// Heights are fetched from the discipline service only when the caller passes null.
        /// Callers that already hold the list can skip that lookup.
        /// </summary>
        public async Task<decimal> FindBestPoleVaultTrialAsync(Result result, IEnumerable<decimal> heights = null)
        {
            if (result.Registration.Discipline.DisciplineClass.DisciplineType != DisciplineType.PoleVault)
            {
                throw new DomainException("Invalid discipline type!");
            }

            IEnumerable<string> trials = result.Trials.OrderBy(x => x.Number).Select(x => x.Value);

            // ReSharper disable once PossibleMultipleEnumeration

            if (heights == null)
            {
                heights = await _disciplineService.GetPoleVaultHeightsAsync(result.Registration.DisciplineId);
            }

            // ReSharper disable once PossibleMultipleEnumeration
            return FindBestPoleVaultTrial(trials, heights);
        }

        /// <summary>
        /// Positional match: the value at index i is the attempt at heightsArray[i]. The result
        /// starts at 0.0, which is also returned when nothing was cleared.
        /// </summary>
        internal decimal FindBestPoleVaultTrial(IEnumerable<string> trials, IEnumerable<decimal> heights)
        {
            var trialsArray = trials as string[] ?? trials.ToArray();
            var heightsArray = heights as decimal[] ?? heights.ToArray();

            var best = new decimal(0, 0, 0, false, 1);
            for (var index = 0; index < trialsArray.Count(); index++)
            {
                // The first empty value ends the scan, so later values are ignored.
                if (String.IsNullOrEmpty(trialsArray[index]))
                {
                    break;
                }

                // Any value containing 'o' counts as a clearance at that height. For example,
                // values "o", "xo", "xxx" with heights 3.00, 3.20, 3.40 give 3.20.
                if (trialsArray[index].Contains("o") && best < heightsArray[index])
                {
                    best = heightsArray[index];
                }
            }

            return best;
        }

        /// <summary>
        /// Returns a (ResultId, Order) pair per registration of the discipline. Each TrialsOrder
        /// holds that result's values sorted by Number.
        /// </summary>
        public async Task<IEnumerable<Tuple<int, int>>> DetermineTrialsOrderAsync(int disciplineId)
        {
            _logger.LogDebug("Start of DetermineTrialsOrderAsync");

            Discipline discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId,
                x => x.Include(a => a.DisciplineClass));

            _logger.LogDebug("Got discipline data from DB.");

            discipline.Registrations = (await _userEntityRepository.GetRegistrationsAsync(a => a.DisciplineId == discipline.Id, 
                i => i.Include(ii => ii.Result).ThenInclude(ii => ii.Trials))).ToList();

            _logger.LogDebug("Got registration data from DB.");

            var trialsOrders = discipline.Registrations.Select(x => new TrialsOrder(x.Result.Id, x.Result.Trials.OrderBy(t => t.Number).Select(t => t.Value).ToArray())).ToArray();

            _logger.LogDebug($"Selected {trialsOrders.Length} trialOrders.");

            if (discipline.DisciplineClass.DisciplineType == DisciplineType.LongJump || discipline.DisciplineClass.DisciplineType == DisciplineType.Throws)
            {
                _logger.LogDebug("Determining TechnicalTrialsOrder order...");
                // The orderer sets Order on the shared TrialsOrder objects, and the result below
                // reads them back. For other discipline types, Order keeps whatever TrialsOrder
                // was given.
                var orderer = new TechnicalTrialsOrder(trialsOrders);
                orderer.DetermineOrder();
            }
            else if (discipline.DisciplineClass.DisciplineType == DisciplineType.PoleVault)
            {
                _logger.LogDebug("Determining PoleVaultTrialsOrder order...");

                var orderer = new PoleVaultTrialsOrder(trialsOrders);
                orderer.DetermineOrder();
            }

            _logger.LogDebug("determining order - done.");

            // The projection is deferred, so the pairs are built when the caller enumerates them.
            var result = trialsOrders.Select(x => new Tuple<int, int>(x.ResultId, x.Order));

            _logger.LogDebug("End of DetermineTrialsOrderAsync");
            return result;
        }

        /// <summary>
        /// Moves the current-trial marker within the result's discipline. Each trial of every
        /// registration is rewritten, so at most one stays flagged. If no trial matches resultId
        /// and number, all flags are cleared.
        /// </summary>
        public async Task SetCurrentTrialAsync(int resultId, int number)
        {
            _logger.LogDebug("Start of SetCurrentTrialAsync");
            Result result = await _userEntityRepository.GetAsync<Result>(resultId, i  => i.Include(ii => ii.Registration));

            int disciplineId = result.Registration.DisciplineId;
            _logger.LogDebug($"Got discipline Id {disciplineId}.");

            Discipline discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId);
            discipline.Registrations = (await _userEntityRepository.GetRegistrationsAsync(a => a.DisciplineId == discipline.Id,
                x => x.Include(i => i.Result).ThenInclude(i => i.Trials))).ToList();

            _logger.LogDebug($"Got discipline {discipline.Id}.");

            foreach (Registration registration in discipline.Registrations)
            {
                foreach (Trial trial in registration.Result.Trials)
                {
                    // This reads the Result back-reference of each loaded trial.
                    trial.IsCurrent = trial.Result.Id == resultId && trial.Number == number;
                }
            }

            _logger.LogDebug("Procesed data... in very bullshit way...");

            await _userEntityRepository.SaveChangesAsync();

            _logger.LogDebug("Saved");
            _logger.LogDebug("End of SetCurrentTrialAsync");
        }

        /// <summary>
        /// Returns the first flagged trial in the discipline, or null when none is flagged.
        /// </summary>
        public async Task<TrialDto> GetCurrentTrialAsync(int disciplineId)
        {
            Trial currentTrial = await _userEntityRepository.FirstOrDefaultAsync<Trial>(x =>
                x.Result.Registration.DisciplineId == disciplineId && x.IsCurrent);

            return _mapper.Map<TrialDto>(currentTrial);
        }

        /// <summary>
        /// Deletes every trial of the result. The next GetTrialsAsync for its discipline creates
        /// fresh empty slots for it.
        /// </summary>
        public async Task RemoveResultTrialsAsync(int resultId)
        {
            Result result = await _userEntityRepository.GetAsync<Result>(resultId, x => x.Include(i => i.Trials));
            _userEntityRepository.RemoveRange(result.Trials);

            await _userEntityRepository.SaveChangesAsync();
        }
    }
}
