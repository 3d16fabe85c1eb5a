/*
 * Three MediatR notifications bracket a progress run: begin, any number of updates carrying a
 * payload, and end. ProgressHandler relays each one to hub clients. An update records the managed
 * thread id of the thread that created it.
 */
using MediatR;
using System.Threading;

namespace PritaRel.Application.Events
{
    internal class BeginProgressNotification : INotification
    {
    }

    public class ProgressPayload
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public int? Progress { get; set; }
    }

    internal class ProgressNotification : INotification
    {
        public ProgressNotification(ProgressPayload progressPayload)
        {
            ProgressPayload = progressPayload;
            // Captured at construction, so it identifies the publishing thread, not the handling
            // one.
            ThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public ProgressPayload ProgressPayload { get; }

        public int ThreadId { get; }
    }

    internal class EndProgressNotification : INotification
    {
    }
}
