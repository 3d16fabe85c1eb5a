using System;
using PritaRel.Domain.Enums;
using Newtonsoft.Json;

namespace PritaRel.Domain.Utils.Json
{
    /// <summary>
    /// Reads the sex the federation server sends as a letter: "M" is Male, any other letter
    /// Female (as for athletes, RemoteDataMapperProfile). Used for reading only.
    /// </summary>
    public class SexConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Sex);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return string.Equals(reader.Value?.ToString(), "M", StringComparison.OrdinalIgnoreCase) ? Sex.Male : Sex.Female;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
