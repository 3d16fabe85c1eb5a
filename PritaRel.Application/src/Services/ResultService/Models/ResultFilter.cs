/*
 * Holds the criteria for narrowing a result list: free search text and an unregistered-only flag.
 */
namespace PritaRel.Application.Services.ResultService.Models
{
    public class ResultFilter
    {
        public bool OnlyUnregisteredParticipants { get; set; }

        public string SearchText { get; set; }
    }
}
