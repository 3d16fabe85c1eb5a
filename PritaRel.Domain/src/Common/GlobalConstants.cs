namespace PritaRel.Domain.Common
{
    /// <summary>
    /// Fixed values of the program. The class ids match the catalogues shipped in
    /// Content/CategoryClasses, DisciplineClasses and PhaseClasses.{culture}.json.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Measured attempts of a jump or throw.
        /// </summary>
        public const int TechnicalDisciplineTrialsCount = 6;

        /// <summary>
        /// Bar heights of a vertical jump, one per height of the pole vault declaration.
        /// </summary>
        public const int PoleVaultDisciplineTrialsCount = 20;

        public const int RadioCupDisciplineClassId = 70;
        public const int IntermediateSchoolCupDisciplineClassId = 71;

        /// <summary>
        /// Phase of a discipline run without rounds.
        /// </summary>
        public const int DefaultPhaseClassId = 0;
        public const int PhaseClassRunId = 1;
        public const int PhaseClassHeatId = 2;
        public const int PhaseClassFinalId = 4;
        public const int PhaseClassFirstSeries = 5;
        public const int PhaseClassSecondSeries = 6;

        /// <summary>
        /// Longest track length run on the straight (110 m hurdles); longer runs use the curved
        /// lanes.
        /// </summary>
        public const int MaxStraightTrackLength = 110;

        /// <summary>
        /// Points by place when a category has no score configuration of its own.
        /// </summary>
        public static readonly decimal[] DefaultScoreConfiguration = { 8, 7, 6, 5, 4, 3, 2, 1 };

        public static readonly string[] RelayTeamLabels = { "A", "B", "C", "D", "E", "F", "G", "H" };

        /// <summary>
        /// Remote race-type ids (Race.RaceType) whose master disciplines count every result of the
        /// lead participant.
        /// </summary>
        public static readonly int[] RaceTypesUnconstrainedScoreCounting = { 4 };
    }
}
