namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Marks a type the container creates anew for every dependency.
    /// </summary>
    public interface ITransientDependency
    {
    }
}
