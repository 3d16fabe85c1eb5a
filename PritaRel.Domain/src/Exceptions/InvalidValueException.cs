/*
 * Domain error with code InvalidValueError, built from a message alone, so it has no user message
 * or payload.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    [Serializable]
    public sealed class InvalidValueException : DomainExceptionBase
    {
        public override string ErrorCode => "InvalidValueError";

        public InvalidValueException(string message) : base(message)
        {
        }
    }
}
