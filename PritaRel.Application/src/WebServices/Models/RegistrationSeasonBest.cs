/*
 * Holds season best and personal best values as text rather than as parsed numbers.
 */
namespace PritaRel.Application.WebServices.Models
{
    public class RegistrationSeasonBest
    {
        public string SeasonBest { get; set; }
        
        public string PersonalBest { get; set; }
    }
}
