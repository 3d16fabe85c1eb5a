/*
 * Base for hub managers, which run outside a hub, that recovers the calling client's connection id
 * from the current HTTP request instead of from a hub context.
 */
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;

namespace PritaRel.Application.Hubs
{
    internal class HubManagerBase
    {
        public IHttpContextAccessor HttpContextAccessor { protected get; set; }

        protected string GetConnectionId()
        {
            // Reads the first value of the PritaRel-ApplicationConnectionId request header. It
            // returns null when there is no accessor, no current request or no such header.
            return HttpContextAccessor?.HttpContext?.Request?.Headers["PritaRel-ApplicationConnectionId"].FirstOrDefault();
        }
    }
}
