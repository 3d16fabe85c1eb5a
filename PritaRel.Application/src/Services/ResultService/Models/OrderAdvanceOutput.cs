/*
 * Pairs a result identifier with an optional order-advance value.
 */
namespace PritaRel.Application.Services.ResultService.Models
{
    public class OrderAdvanceOutput
    {
        public int ResultId { get; set; }

        public int? OrderAdvance { get; set; }
    }
}
