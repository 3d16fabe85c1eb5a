/*
 * Root of the exported hierarchy: a meet holds sessions, which hold events, heats and competitors.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    [Serializable]
    public class Meet
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string City { get; set; }
        [XmlAttribute] public string Nation { get; set; }
        [XmlAttribute] public string Organizer { get; set; }
        [XmlAttribute] public string Promoter { get; set; }
        [XmlAttribute] public string Timing { get; set; }
        [XmlElement("Session")] public List<Session> Sessions { get; set; }
    }
}
