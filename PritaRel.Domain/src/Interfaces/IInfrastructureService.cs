namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Marks a service of the infrastructure layer; the container registers every implementation
    /// it finds in the infrastructure assembly.
    /// </summary>
    public interface IInfrastructureService
    {
    }
}
