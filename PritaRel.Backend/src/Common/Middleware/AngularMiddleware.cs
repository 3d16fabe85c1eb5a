/*
 * Serves index.html for extensionless, non-API paths that the rest of the pipeline answered with
 * 404, so client-side routes of a single-page app still load the app shell.
 */
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;

namespace PritaRel.Backend.Common.Middleware
{
    public class AngularMiddleware
    {
        private readonly RequestDelegate _next;

        [UsedImplicitly]
        public AngularMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            await _next(context);

            if (context.Response.StatusCode == 404)
            {
                // Paths with an extension, such as /logo.png, keep their 404 and are not
                // rewritten.
                if (!Path.HasExtension(context.Request.Path.Value))
                {
                    //is not api request
                    if (!context.Request.Path.Value.StartsWith("/api/"))
                    {
                        //redirect to index
                        context.Request.Path = "/index.html";
                        // The status is reset to 200 before the whole downstream pipeline runs a
                        // second time with the rewritten path, e.g. /settings/race is answered
                        // with index.html and 200.
                        context.Response.StatusCode = 200;
                        await _next(context);
                    }
                }
            }
        }
    }
}
