/*
 * Serves qualification settings and their definitions in two shapes. Technical definitions hold
 * Performance as text, which ResultConverter turns to and from the stored value; run definitions
 * carry an order and map without conversion. Settings are read and created through the core
 * service, while single definitions and discipline classes come from the user entity repository,
 * whose SaveChangesAsync persists every change made here. Each technical conversion needs the
 * owning settings' discipline class and whether the application settings name a camera type other
 * than None, so both are fetched before converting. Lookups by discipline, category and phase
 * create the settings when none match.
 */
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Application.Services.QualificationSettingsService.Model;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Utils;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.QualificationSettingsService
{
    internal class QualificationSettingsService : IQualificationSettingsService, IApplicationService
    {
        private readonly IQualificationSettingsCoreService _qualificationSettingsCoreService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IUserEntityRepository _userEntityRepository;
        private readonly IMapper _mapper;

        public QualificationSettingsService(IQualificationSettingsCoreService qualificationSettingsCoreService,
            IApplicationSettingsService applicationSettingsService, IUserEntityRepository userEntityRepository, IMapper mapper)
        {
            _qualificationSettingsCoreService = qualificationSettingsCoreService;
            _applicationSettingsService = applicationSettingsService;
            _userEntityRepository = userEntityRepository;
            _mapper = mapper;
        }

        public async Task<TechnicalQualificationDefinitionDto> CreateTechnicalQualificationDefinitionAsync(int qualificationSettingsId, CreateTechnicalQualificationDefinitionInput input)
        {
            var settings = await _qualificationSettingsCoreService.GetSingleQualificationSettingsAsync(qualificationSettingsId);
            // This map ignores Performance, so the new definition holds no performance until the
            // conversion below fills it.
            var definition = _mapper.Map<QualificationDefinition>(input);

            // The discipline class of the owning settings, together with the camera flag, decides
            // how the text performance is converted.
            var disciplineClass = await _userEntityRepository.GetAsync<DisciplineClass>(settings.DisciplineClassId);

            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();
            var hasCamera = applicationSettings.CameraType != Domain.Enums.CameraType.None;
            definition.Performance = ResultConverter.ConvertTo(input.Performance, disciplineClass, hasCamera);

            // Adding to the settings' collection and then saving is what stores the new
            // definition; no separate insert call is made.
            settings.QualificationDefinitions.Add(definition);

            await _userEntityRepository.SaveChangesAsync();

            // Mapping after the save lets Id carry the key assigned when the row was stored. The
            // after-map turns the stored performance back into text; a null one leaves the DTO's
            // Performance null, because the profile ignores that member.
            return _mapper.Map<QualificationDefinition, TechnicalQualificationDefinitionDto>(definition, opt =>
                opt.AfterMap((source, destination) =>
                {
                    if (source.Performance == null) return;

                    destination.Performance = ResultConverter.ConvertFrom(source.Performance.Value, disciplineClass, hasCamera);
                })
            );
        }

        public async Task<RunQualificationDefinitionDto> CreateRunQualificationDefinitionAsync(int qualificationSettingsId, CreateRunQualificationDefinitionInput input)
        {
            var settings = await _qualificationSettingsCoreService.GetSingleQualificationSettingsAsync(qualificationSettingsId);
            // A run definition maps every matching member, so Order and the other fields need no
            // conversion before the definition is added and saved.
            var definition = _mapper.Map<QualificationDefinition>(input);

            settings.QualificationDefinitions.Add(definition);

            await _userEntityRepository.SaveChangesAsync();

            return _mapper.Map<RunQualificationDefinitionDto>(definition);
        }

        public async Task<IEnumerable<TechnicalQualificationSettingsDto>> GetTechnicalQualificationSettingsAsync()
        {
            var settings = await _qualificationSettingsCoreService.GetQualificationSettingsAsync();

            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();
            var hasCamera = applicationSettings.CameraType != Domain.Enums.CameraType.None;
            var result = new List<TechnicalQualificationSettingsDto>();
            foreach (var setting in settings)
            {
                // Each settings entry triggers its own discipline class lookup, so three settings
                // mean three extra reads; the camera flag is read once for all of them.
                var disciplineClass = await _userEntityRepository.GetAsync<DisciplineClass>(setting.DisciplineClassId);
                result.Add(MapTechnicalQualificationSettings(setting, disciplineClass, hasCamera));
            }

            return result;
        }

        public async Task<TechnicalQualificationSettingsDto> GetTechnicalQualificationDefinitionsAsync(QualificationSettingsDisciplineInput input)
        {
            var settings = await _qualificationSettingsCoreService.GetQualificationSettingsAsync();

            // Settings are matched on all three class ids; if several match, only the first one
            // found is used.
            var setting = settings.FirstOrDefault(x =>
                x.DisciplineClassId == input.DisciplineClassId && x.CategoryClassId == input.CategoryClassId && x.PhaseClassId == input.PhaseClassId);

            if (setting == null)
            {
                // With no match, settings are created for this triple and mapped directly, so no
                // performance conversion runs and any definitions keep Performance null.
                var createdSettings = await _qualificationSettingsCoreService.CreateQualificationSettingsAsync(input.DisciplineClassId, input.CategoryClassId, input.PhaseClassId);

                return _mapper.Map<TechnicalQualificationSettingsDto>(createdSettings);
            }

            var disciplineClass = await _userEntityRepository.GetAsync<DisciplineClass>(setting.DisciplineClassId);

            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();
            var hasCamera = applicationSettings.CameraType != Domain.Enums.CameraType.None;
            return MapTechnicalQualificationSettings(setting, disciplineClass, hasCamera);
        }

        /// <summary>
        /// Maps the settings with their definitions, then replaces each definition's performance
        /// with its converted text. Definitions whose stored performance is null are skipped and
        /// stay null, since the profile ignores Performance.
        /// </summary>
        private TechnicalQualificationSettingsDto MapTechnicalQualificationSettings(QualificationSettings setting, DisciplineClass disciplineClass, bool hasCamera)
        {
            return _mapper.Map<QualificationSettings, TechnicalQualificationSettingsDto>(setting, opt =>
                opt.AfterMap((source, destination) =>
                {
                    foreach (var definition in source.QualificationDefinitions)
                    {
                        if (definition.Performance == null) continue;

                        // Destination definitions are found by Id because they were built from the
                        // same source collection just mapped; First takes the first one with that
                        // Id.
                        destination.Definitions.First(x => x.Id == definition.Id).Performance = ResultConverter.ConvertFrom(definition.Performance.Value, disciplineClass, hasCamera);
                    }
                })
            );
        }

        public async Task<IEnumerable<RunQualificationSettingsDto>> GetRunQualificationSettingsAsync()
        {
            var settings = await _qualificationSettingsCoreService.GetQualificationSettingsAsync();
            // Run settings need no discipline class or camera flag, because their definitions
            // carry no performance to convert.
            return _mapper.Map<IEnumerable<RunQualificationSettingsDto>>(settings);
        }

        public async Task<RunQualificationSettingsDto> GetRunQualificationDefinitionsAsync(QualificationSettingsDisciplineInput input)
        {
            var settings = await _qualificationSettingsCoreService.GetQualificationSettingsAsync();

            var setting = settings.FirstOrDefault(x =>
                x.DisciplineClassId == input.DisciplineClassId && x.CategoryClassId == input.CategoryClassId && x.PhaseClassId == input.PhaseClassId);

            // This is the same find-or-create as the technical lookup: an unmatched triple creates
            // and returns new settings, mapped directly.
            if (setting == null)
            {
                var createdSettings = await _qualificationSettingsCoreService.CreateQualificationSettingsAsync(input.DisciplineClassId, input.CategoryClassId, input.PhaseClassId);

                return _mapper.Map<RunQualificationSettingsDto>(createdSettings);
            }

            return _mapper.Map<RunQualificationSettingsDto>(setting);
        }

        public async Task UpdateTechnicalQualificationDefinitionAsync(TechnicalQualificationDefinitionDto definitionDto)
        {
            // The parent settings are included because the discipline class id needed for the
            // conversion is read from them.
            var definition = await _userEntityRepository.GetAsync<QualificationDefinition>(definitionDto.Id, x => x
                .Include(i => i.QualificationSettings)
            );

            // Maps onto the loaded entity instead of a new one, so saving updates the existing
            // row; Performance is ignored here and set by the conversion below.
            _mapper.Map<TechnicalQualificationDefinitionDto, QualificationDefinition>(definitionDto, definition);

            var disciplineClass = await _userEntityRepository.GetAsync<DisciplineClass>(definition.QualificationSettings.DisciplineClassId);

            var applicationSettings = await _applicationSettingsService.GetApplicationSettingsAsync();
            var hasCamera = applicationSettings.CameraType != Domain.Enums.CameraType.None;
            // The DTO's performance is always run through the converter, so every update replaces
            // the stored value, including with whatever the converter returns for null text.
            definition.Performance = ResultConverter.ConvertTo(definitionDto.Performance, disciplineClass, hasCamera);

            await _userEntityRepository.SaveChangesAsync();
        }

        public async Task UpdateRunQualificationDefinitionAsync(RunQualificationDefinitionDto definitionDto)
        {
            var definition = await _userEntityRepository.GetAsync<QualificationDefinition>(definitionDto.Id);

            // Every matching member, including Order, overwrites the loaded definition before
            // saving.
            _mapper.Map<RunQualificationDefinitionDto, QualificationDefinition>(definitionDto, definition);

            await _userEntityRepository.SaveChangesAsync();
        }

        public Task RemoveQualificationDefinitionAsync(int qualificationDefinitionId)
        {
            // Removal goes by id and takes effect only once the returned save task completes; the
            // task is handed back rather than awaited here.
            _userEntityRepository.Remove<QualificationDefinition>(qualificationDefinitionId);

            return _userEntityRepository.SaveChangesAsync();
        }
    }
}
