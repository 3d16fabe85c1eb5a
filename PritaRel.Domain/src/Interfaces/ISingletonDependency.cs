namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Marks a type the container keeps one instance of for the whole application.
    /// </summary>
    public interface ISingletonDependency
    {
    }
}
