using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Discipline from the catalogue (e.g. 100 m, long jump); the Id is given by the catalogue, not
    /// generated. Mask is the result input mask with a camera, MaskWithoutCamera the one for hand
    /// timing.
    /// </summary>
    public class DisciplineClass : IEntity
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string DescriptionEn { get; set; }
        public string ShortDescription { get; set; }
        public string ShortDescriptionEn { get; set; }
        public DisciplineType DisciplineType { get; set; }
        public string Mask { get; set; }
        public string MaskWithoutCamera { get; set; }
        public int Sort { get; set; }
        public int? TrackLength { get; set; }
        public int? LapsCount { get; set; }
        public ICollection<Discipline> Disciplines { get; set; }

        public bool IsRun()
        {
            return IsDisciplineTypeRun(DisciplineType);
        }

        public bool IsRelay()
        {
            return IsDisciplineTypeRelay(DisciplineType);
        }

        public bool IsCombinedEvent()
        {
            return DisciplineType == DisciplineType.CombinedEvents;
        }

        public static bool IsDisciplineTypeRun(DisciplineType disciplineType)
        {
            return disciplineType.IsRunType();
        }

        public static bool IsDisciplineTypeRelay(DisciplineType disciplineType)
        {
            return disciplineType.IsRelayType();
        }
    }
}
