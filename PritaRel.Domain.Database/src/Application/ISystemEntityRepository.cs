using PritaRel.Domain.Database.Repository;

namespace PritaRel.Domain.Database.Application
{
    /// <summary>
    /// Repository over the system database (product registration, export metadata); the generic
    /// entity repository under its own interface.
    /// </summary>
    public interface ISystemEntityRepository : IEntityRepository
    {
    }
}
