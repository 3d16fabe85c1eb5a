/*
 * Checks a country value: null or empty is rejected before the Ioc country service is asked, and
 * otherwise its ValidCode decides.
 */
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;

namespace PritaRel.Application.Utils
{
    internal class IocValidationService : IIocValidationService
    {
        private readonly IIocCountryService _iocCountryService;

        public IocValidationService(IIocCountryService iocCountryService)
        {
            _iocCountryService = iocCountryService;
        }

        public bool IsCountryValid(string value)
        {
            return !string.IsNullOrEmpty(value) &&  _iocCountryService.ValidCode(value);
        }
    }
}
