/*
 * Technical qualification definition whose Performance is text, converted to and from the stored
 * value by the service.
 */
namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class TechnicalQualificationDefinitionDto
    {
        public int Id { get; set; }
        public string Performance { get; set; }
        public int MaximumAthletes { get; set; }
        public int AdvanceDisciplineId { get; set; }
    }
}
