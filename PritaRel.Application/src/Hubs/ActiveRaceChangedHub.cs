/*
 * Holds the client method names a SignalR hub uses to report that the active race changed or was
 * removed.
 */
namespace PritaRel.Application.Hubs
{
    internal class ActiveRaceChangedHub : HubBase
    {
        public static string ActiveRaceChangedMethod = "ActiveRaceChanged";
        public static string ActiveRaceRemovedMethod = "ActiveRaceRemoved";
    }
}
