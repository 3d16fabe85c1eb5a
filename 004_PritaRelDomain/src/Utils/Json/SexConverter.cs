using System;
using PritaRel.Domain.Enums;
using Newtonsoft.Json;

namespace PritaRel.Domain.Utils.Json
{
    /// <summary>
    /// Reads the sex the federation server sends as a letter: "M" is Male, any other letter
    /// Female (as for athletes, RemoteDataMapperProfile). A number is taken as the Sex value,
    /// null as Unknown. Writes "M" or "F".
    /// </summary>
    public class SexConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Sex) || objectType == typeof(Sex?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Null:
                    return objectType == typeof(Sex?) ? (Sex?)null : Sex.Unknown;
                case JsonToken.Integer:
                    return (Sex)Convert.ToByte(reader.Value);
                default:
                    return string.Equals(reader.Value?.ToString(), "M", StringComparison.OrdinalIgnoreCase) ? Sex.Male : Sex.Female;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch ((Sex?)value)
            {
                case Sex.Male:
                    writer.WriteValue("M");
                    break;
                case Sex.Female:
                    writer.WriteValue("F");
                    break;
                default:
                    writer.WriteNull();
                    break;
            }
        }
    }
}
