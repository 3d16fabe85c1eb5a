/*
 * Error payload sent to clients; built from an exception, it always carries the exception message
 * and, for DomainExceptionBase instances, also a user-facing message and an error code.
 */
using System;
using System.Collections.Generic;
using PritaRel.Domain.Exceptions;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PritaRel.Backend.Common.Model
{
    public class ApiError
    {
        public string Message { get; set; }

        public string UserMessage { get; set; }

        public string ErrorCode { get; set; }

        /// <summary>
        /// Not set by the exception constructor, so it serializes as null unless a caller assigns
        /// it.
        /// </summary>
        public IEnumerable<string> Data { get; set; }

        [UsedImplicitly]
        public ApiError()
        {
        }

        public ApiError(Exception exception)
        {
            Message = exception.Message;

            if (exception is DomainExceptionBase domainException)
            {
                UserMessage = domainException.UserMessage;
                ErrorCode = domainException.ErrorCode;
            }
        }

        public JsonResult GetJsonResult()
        {
            return new JsonResult(this);
        }

        public string GetJson()
        {
            // Produces indented camelCase JSON such as {"message": ..., "userMessage": ...,
            // "errorCode": ..., "data": null}; GetJsonResult leaves naming to MVC's configured
            // serializer instead.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings()
            {
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
        }
    }
}
