/*
 * Domain error for a failed call to a remote HTTP server, keeping the HTTP status code and
 * response body alongside the inner exception.
 */
using System;
using System.Net;

namespace PritaRel.Domain.Exceptions
{
    [Serializable]
    public sealed class RemoteServerException : DomainExceptionBase
    {
        public override string ErrorCode => "RemoteServerError";

        public RemoteServerException(string message, System.Exception innerException, HttpStatusCode httpStatusCode, string responseContent)
            : base(message, innerException)
        {
            RemoteHttpStatusCode = httpStatusCode;
            ResponseContent = responseContent;
        }

        /// <summary>
        /// Appends status and body to the message. For example, message "Timeout", status NotFound
        /// and an empty body give "Timeout, HttpStatusCode=NotFound, RemoteContent=".
        /// </summary>
        public override string Message => base.Message + $", HttpStatusCode={RemoteHttpStatusCode}, RemoteContent={ResponseContent}";

        public HttpStatusCode RemoteHttpStatusCode { get; }
        public string ResponseContent { get; }
    }
}
