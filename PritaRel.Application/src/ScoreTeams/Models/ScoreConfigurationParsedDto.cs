/*
 * Adds a decimal array, ValueParsed, to the inherited configuration fields.
 */
namespace PritaRel.Application.ScoreTeams.Models
{
    public class ScoreConfigurationParsedDto : ScoreConfigurationDto
    {
        public decimal[] ValueParsed { get; set; }
    }
}
