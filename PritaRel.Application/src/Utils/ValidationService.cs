/*
 * Accepts a country value only when it is non-empty and exactly matches, case-sensitively, one of
 * the alpha-3 codes from the localization service; the list is fetched on every call.
 */
using System.Linq;
using PritaRel.Domain.Interfaces.Services.DomainServices;

namespace PritaRel.Application.Utils
{
    internal class ValidationService : IValidationService
    {
        private readonly ILocalizationService _localizationService;

        public ValidationService(ILocalizationService localizationService)
        {
            _localizationService = localizationService;
        }

        public bool IsCountryValid(string value)
        {
            return !string.IsNullOrEmpty(value) && _localizationService.GetAlpha3CountryCodes().Any(x => x == value);
        }
    }
}
