/*
 * Declares club and athlete operations that return DTOs. It covers listing clubs (all, by id, or
 * those in use), checking an abbreviation, listing a club's athletes, searching, creating clubs
 * and athletes, removing unregistered entries, and setting an athlete's sex.
 */
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
using PritaRel.Domain.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService
{
    public interface IAthleteService : IApplicationService
    {
        Task<IEnumerable<ClubDto>> GetClubsAsync();
        Task<ClubDto> GetClubByIdAsync(int clubId);
        Task<IEnumerable<ClubDto>> GetUsedClubsAsync();
        Task<bool> CheckClubAbbreviationAsync(string abbreviation);
        Task<IEnumerable<AthleteDto>> GetAthletesFromClubAsync(int clubId);
        /// <summary>
        /// The club id is nullable, so a search can run without naming a club, and the
        /// onlyRegistered flag narrows the athlete set separately.
        /// </summary>
        Task<IEnumerable<AthleteDto>> SearchAthletesAsync(string searchText, bool onlyRegistered, int? clubId);
        Task<ClubDto> CreateClubAsync(CreateClubInput input);
        Task<AthleteDto> CreateAthleteAsync(CreateAthleteInput input, int clubId);
        Task RemoveUnregisteredClubsAsync();
        Task RemoveUnregisteredAthletesAsync();
        /// <summary>
        /// The athlete is found by a long EAN value rather than by an entity id.
        /// </summary>
        Task SetAthleteSexByEanAsync(long ean, Sex sex);
    }
}
