/*
 * Stops an action from running unless the license service reports a valid license and, when the
 * constructor flags ask for them, the statistics scope and the photo finish scope. The checks run
 * in that order. The first one that fails sets status 401, puts a JSON ApiError in context.Result
 * and returns without calling next.
 */
using System.Threading.Tasks;
using PritaRel.Backend.Common.Model;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;

namespace PritaRel.Backend.Common.ActionFilters
{
    /// <summary>
    /// Requires a valid license and, optionally, the statistic or photo finish scope
    /// </summary>
    public class RequireLicenseFilterAttribute : ActionFilterAttribute
    {
        private readonly bool _requireStatisticScope;
        private readonly bool _requirePhotoFinishScope;
        
        /// <summary>
        /// Both flags default to false, so the attribute with no arguments checks only that the
        /// license is valid.
        /// </summary>
        public RequireLicenseFilterAttribute(bool requireStatisticScope = false, bool requirePhotoFinishScope = false)
        {
            _requireStatisticScope = requireStatisticScope;
            _requirePhotoFinishScope = requirePhotoFinishScope;
        }
        
        public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var licenseService = context.HttpContext.RequestServices.GetService<ILicenseService>();
            var licenseValid = await licenseService.CheckLicenseAsync();
            if (!licenseValid)
            {
                var error = new ApiError(new InvalidLicenseException("License is not valid or is missing!"));
                context.HttpContext.Response.StatusCode = StatusCodes.Status401Unauthorized;
                // Setting context.Result without calling next() ends the pipeline here, and this
                // error is sent as the response.
                context.Result = error.GetJsonResult();
                return;
            }

            if (_requireStatisticScope)
            {
                // A scope is only queried after the earlier checks pass. With both flags true and
                // the statistics scope missing, the statistics message is returned and the photo
                // finish scope is never asked for.
                var scopeValid = await licenseService.HasStatisticsScopeAsync();
                if (!scopeValid)
                {
                    var error = new ApiError(new InvalidLicenseException("License is missing the statistic scope!"));
                    context.HttpContext.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    context.Result = error.GetJsonResult();
                    return;
                }
            }
            
            if (_requirePhotoFinishScope)
            {
                var scopeValid = await licenseService.HasPhotoFinishScopeAsync();
                if (!scopeValid)
                {
                    var error = new ApiError(new InvalidLicenseException("License is missing the photo finish scope!"));
                    context.HttpContext.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    context.Result = error.GetJsonResult();
                    return;
                }
            }
            
            // The action runs only once the license and every required scope have passed.
            await next();
        }
    }
}
