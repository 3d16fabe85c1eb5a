using System.Collections.Generic;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Models;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// The combined events tables: which disciplines make up a combined event in a category, and
    /// the scoring constants of each discipline.
    /// </summary>
    public interface ICombinedEventsDeclarations
    {
        IEnumerable<CombinedEventsDefinition> GetCombinedEventsDefinitions(int disciplineClassId, int categoryClassId);
        CombinedEventsConstants GetCombinedEventsConstants(int id, Sex sex);
    }
}
