/*
 * Carries a score configuration's id, string value and category class.
 */
using PritaRel.Domain.Models;

namespace PritaRel.Application.ScoreTeams.Models
{
    public class ScoreConfigurationDto
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public CategoryClassDto CategoryClass { get; set; }
    }
}
