using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Phase of a discipline from the catalogue (heat, final, ...); the Id is given by the
    /// catalogue, not generated.
    /// </summary>
    public class PhaseClass : IEntity
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string DescriptionEn { get; set; }
        public string Qualify { get; set; }
        public string QualifyEn { get; set; }
        public string QualifyFrom { get; set; }
        public string QualifyFromEn { get; set; }
        public ICollection<Discipline> Disciplines { get; set; }
    }
}
