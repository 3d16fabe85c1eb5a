namespace PritaRel.Domain.Interfaces.Services.DomainServices.RaceStartsDomainService
{
    /// <summary>
    /// Race starts. The namespace is imported by the application; this documentation class is what makes it
    /// exist in the assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
