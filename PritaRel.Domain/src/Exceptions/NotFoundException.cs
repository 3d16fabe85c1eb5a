/*
 * Domain error whose code is NotFoundException, built from a message alone; its user message and
 * payload stay null.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    /// <summary>
    /// Defines the <see cref="NotFoundException" />
    /// </summary>
    [Serializable()]
    public sealed class NotFoundException : DomainExceptionBase
    {
        public override string ErrorCode => "NotFoundException";

        public NotFoundException(string message)
            : base(message)
        {
        }
    }
}
