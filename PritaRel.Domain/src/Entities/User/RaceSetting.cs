using PritaRel.Domain.Interfaces.Database;
using PritaRel.Domain.Score;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Scoring settings of a race; the Id is the Id of the race.
    /// </summary>
    public class RaceSetting : IEntity
    {
        public int Id { get; set; }
        public Race Race { get; set; }
        public RaceType RaceType { get; set; }
        public ScoreResolverType ScoreResolverType { get; set; }
    }
}
