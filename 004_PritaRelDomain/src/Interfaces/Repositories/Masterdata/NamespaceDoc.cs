namespace PritaRel.Domain.Interfaces.Repositories.Masterdata
{
    /// <summary>
    /// Repositories of the master data. The namespace is imported by the application; this documentation class is what makes it
    /// exist in the assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
