/*
 * Extension methods that convert mapped camera types to and from LINQ to XML documents using
 * XmlSerializer. Serializers are cached per type in a concurrent dictionary, so concurrent callers
 * share one instance per T.
 */
using System;
using System.Collections.Concurrent;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    internal static class SerializationExtension
    {
        /// <summary>
        /// Keyed by the closed generic type, so each distinct T gets its own serializer entry.
        /// </summary>
        static ConcurrentDictionary<Type, XmlSerializer> serializerCache = new();

        static XmlSerializer GetSerializer<T>() => 
            serializerCache.GetOrAdd(typeof(T), new XmlSerializer(typeof(T)));
        
        public static T Deserialize<T>(this XElement doc)
        {
            using var reader = doc.CreateReader();
            return (T) GetSerializer<T>().Deserialize(reader);
        }
        
        public static T Deserialize<T>(this XDocument doc)
        {
            // Reads from the root element, so the document must have one. Root is null on an empty
            // XDocument, and the call then throws.
            using var reader = doc.Root.CreateReader();
            return (T)GetSerializer<T>().Deserialize(reader);
        }
        
        public static XDocument Serialize<T>(this T value)
        {
            XDocument doc = new XDocument();
            // The using declaration disposes the writer as the method exits. The returned document
            // is the same instance the serializer wrote into.
            using var writer = doc.CreateWriter();
            GetSerializer<T>().Serialize(writer, value);
            return doc;
        }
    }
}
