/*
 * Domain exception whose fixed message and error code report that a client's active race differs
 * from the backend's.
 */
using System;
using PritaRel.Domain.Exceptions;
using JetBrains.Annotations;

namespace PritaRel.Backend.Common.Exceptions
{
    [Serializable]
    public sealed class InconsistentActiveRaceException: DomainExceptionBase
    {
        /// <summary>
        /// Sent to clients as ApiError.ErrorCode by the exception middleware.
        /// </summary>
        public override string ErrorCode => "InconsistentActiveRaceError";

        /// <summary>
        /// The only constructor takes no arguments and sets no inner exception, so every instance
        /// carries the same message.
        /// </summary>
        [UsedImplicitly]
        public InconsistentActiveRaceException() : base("Client's active race is differ from the backend active race!", innerException: null)
        {
        }
    }
}
