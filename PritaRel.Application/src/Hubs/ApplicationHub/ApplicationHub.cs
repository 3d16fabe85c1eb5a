/*
 * SignalR hub whose client calls are typed by IApplicationHub. It adds no members of its own.
 */
namespace PritaRel.Application.Hubs.ApplicationHub
{
    internal class ApplicationHub : HubBase<IApplicationHub>
    {
    }
}
