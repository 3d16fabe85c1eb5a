/*
 * Declares entity-level discipline access. It covers reads by filter, ids, days, single id, or
 * disciplines sharing classes with a given one, plus removal, a combined-events membership test
 * and master discipline assignment.
 */
using PritaRel.Domain.Entities.User;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.DomainServices
{
    public interface IDisciplineDomainService : IDomainService
    {
        /// <summary>
        /// Most read overloads accept an includes delegate that reshapes the discipline query and
        /// defaults to null.
        /// </summary>
        Task<IEnumerable<Discipline>> GetDisciplinesAsync(System.Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null);
        Task<IEnumerable<Discipline>> GetDisciplinesAsync(Expression<System.Func<Discipline, bool>> filter, System.Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null);
        Task<IEnumerable<Discipline>> GetDisciplinesByIdAsync(IEnumerable<int> disciplineIds, System.Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null);
        Task<IEnumerable<Discipline>> GetDisciplinesByDayAsync(int[] days);
        Task<Discipline> GetDisciplineByIdAsync(int disciplineId, System.Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null);
        /// <summary>
        /// Takes the id of one discipline and returns a collection of disciplines.
        /// </summary>
        Task<IEnumerable<Discipline>> GetDisciplinesBySameClassesAsync(int disciplineId, System.Func<IQueryable<Discipline>, IQueryable<Discipline>> includes = null);
        Task RemoveDisciplinesAsync(IEnumerable<Discipline> disciplines);
        /// <summary>
        /// Takes a Discipline entity instead of an id and returns a bool.
        /// </summary>
        Task<bool> IsCombinedEventsMemberAsync(Discipline discipline);
        /// <summary>
        /// Takes the child Discipline entities and the master's int id, not the master entity.
        /// </summary>
        Task AssignMasterDisciplineAsync(IEnumerable<Discipline> childDisciplines, int masterDisciplineId);
    }
}
