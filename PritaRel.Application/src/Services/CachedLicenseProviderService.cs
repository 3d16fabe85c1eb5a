/*
 * Serves the current license from a TimedValueCache whose factory calls the license service and
 * waits on the returned task, so GetCurrentLicense reads the cached value and Dispose releases the
 * cache.
 */
using PritaRel.Domain.Application;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using PritaRel.Shared.Cache;

namespace PritaRel.Application.Services
{
    ///<see cref="ICachedLicenseProviderService"/>
    internal class CachedLicenseProviderService : ICachedLicenseProviderService, ISingletonDependency
    {
        public TimedValueCache<LicenseSchema> License { get; set; }

        public CachedLicenseProviderService(ILicenseService licenseService)
        {
            // .Result makes the factory wait synchronously for the async license call.
            License = new TimedValueCache<LicenseSchema>(() => licenseService.GetCurrentLicenseAsync().Result);
        }

        public LicenseSchema GetCurrentLicense()
        {
            return License.Value;
        }

        public void Dispose()
        {
            // The null check covers a License set to null through its public setter.
            License?.Dispose();
        }
    }
}
