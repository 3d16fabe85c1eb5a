using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// One step of a qualification: up to MaximumAthletes advance to AdvanceDisciplineId, by place
    /// in the heat (Order) or by reaching the Performance.
    /// </summary>
    public class QualificationDefinition : IEntity
    {
        public int Id { get; set; }
        public int QualificationSettingsId { get; set; }
        public QualificationSettings QualificationSettings { get; set; }
        public int AdvanceDisciplineId { get; set; }
        public int MaximumAthletes { get; set; }
        public int? Order { get; set; }
        public decimal? Performance { get; set; }
    }
}
