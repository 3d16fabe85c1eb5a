namespace PritaRel.Domain.Interfaces.Database
{
    /// <summary>
    /// Entity kept by the entity repositories, keyed by an int Id.
    /// </summary>
    public interface IEntity
    {
        int Id { get; set; }
    }
}
