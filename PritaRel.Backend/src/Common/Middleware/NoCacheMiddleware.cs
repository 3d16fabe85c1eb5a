/*
 * Adds a no-cache Cache-Control header to responses for paths outside the API and hub prefixes,
 * then always passes the request on.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;

namespace PritaRel.Backend.Common.Middleware
{
    public class NoCacheMiddleware
    {
        private readonly RequestDelegate _next;

        [UsedImplicitly]
        public NoCacheMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            var currentUrl = context.Request.Path.Value;

            // Case-sensitive prefix checks without a trailing slash, so /apiX and /hubsfoo also
            // skip the header while /API/x gets it.
            if (!currentUrl.StartsWith("/api") && !currentUrl.StartsWith("/hubs"))
            {
                context.Response.Headers.Append("Cache-Control", "no-cache");
            }
            await _next(context);
        }
    }
}
