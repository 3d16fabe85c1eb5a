/*
 * Registers the SQL Server user database parts with Autofac: one shared options factory, and a
 * user context that callers resolve as IEntityContext.
 */
using PritaRel.Domain.Database.Context;
using PritaRel.Infrastructure.Database.User.Context;
using Autofac;
using System.Reflection;

namespace PritaRel.Infrastructure.Database.User.Mssql
{
    public class Module : global::Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterType<UserMssqlDbContextOptionsFactory>()
                .As<IUserDbContextOptionsFactory>()
                .SingleInstance();

            // Keyed "User" so callers pick this context by name. Each lifetime scope gets one
            // instance, built from the shared options factory above.
            builder.RegisterType<MssqlUserDatabaseContext>()
                .Named<IEntityContext>("User")
                .InstancePerLifetimeScope();

            base.Load(builder);
        }
    }
}
