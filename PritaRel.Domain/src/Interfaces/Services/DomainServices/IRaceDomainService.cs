/*
 * Declares race reads for one season and bulk creation of Race entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IRaceDomainService : IDomainService
    {
        /// <summary>
        /// Only the season is required. The open date bounds, search text and includes delegate all
        /// default to null, so a bare call passes just the season.
        /// </summary>
        Task<IEnumerable<Race>> GetRacesFromSeasonAsync(
            int season,
            DateTime? openDateFrom = null,
            DateTime? openDateTo = null,
            string searchText = null,
            Func<IQueryable<Race>, IQueryable<Race>> includes = null);

        Task CreateRacesAsync(IEnumerable<Race> races);
    }
}
