/*
 * Discipline, category and phase class ids that together identify one qualification settings
 * entry.
 */
namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class QualificationSettingsDisciplineInput
    {
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int PhaseClassId { get; set; }
    }
}
