using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using Microsoft.Extensions.Logging;
using RestSharp;

namespace PritaRel.Infrastructure.Services
{
    // https://restsharp.dev/usage/post/post-operations.html
    public class RestService : IRestService
    {
        private readonly ILogger<RestService> _logger;
        public RestService(ILogger<RestService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Perform a GET request with defined query parameters into the specified URL.
        /// </summary>
        /// <param name="baseUrl">Base URL which will be used as a base.</param>
        /// <param name="resource">Relative URL after protocol and host.</param>
        /// <param name="parameters">Allocation of query parameters.</param>
        /// <param name="headers">Allocation of headers.</param>
        /// <returns>Response content from the server.</returns>
        public async Task<string> GetAsync(Uri baseUrl, string resource, IEnumerable<RequestParameter> parameters, IEnumerable<RequestHeader> headers)
        {
            _logger.LogInformation($"Create GET request on {baseUrl}{resource}");

            // The content is returned as a raw string, so the caller does any parsing.
            var request = new RestRequest(resource, Method.GET);
            request.AddHeader("Accept", "application/json");
            var response = await ExecuteRequestAsync(baseUrl, request, parameters, headers);
            return response.Content;
        }

        /// <summary>
        /// Performs a POST request with an empty response.
        /// </summary>
        /// <param name="baseUrl">Base URL which will be used as a base.</param>
        /// <param name="resource">Relative URL after protocol and host.</param>
        /// <param name="body">The request body.</param>
        /// <param name="parameters">Allocation of query parameters.</param>
        /// <param name="headers">Allocation of headers.</param>
        public async Task PostAsync(Uri baseUrl, string resource, object body, IEnumerable<RequestParameter> parameters, IEnumerable<RequestHeader> headers)
        {
            _logger.LogInformation($"Create POST request on {baseUrl}{resource}");
            var request = new RestRequest(resource, Method.POST);
            request.AddHeader("Content-type", "application/json");
            request.AddJsonBody(body);
            await ExecuteRequestAsync(baseUrl, request, parameters, headers);
        }

        /// <summary>
        /// Performs a POST request with a JSON response.
        /// </summary>
        /// <param name="baseUrl">Base URL which will be used as a base.</param>
        /// <param name="resource">Relative URL after protocol and host.</param>
        /// <param name="body">The request body.</param>
        /// <param name="headers">Allocation of headers.</param>
        /// <returns>The response content from the server.</returns>
        public async Task<string> PostAsync(Uri baseUrl, string resource, object body, IEnumerable<RequestHeader> headers)
        {
            _logger.LogInformation($"Create POST request on {baseUrl}{resource}");
            var request = new RestRequest(resource, Method.POST);
            request.AddHeader("Content-type", "application/json");
            request.AddJsonBody(body);

            // This overload sends no query parameters.
            var response = await ExecuteRequestAsync(baseUrl, request, null, headers);
            return response.Content;
        }

        /// <summary>
        /// Performs a POST request with an empty response.
        /// </summary>
        /// <param name="baseUrl">Base URL which will be used as a base.</param>
        /// <param name="resource">Relative URL after protocol and host.</param>
        /// <param name="files">Files to upload.</param>
        /// <param name="parameters">Allocation of query parameters.</param>
        /// <param name="headers">Allocation of headers.</param>
        public async Task PostFilesAsync(Uri baseUrl, string resource, IEnumerable<PostFileInput> files, IEnumerable<RequestParameter> parameters = null, IEnumerable<RequestHeader> headers = null)
        {
            // The sequence is materialised once so that the emptiness check and the loop do not
            // enumerate it twice.
            var inputs = files as PostFileInput[] ?? files.ToArray();
            // With no files, no request is sent at all.
            if (inputs.Any() == false)
            {
                return;
            }

            var request = new RestRequest(resource, Method.POST);
            foreach (var fileInput in inputs)
            {
                // Every file goes under the same form field name "file", so the body has one
                // repeated part per file.
                request.AddFile("file", fileInput.Content, fileInput.FileName);
            }
            await ExecuteRequestAsync(baseUrl, request, parameters, headers);
        }

        /// <summary>
        /// Parameters always go to the query string, even for POST. Headers passed in are added
        /// after the ones the calling method has already set.
        /// </summary>
        private async Task<IRestResponse> ExecuteRequestAsync(Uri baseUrl, IRestRequest request, IEnumerable<RequestParameter> parameters = null, IEnumerable<RequestHeader> headers = null)
        {
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    request.AddParameter(parameter.Name, parameter.Value, ParameterType.QueryString);
                }
            }

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.AddHeader(header.Name, header.Value);
                }
            }

            // A new client is built for every request, using the given base URL.
            var client = new RestClient(baseUrl);
            var response = await client.ExecuteTaskAsync(request);

            // Any status other than Completed means no HTTP response arrived, for example after a
            // network error or an aborted request.
            if (response.ResponseStatus != ResponseStatus.Completed)
            {
                throw new RemoteServerException(response.ErrorMessage,
                    response.ErrorException,
                    response.StatusCode,
                    response.Content);
            }

            // A completed exchange can still carry an HTTP error. Codes from 400 up throw, while
            // lower codes are returned to the caller as success.
            if ((int)response.StatusCode >= 400)
            {
                throw new RemoteServerException(response.ErrorMessage,
                    response.ErrorException,
                    response.StatusCode,
                    response.Content);
            }

            // Only successful responses reach this log line; failures surface through the
            // exception.
            _logger.LogDebug($"Response status: {response.ResponseStatus}; Response status description: {response.StatusDescription}");

            return response;
        }

        /// <summary>
        /// Check does we have an Internet access.
        /// </summary>
        /// <returns><c>true</c> if we are online, else <c>false</c>.</returns>
        public async Task<bool> IsInternetAsync()
        {
            try
            {
                // Any exception, including DNS, proxy or timeout failures, counts as offline. Only
                // opening the stream matters, and it is disposed unread.
                using (var client = new WebClient())
                using (await client.OpenReadTaskAsync(new Uri("http://clients3.google.com/generate_204")))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
