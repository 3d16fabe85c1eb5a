/*
 * Marks the results of a round with qualification codes, then copies the marked registrations on
 * to the next discipline. AssignQualificationAsync gathers the results of the round, finds the
 * settings for its class triple and branches on discipline type. Technical events give Q to marks
 * that reach a standard and fill the places left with q by trial order. Runs give Q (or QA) by
 * place within each heat, then fill quotas with q by absolute order. Results are changed in place
 * and saved once per call. QualifyAsync later reads these marks, groups them by phase and hands
 * each group to the registration service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Results;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RegistrationService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Values;
using PritaRel.Shared;
using Microsoft.EntityFrameworkCore;
using MoreLinq;
using ClassicResult = PritaRel.Domain.Entities.User.Result;


namespace PritaRel.Application.Services.QualificationService
{
    /// <summary>
    /// Holds no state besides the three injected services, so each call works only from what it
    /// loads.
    /// </summary>
    class QualificationService : IQualificationService, IApplicationService
    {
        readonly IQualificationSettingsCoreService _qualificationSettingsCoreService;
        readonly IRegistrationService _registrationService;
        readonly IUserEntityRepository _userEntityRepository;

        public QualificationService(
            IQualificationSettingsCoreService qualificationSettingsCoreService,
            IRegistrationService registrationService,
            IUserEntityRepository userEntityRepository)
        {
            _qualificationSettingsCoreService = qualificationSettingsCoreService;
            _registrationService = registrationService;
            _userEntityRepository = userEntityRepository;
        }

        /// <summary>
        /// Returns without changes when no settings match, when a technical definition has no
        /// performance, or when run definitions are empty or the first has no Order; other
        /// discipline types fall through the switch.
        /// </summary>
        public async Task AssignQualificationAsync(int disciplineId)
        {
            var discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId, x =>
                x.Include(i => i.DisciplineClass)
            );
            // Loads the whole round, not just this discipline: every discipline in the same race
            // with the same discipline, category and phase classes counts, so all heats or groups
            // are ranked together.
            var results = await _userEntityRepository.QueryAsync<ClassicResult>(x =>
                x.Registration.Discipline.RaceId == discipline.RaceId &&
                x.Registration.Discipline.DisciplineClassId == discipline.DisciplineClassId &&
                x.Registration.Discipline.CategoryClassId == discipline.CategoryClassId &&
                x.Registration.Discipline.PhaseClassId == discipline.PhaseClassId,
               x => x
                    .Include(i => i.Registration)
                    .Include(i => i.Trials)
            );
            var settings = await _qualificationSettingsCoreService.GetQualificationSettingsAsync();
            // Only the first entry whose three class ids match is used.
            var qualificationSettings = settings
                .FirstOrDefault(x =>
                    x.DisciplineClassId == discipline.DisciplineClassId &&
                    x.CategoryClassId == discipline.CategoryClassId &&
                    x.PhaseClassId == discipline.PhaseClassId
                );

            if (qualificationSettings == null)
            {
                return;
            }
            switch (discipline.DisciplineClass.DisciplineType)
            {
                case DisciplineType.LongJump:
                case DisciplineType.Throws:
                case DisciplineType.PoleVault:
                    // SingleOrDefault throws if a technical event has two or more definitions;
                    // with none, the null check below returns.
                    var definition = qualificationSettings.QualificationDefinitions.SingleOrDefault();
                    if (definition?.Performance == null)
                    {
                        return;
                    }
                    AssignQualificationTechnical(
                        (decimal)definition.Performance,
                        definition.MaximumAthletes,
                        results.ToArray(),
                        discipline.DisciplineClass.DisciplineType == DisciplineType.PoleVault
                    );
                    await _userEntityRepository.SaveChangesAsync();
                    break;

                case DisciplineType.Run:
                    var definitions = qualificationSettings.QualificationDefinitions.ToArray();

                    if (!definitions.Any())
                    {
                        return;
                    }
                    // The per-heat place cutoff comes from the first definition only, even when
                    // there are several.
                    var order = definitions.First().Order;
                    if (order == null)
                    {
                        return;
                    }
                    AssignQualificationRun((int)order, definitions, results.ToArray());
                    await _userEntityRepository.SaveChangesAsync();
                    break;
            }
        }

        /// <summary>
        /// Example: standard 7.80, twelve places, nine results reach 7.80, so nine get Q and the
        /// three remaining places go by trial order to unmarked results.
        /// </summary>
        void AssignQualificationTechnical(decimal performance, int maximumAthletes, ClassicResult[] results, bool isPoleVault)
        {
            // Clearing runs before filtering, so invalid, out-of-competition or mark-less results
            // also lose any earlier mark.
            results.ForEach(x => x.Qualify = null);

            results = results
                .Where(x => x.BestResult.HasValue && x.ResultType == ResultType.Ok && !x.Registration.OutOfCompetition)
                .ToArray();

            var standardQualifiedCount = AssignTechnicalBigQ(results, performance);
            OrderedResult[] orderedResults;

            if (isPoleVault)
            {
                orderedResults = ResultsProcessing.FindOrderByTrialsPoleVault(
                    results.Where(x => QualifyValueObject.IsNullOrEmpty(x.Qualify)).ToArray()
                );
            }
            else
            {
                orderedResults = ResultsProcessing.FindOrderByTrialsTechnical(
                    results.Where(x => QualifyValueObject.IsNullOrEmpty(x.Qualify)).ToArray()
                );
            }

            // With 12 places and 14 Q the value -2 is clamped to 0 and no q is given.
            AssignTechnicalSmallQ(orderedResults, (maximumAthletes - standardQualifiedCount).Clamp(0, maximumAthletes));
        }

        int AssignTechnicalBigQ(ClassicResult[] results, decimal performance)
        {
            int standardQualifiedCount = 0;

            // A result exactly on the standard qualifies.
            foreach (var result in results.Where(x => x.BestResult >= performance))
            {
                result.Qualify = new QualifyValueObject("Q");
                standardQualifiedCount++;
            }

            return standardQualifiedCount;
        }

        int AssignTechnicalSmallQ(OrderedResult[] orderedResults,  int max)
        {
            // Results sharing an Order are tied and handled as one group, in ascending Order.
            var grouped = (from o in orderedResults
                           orderby o.Order
                           group o by o.Order
                           into g
                           select g).ToArray();
            int qualifiedCount = 0;

            foreach (var tiedResults in grouped)
            {
                // The check comes before marking, so a tied group that starts below max is marked
                // whole: max 4 with orders 1, 2, 3, 3, 3 marks all five.
                if (qualifiedCount >= max)
                {
                    break;
                }
                tiedResults.ForEach(x => x.Result.Qualify = new QualifyValueObject("q"));

                qualifiedCount += tiedResults.Count();
            }

            return qualifiedCount;
        }

        void AssignQualificationRun(int order,  QualificationDefinition[] definitions, ClassicResult[] results)
        {
            results.ForEach(x => x.Qualify = null);

            results = results
                .Where(x => x.BestResult.HasValue && x.ResultType == ResultType.Ok && !x.Registration.OutOfCompetition)
                .ToArray();

            // Working copy of the places left per definition, consumed from the front by
            // UpdateMaximums.
            var maximums = definitions.Select(x => x.MaximumAthletes).ToArray();
            int countQ = 0;

            // Each heat is its own discipline, so grouping by the registration's DisciplineId
            // ranks within a heat.
            foreach (var group in results.GroupBy(x => x.Registration.DisciplineId))
            {
                var orderedHeat = ResultsProcessing.FindOrderRun(group.ToArray(), true);

                countQ += AssignRunBigQ(orderedHeat, order, definitions.Length > 1);
            }

            // Automatic places are taken out of the earliest quotas first.
            UpdateMaximums(countQ, maximums);

            // Ranks across all heats; results already marked are skipped inside AssignRunSmallQ.
            var absOrderedResults = ResultsProcessing.FindAbsoluteOrderRun(results);

            // Each pass fills the first quota still above zero, with at most one pass per
            // definition.
            foreach (var definition in definitions)
            {
                var maximum = maximums.FirstOrDefault(x => x > 0);

                if (maximum == 0)
                {
                    break;
                }
                // The phase letter is the index of that quota: [0, 2] gives index 1 and marks qB;
                // a single definition gives plain q.
                string phase = definitions.Length > 1 ? IndexToPhaseAlpha(Array.FindIndex(maximums, x => x > 0)) : null;
                countQ = AssignRunSmallQ(absOrderedResults, maximum, phase);
                UpdateMaximums(countQ, maximums);
            }
        }

        /// <summary>
        /// Subtracts countQ from the quotas left to right, skipping zeros and carrying the excess:
        /// [8, 4] with 10 gives 8-10=-2, so 0, then 4-2=2, ending [0, 2]; with 5 it ends [3, 4]. If
        /// countQ exceeds all quotas, every entry becomes 0.
        /// </summary>
        void UpdateMaximums(int countQ, int[] maximums)
        {
            int i = 0, surplus = countQ;

            for (; i < maximums.Length; i++)
            {
                if (maximums[i] != 0)
                {
                    surplus = maximums[i] - surplus;
                    maximums[i] = surplus >= 0 ? surplus : 0;

                    if (surplus >= 0)
                    {
                        break;
                    }

                    surplus = Math.Abs(surplus);
                }
            }
        }

        string IndexToPhaseAlpha(int index)
        {
            // 65 is 'A'; clamping maps indexes past 25 to Z and negatives to A.
            return ((char) (65 + index.Clamp(0, 25))).ToString();
        }

        int PhaseAlphaToIndex(char phase)
        {
            // Case-insensitive inverse for letters: 'b' gives 1. There is no clamping, so a
            // non-letter gives an index outside 0 to 25.
            return char.ToUpper(phase) - 65;
        }

        int AssignRunBigQ(OrderedResult[] orderedResults, int order, bool hasMultipleDefinitions)
        {
            int count = 0;

            // Order is the place within the heat; every result at or inside the cutoff qualifies,
            // ties included.
            foreach(var result in orderedResults.Where(x => x.Order <= order))
            {
                result.Result.Qualify = new QualifyValueObject(hasMultipleDefinitions ? "QA" : "Q");
                count++;
            }

            return count;
        }

        int AssignRunSmallQ(OrderedResult[] orderedResults, int max, string phase)
        {
            // Only unmarked results are ranked, so Q, QA and earlier q places are not counted
            // again.
            var grouped = (from o in orderedResults.Where(x => QualifyValueObject.IsNullOrEmpty(x.Result.Qualify))
                           orderby o.Order
                           group o by o.Order
                           into g
                           select g).ToArray();
            int count = 0;

            foreach (var tiedResults in grouped)
            {
                // A null phase concatenates to plain q.
                tiedResults.ForEach(x => x.Result.Qualify = new QualifyValueObject("q" + phase));

                count += tiedResults.Count();

                // If a group lands exactly on max, the loop stops. If a tie pushes count past max,
                // the whole group keeps its place but each mark is rebuilt with the second
                // argument true. For example, max 3 with orders 1, 2, 2, 2 gives count 4 and
                // rebuilds the three tied marks.
                if(count >= max)
                {
                    if(count <= 1 || count <= max)
                    {
                        break;
                    }
                    tiedResults.ForEach(x => x.Result.Qualify = new QualifyValueObject(x.Result.Qualify, true));
                    break;
                }
            }

            // The count includes any overflow from a tie, so the caller's UpdateMaximums lowers
            // the next quota as well.
            return count;
        }


        /// <summary>
        /// Copies each marked registration of this discipline to the advance discipline of the
        /// definition its phase points to.
        /// </summary>
        public async Task QualifyAsync(int disciplineId)
        {
            var discipline = await _userEntityRepository.GetAsync<Discipline>(disciplineId, x =>
               x.Include(i => i.DisciplineClass)
            );
            var qualificationSettings = await _qualificationSettingsCoreService.GetSingleQualificationSettingsByDisciplineAsync(discipline.DisciplineClassId, discipline.CategoryClassId, discipline.PhaseClassId);
            var definitions = qualificationSettings.QualificationDefinitions.ToArray();
            // The mark test runs in memory: the database query cannot call IsNullOrEmpty.
            var registrations = (await _userEntityRepository.QueryAsync<Registration>(x =>
                x.DisciplineId == disciplineId,
                x => x
                    .Include(i => i.Result)
                )).Where(x => !QualifyValueObject.IsNullOrEmpty(x.Result.Qualify)).ToArray();

            // Nothing is marked, so nothing is copied.
            if (!registrations.Any())
            {
                return;
            }

            // A null phase maps to index 0, the first definition; otherwise the phase's first
            // character picks the index, so B selects the second definition.
            var groups = registrations
                .GroupBy(x => x.Result.Qualify.Phase)
                .OrderBy(x => x.Key)
                .Select(x => new KeyValuePair<int, IGrouping<string, Registration>>(PhaseAlphaToIndex(x.Key == null ? 'A' : x.Key.ElementAt(0)), x))
                .ToArray();

            foreach (var group in groups)
            {
                // Groups whose index has no definition are skipped and not copied.
                if (definitions.Length > group.Key)
                {
                    var qualificationDefinition = definitions[group.Key];

                    var phaseRegistrations = group.Value.ToArray();
                    await _registrationService.CopyRegistrationsToDisciplineAsync(phaseRegistrations.Select(x => x.Id), qualificationDefinition.AdvanceDisciplineId);
                }
            }
        }
    }
}
