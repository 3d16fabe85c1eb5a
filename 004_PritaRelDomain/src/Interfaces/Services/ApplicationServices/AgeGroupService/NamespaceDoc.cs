namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.AgeGroupService
{
    /// <summary>
    /// Age groups. The namespace is imported by the application; this documentation class is what makes it
    /// exist in the assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
