/*
 * Json.NET converter for string members that reads both an empty string and a JSON null as null,
 * and writes values unchanged.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace PritaRel.Backend.Common.JsonConverters
{
    public class EmptyStringToNullJsonConverter: JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            _stringSerializer.Serialize(writer, value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            string value = _stringSerializer.Deserialize<string>(reader);

            // For example, "" and a JSON null both come back as null, while " " stays as it is.
            if (string.IsNullOrEmpty(value))
            {
                value = null;
            }

            return value;
        }

        /// <summary>
        /// A separate serializer with default settings handles the raw string, so the calling
        /// serializer's settings and converters do not apply to it.
        /// </summary>
        [NotNull] private readonly JsonSerializer _stringSerializer = new JsonSerializer();
    }
}
