/*
 * Scans an assembly for concrete types assignable to a marker type and registers them with a fixed
 * lifetime. Profiles are registered per scope, recurring jobs per scope and transients per
 * dependency as their interfaces, and singletons once as both their interfaces and their own type.
 */
using Autofac;
using AutoMapper;
using PritaRel.Domain.Interfaces;
using System.Reflection;

namespace PritaRel.DI
{
	internal static class Utils
	{
		/// <summary>
		/// Exposed only as Profile, so RegisterAutoMapper's IEnumerable&lt;Profile&gt; collects
		/// every one.
		/// </summary>
		public static void RegisterAutoMapperProfiles(ContainerBuilder builder, Assembly targetAssembly)
		{
			// Register AutoMapper Profiles
			builder.RegisterAssemblyTypes(targetAssembly)
				.Where(t => typeof(Profile).IsAssignableFrom(t))
				.InstancePerLifetimeScope().As<Profile>();
		}

		public static void RegisterRecurringJobs(ContainerBuilder builder, Assembly targetAssembly)
		{
			// Register RecurringJob
			builder.RegisterAssemblyTypes(targetAssembly)
				.Where(t => typeof(IRecurringJob).IsAssignableFrom(t))
				.AsImplementedInterfaces()
				.InstancePerLifetimeScope();
		}

		/// <summary>
		/// AsSelf lets a singleton also be resolved by its concrete class.
		/// </summary>
		public static void RegisterSingletonDependencies(ContainerBuilder builder, Assembly targetAssembly)
		{
			// Register ISingletonDependency
			builder.RegisterAssemblyTypes(targetAssembly)
				.Where(t => typeof(ISingletonDependency).IsAssignableFrom(t))
				.AsImplementedInterfaces().AsSelf()
				.SingleInstance()
				.PropertiesAutowired();
		}

		public static void RegisterTransientDependencies(ContainerBuilder builder, Assembly targetAssembly)
		{
			// Register ITransientDependency
			builder.RegisterAssemblyTypes(targetAssembly)
				.Where(t => typeof(ITransientDependency).IsAssignableFrom(t))
				.AsImplementedInterfaces()
				.InstancePerDependency()
				.PropertiesAutowired();
		}
	}
}
