/*
 * Declares creation and reading of QualificationSettings entities. Settings can be read all at
 * once, by their own id, or by the discipline, category and phase class ids they are keyed on.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IQualificationSettingsCoreService : IDomainService
    {
        /// <summary>
        /// Creation uses the same three class ids as the keyed lookup, in the same order:
        /// discipline, category and phase.
        /// </summary>
        Task<QualificationSettings> CreateQualificationSettingsAsync(int disciplineClassId, int categoryClassId, int phaseClassId);
        Task<IEnumerable<QualificationSettings>> GetQualificationSettingsAsync();
        Task<QualificationSettings> GetSingleQualificationSettingsAsync(int qualificationSettingsId);
        Task<QualificationSettings> GetSingleQualificationSettingsByDisciplineAsync(
            int disciplineClassId, int categoryClassId, int phaseClassId);
    }
}
