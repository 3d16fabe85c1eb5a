/*
 * Registers the database repositories with Autofac, building each over either the context named
 * "User" or the one named "System". The first two registrations and the initializer are shared per
 * lifetime scope. The other three set no lifetime, so Autofac's default gives a new instance on
 * each resolve.
 */
using Autofac;
using Autofac.Core;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Database.Context;
using PritaRel.Domain.Database.Repository;

namespace PritaRel.Domain.Database
{
    internal class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One instance per scope serves both interfaces, so within a scope they resolve to the
            // same object.
            builder
                .RegisterType<ReadOnlyEntityRepository<IEntityContext>>()
                .As<IReadOnlyEntityRepository>()
                .As<IQueryableEntityRepository>()
                .WithParameter(ResolvedParameter.ForNamed<IEntityContext>("User"))
                .InstancePerLifetimeScope();

            // The writable repository is reachable only by the name "System", and only through the
            // read-only interface.
            builder
                .RegisterType<EntityRepository<IEntityContext>>()
                .Named<IReadOnlyEntityRepository>("System")
                .WithParameter(ResolvedParameter.ForNamed<IEntityContext>("System"))
                .InstancePerLifetimeScope();

            builder
                .RegisterType<UserEntityRepository<IEntityContext>>()
                .As<IUserEntityRepository>()
                .WithParameter(ResolvedParameter.ForNamed<IEntityContext>("User"));

            builder
                .RegisterType<SystemEntityRepository<IEntityContext>>()
                .As<ISystemEntityRepository>()
                .WithParameter(ResolvedParameter.ForNamed<IEntityContext>("System"));

            builder
                .RegisterType<RegistrationRepository>()
                .As<IRegistrationRepository>()
                .WithParameter(ResolvedParameter.ForNamed<IEntityContext>("User"));

            builder
                .RegisterType<UserRepositoryInitializer>()
                .As<IUserRepositoryInitializer>()
                .InstancePerLifetimeScope();
        }
    }
}
