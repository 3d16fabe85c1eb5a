/*
 * Heat result read back from the camera. Most fields are attributes, and numbers are typed as int,
 * so non-numeric values fail to deserialize.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    public class HeatResult
    {
        /// <summary>
        /// HeatId has no XmlAttribute, so XmlSerializer maps it to a child element named HeatId
        /// rather than an attribute.
        /// </summary>
        public int HeatId { get; set; }
        [XmlAttribute] public int SessionNr { get; set; }
        [XmlAttribute] public int EventNr { get; set; }
        [XmlAttribute] public int Nr { get; set; }
        [XmlAttribute] public int DistanceMeters { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string SessionId { get; set; }
        [XmlAttribute] public string EventId { get; set; }
        [XmlAttribute] public string Starttime { get; set; }
        [XmlAttribute] public string Runtime { get; set; }
        [XmlAttribute] public string Wind { get; set; }
        [XmlAttribute] public string WindUnit { get; set; }
        /// <summary>
        /// Unlike Heat, competitors here sit inside a wrapping Results element.
        /// </summary>
        [XmlElement("Results")] public Results Results { get; set; }
    }

    public class Results
    {
        [XmlElement("Competitor")] public List<Competitor> Competitors { get; set; }
    }
}
