/*
 * Binds the generic entity repository to a context type and exposes it as ISystemEntityRepository,
 * adding no behavior.
 */
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Database.Repository;

namespace PritaRel.Domain.Database.Application
{
    internal class SystemEntityRepository<TContext> : EntityRepository<TContext>, ISystemEntityRepository where TContext : IEntityContext
    {
        public SystemEntityRepository(TContext context) : base(context)
        {
        }
    }
}
