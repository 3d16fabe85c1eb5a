namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Kind of a discipline class, stored as a byte (DisciplineClass.DisciplineType) and given by
    /// the discipline class catalogue.
    /// </summary>
    public enum DisciplineType : byte
    {
        /// <summary>
        /// Running on time, each athlete alone; lower is better.
        /// </summary>
        Run = 1,
        Relay = 2,
        RelayXxl = 3,
        SprintHurdlesRelay = 4,
        RaceWalkingTrack = 5,
        RaceWalkingTrail = 6,
        /// <summary>
        /// Horizontal jumps: six measured attempts with wind.
        /// </summary>
        LongJump = 7,
        /// <summary>
        /// Six measured attempts without wind.
        /// </summary>
        Throws = 8,
        /// <summary>
        /// Vertical jumps: bar heights from the pole vault declaration, attempts marked o/x.
        /// </summary>
        PoleVault = 9,
        /// <summary>
        /// Master discipline of combined events; its result is the sum of the members' scores.
        /// </summary>
        CombinedEvents = 10
    }

    public static class DisciplineTypeExtension
    {
        public static bool IsRunType(this DisciplineType disciplineType)
        {
            return disciplineType == DisciplineType.Run
                || disciplineType == DisciplineType.RaceWalkingTrack
                || disciplineType == DisciplineType.RaceWalkingTrail;
        }

        public static bool IsRelayType(this DisciplineType disciplineType)
        {
            return disciplineType == DisciplineType.Relay
                || disciplineType == DisciplineType.RelayXxl
                || disciplineType == DisciplineType.SprintHurdlesRelay;
        }

        /// <summary>
        /// Field events, and the combined events total, where a higher result is better.
        /// </summary>
        public static bool IsTechnicalType(this DisciplineType disciplineType)
        {
            return disciplineType == DisciplineType.LongJump
                || disciplineType == DisciplineType.Throws
                || disciplineType == DisciplineType.PoleVault
                || disciplineType == DisciplineType.CombinedEvents;
        }
    }
}
