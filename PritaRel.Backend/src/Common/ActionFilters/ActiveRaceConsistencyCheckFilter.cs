using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PritaRel.Backend.Common.Attributes;
using PritaRel.Backend.Common.Exceptions;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;

namespace PritaRel.Backend.Common.ActionFilters
{
    /// <summary>
    /// Runs before every action it is registered for; a mismatch throws instead of setting a
    /// result, so the action never runs and the exception handling outside this filter decides the
    /// response.
    /// </summary>
    public class ActiveRaceConsistencyCheckFilter : IAsyncActionFilter
    {
        private readonly IActiveRaceService _activeRaceService;

        private const string ActiveRaceIdHeader = "PritaRel-ActiveRace-Id";
        
        public ActiveRaceConsistencyCheckFilter(IActiveRaceService activeRaceService)
        {
            _activeRaceService = activeRaceService;
        }
        /// <summary>
        /// This Filter checks if the Active Race on the client is the same as the Active Race on the Server.  
        /// </summary>
        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            var check = true;
            // The controller attribute is looked up first, so an exclusion on the class covers
            // every action without marking each method.
            var excludeAttr = context.Controller.GetType().GetCustomAttribute<ExcludeActiveRaceConsistencyCheckAttribute>() ??
                              ((ControllerActionDescriptor)context.ActionDescriptor).MethodInfo.GetCustomAttribute<ExcludeActiveRaceConsistencyCheckAttribute>();

            // If the Controller or Action has the ExcludeActiveRaceConsistencyCheckAttribute, the check will be skipped.
            if (excludeAttr != null)
            {
                check = false;
            }

            // If disabled, the check will be skipped.
            if (check && context.HttpContext.Request.Headers.ContainsKey(ActiveRaceIdHeader))
            {
                // Only the first value of the header is read; any further values are ignored.
                var raceIdString = context.HttpContext.Request.Headers[ActiveRaceIdHeader].First();
                // A header that does not parse as an int is not rejected, the check is just
                // skipped and the action runs.
                if (int.TryParse(raceIdString, out var raceId))
                {
                    try
                    {
                        // If an Active race is defined, the check will be performed.
                        var activeRace = await _activeRaceService.GetActiveRaceAsync();
                        // A request without the header is never checked, so only clients that send
                        // it are held to the server's active race.
                        if (raceId != activeRace.Id)
                        {
                            // Thrown before next() is called, so the action is not executed on the
                            // wrong race.
                            throw new InconsistentActiveRaceException();
                        }
                    }
                    // If no Active race is defined, the check will be skipped.
                    catch (ActiveRaceUndefinedException)
                    {
                    }
                }
            }

            // Run the Action
            await next();
        }
    }
}
