namespace PritaRel.Domain.Interfaces.Repositories.User
{
    /// <summary>
    /// Repositories of the user database. The namespace is imported by the application; this documentation class is what makes it
    /// exist in the assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
