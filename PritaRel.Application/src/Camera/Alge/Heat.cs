/*
 * One heat inside an event. It carries string attributes and its competitors.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PritaRel.Application.Camera.Alge
{
    [Serializable]
    public class Heat
    {
        [XmlAttribute] public string ScheduledStarttime { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string Nr { get; set; }
        [XmlAttribute] public string Distance { get; set; }
        [XmlAttribute] public string WindMeasurement { get; set; }
        [XmlAttribute] public string DistanceType { get; set; }
        /// <summary>
        /// Competitors appear as repeated Competitor children directly under the Heat element, with
        /// no wrapper.
        /// </summary>
        [XmlElement("Competitor")] public List<Competitor> Competitors { get; set; }
    }
}
