/*
 * Declares entity-level reads and writes for clubs and athletes. Clubs can be read all at once, by
 * a filter expression, by season, by id or by club number. Athletes can be read with optional
 * query shaping and by id, external id or EAN, and both clubs and athletes can be created singly
 * or in bulk.
 */
using PritaRel.Domain.Entities.User;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IAthleteDomainService : IDomainService
    {
        Task<IEnumerable<Club>> GetClubsAsync();
        Task<IEnumerable<Club>> GetClubsAsync(Expression<System.Func<Club, bool>> filter);
        Task<IEnumerable<Club>> GetClubsBySeasonAsync(int season);
        Task<Club> GetClubByIdAsync(int clubId);
        Task<Club> GetClubByNumberAsync(int clubNumber);

        /// <summary>
        /// The includes delegate reshapes the athlete query and defaults to null; the filtered
        /// overload accepts it too.
        /// </summary>
        Task<IEnumerable<Athlete>> GetAthletesAsync(System.Func<IQueryable<Athlete>, IQueryable<Athlete>> includes = null);
        Task<IEnumerable<Athlete>> GetAthletesAsync(Expression<System.Func<Athlete, bool>> filter, System.Func<IQueryable<Athlete>, IQueryable<Athlete>> includes = null);
        Task<Athlete> GetAthleteByIdAsync(int athleteId);
        /// <summary>
        /// External id is an int and EAN is a long, so these two lookups take keys of different
        /// types.
        /// </summary>
        Task<Athlete> GetAthleteByExternalIdAsync(int externalId);
        Task<Athlete> GetAthleteByEanAsync(long ean);

        Task CreateClubAsync(Club club);
        Task CreateClubsAsync(IEnumerable<Club> clubs);
        /// <summary>
        /// Athlete creation takes the owning club's id separately from the Athlete entity, for one
        /// athlete or a whole batch.
        /// </summary>
        Task CreateAthleteAsync(Athlete athlete, int clubId);
        Task CreateAthletesAsync(IEnumerable<Athlete> athletes, int clubId);
    }
}
