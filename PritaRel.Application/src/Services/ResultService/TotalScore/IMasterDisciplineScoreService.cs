/*
 * Internal contract that updates a registration from results already grouped by an integer key.
 */
namespace PritaRel.Application.Services.ResultService.TotalScore
{
    using PritaRel.Domain.Entities.User;
    using System.Linq;

    internal interface IMasterDisciplineScoreService
    {
        void UpdateRegistrations(Registration registration, IGrouping<int, PritaRel.Domain.Entities.User.Result>[] results);
    }
}
