namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Builds cron expressions for recurring jobs.
    /// </summary>
    public interface ICronHelper
    {
        string MinuteInterval(int interval);
    }
}
