/*
 * Chooses the score-counting strategy for a race. Races whose type is listed in
 * GlobalConstants.RaceTypesUnconstrainedScoreCounting get the Unconstrained service, and all
 * others get Default. Services are resolved from an Autofac keyed index, so each
 * MasterScoreServiceType that can be picked needs a keyed registration.
 */
using Autofac.Features.Indexed;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Common;
using System;
using System.Linq;

namespace PritaRel.Application.Services.ResultService.TotalScore
{
    class MasterDisciplineScoreServiceFactory : ApplicationServiceBase<IMasterDisciplineScoreServiceFactory>, IMasterDisciplineScoreServiceFactory
    {
        private readonly IIndex<MasterScoreServiceType, IMasterDisciplineScoreService> serviceDict;

        public MasterDisciplineScoreServiceFactory(IIndex<MasterScoreServiceType, IMasterDisciplineScoreService> serviceDict)
        {
            this.serviceDict = serviceDict;
        }

        public IMasterDisciplineScoreService GetScoreService(Race race)
        {
            // A race with no RaceType stays on Default.
            var serviceType = MasterScoreServiceType.Default;

            // Count unconstrained master discipline results
            if (race.RaceType != null && GlobalConstants.RaceTypesUnconstrainedScoreCounting.Any(id => race.RaceType.Value == id))
            {
                serviceType = MasterScoreServiceType.Unconstrained;
            }

            // If no service is registered under the chosen key, the method throws
            // NotImplementedException instead of returning null.
            if (serviceDict.TryGetValue(serviceType, out var service))
            {
                return service;
            }

            throw new NotImplementedException();
        }
    }
}
