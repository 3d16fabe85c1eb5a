/*
 * Declares the discipline contract over DisciplineDto. It covers querying, searching, creating
 * (singly or in bulk), updating, removing, copying and moving disciplines between days. It also
 * covers toggling per-discipline print and official flags and managing pole vault heights. Most
 * members take int discipline ids, and several have global counterparts that act on all
 * disciplines at once.
 */
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Models;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService
{
    public interface IDisciplineService : IApplicationService
    {
        /// <summary>
        /// The filter is an expression over the Discipline entity rather than the DTO, and it
        /// defaults to null.
        /// </summary>
        Task<IEnumerable<DisciplineDto>> GetDisciplinesAsync(Expression<System.Func<Discipline, bool>> filter = null);
        Task<IEnumerable<CategoryClassDto>> GetUsedCategoryClassesAsync();
        /// <summary>
        /// The start time range comes back as a pair of DateTime values in one Tuple instead of a
        /// dedicated type.
        /// </summary>
        Task<System.Tuple<System.DateTime, System.DateTime>> GetDisciplinesStartTimeRangeAsync();

        Task<IEnumerable<DisciplineDto>> SearchDisciplinesAsync(SearchDisciplinesInput input);
        Task<DisciplineDto> GetDisciplineByIdAsync(int disciplineId);
        /// <summary>
        /// Takes a birth year and a Sex value and returns a single DisciplineDto.
        /// </summary>
        Task<DisciplineDto> SearchChocolateDisciplineAsync(int birthYear, Sex sex);
        /// <summary>
        /// Both the master discipline id and allowDuplicates are optional: the id defaults to null
        /// and allowDuplicates defaults to true.
        /// </summary>
        Task<DisciplineDto> CreateDisciplineAsync(CreateDisciplineInput input, int? masterDisciplineId = null, bool allowDuplicates = true);
        /// <summary>
        /// Unlike the single-create overload, the master discipline id must be passed here, though
        /// null is still allowed, while allowDuplicates keeps its default of true.
        /// </summary>
        Task<IEnumerable<DisciplineDto>> CreateDisciplinesAsync(IEnumerable<CreateDisciplineInput> inputs, int? masterDisciplineId, bool allowDuplicates = true);
        Task UpdateDisciplineAsync(int disciplineId, UpdateDisciplineInput input);
        Task UpdateDisciplineNoteResultAsync(int disciplineId, string noteResult, decimal? wind);
        Task RemoveDisciplinesByIdAsync(IEnumerable<int> disciplineIds);
        Task RemoveEmptyDisciplinesAsync();
        /// <summary>
        /// This overload narrows the removal to one day, given as an int.
        /// </summary>
        Task RemoveEmptyDisciplinesAsync(int day);
        Task RemoveAllDisciplinesAsync();
        /// <summary>
        /// Identifies a discipline by day plus discipline, category and phase class ids and a phase
        /// order string, and returns a bool.
        /// </summary>
        Task<bool> CheckDuplicitDisciplineAsync(int day, int disciplineClassId, int categoryClassId, int phaseClassId, string phaseOrder);
        Task SetDisciplineRegistrationsPrintTagAsync(int disciplineId, bool value);
        Task SetDisciplineResultsPrintTagAsync(int disciplineId, bool value);
        Task SetRegistrationsOfficialAsync(int disciplineId, bool value);
        Task SetAllRegistrationsOfficialAsync(bool value);
        Task SetResultsOfficialAsync(int disciplineId, bool value);
        Task SetAllResultsOfficialAsync(bool value);
        Task MoveDisciplinesToDayAsync(IEnumerable<int> disciplineIds, int day);
        /// <summary>
        /// Takes a count of copies and returns a collection of DisciplineDto rather than a single
        /// one.
        /// </summary>
        Task<IEnumerable<DisciplineDto>> CopyDisciplineAsync(int disciplineId, int count);
        Task<IEnumerable<DisciplineType>> GetDisciplineTypesAsync();
        /// <summary>
        /// Restricts the discipline types to the days given in the int array.
        /// </summary>
        Task<IEnumerable<DisciplineType>> GetDisciplineTypesAsync(int[] days);
        Task<IEnumerable<decimal>> GetPoleVaultHeightsAsync(int disciplineId);
        Task UpdatePoleVaultHeightsAsync(int disciplineId, IEnumerable<decimal> heights);
        Task ResetCameraIdsAsync();
    }
}
