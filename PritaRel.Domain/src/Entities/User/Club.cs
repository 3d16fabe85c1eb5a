/*
 * Holds one club of one season as settable properties. Season and Number are the values that
 * Athlete.ClubSeason and Athlete.ClubNumber refer to.
 */
using PritaRel.Domain.Interfaces.Database;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    public class Club : IEntity
    {
        public int Id { get; set; }
        public int? ExternalDatabaseId { get; set; }
        public int Season { get; set; }
        public int Number { get; set; }
        public string Abbreviation { get; set; }
        public string Title { get; set; }
        public string Country { get; set; }
        public ICollection<Athlete> Athletes { get; set; }
    }
}
