namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Kind of race held in RaceSetting; Teams races are scored per team.
    /// </summary>
    public enum RaceType
    {
        Individual = 0,
        Teams = 1
    }
}
