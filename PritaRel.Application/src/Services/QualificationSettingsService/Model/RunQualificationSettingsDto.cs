/*
 * Run view of one qualification settings entry: the discipline, category and phase class ids that
 * identify it, plus its definitions, each of which carries an optional order.
 */
using System.Collections.Generic;

namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class RunQualificationSettingsDto
    {
        public int Id { get; set; }
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int PhaseClassId { get; set; }
        public IEnumerable<RunQualificationDefinitionDto> Definitions { get; set; }
    }
}
