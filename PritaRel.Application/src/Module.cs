/*
 * Registers the application layer's services with the Autofac container: MediatR handlers from
 * this assembly, telemetry, camera sources keyed by camera type, hardware id providers, and score
 * services keyed by score service type. Most registrations live per lifetime scope. Computer
 * management properties are one shared instance, and hardware id providers are created anew for
 * every resolution.
 */
using System.Reflection;
using System.Text;
using Autofac;
using PritaRel.Application.Camera;
using PritaRel.Application.LicensingServer;
using PritaRel.Application.Services.ResultService.TotalScore;
using PritaRel.Application.Telemetry;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using MediatR.Extensions.Autofac.DependencyInjection;

namespace PritaRel.Application
{
    internal class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Scans this assembly for MediatR request and notification handlers, so a new handler
            // added here is picked up without an extra registration.
            builder.AddMediatR(typeof(Module).Assembly);
            builder.RegisterType<TelemetryService>().As<ITelemetryService>().InstancePerLifetimeScope();
            // Camera sources are keyed by camera type, so callers resolve the source for a given
            // type and each type maps to exactly one implementation.
            // The Alge and Omega files are written in windows-1250, which .NET Core provides only
            // through the code pages provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            builder.RegisterType<TimetronicsCameraSource>().Keyed<ICameraSource>(CameraType.Timetronics)
                .InstancePerLifetimeScope();
            builder.RegisterType<OmegaCameraSource>().Keyed<ICameraSource>(CameraType.Omega).InstancePerLifetimeScope();
            builder.RegisterType<AlgeCameraSource>().Keyed<ICameraSource>(CameraType.Alge).InstancePerLifetimeScope();
            builder.RegisterType<AlgeV3CameraSource>().Keyed<ICameraSource>(CameraType.AlgeV3)
                .InstancePerLifetimeScope();
            builder.RegisterType<LynxCameraSource>().Keyed<ICameraSource>(CameraType.Lynx).InstancePerLifetimeScope();
            builder.RegisterType<ComputerManagementProperties>().As<IComputerManagementProperties>()
                .SingleInstance();
            builder.RegisterType<StrictHardwareIdProvider>().As<IHardwareIdProvider>().InstancePerDependency();
            // Both providers are registered as IHardwareIdProvider. Autofac resolves a single
            // dependency to the last registration, which is this standard provider, while an
            // IEnumerable dependency receives both.
            builder.RegisterType<StandardHardwareIdProvider>().As<IHardwareIdProvider>().InstancePerDependency();
            builder.RegisterType<PostTelemetryDataJob>().InstancePerLifetimeScope();
            // Callers pick the scoring rule by resolving IMasterDisciplineScoreService keyed with
            // a MasterScoreServiceType value.
            builder.RegisterType<DefaultScoreCountingService>()
                .Keyed<IMasterDisciplineScoreService>(MasterScoreServiceType.Default).InstancePerLifetimeScope();
            builder.RegisterType<UnconstrainedScoreCountingService>()
                .Keyed<IMasterDisciplineScoreService>(MasterScoreServiceType.Unconstrained).InstancePerLifetimeScope();
        }
    }
}
