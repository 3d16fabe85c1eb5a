/*
 * Internal record tying a discipline class id and a sex to an integer From–To range.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Interfaces
{
    internal class ChocolateDisciplineDefinition
    {
        public int DisciplineClassId { get; set; }
        public Sex Sex { get; set; }
        public int From { get; set; }
        public int To { get; set; }
    }
}
