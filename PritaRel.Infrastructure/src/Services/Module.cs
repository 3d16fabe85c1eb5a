/*
 * Registers a single shared DinkToPdf SynchronizedConverter as IConverter for the whole container,
 * so every PDF conversion uses it.
 */
using Autofac;
using DinkToPdf;
using DinkToPdf.Contracts;

namespace PritaRel.Infrastructure.Services
{
    class Module : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterInstance(new SynchronizedConverter(new PdfTools())).As<IConverter>().SingleInstance();
        }
    }
}
