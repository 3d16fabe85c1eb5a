namespace PritaRel.Application.Services.QualificationSettingsService
{
    using PritaRel.Application.Services.QualificationSettingsService.Model;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for the qualification rules of technical and running disciplines.
    /// </summary>
    public interface IQualificationSettingsService : IApplicationService
    {
        /// <summary>
        /// Technical and running definitions have separate input and output types, so each kind has
        /// its own create and update method.
        /// </summary>
        Task<TechnicalQualificationDefinitionDto> CreateTechnicalQualificationDefinitionAsync(int qualificationSettingsId, CreateTechnicalQualificationDefinitionInput input);

        /// <summary>
        /// Adds a running qualification definition under the settings with the given id and returns
        /// the stored result.
        /// </summary>
        Task<RunQualificationDefinitionDto> CreateRunQualificationDefinitionAsync(int qualificationSettingsId, CreateRunQualificationDefinitionInput input); 

        /// <summary>
        /// Vrati nastaveni kvalifikace pro vsechny technicke disciplineny
        /// </summary>
        Task<IEnumerable<TechnicalQualificationSettingsDto>> GetTechnicalQualificationSettingsAsync();

        /// <summary>
        /// Vrati zarazne definice pro techniickou disciplinu
        /// </summary>
        Task<TechnicalQualificationSettingsDto> GetTechnicalQualificationDefinitionsAsync(QualificationSettingsDisciplineInput input);

        /// <summary>
        /// Vrati nastaveni kvalifikace pro vsechny bezecke disciplineny.
        /// </summary>
        Task<IEnumerable<RunQualificationSettingsDto>> GetRunQualificationSettingsAsync();

        /// <summary>
        /// Vrati zarazne definice pro bezeckou disciplinu
        /// </summary>
        Task<RunQualificationSettingsDto> GetRunQualificationDefinitionsAsync(QualificationSettingsDisciplineInput input);

        /// <summary>
        /// Replaces a technical definition with the values of the given model.
        /// </summary>
        Task UpdateTechnicalQualificationDefinitionAsync(TechnicalQualificationDefinitionDto definitionDto);

        Task UpdateRunQualificationDefinitionAsync(RunQualificationDefinitionDto definitionDto);

        /// <summary>
        /// Removal is by definition id alone and works for both technical and running definitions.
        /// </summary>
        Task RemoveQualificationDefinitionAsync(int qualificationDefinitionId);
    }
}
