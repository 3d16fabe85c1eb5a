/*
 * Links a discipline to one participant, or to several for a relay, through
 * RegistrationParticipants. In those rows Order is 0 for a single entry and the leg number for a
 * relay. The Result takes the registration's Id.
 */
using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Entry of one participant, or of a relay team, in a discipline.
    /// </summary>
    public class Registration : IEntity
    {
        public int Id { get; set; }
        public int DisciplineId { get; set; }
        public Discipline Discipline { get; set; }
        public int Track { get; set; }
        public string Team { get; set; }
        public string RelayTeamLabel { get; set; }
        public bool OutOfCompetition { get; set; }
        public string PersonalBest { get; set; }
        public string SeasonBest { get; set; }
        public string Handicap { get; set; }
        public ICollection<RegistrationParticipant> RegistrationParticipants { get; set; }
        /// <summary>
        /// May be null. When set, its Id equals this registration's Id.
        /// </summary>
        public Result Result { get; set; }
    }
}
