/*
 * Manages score configurations for the active race: creating, updating, removing and reading them
 * through the user entity repository, with AutoMapper turning entities into DTOs. Creation and
 * listing both ask the active race service for the current race, so new entries attach to it and
 * listings are filtered by its Id. Each write is saved with SaveChangesAsync and then read back
 * with its CategoryClass included, so the returned DTO carries that class. A value is a
 * semicolon-separated list of decimals, which the parsed listing splits into an array.
 */
using PritaRel.Application.ScoreTeams.Models;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.ScoreTeams
{
    internal class ScoreConfigurationService : IScoreConfigurationService, IApplicationService
    {
        #region Private fields

        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IActiveRaceService _activeRaceService;
        private readonly AutoMapper.IMapper _mapper;

        #endregion

        #region Constructors

        public ScoreConfigurationService(IUserEntityRepository userEntityRepository, IActiveRaceService activeRaceService, AutoMapper.IMapper mapper)
        {
            _userEntityRepository = userEntityRepository;
            _activeRaceService = activeRaceService;
            _mapper = mapper;
        }

        #endregion

        #region Public methods

        public async Task<ScoreConfigurationDto> CreateScoreConfigurationAsync(CreateScoreConfigurationInput input)
        {
            Race activeRace = await _activeRaceService.GetActiveRaceAsync();

            // The value is trimmed before storing, so "  1;2.5; " is saved as "1;2.5".
            ScoreConfiguration scoreConfiguration = new ScoreConfiguration
            {
                Race = activeRace,
                Value = TrimScoreConfigurationValue(input.Value),
                CategoryClassId = input.CategoryClassId
            };

            await _userEntityRepository.CreateAsync(scoreConfiguration);
            await _userEntityRepository.SaveChangesAsync();

            // Reads the row back through the include-aware getter so the returned DTO has
            // CategoryClass filled, which the entity built above does not.
            return await GetScoreConfigurationAsync(scoreConfiguration.Id);
        }

        public async Task<ScoreConfigurationDto> UpdateScoreConfigurationAsync(UpdateScoreConfigurationInput input)
        {
            ScoreConfiguration scoreConfiguration = await _userEntityRepository.GetAsync<ScoreConfiguration>(input.Id);

            if (scoreConfiguration == null)
            {
                throw new DomainException($"Score configuration ID '{input.Id}' not found!");
            }

            scoreConfiguration.CategoryClassId = input.CategoryClassId;
            // Unlike creation, the update stores input.Value exactly as given, with no trimming.
            scoreConfiguration.Value = input.Value;

            await _userEntityRepository.SaveChangesAsync();

            // Reading back by input.Id returns the DTO with the updated CategoryClass loaded.
            return await GetScoreConfigurationAsync(input.Id);
        }

        public async Task RemoveScoreConfigurationAsync(int scoreConfigurationId)
        {
            _userEntityRepository.Remove<ScoreConfiguration>(scoreConfigurationId);

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task<ScoreConfigurationDto> GetScoreConfigurationAsync(int scoreConfigurationId)
        {
            ScoreConfiguration scoreConfiguration = await _userEntityRepository.GetAsync<ScoreConfiguration>(scoreConfigurationId, x => x.Include(i => i.CategoryClass));

            return _mapper.Map<ScoreConfigurationDto>(scoreConfiguration);
        }

        public async Task<IEnumerable<ScoreConfigurationDto>> GetScoreConfigurationsAsync()
        {
            // Eager-loads CategoryClass so each mapped DTO has it without further queries.
            Func<IQueryable<ScoreConfiguration>, IQueryable<ScoreConfiguration>> includes = x => x.Include(i => i.CategoryClass);

            Race race = await _activeRaceService.GetActiveRaceAsync();
            // Only configurations whose RaceId matches the active race are returned.
            var scoreConfigurations = await _userEntityRepository.QueryAsync((ScoreConfiguration x) => x.RaceId == race.Id, includes);

            return _mapper.Map<IEnumerable<ScoreConfigurationDto>>(scoreConfigurations);
        }

        public async Task<IEnumerable<ScoreConfigurationParsedDto>> GetScoreConfigurationsParsedAsync()
        {
            IEnumerable<ScoreConfigurationDto> scoreConfigurations =  await GetScoreConfigurationsAsync();

            // Select is deferred, so the values are parsed only when the caller enumerates the
            // result, and a format DomainException is raised then rather than at this await.
            return scoreConfigurations.Select(x => new ScoreConfigurationParsedDto
            {
                Id = x.Id,
                Value = x.Value,
                CategoryClass = x.CategoryClass,
                ValueParsed = ParseScoreConfigurationValueFromString(x.Value)
            });
        }

        #endregion

        #region Private methods

        private async Task<IEnumerable<CategoryClass>> FindExistingCategoryClassesAsync(IEnumerable<int> categoryClassIds)
        {
            int[] categoryClassIdArray = categoryClassIds as int[] ?? categoryClassIds.ToArray();

            if (!categoryClassIdArray.Any())
            {
                return Enumerable.Empty<CategoryClass>();
            }

            // Loads every CategoryClass whose Id is in the requested set.
            CategoryClass[] existingCategories = (await _userEntityRepository.QueryAsync<CategoryClass>(x => categoryClassIdArray.Contains(x.Id))).ToArray();

            // A count mismatch means some Id matched no row. Duplicate Ids also fail here: { 3, 3
            // } matches one row, so 2 != 1 and it throws.
            if (categoryClassIdArray.Count() != existingCategories.Count())
            {
                throw new DomainException("Unknown CategoryClassId specified!");
            }

            return existingCategories;
        }

        private string TrimScoreConfigurationValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Strips whitespace first, then leading and trailing semicolons: " ;1;2; " becomes
                // ";1;2;" and then "1;2". Inner empty segments remain.
                return value.Trim().Trim(';');
            }
            else
            {
                // Both null and "" are stored as null.
                return null;
            }
        }

        private decimal[] ParseScoreConfigurationValueFromString(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    return new decimal[] { };
                }

                // RemoveEmptyEntries drops empty segments, so "1;;2.5" yields [1, 2.5].
                // decimal.Parse uses the current culture's number format.
                return value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(decimal.Parse).ToArray();
            }
            catch (Exception)
            {
                // Every parse failure, such as "1;abc", is rethrown as a single DomainException,
                // and the original exception is not attached.
                throw new DomainException("Score configuration is not in a correct format!");
            }
        }

        #endregion
    }
}
