/*
 * Domain error with a fixed message saying an active race must be defined, and the constant code
 * ActiveRaceUndefinedError.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    [Serializable]
    public sealed class ActiveRaceUndefinedException : DomainExceptionBase
    {
        public override string ErrorCode => "ActiveRaceUndefinedError";

        public ActiveRaceUndefinedException() : base("An active race must be defined!")
        { }
    }
}
