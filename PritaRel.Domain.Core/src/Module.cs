/*
 * Registers the domain core services with Autofac. The startup service gets one instance per
 * lifetime scope, the two declaration and definition services are singletons, and a single
 * AthleteIndex is exposed under two interfaces.
 */
using PritaRel.Domain.Core.Common;
using PritaRel.Domain.Core.SearchIndex;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Models;
using Autofac;

namespace PritaRel.Domain.Core
{
    internal class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DomainStartup>().As<IDomainStartup>().InstancePerLifetimeScope();
            builder.RegisterType<CombinedEventsDeclarations>().As<ICombinedEventsDeclarations>().SingleInstance();            
            builder.RegisterType<ChocolateDisciplineDefinitions>().As<IChocolateDisciplineDefinitions>().SingleInstance();
            // Both interfaces resolve to the same singleton, so the index that DomainStartup
            // builds is the one that is searched; it is disposed when the container releases it.
            builder.RegisterType<AthleteIndex>()
                .As<ISearchIndex<AthleteSearchResult>>()
                .As<ISearchIndexBuilder<Athlete>>()
                .SingleInstance()
                .OnRelease(x => x.Dispose());
            base.Load(builder);
        }
    }
}
