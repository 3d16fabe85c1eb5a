/*
 * Declares race management over RaceDto: listing races (all or filtered), reading one by id,
 * creating, updating, and marking a race as deleted by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService
{
    public interface IRaceService : IApplicationService
    {
        Task<IEnumerable<RaceDto>> GetRacesAsync();
        /// <summary>
        /// This overload narrows the list with a RaceFilter object.
        /// </summary>
        Task<IEnumerable<RaceDto>> GetRacesAsync(RaceFilter filter);
        Task<RaceDto> GetRaceAsync(int raceId);
        Task<RaceDto> CreateRaceAsync(CreateRaceInput input);
        Task UpdateRaceAsync(UpdateRaceInput input);
        Task SetRaceDeletedAsync(int raceId);
    }
}
