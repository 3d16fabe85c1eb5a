using PritaRel.Domain.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PritaRel.Domain.Core
{
    /// <summary>
    /// Base functionality for domain services. Contains a private logger.
    /// It will not be logged anything if the programmer doesn't set a logger i.e. explicitly ignored the logger.
    /// </summary>
    /// <typeparam name="T">the type of the logger</typeparam>
    internal class DomainServiceBase<T> : IDomainService
    {
        /// <summary>
        /// logger based on type
        /// </summary>
        public ILogger<T> Logger { protected get; set; }

        protected DomainServiceBase()
        {
            // Default to a no-op logger so Logger is never null; a container or caller may replace
            // it through the public setter.
            Logger = new NullLogger<T>();
        }
    }
}
