/*
 * Request culture provider that ignores the request's own headers and query and takes the culture
 * name from the localization service.
 */
using PritaRel.Domain.Interfaces.Services.DomainServices;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;

namespace PritaRel.Backend.Common
{
    class UserCultureProvider : RequestCultureProvider
    {
        [UsedImplicitly]
        public UserCultureProvider()
        {
            
        }

        public override Task<ProviderCultureResult> DetermineProviderCultureResult(HttpContext httpContext)
        {
            // Looked up from the request's service scope on every call; GetService yields null
            // when no ILocalizationService is registered.
            var localizationService = httpContext.RequestServices.GetService<ILocalizationService>();

            return Task.FromResult(new ProviderCultureResult(localizationService.GetBuildCultureName()));
        }
    }
}
