/*
 * Create input for a technical qualification definition, with the performance given as text for
 * the service to convert.
 */
namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class CreateTechnicalQualificationDefinitionInput
    {
        public string Performance { get; set; }
        public int MaximumAthletes { get; set; }
        public int AdvanceDisciplineId { get; set; }
    }
}
