/*
 * Contract for turning a set of result IDs into diploma PDF content, returned as a byte array.
 */
namespace PritaRel.Application.Services.DiplomaService
{
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IDiplomaService : IApplicationService
    {
        Task<byte[]> CreateResultsDiplomaPdfAsync(IEnumerable<int> resultIds);
    }
}
