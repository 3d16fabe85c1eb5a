/*
 * One event in the meet XML. Its details are plain string attributes, and its heats are nested
 * inside it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    [Serializable]
    public class Event
    {
        [XmlAttribute] public string Nr { get; set; }
        [XmlAttribute] public string Distance { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string UserDistance { get; set; }
        [XmlAttribute] public string WindMeasurement { get; set; }
        [XmlAttribute] public string DistanceType { get; set; }
        [XmlAttribute] public string ScheduledStarttime { get; set; }
        /// <summary>
        /// XmlElement on a list maps each heat to a repeated Heat child directly under Event, with
        /// no wrapping element.
        /// </summary>
        [XmlElement("Heat")] public List<Heat> Heats { get; set; }
    }
}
