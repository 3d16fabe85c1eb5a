/*
 * Technical view of one qualification settings entry, identified by discipline, category and phase
 * class ids, with definitions whose performance is text.
 */
using System.Collections.Generic;

namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class TechnicalQualificationSettingsDto
    {
        public int Id { get; set; }
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int PhaseClassId { get; set; }
        public IEnumerable<TechnicalQualificationDefinitionDto> Definitions { get; set; }
    }
}
