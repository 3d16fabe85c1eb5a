/*
 * Registers MediatR in Autofac: one mediator per lifetime scope, a factory that resolves handlers
 * from the container, and scanned request and notification handlers.
 */
using Autofac;
using Autofac.Core;
using MediatR;
using System.Linq;
using System.Reflection;

namespace PritaRel.DI
{
	internal static class Events
	{
		private const string RequestKey = "handler";
		public static void RegisterMediator(ContainerBuilder builder)
		{
			builder.RegisterType<Mediator>()
				.As<IMediator>()
				.InstancePerLifetimeScope();

			builder.Register<ServiceFactory>(context =>
			{
				// Resolved again because the delegate's context is temporary and unusable once
				// this registration returns.
				var c = context.Resolve<IComponentContext>();
				return t => c.Resolve(t);
			});
		}

		public static void RegisterAssembly(ContainerBuilder builder, Assembly targetAssembly)
		{
			// Request handlers are registered only under the RequestKey key, so unkeyed lookups
			// miss them.
			builder.RegisterAssemblyTypes(targetAssembly)
				.As(t => t.GetTypeInfo().GetInterfaces()
					.Where(i => i.IsClosedTypeOf(typeof(IRequestHandler<,>)))
					.Select(i => new KeyedService(RequestKey, i)));

			builder.RegisterAssemblyTypes(targetAssembly)
				.As(t => t.GetTypeInfo().GetInterfaces()
					.Where(i => i.IsClosedTypeOf(typeof(INotificationHandler<>)))
					.ToArray());
		}
	}
}
