/*
 * Create input for a run qualification definition: an optional order, an athlete limit and the id
 * of the discipline athletes advance to.
 */
namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class CreateRunQualificationDefinitionInput
    {
        public int? Order { get; set; }
        public int MaximumAthletes { get; set; }
        public int AdvanceDisciplineId { get; set; }
    }
}
