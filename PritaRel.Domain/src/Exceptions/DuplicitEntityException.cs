/*
 * Domain error with code DuplicitEntityError, built from a message and optionally an inner
 * exception; its constructors set no user message or payload.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    /// <summary>
    /// Defines the <see cref="DuplicitEntityException" />
    /// </summary>
    [Serializable]
    public sealed class DuplicitEntityException : DomainExceptionBase
    {
        public override string ErrorCode => "DuplicitEntityError";

        public DuplicitEntityException(string message)
            : base(message)
        {
        }

        public DuplicitEntityException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
