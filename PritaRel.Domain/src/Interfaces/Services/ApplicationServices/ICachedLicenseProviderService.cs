/*
 * Declares a singleton dependency that returns the current LicenseSchema synchronously, where
 * ILicenseService returns it through a Task.
 */
using PritaRel.Domain.Application;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices
{
    public interface ICachedLicenseProviderService : ISingletonDependency
    {
        LicenseSchema GetCurrentLicense();
    }
}
