/*
 * Contract with two asynchronous qualification operations, each limited to one discipline
 * identified by its ID.
 */
namespace PritaRel.Application.Services.QualificationService
{
    using PritaRel.Domain.Interfaces;
    using System.Threading.Tasks;

    public interface IQualificationService : IApplicationService
    {
        Task AssignQualificationAsync(int disciplineId);

        Task QualifyAsync(int disciplineId);
    }
}
