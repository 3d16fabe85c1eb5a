/*
 * Wraps a RemoteServerException. For a 400 response with a body, it parses the body as a
 * RemoteDataApiError, adds that error's code to Message and uses its message as UserMessage. Any
 * other case is marked as unexpected.
 */
using PritaRel.Application.WebServices;
using PritaRel.Domain.Exceptions;
using Newtonsoft.Json;
using System;
using System.Net;

namespace PritaRel.Application.Exceptions
{
    [Serializable]
    public sealed class RemoteDataException : DomainExceptionBase
    {
        public override string ErrorCode => "RemoteDataError";
        /// <summary>
        /// Overridden because the base receives a null message, and the text is built in the
        /// constructor.
        /// </summary>
        public override string Message { get; }

        public RemoteDataException(string message, RemoteServerException innerException) : base(null, innerException)
        {
            if (innerException.RemoteHttpStatusCode == HttpStatusCode.BadRequest && !string.IsNullOrEmpty(innerException.ResponseContent))
            {
                RemoteDataApiError error = JsonConvert.DeserializeObject<RemoteDataApiError>(innerException.ResponseContent);
                Message = $"{message}; Code: {error.CodeText} ({error.Code})";
                UserMessage = error.Message;
            }
            else
            {
                // UserMessage is not set on this path.
                Message = $"{message}; Unexpected remote error!";
            }
        }
    }
}
