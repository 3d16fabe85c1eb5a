/*
 * Exposes Hangfire's cron builders through ICronHelper. Each method passes the interval straight
 * through and returns Hangfire's cron string.
 */
using PritaRel.Domain.Interfaces;

namespace PritaRel.Infrastructure.BackgroundProcessing
{
    class CronHelper : ICronHelper
    {
        public string MinuteInterval(int interval) => Hangfire.Cron.MinuteInterval(interval);

        public string HourInterval(int interval) => Hangfire.Cron.HourInterval(interval);

        public string DayInterval(int interval) => Hangfire.Cron.DayInterval(interval);

        public string MonthInterval(int interval) => Hangfire.Cron.MonthInterval(interval);
    }
}
