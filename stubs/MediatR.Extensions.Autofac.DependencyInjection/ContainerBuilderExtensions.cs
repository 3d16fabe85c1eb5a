// Stand-in for the MediatR.Extensions.Autofac.DependencyInjection package (not available here): a working
// replacement of AddMediatR(ContainerBuilder, assemblies) for Autofac 4.9 and MediatR 8.
// IMediator, ServiceFactory and the notification handlers are not registered here: PritaRel.DI.Events registers
// them in the same container builder (RegisterMediator, RegisterAssembly), and a second registration of the
// notification handlers would make Publish run every handler twice.
using System.Reflection;
using Autofac;

namespace MediatR.Extensions.Autofac.DependencyInjection
{
	public static class ContainerBuilderExtensions
	{
		/// <summary>
		/// Registers the request handlers (IRequestHandler&lt;,&gt; closed types, AsyncRequestHandler included) of the given
		/// assemblies, so Send finds them.
		/// </summary>
		public static ContainerBuilder AddMediatR(this ContainerBuilder builder, params Assembly[] assemblies)
		{
			builder.RegisterAssemblyTypes(assemblies)
				.AsClosedTypesOf(typeof(IRequestHandler<,>))
				.InstancePerDependency();

			return builder;
		}
	}
}
