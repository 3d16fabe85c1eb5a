namespace PritaRel.Domain.Models
{
    /// <summary>
    /// Base of the transfer objects that stand for one stored entity, carrying its Id.
    /// </summary>
    public abstract class EntityDto
    {
        public int Id { get; set; }
    }
}
