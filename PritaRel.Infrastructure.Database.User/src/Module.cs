/*
 * Registers the user database pieces with Autofac: one shared options factory, and a user database
 * context created once per lifetime scope.
 */
using Autofac;
using PritaRel.Domain.Database.Context;
using PritaRel.Infrastructure.Database.User.Context;

namespace PritaRel.Infrastructure.Database.User
{
    public class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<UserDbContextOptionsFactory>().As<IUserDbContextOptionsFactory>().SingleInstance();
            // Resolvable only by the name "User", not as an unnamed IEntityContext.
            builder.RegisterType<UserDatabaseContext>().Named<IEntityContext>("User")
                .InstancePerLifetimeScope();

            base.Load(builder);
        }
    }
}
