/*
 * Two SignalR hub bases, one strongly typed over a client interface and one untyped. Each exposes
 * the calling client's connection id, taken from the hub context.
 */
using Microsoft.AspNetCore.SignalR;

namespace PritaRel.Application.Hubs
{
    internal abstract class HubBase<T> : Hub<T> where T : class
    {
        public string GetConnectionId()
        {
            return Context.ConnectionId;
        }
    }

    internal abstract class HubBase : Hub
    {
        public string GetConnectionId()
        {
            return Context.ConnectionId;
        }
    }
}
