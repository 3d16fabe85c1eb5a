/*
 * Domain error with code InvalidLicenseError and an optional payload; without a message it uses a
 * fixed text about the current license.
 */
using System;

namespace PritaRel.Domain.Exceptions
{
    [Serializable]
    public sealed class InvalidLicenseException : DomainExceptionBase
    {
        public override string ErrorCode => "InvalidLicenseError";

        public InvalidLicenseException(object payload = null)
            : base ("Current license is not valid!", payload)
        { }

        public InvalidLicenseException(string message, object payload = null)
            : base(message, payload)
        { }

        /// <summary>
        /// Prefixes the standard exception text with "License: ".
        /// </summary>
        public override string ToString()
        {
            return $"License: {base.ToString()}";
        }
    }
}
