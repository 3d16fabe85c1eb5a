/*
 * Run qualification definition as exchanged with callers; on update, Id selects the stored
 * definition to overwrite.
 */
namespace PritaRel.Application.Services.QualificationSettingsService.Model
{
    public class RunQualificationDefinitionDto
    {
        public int Id { get; set; }
        public int? Order { get; set; }
        public int MaximumAthletes { get; set; }
        public int AdvanceDisciplineId { get; set; }
    }
}
