namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.ParticipantSearchService
{
    /// <summary>
    /// Participant search. The namespace is imported by the application; this documentation class is what makes it
    /// exist in the assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
