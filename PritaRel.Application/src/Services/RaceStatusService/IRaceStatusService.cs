/*
 * Contract for getting race status as a collection of RaceStatusDto objects, asynchronously and
 * with no parameters.
 */
namespace PritaRel.Application.Services.RaceStatusService
{
    using PritaRel.Application.Services.RaceStatusService.Models;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IRaceStatusService : IApplicationService
    {
        Task<IEnumerable<RaceStatusDto>> GetRaceStatusAsync();
    }
}
