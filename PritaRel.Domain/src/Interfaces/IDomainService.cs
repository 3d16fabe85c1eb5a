namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Marks an entity-level service of the domain layer; the container registers every
    /// implementation it finds in the domain core assembly.
    /// </summary>
    public interface IDomainService
    {
    }
}
