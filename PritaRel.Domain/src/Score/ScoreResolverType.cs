/*
 * Lists score resolver kinds; with implicit numbering, CombinedEvents equals 0.
 */
namespace PritaRel.Domain.Score
{
    public enum ScoreResolverType
    {
        CombinedEvents,
        SlovakChildCompetitions,
        ParticipantCountsAscending,
        ParticipantCountsDescending
    }
}
