using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Qualification rules of a race for one discipline class, category and phase.
    /// </summary>
    public class QualificationSettings : IEntity
    {
        public int Id { get; set; }
        public int RaceId { get; set; }
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public int PhaseClassId { get; set; }
        public ICollection<QualificationDefinition> QualificationDefinitions { get; set; }
    }
}
