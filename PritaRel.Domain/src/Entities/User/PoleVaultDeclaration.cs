using PritaRel.Domain.Interfaces.Database;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Bar heights declared for a discipline with bar heights, in the order of the attempt slots.
    /// The Id is the Id of the discipline.
    /// </summary>
    public class PoleVaultDeclaration : IEntity
    {
        public int Id { get; set; }
        public Discipline Discipline { get; set; }
        public decimal Height1 { get; set; }
        public decimal Height2 { get; set; }
        public decimal Height3 { get; set; }
        public decimal Height4 { get; set; }
        public decimal Height5 { get; set; }
        public decimal Height6 { get; set; }
        public decimal Height7 { get; set; }
        public decimal Height8 { get; set; }
        public decimal Height9 { get; set; }
        public decimal Height10 { get; set; }
        public decimal Height11 { get; set; }
        public decimal Height12 { get; set; }
        public decimal Height13 { get; set; }
        public decimal Height14 { get; set; }
        public decimal Height15 { get; set; }
        public decimal Height16 { get; set; }
        public decimal Height17 { get; set; }
        public decimal Height18 { get; set; }
        public decimal Height19 { get; set; }
        public decimal Height20 { get; set; }
    }
}
