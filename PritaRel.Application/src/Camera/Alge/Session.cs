/*
 * One session inside a meet, holding its events as repeated Event children. Nr must be an integer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    [Serializable]
    public class Session
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public int Nr { get; set; }
        [XmlAttribute] public string Location { get; set; }
        [XmlAttribute] public string Type { get; set; }
        [XmlAttribute] public string Date { get; set; }
        [XmlElement("Event")] public List<Event> Events { get; set; }
    }
}
