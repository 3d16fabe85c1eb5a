/*
 * Wraps the rest of the pipeline so any exception escaping it becomes a JSON ApiError body, with
 * status 501 for NotImplementedException and 400 for everything else. The exception is logged as
 * an error only after that response is written. If writing the response throws, the new exception
 * is logged as critical and rethrown to the middleware above.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using PritaRel.Backend.Common.Model;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace PritaRel.Backend.Common.Middleware
{
    public class ExceptionHandlerMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ExceptionHandlerMiddleware> _logger;

        [UsedImplicitly]
        public ExceptionHandlerMiddleware(RequestDelegate next, ILogger<ExceptionHandlerMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception exception)
            {
                try
                {
                    await HandleExceptionAsync(exception, context);
                    // Reached only when HandleExceptionAsync succeeded; otherwise the original
                    // exception is never logged here and the catch below logs the handling failure
                    // instead.
                    _logger.LogError(0, exception, "Globally handled exception.");
                }
                catch (Exception logEx)
                {
                    _logger.LogCritical(0, logEx, "Failed to handle exception!");
                    // A bare throw here rethrows logEx, the failure while handling, not the
                    // exception that first escaped the pipeline.
                    throw;
                }
            }
        }

        private async Task HandleExceptionAsync(Exception exception, HttpContext context)
        {
            // Every exception starts as 400 Bad Request; the check below only upgrades
            // NotImplementedException to 501.
            context.Response.StatusCode = (int)HttpStatusCode.BadRequest;

            if (exception is NotImplementedException)
            {
                context.Response.StatusCode = (int) HttpStatusCode.NotImplemented;
            }

            var apiError = new ApiError(exception);
            context.Response.ContentType = @"application/json";
            await context.Response.WriteAsync(apiError.GetJson());
        }
    }
}
