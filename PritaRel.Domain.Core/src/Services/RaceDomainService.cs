/*
 * Queries the races of one season with optional filters, and creates races in bulk together with
 * their settings. Filtering runs in a fixed order: search text containing ExternalDatabaseId
 * followed by digits short-circuits to an exact id match and ignores the date range. Otherwise the
 * open-date bounds are applied in the database, and any remaining search text is matched in memory
 * after the rows are loaded. Creation pairs every new race with a fresh RaceSetting and writes
 * both in one save.
 */
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;

namespace PritaRel.Domain.Core.Services
{
    internal class RaceDomainService : IRaceDomainService
    {
        private readonly IUserEntityRepository _userEntityRepository;

        public RaceDomainService(IUserEntityRepository userEntityRepository)
        {
            _userEntityRepository = userEntityRepository;
        }

        public async Task<IEnumerable<Race>> GetRacesFromSeasonAsync(
            int season,
            DateTime? openDateFrom = null,
            DateTime? openDateTo = null,
            string searchText = null,
            Func<IQueryable<Race>, IQueryable<Race>> includes = null)
        {
            var queryable = _userEntityRepository.GetQueryable<Race>(x => x.Season == season, includes);

            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.Trim();

                // The pattern is unanchored, so "race ExternalDatabaseId:42 x" also matches and
                // yields id 42; digits too large for int fail TryParse and fall through to the
                // text search below.
                var match = Regex.Match(searchText, @"ExternalDatabaseId:(\d+)");

                if (match.Success && int.TryParse(match.Groups[1].Value, out int externalDatabaseId))
                {
                    // Date bounds are skipped on this path; the result is every race of the season
                    // carrying that external id.
                    queryable = queryable.Where(x => x.ExternalDatabaseId != null && x.ExternalDatabaseId == externalDatabaseId);
                    return await queryable.ToListAsync();
                }
            }

            if (openDateFrom != null)
            {
                // Both bounds compare calendar dates only, so they are inclusive whole days: an
                // openDateTo on a given day still keeps a race opening late that day.
                queryable = queryable.Where(x => x.OpenDate.Date >= openDateFrom.Value.Date);
            }

            if (openDateTo != null)
            {
                queryable = queryable.Where(x => x.OpenDate.Date <= openDateTo.Value.Date);
            }

            if (!string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.Trim();

                // Matching ignores case and diacritics, so "zurich" finds "Zürich" in title,
                // organiser or venue; a race matches if any one field contains the text. The
                // comparison runs in memory, as the database cannot compare by culture.
                var cultureInfo = CultureInfo.InvariantCulture;
                // Whitespace-only text trims to empty, and IndexOf of an empty string returns 0,
                // so then every race with a non-empty title, organiser or venue is kept.
                return (await queryable.ToListAsync()).Where(x =>

                    (!string.IsNullOrEmpty(x.Title) && cultureInfo.CompareInfo.IndexOf(x.Title, searchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1) ||
                    (!string.IsNullOrEmpty(x.Organiser) && cultureInfo.CompareInfo.IndexOf(x.Organiser, searchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1) ||
                    (!string.IsNullOrEmpty(x.Venue) && cultureInfo.CompareInfo.IndexOf(x.Venue, searchText, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) > -1)
                    ).ToList();
            }

            return await queryable.ToListAsync();
        }

        public async Task CreateRacesAsync(IEnumerable<Race> races)
        {
            // An array argument is used as is; any other sequence is enumerated once into an array
            // so the loop and CreateRangeAsync see the same items.
            Race[] racesList = races as Race[] ?? races.ToArray();

            var settingsList = new List<RaceSetting>();
            foreach (var race in racesList)
            {
                // The setting is linked through the Race navigation, not a key, so it can be added
                // in the same save as its race.
                settingsList.Add(new RaceSetting { Race = race });
            }

            await _userEntityRepository.CreateRangeAsync(racesList);
            await _userEntityRepository.CreateRangeAsync(settingsList);
            // One SaveChangesAsync writes races and settings together; an empty input stages
            // nothing.
            await _userEntityRepository.SaveChangesAsync();
        }
    }
}
