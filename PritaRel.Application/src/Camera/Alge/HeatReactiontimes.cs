/*
 * Reaction times for one heat. HeatId and Nr are mapped as integers, so a non-numeric value in
 * those attributes makes deserialization fail.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    [Serializable]
    public class HeatReactiontimes
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int HeatId { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public int Nr { get; set; }
        [XmlElement("Competitor")] public List<Competitor> Competitors { get; set; }
    }
}
