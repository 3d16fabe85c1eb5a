namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// A job run on a schedule; it is run with no payload.
    /// </summary>
    public interface IRecurringJob : IJob
    {
        /// <summary>
        /// When the job runs, as a cron expression (see <see cref="ICronHelper"/>).
        /// </summary>
        string GetCronExpression();
    }
}
