/*
 * Binds each CSV reader and the results writer to its interface in Autofac, with one instance per
 * lifetime scope.
 */
using Autofac;
using PritaRel.Application.Services;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.Csv
{
    internal class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Both readers are also property-injected after construction; the writer is not.
            builder.RegisterType<RegistrationsImportCsvReader>()
                .As<ICsvReader<RegistrationCsvImport>>()
                .InstancePerLifetimeScope()                
                .PropertiesAutowired();

            builder.RegisterType<ResultsImportCsvReader>()
                .As<ICsvReader<ResultCsvImport>>()
                .InstancePerLifetimeScope()
                .PropertiesAutowired();

            builder.RegisterType<ResultsExportCsvWriter>()
                .As<ICsvWriter<ResultCsvExport>>()
                .InstancePerLifetimeScope();
        }
    }
}
