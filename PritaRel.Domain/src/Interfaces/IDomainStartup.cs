using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Prepares the domain once the application has started.
    /// </summary>
    public interface IDomainStartup
    {
        Task ApplicationStartedAsync();
    }
}
