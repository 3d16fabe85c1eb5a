/*
 * Contract for a parameterless setup step run on the user repository.
 */
namespace PritaRel.Domain.Database.Application
{
    public interface IUserRepositoryInitializer
    {
        void Initialize();
    }
}
