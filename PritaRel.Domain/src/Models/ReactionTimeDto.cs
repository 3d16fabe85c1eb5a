namespace PritaRel.Domain.Models
{
    /// <summary>
    /// The reaction time to store on a result; null clears it.
    /// </summary>
    public class ReactionTimeDto
    {
        public int ResultId { get; set; }
        public decimal? ReactionTime { get; set; }
    }
}
