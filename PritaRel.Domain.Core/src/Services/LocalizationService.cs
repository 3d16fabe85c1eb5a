/*
 * Derives the build culture from the current license and turns it into language and region codes.
 * With no license it falls back to the first supported culture. A license culture outside the
 * supported list throws LicenseLocalizationNotFoundException.
 */
namespace PritaRel.Domain.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using PritaRel.Domain.Application;
    using PritaRel.Domain.Interfaces.Services.ApplicationServices;
    using PritaRel.Domain.Interfaces.Services.DomainServices;

    internal class LocalizationService : ILocalizationService
    {
        private readonly ICachedLicenseProviderService _licenseStore;
        /// <summary>
        /// The order matters: index 0 is the default culture when no license is present.
        /// </summary>
        private ReadOnlyCollection<string> _availiableCultures = new ReadOnlyCollection<string>(new[] { "cs-CZ", "sk-SK", "en-US" });

        public LocalizationService(ICachedLicenseProviderService licenseService)
        {
            _licenseStore = licenseService;
        }

        public string GetBuildCultureName()
        {
            return GetLicenseCulture();
        }

        public string GetTwoLetterBuildCultureName()
        {
            // For example "cs-CZ" gives "cs".
            return new CultureInfo(GetBuildCultureName()).TwoLetterISOLanguageName;
        }

        public string GetCurrentCountryCode()
        {
            // Goes culture → LCID → region, so "cs-CZ" yields "CZE". This throws whenever
            // GetLicenseCulture throws.
            return new RegionInfo(new CultureInfo(GetBuildCultureName()).LCID).ThreeLetterISORegionName;
        }

        public IEnumerable<string> GetAlpha3CountryCodes()
        {
            // Produces one entry per specific culture, so a region shared by several cultures,
            // such as US for en-US and es-US, appears more than once.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(x => new RegionInfo(x.Name)).Select(x => x.ThreeLetterISORegionName);
        }

        private string GetLicenseCulture()
        {
            LicenseSchema license = _licenseStore.GetCurrentLicense();

            if (license == null)
            {
                return _availiableCultures[0];
            }

            string licenseCulture = license.GetLicenseCulture();
            // Matching is exact and case-sensitive against the three supported names.
            int cultureIndex = _availiableCultures.IndexOf(licenseCulture);
            if (cultureIndex < 0)
            {
                throw new LicenseLocalizationNotFoundException("Cannot locate license Localization for this product. Please check if you are running latest version.");
            }

            return _availiableCultures[cultureIndex];
        }
    }

    /// <summary>
    /// Raised when a license names a culture that the supported-culture list lacks. It carries the
    /// usual exception constructors, including the serialization one.
    /// </summary>
    public class LicenseLocalizationNotFoundException : Exception
    {
        public LicenseLocalizationNotFoundException()
        {
        }

        public LicenseLocalizationNotFoundException(string message) : base(message)
        {
        }

        public LicenseLocalizationNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected LicenseLocalizationNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
