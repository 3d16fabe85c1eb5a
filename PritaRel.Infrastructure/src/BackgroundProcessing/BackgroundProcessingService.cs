/*
 * Hands jobs to Hangfire as fire-and-forget, delayed or recurring work, each run through the job's
 * ExecuteAsync with an optional payload. The instance methods enqueue or schedule one call each.
 * The static pair runs at startup: every stored recurring job is removed, then each supplied job
 * is added back under its own cron expression.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using System;
using System.Collections.Generic;
using Hangfire;
using Hangfire.Storage;

namespace PritaRel.Infrastructure.BackgroundProcessing
{
    internal class BackgroundProcessingService : IBackgroundProcessingService, IInfrastructureService
    {
        public void CreateFireAndForgetJob(IJob job, object payload = null)
        {
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }

            // Hangfire stores the call expression, so the payload must be serializable to survive
            // until a worker runs it.
            BackgroundJob.Enqueue(() => job.ExecuteAsync(payload));
        }

        public void CreateDelayedJob(IJob job, TimeSpan delay, object payload = null)
        {
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }

            // The delay counts from the moment this call schedules the job.
            BackgroundJob.Schedule(() => job.ExecuteAsync(payload), delay);
        }

        internal static void RegisterRecurringJobs(IEnumerable<IRecurringJob> recurringJobs)
        {
            // Clearing first drops stored recurring jobs that no longer have a registered
            // implementation.
            RemoveAllRecurringJobs();

            foreach (var recurringJob in recurringJobs)
            {
                RecurringJob.AddOrUpdate(() => recurringJob.ExecuteAsync(null),
                    recurringJob.GetCronExpression());
            }
        }

        internal static void RemoveAllRecurringJobs()
        {
            using (var connection = JobStorage.Current.GetConnection())
            {
                var recurringJobs = connection.GetRecurringJobs();
                foreach (var job in recurringJobs)
                {
                    RecurringJob.RemoveIfExists(job.Id);
                }
            }
        }
    }
}
