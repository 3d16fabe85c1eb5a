/*
 * Acts as a MediatR mediator that sends nothing: every call returns a task that is already
 * complete, so awaiting callers go straight on, and the request, notification and cancellation
 * token are never read.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace PritaRel.Shared.NullObjects
{
    /// <summary>
    /// A mediator that reaches no handler: requests answer with the default value and
    /// notifications go nowhere.
    /// </summary>
    public class NullMediator : IMediator
    {
        public Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // default(TResponse) gives null for a reference response and zero or false for a value
            // type, so a request for an int answers 0.
            return Task.FromResult(default(TResponse));
        }

        public Task<object> Send(object request, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.FromResult<object>(null);
        }

        public Task Publish(object notification, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        public Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = default(CancellationToken))
            where TNotification : INotification
        {
            return Task.CompletedTask;
        }
    }
}
