/*
 * Builds the application's Autofac container at startup. Configure registers the mediator, scans
 * the infrastructure, application and domain assemblies, picks a user database module from the
 * Application configuration section, and adds the fixed modules. It then copies in the framework
 * service collection, wires AutoMapper and builds the container. The built container is kept in
 * the static Container property, and its IServiceProvider is returned to the host. Each scan
 * helper loads its assembly by name and hands it to Utils and Events for marker-based
 * registration.
 */
using Autofac;
using Autofac.Extensions.DependencyInjection;
using AutoMapper;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PritaRel.Domain.Application.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PritaRel.DI
{
	public class Manager
	{
		/// <summary>
		/// Set by each Configure call; null until then.
		/// </summary>
		public static IContainer Container { get; private set; }
        
		public static IServiceProvider Configure(IServiceCollection services, IConfiguration configuration)
		{
			var builder = new ContainerBuilder();
			Events.RegisterMediator(builder);
			ConfigureInfrastructure(builder);
			ConfigureApplication(builder);
			ConfigureDomain(builder);
			// If the Application section is missing, Get returns null and this line throws before
			// the switch; any option other than CE or MSSQL reaches the default case.
			switch (configuration.GetSection("Application").Get<ApplicationOptions>().DatabaseOption)
			{
				case DatabaseOption.CE:
					{
						builder.RegisterModule<PritaRel.Infrastructure.Database.User.Module>();
						break;
					}
				case DatabaseOption.MSSQL:
					{
						builder.RegisterModule<PritaRel.Infrastructure.Database.User.Mssql.Module>();
						break;
					}
				default:
					{
						throw new Exception("Select valid DatabaseOption (CE or MSSQL) under Application section!");
					}
			}
			builder.RegisterModule<PritaRel.Infrastructure.Database.System.Module>();
			builder.RegisterModule<PritaRel.Infrastructure.Reporting.Module>();
			builder.RegisterModule<PritaRel.Domain.Database.Module>();
			// Autofac lets the last registration of a service win, so services added here override
			// earlier module and scan registrations of the same service.
			builder.Populate(services);
			RegisterAutoMapper(builder);
			Container = builder.Build();
			// Populate registered Autofac's IServiceProvider, so this returns a provider backed by
			// the whole container.
			return Container.Resolve<IServiceProvider>();
		}

		internal static void ConfigureInfrastructure(ContainerBuilder builder)
		{
			var targetAssembly = Assembly.Load(InfrastructureAssemblyName);
			// Autofac modules defined in the assembly run as well as the marker-based scans below.
			builder.RegisterAssemblyModules(targetAssembly);

			// Register services
			builder.RegisterAssemblyTypes(targetAssembly)
				.Where(t => typeof(PritaRel.Domain.Interfaces.IInfrastructureService).IsAssignableFrom(t))
				.AsImplementedInterfaces()
				.InstancePerLifetimeScope();

			Utils.RegisterTransientDependencies(builder, targetAssembly);
			Utils.RegisterSingletonDependencies(builder, targetAssembly);
			Utils.RegisterAutoMapperProfiles(builder, targetAssembly);
		}

		internal static void ConfigureApplication(ContainerBuilder builder)
		{
			var targetAssembly = Assembly.Load(ApplicationAssemblyName);
			builder.RegisterAssemblyModules(targetAssembly);

			// Register services
			builder.RegisterAssemblyTypes(targetAssembly)
				.Where(t => typeof(PritaRel.Domain.Interfaces.IApplicationService).IsAssignableFrom(t))
				.AsImplementedInterfaces()
				.InstancePerLifetimeScope()
				.PropertiesAutowired();

			Utils.RegisterTransientDependencies(builder, targetAssembly);
			Utils.RegisterSingletonDependencies(builder, targetAssembly);
			Utils.RegisterRecurringJobs(builder, targetAssembly);
			Utils.RegisterAutoMapperProfiles(builder, targetAssembly);
			// Only the application assembly is scanned for MediatR handlers.
			Events.RegisterAssembly(builder, targetAssembly);
		}

		internal static void ConfigureDomain(ContainerBuilder builder)
		{
			var targetAssembly = Assembly.Load(DomainAssemblyName);
			var targetCoreAssembly = Assembly.Load(DomainCoreAssemblyName);
			// The domain assembly contributes only AutoMapper profiles; everything else comes from
			// the core assembly.
			Utils.RegisterAutoMapperProfiles(builder, targetAssembly);
			builder.RegisterAssemblyModules(targetCoreAssembly);

			// Register services
			builder.RegisterAssemblyTypes(targetCoreAssembly)
				.Where(t => typeof(PritaRel.Domain.Interfaces.IApplicationService).IsAssignableFrom(t))
				.AsImplementedInterfaces()
				.InstancePerLifetimeScope()
				.PropertiesAutowired();
			builder.RegisterAssemblyTypes(targetCoreAssembly)
				.Where(t => typeof(PritaRel.Domain.Interfaces.IDomainService).IsAssignableFrom(t))
				.AsImplementedInterfaces()
				.InstancePerLifetimeScope()
				.PropertiesAutowired();

			Utils.RegisterTransientDependencies(builder, targetCoreAssembly);
			Utils.RegisterSingletonDependencies(builder, targetCoreAssembly);
			Utils.RegisterAutoMapperProfiles(builder, targetCoreAssembly);
		}

		internal static void RegisterAutoMapper(ContainerBuilder builder)
		{
			// AutoActivate builds the configuration when the container is built, so a bad profile
			// fails at startup; SingleInstance means profiles are resolved once from the root
			// scope.
			builder.Register(context =>
			{
				var profiles = context.Resolve<IEnumerable<Profile>>();
				return new MapperConfiguration(x =>
				{
					foreach (var profile in profiles)
						x.AddProfile(profile);
				});
			})
				.AsSelf()
				.AutoActivate()
				.SingleInstance();

			// Instance per dependency: each resolution creates a new mapper from the one shared
			// configuration.
			builder.Register(context => context.Resolve<IComponentContext>().Resolve<MapperConfiguration>().CreateMapper())
				.As<IMapper>();
		}

		internal static readonly string InfrastructureAssemblyName = "PritaRel.Infrastructure";
		internal static readonly string ApplicationAssemblyName = "PritaRel.Application";
		internal static readonly string DomainAssemblyName = "PritaRel.Domain";
		internal static readonly string DomainCoreAssemblyName = "PritaRel.Domain.Core";
	}
}
