/*
 * Wires Hangfire into the app. Service registration points its storage at a SQLite file in the
 * application data directory. Pipeline setup starts a one-worker job server and the dashboard,
 * then replaces the stored recurring jobs with those resolved from the container.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Shared;
using Hangfire;
using Hangfire.SQLite;

using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace PritaRel.Infrastructure.BackgroundProcessing
{
    public static class BackgroundProcessingExtension
    {
        public static void AddBackgroundProcessing(this IServiceCollection services)
        {
            var applicationDataDirectory = Paths.ApplicationDataDirectory;

            // The file name is appended directly to the directory, so the directory value must end
            // with a path separator.
            services.AddHangfire(x => x.UseSQLiteStorage($"Data Source={applicationDataDirectory}Storage.sqlite;"));
        }

        public static void UseBackgroundProcessing(this IApplicationBuilder app)
        {
            // One worker means this server runs jobs one at a time.
            var hangfireOptions = new BackgroundJobServerOptions
            {
                WorkerCount = 1
            };
            app.UseHangfireServer(hangfireOptions);
            app.UseHangfireDashboard();

            var recurringJobs = app.ApplicationServices.GetServices<IRecurringJob>();
            BackgroundProcessingService.RegisterRecurringJobs(recurringJobs);
        }
    }
}
