/*
 * Declares scheduling of IJob instances, either right away or after a TimeSpan delay, each with an
 * optional payload object.
 */
using System;

namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    public interface IBackgroundProcessingService : IInfrastructureService
    {
        void CreateFireAndForgetJob(IJob job, object payload = null);

        void CreateDelayedJob(IJob job, TimeSpan delay, object payload = null);
    }
}
