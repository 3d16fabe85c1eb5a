using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// A category class as the client lists it, in both languages.
    /// </summary>
    public class CategoryClassDto
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string DescriptionEn { get; set; }
        public string ShortDescription { get; set; }
        public string ShortDescriptionEn { get; set; }
        public Sex Sex { get; set; }
    }
}
