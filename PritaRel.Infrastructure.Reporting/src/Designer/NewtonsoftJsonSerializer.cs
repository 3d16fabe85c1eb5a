/*
 * Adapts a Newtonsoft JsonSerializer to RestSharp's IDeserializer, so RestInternal's typed Get
 * turns response bodies into objects through it. Deserialize wraps response.Content in a string
 * reader and a JSON text reader and hands them to the wrapped serializer.
 */
using System.IO;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;

namespace PritaRel.Infrastructure.Reporting.Designer
{
    /// <summary>
    /// JSON deserializer for responses
    /// </summary>
    internal class NewtonsoftJsonSerializer : IDeserializer
    {
        private JsonSerializer serializer;

        public string ContentType
        {
            get { return "application/json"; }
            // The setter discards any assignment, so ContentType always reports application/json.
            set { }
        }

        /// <summary>
        /// Default deserializer
        /// </summary>
        public static NewtonsoftJsonSerializer Default
        {
            // Each access builds a new instance whose serializer ignores JSON null values, which
            // leaves those members at their defaults.
            get { return new NewtonsoftJsonSerializer(new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore }); }
        }

        public NewtonsoftJsonSerializer(JsonSerializer serializer)
        {
            this.serializer = serializer;
        }

        /// <summary>
        /// DateFormat, Namespace and RootElement exist to satisfy the interface; Deserialize never
        /// reads them.
        /// </summary>
        public string DateFormat { get; set; }
        public string Namespace { get; set; }
        public string RootElement { get; set; }

        public T Deserialize<T>(IRestResponse response)
        {
            using (var stringReader = new StringReader(response.Content))
            {
                using (var jsonTextReader = new JsonTextReader(stringReader))
                {
                    return serializer.Deserialize<T>(jsonTextReader);
                }
            }
        }
    }
}
