/*
 * Common base of the domain exceptions: each subclass supplies a constant ErrorCode, and every
 * instance carries a technical message, an optional message for the user and an optional payload
 * object. Four protected constructors cover the combinations of inner exception and user message.
 * UserMessage and Payload have protected setters, so only this class and its subclasses can set
 * them.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    [Serializable]
    public abstract class DomainExceptionBase : Exception
    {
        /// <summary>
        /// Each subclass returns a constant identifier, which Message falls back to when the base
        /// message is null.
        /// </summary>
        public abstract string ErrorCode { get; }

        public override string Message => base.Message ?? ErrorCode;

        public string   UserMessage { get; protected set; }
        public object Payload { get; protected set; }

        protected DomainExceptionBase(string message, object payload = null)
            : base(message)
        {
            Payload = payload;
        }

        protected DomainExceptionBase(string message, Exception innerException, object payload = null)
            : base(message, innerException)
        {
            Payload = payload;
        }

        protected DomainExceptionBase(string message, string userMessage, object payload = null)
                    : base(message)
        {
            UserMessage = userMessage;
            Payload = payload;
        }

        protected DomainExceptionBase(string message, System.Exception innerException, string userMessage, object payload = null)
                    : base(message, innerException)
        {
            UserMessage = userMessage;
            Payload = payload;
        }
    }
}
