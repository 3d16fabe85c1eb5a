using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// One attempt of a technical result: a mark, or o/x/- for bar heights.
    /// </summary>
    public class Trial : IEntity
    {
        public int Id { get; set; }
        public int ResultId { get; set; }
        public Result Result { get; set; }
        public int Number { get; set; }
        public string Value { get; set; }
        public decimal? Wind { get; set; }
        public bool IsCurrent { get; set; }
    }
}
