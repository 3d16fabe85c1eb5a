/*
 * Options for bib generation: whether to keep assigned bibs, which participant ordering to use,
 * and an optional inclusive number range.
 */
namespace PritaRel.Application.Services.ParticipantService.Model
{
    public class GenerateBibsInput
    {
        public bool KeepExisting { get; set; }
        public GenerateBibsOrdering GenerateBibsOrdering { get; set; }
        /// <summary>
        /// Both range ends must be set together; setting only one makes GenerateBibsAsync throw.
        /// </summary>
        public int? RangeFrom { get; set; }
        public int? RangeTo { get; set; }
    }
}
