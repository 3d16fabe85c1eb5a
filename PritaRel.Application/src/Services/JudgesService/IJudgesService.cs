/*
 * Contract for an application service that returns the list of judges as JudgeDto objects from the
 * web-services models.
 */
namespace PritaRel.Application.Services.JudgesService
{
    using PritaRel.Application.WebServices.Models;
    using PritaRel.Domain.Interfaces;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IJudgesService : IApplicationService
    {
        Task<IEnumerable<JudgeDto>> GetJudgesAsync();
    }
}
