/*
 * Internal factory that picks a master discipline score service for a given race.
 */
namespace PritaRel.Application.Services.ResultService.TotalScore
{
    using PritaRel.Domain.Entities.User;

    internal interface IMasterDisciplineScoreServiceFactory
    {
        IMasterDisciplineScoreService GetScoreService(Race race);
    }
}
