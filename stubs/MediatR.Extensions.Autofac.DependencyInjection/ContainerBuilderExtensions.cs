// Stand-in for the MediatR.Extensions.Autofac.DependencyInjection package (not available here): a working
// replacement of AddMediatR(ContainerBuilder, assemblies) for Autofac 4.9 and MediatR 8.
// Notification handlers are not registered here: PritaRel.DI.Events.RegisterAssembly already registers them
// for the same assembly, and a second registration would make Publish run every handler twice.
using System.Reflection;
using Autofac;

namespace MediatR.Extensions.Autofac.DependencyInjection
{
	public static class ContainerBuilderExtensions
	{
		/// <summary>
		/// Registers IMediator, the ServiceFactory MediatR resolves handlers through, and the request handlers
		/// (IRequestHandler&lt;,&gt; closed types, AsyncRequestHandler included) of the given assemblies, so Send finds them.
		/// </summary>
		public static ContainerBuilder AddMediatR(this ContainerBuilder builder, params Assembly[] assemblies)
		{
			builder.RegisterType<Mediator>()
				.As<IMediator>()
				.InstancePerLifetimeScope();

			builder.Register<ServiceFactory>(context =>
			{
				var c = context.Resolve<IComponentContext>();
				return t => c.Resolve(t);
			});

			builder.RegisterAssemblyTypes(assemblies)
				.AsClosedTypesOf(typeof(IRequestHandler<,>))
				.InstancePerDependency();

			return builder;
		}
	}
}
