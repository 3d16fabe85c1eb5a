namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Marks a service of the application layer; the container registers every implementation it
    /// finds in the application assembly.
    /// </summary>
    public interface IApplicationService
    {
    }
}
