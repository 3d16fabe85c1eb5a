/*
 * Times a controller action and reports it to the reporting profiler hub, but only when the
 * ReportingProfiler application option is on; otherwise the action just runs. Each report holds
 * the elapsed time, the route's action name, the request path and a type that is DataSource when
 * the action returned a JsonResult holding an array, and Method in every other case.
 */
using System.Threading.Tasks;
using PritaRel.Application.Hubs.ReportingProfilerHub;
using PritaRel.Domain.Application.Options;
using PritaRel.Shared.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace PritaRel.Backend.Common.ActionFilters
{
    /// <summary>
    /// Attribute for marking methods with. When used, the method will be profiled
    /// </summary>
    public class ReportingProfilerMethodAttribute : ActionFilterAttribute
    {
        public override async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
        {
            // Options are read from the request's services on each call, so the switch is checked
            // per request.
            var options = context.HttpContext.RequestServices.GetService<IOptions<ApplicationOptions>>().Value;

            if (options.ReportingProfiler)
            {
                // First process the method
                var profilerManager = context.HttpContext.RequestServices.GetService<IReportingProfilerHubManager>();
                var measure = new Measure();
                measure.Begin();
                // The measured time spans everything next() runs, which is the action plus any
                // later filters.
                var result = await next();
                var json = result.Result as JsonResult;
                var type = ReportingProfileType.Method;
                // A JsonResult whose value is an int[] gives DataSource, but a List<T> is not an
                // array, so it gives Method.
                if(json != null && json.Value != null && json.Value.GetType().IsArray) { type = ReportingProfileType.DataSource; }
                var duration = measure.End().GetValue();
                await profilerManager.ProfileAsync(new ProfilePayload
                {
                    Duration = duration,
                    MethodName = (string)context.HttpContext.GetRouteValue("Action"),
                    Path = context.HttpContext.Request.Path.ToString(),
                    MethodType = type.ToString()
                });
            }
            else
            {
                // Just let the method be executed without profiling	
                await next();
            }
        }
    }

    public enum ReportingProfileType
    {
        Method,
        DataSource
    }
}
