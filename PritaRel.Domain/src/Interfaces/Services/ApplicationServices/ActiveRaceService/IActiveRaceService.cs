/*
 * Declares the contract for the active race. Callers can check whether one exists, get it as a
 * Race entity, switch it by race id (getting a RaceDto back), signal that it was removed, and read
 * or update its settings through DTOs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService.Models;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService
{
    public interface IActiveRaceService : IApplicationService
    {
        Task<bool> HasActiveRaceAsync();
        Task<Race> GetActiveRaceAsync();
        /// <summary>
        /// The includes delegate takes the race query and returns a reshaped one, so a caller can
        /// chain extra query steps such as eager loads.
        /// </summary>
        Task<Race> GetActiveRaceAsync(Func<IQueryable<Race>, IQueryable<Race>> includes);
        Task<RaceDto> SetActiveRaceAsync(int raceId);
        Task NotifyActiveRaceRemovedAsync();

        Task<RaceSettingDto> GetRaceSettingAsync();
        Task UpdateRaceSettingAsync(RaceSettingUpdateDto raceSetting);
    }
}
