using Autofac;
using PritaRel.Domain.Database.Context;
using PritaRel.Infrastructure.Database.System.Context;

namespace PritaRel.Infrastructure.Database.System
{
    public class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Resolved only by the key "System"; one context per lifetime scope, as the user context.
            builder.RegisterType<SystemDatabaseContext>().Named<IEntityContext>("System")
                .InstancePerLifetimeScope();

            base.Load(builder);
        }
    }
}
