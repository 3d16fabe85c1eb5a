/*
 * Creates and reads qualification settings tied to the active race obtained from
 * IActiveRaceService. Creation stamps the active race's id on a new record and saves it at once.
 * Listing loads the active race together with its settings and their definitions and returns that
 * collection, and the lookup by discipline, category and phase class filters that loaded list in
 * memory. Lookup by id goes straight to the repository and is not restricted to the active race.
 */
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Domain.Core.Services
{
    internal class QualificationSettingsCoreService : IQualificationSettingsCoreService
    {
        private readonly IActiveRaceService _activeRaceService;
        private readonly IUserEntityRepository _userEntityRepository;

        public QualificationSettingsCoreService(
            IActiveRaceService activeRaceService,
            IUserEntityRepository userEntityRepository)
        {
            _activeRaceService = activeRaceService;
            _userEntityRepository = userEntityRepository;
        }

        public async Task<QualificationSettings> CreateQualificationSettingsAsync(int disciplineClassId, int categoryClassId, int phaseClassId)
        {
            var activeRace = await _activeRaceService.GetActiveRaceAsync();

            var settings = new QualificationSettings
            {
                RaceId = activeRace.Id,
                DisciplineClassId = disciplineClassId,
                CategoryClassId = categoryClassId,
                PhaseClassId = phaseClassId
            };

            // CreateAsync only stages the record; SaveChangesAsync writes it, so the caller
            // receives a saved entity.
            await _userEntityRepository.CreateAsync(settings);
            await _userEntityRepository.SaveChangesAsync();

            return settings;
        }

        public async Task<IEnumerable<QualificationSettings>> GetQualificationSettingsAsync()
        {
            // ThenInclude loads each setting's QualificationDefinitions with the race, so the
            // returned settings need no further loading.
            var activeRace = await _activeRaceService.GetActiveRaceAsync(x => x
                .Include(i => i.QualificationSettings)
                .ThenInclude(i => i.QualificationDefinitions));

            return activeRace.QualificationSettings;
        }

        public Task<QualificationSettings> GetSingleQualificationSettingsAsync(int qualificationSettingsId)
        {
            // Local function used as the includes delegate, loading the definitions with the
            // single setting.
            IQueryable<QualificationSettings> Includes(IQueryable<QualificationSettings> x)
            {
                return x.Include(i => i.QualificationDefinitions);
            }

            return _userEntityRepository.GetAsync<QualificationSettings>(qualificationSettingsId, Includes);
        }

        public async Task<QualificationSettings> GetSingleQualificationSettingsByDisciplineAsync(int disciplineClassId, int categoryClassId, int phaseClassId)
        {
            // First throws InvalidOperationException when no setting of the active race matches
            // all three class ids; if several match, the first in the loaded collection wins.
            return (await GetQualificationSettingsAsync()).First(x =>
                        x.DisciplineClassId == disciplineClassId &&
                        x.CategoryClassId == categoryClassId &&
                        x.PhaseClassId == phaseClassId);
        }
    }
}
