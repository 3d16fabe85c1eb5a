/*
 * Assigns points from a JSON table of score bands. On every call the table is read and
 * deserialized from a data file, and the entry matching the discipline class and sex is chosen.
 * Each result's best result is then matched to the first band whose inclusive range contains it.
 * Results with no matching band get a null score. If there is no matching entry, or the entry has
 * no bands, scores are left untouched. Under the sk-SK build culture, race walking results are
 * scaled by 0.01 before matching.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Application.DataFiles;
using PritaRel.Application.Score.Models;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using System.Linq;
using Newtonsoft.Json;

namespace PritaRel.Application.Score.Resolvers
{
    [ScoreResolverDescription("Bodovania žiackych sútaží - SAŠŠ")]
    internal class SlovakChildCompetitionsScoreResolver : IScoreResolver
    {
        private readonly IDataFiles _dataFiles;
        private readonly ILocalizationService _localizationService;

        // first param = results best result in decimal
        // second param = score definition
        private readonly Func<decimal, ScoreDefinition, bool> _scorePredicate = (bestResult, definition) =>
        {
            // Both bounds are inclusive, so where two bands share an edge value, the band listed
            // first wins.
            return bestResult >= definition.BestResultFrom && bestResult <= definition.BestResultTo;
        };

        public SlovakChildCompetitionsScoreResolver(IDataFiles dataFiles, ILocalizationService localizationService)
        {
            _dataFiles = dataFiles;
            _localizationService = localizationService;
        }

        public ScoreResolverOptions GetOptions()
        {
            return new ScoreResolverOptions();
        }

        public async Task ResolveAsync(ScoreResolverDisciplineInput input)
        {
            // The file is read and parsed again on each call, because nothing is cached.
            var disciplineDefinition = (await GetDefinitionsAsync())
               .FirstOrDefault(x => x.DisciplineClassId == input.DisciplineClassId && x.Sex == input.Sex);

            if (disciplineDefinition != null && disciplineDefinition.Definitions.Any())
            {
                foreach (var result in input.Results)
                {
                    var bestResult = result.BestResult;

                    // some disciplines have different scale in czech and slovak event results
                    // but we are working with czech event results, so we need to convert them to slovak variant
                    if (_localizationService.GetBuildCultureName() == "sk-SK")
                    {
                        // convert race walking results from time in seconds to decimal
                        if (input.DisciplineType == DisciplineType.RaceWalkingTrack || input.DisciplineType == DisciplineType.RaceWalkingTrail)
                        {
                            // For example, a stored value of 12345 is matched against the bands as
                            // 123.45.
                            bestResult *= 0.01m;
                        }
                    }

                    var scoreDefinition = disciplineDefinition.Definitions
                        .FirstOrDefault(x => _scorePredicate.Invoke(bestResult, x));

                    // This overwrites any earlier score, including with null when no band contains
                    // the value.
                    result.Score = scoreDefinition?.Score;
                }
            }
        }

        private async Task<DisciplineDefinition[]> GetDefinitionsAsync()
        {
            var files = _dataFiles.Find("SlovakChildCompetitionsScoreDefinitions.json");
            // First throws if Find returns no matching file.
            var text = await _dataFiles.ReadTextAsync(files.First());
            return JsonConvert.DeserializeObject<DisciplineDefinition[]>(text);
        }
    }

    /// <summary>
    /// One entry of the JSON table, picked by discipline class and sex, holding that discipline's
    /// score bands.
    /// </summary>
    internal class DisciplineDefinition
    {
        public int DisciplineClassId { get; set; }

        public Sex Sex { get; set; }

        public IEnumerable<ScoreDefinition> Definitions { get; set; }
    }

    /// <summary>
    /// One score band: a best result from BestResultFrom to BestResultTo, both included, earns
    /// Score points.
    /// </summary>
    internal class ScoreDefinition
    {
        public decimal BestResultFrom { get; set; }

        public decimal BestResultTo { get; set; }

        public int Score { get; set; }
    }
}
