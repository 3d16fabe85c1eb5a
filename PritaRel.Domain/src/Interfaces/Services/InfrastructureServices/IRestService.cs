/*
 * Declares HTTP calls made against a base Uri plus a resource path: a GET that returns the
 * response as a string, POSTs of an object body, file uploads from PostFileInput items, and an
 * internet connectivity check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
    public interface IRestService : IInfrastructureService
    {
        Task<string> GetAsync(Uri baseUrl, string resource, IEnumerable<RequestParameter> parameters = null, IEnumerable<RequestHeader> headers = null);

        Task PostAsync(Uri baseUrl, string resource, object body, IEnumerable<RequestParameter> parameters = null, IEnumerable<RequestHeader> headers = null);
        /// <summary>
        /// Unlike the overload above, this one requires headers, takes no query parameters and
        /// returns a string.
        /// </summary>
        Task<string> PostAsync(Uri baseUrl, string resource, object body, IEnumerable<RequestHeader> headers);
        Task PostFilesAsync(Uri baseUrl, string resource, IEnumerable<PostFileInput> files, IEnumerable<RequestParameter> parameters = null, IEnumerable<RequestHeader> headers = null);

        Task<bool> IsInternetAsync();
    }
}
