/*
 * Autofac module for this assembly whose Load only calls the base implementation and registers
 * nothing of its own.
 */
using Autofac;

namespace PritaRel.Infrastructure.Reporting
{
    internal class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
        }
    }
}
