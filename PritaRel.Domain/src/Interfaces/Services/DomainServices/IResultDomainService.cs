/*
 * Declares asynchronous lookups of Result entities: by id, all results, by filter expression, by
 * one or several discipline ids, by a discipline, category and phase class triple, or by
 * registration id. Every method takes an optional includes function that receives an IQueryable of
 * Result and returns one, so callers can shape the query before it runs; it defaults to null.
 */
using PritaRel.Domain.Entities.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IResultDomainService : IDomainService
    {
        Task<PritaRel.Domain.Entities.User.Result> GetResultAsync(int resultId, Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);

        Task<IEnumerable<PritaRel.Domain.Entities.User.Result>> GetResultsAsync(Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);

        /// <summary>
        /// The filter is an expression tree rather than a plain delegate, so an IQueryable provider
        /// can translate it into its own query language.
        /// </summary>
        Task<IEnumerable<PritaRel.Domain.Entities.User.Result>> GetResultsAsync(Expression<Func<PritaRel.Domain.Entities.User.Result, bool>> filter, Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);

        Task<IEnumerable<PritaRel.Domain.Entities.User.Result>> GetResultsFromDisciplineAsync(int disciplineId, Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);

        /// <summary>
        /// Takes an array of discipline ids, where the method above takes a single id.
        /// </summary>
        Task<IEnumerable<PritaRel.Domain.Entities.User.Result>> GetResultsFromDisciplinesAsync(int[] disciplineIds, Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);

        Task<IEnumerable<PritaRel.Domain.Entities.User.Result>> GetResultsPhaseAsync(int disciplineClassId, int categoryClassId, int phaseClassId, Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);

        /// <summary>
        /// Returns a single Result rather than a collection for the given registration id.
        /// </summary>
        Task<PritaRel.Domain.Entities.User.Result> GetResultByRegistrationIdAsync(int registrationId, Func<IQueryable<PritaRel.Domain.Entities.User.Result>, IQueryable<PritaRel.Domain.Entities.User.Result>> includes = null);
    }
}
