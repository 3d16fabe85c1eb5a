/*
 * General-purpose domain error whose code is always CommonError.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    [Serializable]
    public sealed class DomainException : DomainExceptionBase
    {
        public override string ErrorCode => "CommonError";

        /// <summary>
        /// Returns the base message, or the text CommonError when the base message is null.
        /// </summary>
        public override string Message => base.Message ?? ErrorCode;

        public DomainException(string message, object payload = null)
            : base(message)
        {
            Payload = payload;
        }

        public DomainException(string message, Exception innerException, object payload = null)
            : base(message, innerException)
        {
            Payload = payload;
        }

        /// <summary>
        /// base(message) resolves to the base overload whose payload defaults to null, so
        /// UserMessage and Payload are assigned here in the body instead.
        /// </summary>
        public DomainException(string message, string userMessage, object payload = null)
            : base(message)
        {
            UserMessage = userMessage;
            Payload = payload;
        }

        public DomainException(string message, System.Exception innerException, string userMessage, object payload = null)
            : base(message, innerException)
        {
            UserMessage = userMessage;
            Payload = payload;
        }
    }
}
