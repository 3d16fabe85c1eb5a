/*
 * Registers CronHelper with Autofac as ICronHelper, one instance per lifetime scope.
 */
using PritaRel.Domain.Interfaces;
using Autofac;

namespace PritaRel.Infrastructure.BackgroundProcessing
{
    class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<CronHelper>().As<ICronHelper>().InstancePerLifetimeScope();
        }
    }
}
