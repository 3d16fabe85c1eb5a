using DateTime = global::System.DateTime;

namespace PritaRel.Domain.Entities.System
{
    /// <summary>
    /// One telemetry event: its type, time and key=value data.
    /// </summary>
    public class TelemetryHit
    {
        public string HitType { get; set; }
        public DateTime HitTime { get; set; }
        public string Data { get; set; }
    }
}
