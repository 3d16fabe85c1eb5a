using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// Scoring constants of one discipline class for one sex, for the combined events points
    /// formulas A * (B - result)^C and A * (result - B)^C.
    /// </summary>
    public class CombinedEventsConstants
    {
        /// <summary>
        /// The discipline class the constants are for.
        /// </summary>
        public int Id { get; set; }
        public Sex Sex { get; set; }
        public decimal ConstA { get; set; }
        public decimal ConstB { get; set; }
        public decimal ConstC { get; set; }
    }

    /// <summary>
    /// One member discipline of a combined event: the combined event discipline class and
    /// category class, and the discipline class of the member.
    /// </summary>
    public class CombinedEventsDefinition
    {
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int CombinedEventsDisciplineClassId { get; set; }
    }
}
