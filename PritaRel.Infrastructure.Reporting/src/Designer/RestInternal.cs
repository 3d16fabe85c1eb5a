/*
 * Wraps RestSharp GET calls to a fixed local base URL for the reporting layer. The typed Get
 * registers the Newtonsoft deserializer for the JSON content types and returns the deserialized
 * Data. The string Get returns the raw body without deserializing. Both build a new client on
 * every call and add any given parameters. The named helpers are thin wrappers over fixed routes.
 */
using System.Collections.Generic;
using PritaRel.Domain.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.RaceService.Models;
using RestSharp;

namespace PritaRel.Infrastructure.Reporting.Designer
{
    internal class RestInternal
    {
        public RaceDto GetActiveRace()
        {
            return Get<RaceDto>("api/Reporting/activerace");
        }

        public RaceType GetActiveRaceType()
        {
            return Get<RaceType>("api/Reporting/race-type");
        }

        public LicenseData GetLicenseData()
        {
            return Get<LicenseData>("api/ProductRegistration/license");
        }

        public string GetCameraType()
        {
            return Get("api/Reporting/camera-type");
        }

        public bool HasCamera()
        {
            // A body that does not parse as a bool, such as empty text, gives false. Parsing
            // ignores case, so "True" or "true" gives true.
            if (bool.TryParse(Get("api/Reporting/has-camera"), out bool result))
            {
                return result;
            }

            return false;
        }

        public static string GetUrlBase()
        {
            return "http://localhost:9090";
        }

        public T Get<T>(string url, IEnumerable<Parameter> parameters = null)
            where T : new()
        {
            var restClient = new RestClient(GetUrlBase());
            // The handler is registered under each JSON-style content type, so responses labelled
            // with any of them are read by Newtonsoft.
            restClient.AddHandler("application/json", () => NewtonsoftJsonSerializer.Default);
            restClient.AddHandler("text/json", () => NewtonsoftJsonSerializer.Default);
            restClient.AddHandler("text/x-json", () => NewtonsoftJsonSerializer.Default);
            restClient.AddHandler("text/javascript", () => NewtonsoftJsonSerializer.Default);
            restClient.AddHandler("*+json", () => NewtonsoftJsonSerializer.Default);

            var request = new RestRequest(url);

            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    request.AddParameter(param);
                }
            }

            // Only the deserialized Data is returned. The status code and error details on the
            // response are not inspected here.
            return restClient.Execute<T>(request).Data;
        }

        public string Get(string url, IEnumerable<Parameter> parameters = null)
        {
            var restClient = new RestClient(GetUrlBase());
            var request = new RestRequest(url);

            if (parameters != null)
            {
                foreach (var param in parameters)
                {
                    request.AddParameter(param);
                }
            }

            // No deserializer is registered on this path, because only the raw Content string is
            // returned.
            return restClient.Execute(request).Content;
        }
    }
}
