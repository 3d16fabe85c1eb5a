/*
 * Creates, updates, removes and reads total-score category groups, which link a race to a set of
 * category classes. Create and Update first resolve the requested category class ids through
 * FindExistingCategoryClassesAsync. That method throws DomainException when any id has no match,
 * so nothing is saved on bad input. Create attaches the group to the active race, and the list
 * query returns only groups of the active race. Every write ends with the repository's
 * SaveChangesAsync, and results are returned as DTOs through AutoMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.ScoreTeams.Models;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using AutoMapper;
using Microsoft.EntityFrameworkCore;

namespace PritaRel.Application.ScoreTeams
{
    internal class TotalScoreCategoryGroupConfigurationService :
        ITotalScoreCategoryGroupConfigurationService, IApplicationService
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IMapper _mapper;

        public TotalScoreCategoryGroupConfigurationService(
            IActiveRaceService activeRaceService,
            IUserEntityRepository userEntityRepository,
            IMapper mapper)
        {
            _activeRaceService = activeRaceService;
            _userEntityRepository = userEntityRepository;
            _mapper = mapper;
        }

        public async Task<TotalScoreCategoryGroupDto> CreateTotalScoreCategoryGroupAsync(
            CreateTotalScoreCategoryGroupInput input)
        {
            // Ids are resolved before the race is fetched or anything is created, so an unknown id
            // aborts the whole call.
            var inputCategoryClasses = (await FindExistingCategoryClassesAsync(input.CategoryClassIds)).ToArray();

            var race = await _activeRaceService.GetActiveRaceAsync();

            var totalScoreCategoryGroup = new TotalScoreCategoryGroup
            {
                Race = race
            };

            // With no ids, CategoryClasses is left as the entity initialises it, and the group is
            // saved without links.
            if (inputCategoryClasses.Any())
            {
                totalScoreCategoryGroup.CategoryClasses = inputCategoryClasses.Select(categoryClass => new TotalScoreCategoryGroupCategoryClass
                {
                    CategoryClass = categoryClass
                }).ToArray();
            }

            await _userEntityRepository.CreateAsync(totalScoreCategoryGroup);
            await _userEntityRepository.SaveChangesAsync();

            return _mapper.Map<TotalScoreCategoryGroupDto>(totalScoreCategoryGroup);
        }

        public async Task<TotalScoreCategoryGroupDto> UpdateTotalScoreCategoryGroupAsync(
            UpdateTotalScoreCategoryGroupInput input)
        {
            // Link rows are loaded with the group because the merge below compares against their
            // CategoryClassId values.
            var totalScoreCategoryGroup = await _userEntityRepository.GetAsync<TotalScoreCategoryGroup>(input.Id,
                x => x.Include(i => i.CategoryClasses));

            if (totalScoreCategoryGroup == null)
            {
                throw new DomainException($"Total score category group configuration ID '{input.Id}' not found!");
            }

            var inputCategoryClasses = (await FindExistingCategoryClassesAsync(input.CategoryClassIds)).ToArray();

            // An empty id list leaves the existing links untouched rather than clearing them.
            if (inputCategoryClasses.Any())
            {
                // This list starts with the links to keep: existing links whose class is still
                // requested.
                var categoryClassLinks = new List<TotalScoreCategoryGroupCategoryClass>(totalScoreCategoryGroup.CategoryClasses
                    .Where(x => inputCategoryClasses.Select(c => c.Id).Contains(x.CategoryClassId)));

                // Adds links only for requested classes not yet linked. For example, existing {1,
                // 2} and requested {2, 3} keep 2, add 3, and drop 1 from the collection.
                foreach (var categoryClass in inputCategoryClasses)
                {
                    if (totalScoreCategoryGroup.CategoryClasses.All(x => x.CategoryClassId != categoryClass.Id))
                    {
                        categoryClassLinks.Add(new TotalScoreCategoryGroupCategoryClass
                        {
                            CategoryClass = categoryClass, TotalScoreCategoryGroup = totalScoreCategoryGroup
                        });
                    }
                }

                // The whole collection is replaced with the merged list, so links missing from it
                // are no longer in the group's CategoryClasses.
                totalScoreCategoryGroup.CategoryClasses = categoryClassLinks;
            }

            await _userEntityRepository.SaveChangesAsync();

            return _mapper.Map<TotalScoreCategoryGroupDto>(totalScoreCategoryGroup);
        }
 
        /// <summary>
        /// No existence check is made here. The outcome for an unknown id depends on the
        /// repository's Remove.
        /// </summary>
        public async Task RemoveTotalScoreCategoryGroupAsync(int totalScoreCategoryGroupId)
        {
            _userEntityRepository.Remove<TotalScoreCategoryGroup>(totalScoreCategoryGroupId);
            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task<IEnumerable<TotalScoreCategoryGroupDto>> GetTotalScoreCategoryGroupsAsync()
        {
            // Loads the link rows and their CategoryClass so the mapper can fill category class
            // details in each DTO.
            Func<IQueryable<TotalScoreCategoryGroup>, IQueryable<TotalScoreCategoryGroup>> includes = x => x
                .Include(i => i.CategoryClasses)
                .ThenInclude(i => i.CategoryClass);

            var race = await _activeRaceService.GetActiveRaceAsync();

            var totalScoreCategoryGroups = await _userEntityRepository
                .QueryAsync<TotalScoreCategoryGroup>(x => x.RaceId == race.Id, includes);

            return _mapper.Map<IEnumerable<TotalScoreCategoryGroupDto>>(totalScoreCategoryGroups);
        }

        public async Task<TotalScoreCategoryGroupDto> GetTotalScoreCategoryGroupAsync(int totalScoreCategoryGroupId)
        {
            // Unlike the list method, this lookup is not limited to the active race. The result
            // goes to the mapper without a null check.
            Func<IQueryable<TotalScoreCategoryGroup>, IQueryable<TotalScoreCategoryGroup>> includes = x => x
                .Include(i => i.CategoryClasses)
                .ThenInclude(i => i.CategoryClass);

            var totalScoreCategoryGroup = await _userEntityRepository
                .GetAsync(totalScoreCategoryGroupId, includes);

            return _mapper.Map<TotalScoreCategoryGroupDto>(totalScoreCategoryGroup);
        }

        private async Task<IEnumerable<CategoryClass>> FindExistingCategoryClassesAsync(
            IEnumerable<int> categoryClassIds)
        {
            // Materialises the ids once, reusing the input if it is already an array, so the query
            // and the count see the same values.
            var categoryClassIdArray = categoryClassIds as int[] ?? categoryClassIds.ToArray();

            // An empty id list returns no classes and skips the query.
            if (!categoryClassIdArray.Any())
            {
                return Enumerable.Empty<CategoryClass>();
            }

            var categoryClasses = (await _userEntityRepository.QueryAsync<CategoryClass>(
                x => categoryClassIdArray.Contains(x.Id))).ToArray();

            // The count check catches unknown ids. Duplicate ids also fail it, because the query
            // returns each matching class only once; for example, [4, 4] yields one class against
            // a count of 2.
            if (categoryClassIdArray.Count() != categoryClasses.Count())
            {
                throw new DomainException("Unknown CategoryClassId specified!");
            }

            return categoryClasses;
        }
    }
}
