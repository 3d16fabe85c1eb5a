namespace PritaRel.Shared.Model
{
    /// <summary>
    /// Shared models. The namespace is imported by the application; this documentation class is what makes it
    /// exist in the assembly.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
