using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// The chocolate discipline definitions; internal like the definition type it returns.
    /// </summary>
    internal interface IChocolateDisciplineDefinitions
    {
        Task<IEnumerable<ChocolateDisciplineDefinition>> GetDefinitionsAsync();
    }
}
